/*
 * Shows the Flash resource image as a top-most, per-pixel-alpha window kept out of the taskbar.
 */
using System.Drawing;
using System.Windows.Forms;

// Include
using FileDialog_GUI;
using FileDialog_GUI.PerPixelForm;

// GridMethod
using GridMethod.Properties;

namespace GridMethod
{
	public class formFlash : _PerPixelAlphaForm
	{
		public formFlash()
		{
			TopMost = true;
			ShowInTaskbar = false;
			Draw();
		}

		public void Draw()
		{
			// Transparent Bitmap
			Bitmap bmp = new Bitmap(Resources.Flash);
			// Every pixel matching the top-left pixel's color becomes transparent.
			bmp.MakeTransparent(bmp.GetPixel(0, 0));

			// Scales Opacity to a byte; e.g. 1.0 gives 255, 0.5 gives 127.
			byte btOpacity = (byte)((int)(Opacity * 255) % 256);

			SetBitmap(bmp, btOpacity);
		}
	}
}
