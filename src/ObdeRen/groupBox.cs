/*
 * Draws a rounded border and a caption into a bitmap that becomes the panel's BackgroundImage, and
 * redraws it on every property change and resize. Text, BackColor and ForeColor are kept in
 * private fields and shape only that bitmap. The caption sits at one of twelve places around the
 * border and is rotated on the left and right sides. Area_Contents and Area_Text report where
 * children and the caption fit after the most recent draw.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ObdeRen
{
    public class groupBox : Panel
    {
        public groupBox.enuDrawBorder DrawBorderStyle
        {
            get
            {
                return this._DrawBorderStyle;
            }
            set
            {
                if (this._DrawBorderStyle == value)
                    return;
                this._DrawBorderStyle = value;
                this.drawImage();
            }
        }

        /// <summary>
        /// Compares references, so assigning an equal but separate Font object still redraws.
        /// </summary>
        public Font font
        {
            get
            {
                return this.fnt;
            }
            set
            {
                if (this.fnt == value)
                    return;
                this.fnt = value;
                this.drawImage();
            }
        }

        public override string Text
        {
            get
            {
                return this.strText;
            }
            // Unlike the other setters, assigning the same text again still redraws.
            set
            {
                this.strText = value;
                this.drawImage();
            }
        }

        public override Color BackColor
        {
            get
            {
                return this.clrBack;
            }
            set
            {
                this.clrBack = value;
                this.drawImage();
            }
        }

        public override Color ForeColor
        {
            get
            {
                return this.clrFore;
            }
            set
            {
                this.clrFore = value;
                this.drawImage();
            }
        }

        /// <summary>
        /// Builds a new background in order: caption bitmap, border, caption placement, then the
        /// BackgroundImage swap and disposal of the old bitmap. The corner radius r is half the
        /// caption height, and the border line runs r pixels in from each edge.
        /// </summary>
        private void drawImage()
        {
            Bitmap bmpPrevious = this.bmpBack;
            this.bmpBack = new Bitmap(this.Width, this.Height);
            Size szText = TextRenderer.MeasureText(this.Text, this.fnt);
            // If measurement gives a zero width or height, no caption bitmap is made and the
            // border is left unbroken.
            Bitmap bmpText = szText.Width > 0 && szText.Height > 0 ? new Bitmap(szText.Width, szText.Height) : null;
            if (bmpText != null)
            {
                using (Graphics graphics = Graphics.FromImage(bmpText))
                {
                    // The caption is filled with the back colour so it covers the border line
                    // where the two overlap.
                    graphics.FillRectangle(new SolidBrush(this.clrBack), new RectangleF(0.0f, 0.0f, bmpText.Width, bmpText.Height));
                    graphics.DrawString(this.Text, this.fnt, new SolidBrush(this.clrFore), new Point(0, 0));
                }
            }
            int intRadius = szText.Height / 2;
            int intMargin = 3;
            // Contents are inset on every side by the caption height plus a 3-pixel margin.
            // Example: a caption height of 14 on a 200×100 panel gives r = 7 and a contents
            // rectangle of (17, 17, 166, 66).
            this.recArea_Contents = new Rectangle(szText.Height + intMargin, szText.Height + intMargin, this.Width - 2 * (szText.Height + intMargin), this.Height - 2 * (szText.Height + intMargin));
            Pen pen = new Pen(this.clrFore, 2f);
            using (Graphics graphics = Graphics.FromImage(this.bmpBack))
            {
                Point ptText;
                // Each corner arc uses a 2r square that starts r in from the corner. With r = 7
                // the top-left arc runs from (7, 14) to (14, 7), which is where the straight edges
                // begin.
                graphics.DrawArc(pen, new Rectangle(intRadius, intRadius, 2 * intRadius, 2 * intRadius), 180f, 90f);
                graphics.DrawArc(pen, new Rectangle(this.Width - 3 * intRadius, intRadius, 2 * intRadius, 2 * intRadius), 270f, 90f);
                graphics.DrawArc(pen, new Rectangle(this.Width - 3 * intRadius, this.Height - 3 * intRadius, 2 * intRadius, 2 * intRadius), 0.0f, 90f);
                graphics.DrawArc(pen, new Rectangle(intRadius, this.Height - 3 * intRadius, 2 * intRadius, 2 * intRadius), 90f, 90f);
                graphics.DrawLine(pen, new Point(2 * intRadius, intRadius), new Point(this.Width - 2 * intRadius, intRadius));
                graphics.DrawLine(pen, new Point(this.Width - intRadius, 2 * intRadius), new Point(this.Width - intRadius, this.Height - 2 * intRadius));
                graphics.DrawLine(pen, new Point(this.Width - 2 * intRadius, this.Height - intRadius), new Point(2 * intRadius, this.Height - intRadius));
                graphics.DrawLine(pen, new Point(intRadius, this.Height - 2 * intRadius), new Point(intRadius, 2 * intRadius));
                if (bmpText != null)
                {
                    // Top and bottom captions stay horizontal. Right-side captions are turned 90°
                    // clockwise and left-side ones 270°, and placement uses the rotated bitmap's
                    // swapped width and height. Positions next to a corner are offset 3r along the
                    // edge.
                    switch (this.DrawBorderStyle)
                    {
                        case groupBox.enuDrawBorder.Top_Left:
                            ptText = new Point(3 * intRadius, 0);
                            break;
                        case groupBox.enuDrawBorder.Top_Center:
                            ptText = new Point((this.Width - bmpText.Width) / 2, 0);
                            break;
                        case groupBox.enuDrawBorder.Top_Right:
                            ptText = new Point(this.Width - 3 * intRadius - bmpText.Width, 0);
                            break;
                        case groupBox.enuDrawBorder.Right_Top:
                            bmpText.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            ptText = new Point(this.Width - bmpText.Width, 3 * intRadius);
                            break;
                        case groupBox.enuDrawBorder.Right_Center:
                            bmpText.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            ptText = new Point(this.Width - bmpText.Width, (this.Height - bmpText.Height) / 2);
                            break;
                        case groupBox.enuDrawBorder.Right_Bottom:
                            bmpText.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            ptText = new Point(this.Width - bmpText.Width, this.Height - bmpText.Height - 3 * intRadius);
                            break;
                        case groupBox.enuDrawBorder.Bottom_Right:
                            ptText = new Point(this.Width - 3 * intRadius - bmpText.Width, this.Height - bmpText.Height);
                            break;
                        case groupBox.enuDrawBorder.Bottom_Center:
                            ptText = new Point((this.Width - bmpText.Width) / 2, this.Height - bmpText.Height);
                            break;
                        case groupBox.enuDrawBorder.Bottom_Left:
                            ptText = new Point(3 * intRadius, this.Height - bmpText.Height);
                            break;
                        case groupBox.enuDrawBorder.Left_Bottom:
                            bmpText.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            ptText = new Point(0, this.Height - bmpText.Height - 3 * intRadius);
                            break;
                        case groupBox.enuDrawBorder.Left_Center:
                            bmpText.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            ptText = new Point(0, (this.Height - bmpText.Height) / 2);
                            break;
                        case groupBox.enuDrawBorder.Left_Top:
                            bmpText.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            ptText = new Point(0, 3 * intRadius);
                            break;
                        // _num or any other value puts the caption at the top-left corner.
                        default:
                            ptText = new Point();
                            break;
                    }
                    graphics.DrawImage(bmpText, ptText);
                    // Updated only when a caption is drawn, so with no caption the earlier
                    // rectangle remains.
                    this.recArea_Text = new Rectangle(ptText, bmpText.Size);
                }
            }
            pen.Dispose();
            if (bmpText != null) bmpText.Dispose();
            this.BackgroundImage = this.bmpBack;
            if (bmpPrevious != null) bmpPrevious.Dispose();
        }

        public Rectangle Area_Contents
        {
            get
            {
                return this.recArea_Contents;
            }
        }

        public Rectangle Area_Text
        {
            get
            {
                return this.recArea_Text;
            }
        }

        /// <summary>
        /// Defaults: caption at the top left, with black text on light grey.
        /// </summary>
        private groupBox.enuDrawBorder _DrawBorderStyle = groupBox.enuDrawBorder.Top_Left;
        private Font fnt = new Font("sans serif", 8f);
        private string strText = "group box";
        private Color clrBack = Color.LightGray;
        private Color clrFore = Color.Black;
        private Bitmap bmpBack = null;
        private Rectangle recArea_Contents = new Rectangle();
        private Rectangle recArea_Text = new Rectangle();

        public groupBox()
        {
            // Draws once at the control's starting size so a border shows before any resize.
            this.drawImage();
            this.SizeChanged += new EventHandler(this.GroupBox_SizeChanged);
        }

        private void GroupBox_SizeChanged(object sender, EventArgs e)
        {
            this.drawImage();
        }

        public enum enuDrawBorder
        {
            Top_Left,
            Top_Center,
            Top_Right,
            Right_Top,
            Right_Center,
            Right_Bottom,
            Bottom_Right,
            Bottom_Center,
            Bottom_Left,
            Left_Bottom,
            Left_Center,
            Left_Top,
            _num,
        }
    }
}
