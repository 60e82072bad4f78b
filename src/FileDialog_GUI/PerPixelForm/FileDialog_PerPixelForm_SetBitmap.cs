using System.Drawing;
using System.Drawing.Imaging;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace FileDialog_GUI
{
    namespace PerPixelForm
    {
        public partial class _PerPixelAlphaForm
        {
            private Bitmap bmpFace = null;

            public _PerPixelAlphaForm()
            {
                // Without a border the client area is the whole form, so setting ClientSize from
                // the bitmap gives the form exactly the bitmap's size.
                FormBorderStyle = FormBorderStyle.None;
                SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.UserPaint | ControlStyles.OptimizedDoubleBuffer, true);
            }

            // the bitmap is the whole face of the form: its size, and what shows; its transparent pixels are left out of the form
            public void SetBitmap(Bitmap bitmap, byte opacity)
            {
                bmpFace = bitmap;
                // Opacity runs from 0.0 to 1.0, so the byte is scaled: 255 gives 1.0 and 128 gives
                // about 0.50. It is set only when the value changes.
                if (Opacity != opacity / 255.0) Opacity = opacity / 255.0;
                ClientSize = bitmap.Size;
                Region rgnOpaque = Region_Opaque(bitmap);
                // A null region shows the whole rectangle. This clears an earlier shape once a new
                // bitmap is fully opaque, and skips assigning null over null.
                if (rgnOpaque != null || Region != null) Region = rgnOpaque;
                Invalidate();
            }

            // the form's region made of the pixels that are not transparent, or null when none is
            private static Region Region_Opaque(Bitmap bitmap)
            {
                int intWidth = bitmap.Width;
                // Locking as 32bpp ARGB converts any source format, so each int holds alpha in its
                // top byte. At 32 bits per pixel the rows lie back to back, which the single copy
                // of Width × Height ints relies on.
                BitmapData bmpData = bitmap.LockBits(new Rectangle(Point.Empty, bitmap.Size), ImageLockMode.ReadOnly, PixelFormat.Format32bppArgb);
                int[] intPixels = new int[intWidth * bitmap.Height];
                Marshal.Copy(bmpData.Scan0, intPixels, 0, intPixels.Length);
                bitmap.UnlockBits(bmpData);
                // Any non-zero alpha counts as part of the form. An empty bitmap also passes this
                // test and gets no region.
                if (System.Array.TrueForAll(intPixels, intPixel => (intPixel >> 24) != 0)) return null;

                Region rgn = new Region(Rectangle.Empty);
                for (int y = 0; y < bitmap.Height; y++)
                    for (int x = 0; x < intWidth; x++)
                    {
                        // Each run of non-transparent pixels in a row becomes one rectangle one
                        // pixel high: alpha at x = 2..4 adds (2, y, 3, 1). The for loop's step
                        // then skips the transparent pixel that ended the run.
                        int intStart = x;
                        while (x < intWidth && (intPixels[y * intWidth + x] >> 24) != 0) x++;
                        if (x > intStart) rgn.Union(new Rectangle(intStart, y, x - intStart, 1));
                    }
                return rgn;
            }

            protected override void OnPaint(PaintEventArgs e)
            {
                if (bmpFace != null) e.Graphics.DrawImage(bmpFace, 0, 0, bmpFace.Width, bmpFace.Height);
                base.OnPaint(e);
            }

            // like a layered window, the form shows only its bitmap: its controls take the keys, out of sight
            protected override void OnControlAdded(ControlEventArgs e)
            {
                // The control sits 100 pixels past its own size above and left of the client area:
                // an 80 × 20 control goes to (-180, -120).
                e.Control.Location = new Point(-e.Control.Width - 100, -e.Control.Height - 100);
                base.OnControlAdded(e);
            }
        }
    }
}
