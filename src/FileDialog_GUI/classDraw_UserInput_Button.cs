/*
 * Renders a button's normal and highlighted images from its text and the font and brushes of its
 * parent region.
 */
using System.Drawing;

namespace FileDialog_GUI
{
    public class classDraw_UserInput_Button
    {        
        private FileDialog_GUI fdGUIParent = null;
        public classDraw_UserInput_Button(ref FileDialog_GUI fdGUI)
        {
            fdGUIParent = fdGUI;
        }
        public void Draw(ref classButton cBtn)
        {
            // Both images take the parent region's full size, not the button's own area.
            cBtn.bmp = new Bitmap(cBtn.cParentRegion.rec.Width, cBtn.cParentRegion.rec.Height);
            using (Graphics g = Graphics.FromImage(cBtn.bmp))
            {
                g.FillRectangle(cBtn.cParentRegion.brBackground, 0, 0, cBtn.bmp.Width, cBtn.bmp.Height);
                g.DrawString(cBtn.Text, cBtn.cParentRegion.font, cBtn.cParentRegion.brForeground, new Point(1, 1));
            }
            // With BlendBackground the highlight uses a colour one step below the background in
            // each channel (0 wraps to 255), so its text and border are not the exact background
            // colour; this brush is disposed below only when created here.
            SolidBrush br = cBtn.cParentRegion.BlendBackground?new SolidBrush(Color.FromArgb((cBtn.cParentRegion.brBackground.Color.R+255) % 256,
                                                                                              (cBtn.cParentRegion.brBackground.Color.G+255) % 256,
                                                                                              (cBtn.cParentRegion.brBackground.Color.B+255) % 256)):cBtn.cParentRegion.brBackground;
            // The highlight reverses the normal image: foreground fill, a one-pixel border and
            // text drawn with br.
            cBtn.bmpHighlight = new Bitmap(cBtn.cParentRegion.rec.Width, cBtn.cParentRegion.rec.Height);
            using (Graphics g = Graphics.FromImage(cBtn.bmpHighlight))
            {
                g.FillRectangle(cBtn.cParentRegion.brForeground, 0, 0, cBtn.bmp.Width, cBtn.bmp.Height);
                using (Pen pen = new Pen(br)) g.DrawRectangle(pen, 0, 0, cBtn.bmp.Width - 1, cBtn.bmp.Height - 1);
                g.DrawString(cBtn.Text, cBtn.cParentRegion.font, br, new Point(1, 1));
            }
            if (br != cBtn.cParentRegion.brBackground) br.Dispose();
        }
    }
}
