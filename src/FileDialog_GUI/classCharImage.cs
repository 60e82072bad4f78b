/*
 * Draws single characters into bitmaps using the default control font and caches them in a static
 * dictionary, so each character is drawn once. On a miss, get builds two bitmaps: window text on
 * window background, and highlight text on highlight background. Entries are never removed, and
 * the bitmaps keep the system colours in effect at first request.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace FileDialog_GUI
{
    public class classCharImage
    {
        private static Dictionary<char, classCharImage> dicCharImages = new Dictionary<char, classCharImage>();
        private static Font fnt = Control.DefaultFont;

        public Bitmap bmp = null;
        public Bitmap bmpHighlight = null;

        private classCharImage(char c)
        {
            bmp = Draw(c, SystemColors.WindowText, SystemColors.Window);
            bmpHighlight = Draw(c, SystemColors.HighlightText, SystemColors.Highlight);
        }

        public static classCharImage get(char c)
        {
            classCharImage cCharImage;
            if (!dicCharImages.TryGetValue(c, out cCharImage))
            {
                cCharImage = new classCharImage(c);
                dicCharImages.Add(c, cCharImage);
            }
            return cCharImage;
        }

        private static Bitmap Draw(char c, Color clrFore, Color clrBack)
        {
            Size sz = TextRenderer.MeasureText(c.ToString(), fnt, Size.Empty, TextFormatFlags.NoPadding);
            // A measured width or height of zero would make the Bitmap constructor throw, so each
            // is raised to at least 1.
            Bitmap bmpChar = new Bitmap(sz.Width > 0 ? sz.Width : 1, sz.Height > 0 ? sz.Height : 1);
            using (Graphics g = Graphics.FromImage(bmpChar))
            {
                g.Clear(clrBack);
                TextRenderer.DrawText(g, c.ToString(), fnt, new Point(0, 0), clrFore, clrBack, TextFormatFlags.NoPadding);
            }
            return bmpChar;
        }
    }
}
