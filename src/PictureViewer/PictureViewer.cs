/*
 * Draws every region's bitmap at 1 / Zoom of its size, placed so that its ptFocus is at the centre
 * of the control. The mouse wheel scales all zooms by 1.1 at once and redraws; mouse moves map the
 * cursor back into each bitmap's own pixels. Display repaints only when some region has Refreshed
 * cleared, and marks them all as refreshed.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace PictureViewer
{
	/// <summary>
	/// Shows each region's bmpSource scaled by 1/Zoom with its ptFocus at the centre of the control
	/// </summary>
	public class PictureViewer : Control
	{
		public class classRegion
		{
			private Bitmap _bmpSource = null;
			/// <summary>
			/// Bitmap pixels per screen pixel: 2.0 shows the picture at half its size.
			/// </summary>
			public double Zoom = 1.0;
			public Point ptFocus = new Point();
			public Point ptMousePosition = new Point();
			public bool Refreshed = false;
			/// <summary>
			/// a picture of another size is shown centred
			/// </summary>
			public Bitmap bmpSource
			{
				get { return _bmpSource; }
				set
				{
					// The focus returns to the centre only for the first bitmap or one of a new
					// size.
					if (value != null && (_bmpSource == null || _bmpSource.Size != value.Size)) ptFocus = new Point(value.Width / 2, value.Height / 2);
					_bmpSource = value;
				}
			}
		}

		public List<classRegion> lstRegions = new List<classRegion>() { new classRegion() };
		public bool IgnoreMouseWheel = false;
		private const double dblZoomStep = 1.1;

		public PictureViewer()
		{
			SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.Selectable, true);
		}

		public void Display()
		{
			bool bolDraw = false;
			foreach (classRegion cRegion in lstRegions)
			{
				if (cRegion.Refreshed) continue;
				cRegion.Refreshed = true;
				bolDraw = true;
			}
			// One repaint covers all the regions that were not refreshed.
			if (bolDraw) Refresh();
		}

		private Rectangle recScreen(classRegion cRegion)
		{
			// A 400 by 300 control, focus (100, 50), Zoom 2 and a 200 by 100 bitmap give (150,
			// 125, 100, 50), which puts the focus pixel at the centre (200, 150).
			return new Rectangle(
				(int)(Width / 2 - cRegion.ptFocus.X / cRegion.Zoom),
				(int)(Height / 2 - cRegion.ptFocus.Y / cRegion.Zoom),
				(int)(cRegion.bmpSource.Width / cRegion.Zoom),
				(int)(cRegion.bmpSource.Height / cRegion.Zoom));
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			e.Graphics.Clear(BackColor);
			foreach (classRegion cRegion in lstRegions)
				if (cRegion.bmpSource != null) e.Graphics.DrawImage(cRegion.bmpSource, recScreen(cRegion));
			base.OnPaint(e);
		}

		protected override void OnMouseEnter(System.EventArgs e)
		{
			// Wheel events go to the focused control, so the control takes focus as the mouse
			// enters.
			Focus();
			base.OnMouseEnter(e);
		}

		protected override void OnMouseMove(MouseEventArgs e)
		{
			foreach (classRegion cRegion in lstRegions)
				cRegion.ptMousePosition = new Point(
					(int)(cRegion.ptFocus.X + (e.X - Width / 2) * cRegion.Zoom),
					(int)(cRegion.ptFocus.Y + (e.Y - Height / 2) * cRegion.Zoom));
			base.OnMouseMove(e);
		}

		protected override void OnMouseWheel(MouseEventArgs e)
		{
			if (!IgnoreMouseWheel)
			{
				foreach (classRegion cRegion in lstRegions)
				{
					// Turning the wheel forward divides Zoom, which enlarges the picture.
					cRegion.Zoom = e.Delta > 0 ? cRegion.Zoom / dblZoomStep : cRegion.Zoom * dblZoomStep;
					cRegion.Refreshed = false;
				}
				Display();
			}
			base.OnMouseWheel(e);
		}
	}
}
