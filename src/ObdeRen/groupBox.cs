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

        private void drawImage()
        {
            this.bmpBack = new Bitmap(this.Width, this.Height);
            Size size = TextRenderer.MeasureText(this.Text, this.fnt);
            Bitmap bmpText = size.Width > 0 && size.Height > 0 ? new Bitmap(size.Width, size.Height) : (Bitmap)null;
            if (bmpText != null)
            {
                using (Graphics graphics = Graphics.FromImage((System.Drawing.Image)bmpText))
                {
                    graphics.FillRectangle((Brush)new SolidBrush(this.clrBack), new RectangleF(0.0f, 0.0f, (float)bmpText.Width, (float)bmpText.Height));
                    graphics.DrawString(this.Text, this.fnt, (Brush)new SolidBrush(this.clrFore), (PointF)new Point(0, 0));
                }
            }
            int num1 = size.Height / 2;
            int num2 = 3;
            this.recArea_Contents = new Rectangle(size.Height + num2, size.Height + num2, this.Width - (size.Height + num2), this.Height - (size.Height + num2));
            Pen pen = new Pen(this.clrFore, 2f);
            using (Graphics graphics = Graphics.FromImage((System.Drawing.Image)this.bmpBack))
            {
                Point point;
                graphics.DrawArc(pen, new Rectangle(num1, num1, 2 * num1, 2 * num1), 180f, 90f);
                graphics.DrawArc(pen, new Rectangle(this.Width - 3 * num1, num1, 2 * num1, 2 * num1), 270f, 90f);
                graphics.DrawArc(pen, new Rectangle(this.Width - 3 * num1, this.Height - 3 * num1, 2 * num1, 2 * num1), 0.0f, 90f);
                graphics.DrawArc(pen, new Rectangle(num1, this.Height - 3 * num1, 2 * num1, 2 * num1), 90f, 90f);
                Point pt1_1 = new Point(2 * num1, num1);
                Point pt2_1 = new Point(this.Width - 2 * num1, num1);
                graphics.DrawLine(pen, pt1_1, pt2_1);
                Point pt1_2 = new Point(this.Width - num1, 2 * num1);
                Point pt2_2 = new Point(this.Width - num1, this.Height - 2 * num1);
                graphics.DrawLine(pen, pt1_2, pt2_2);
                Point pt1_3 = new Point(this.Width - 2 * num1, this.Height - num1);
                Point pt2_3 = new Point(2 * num1, this.Height - num1);
                graphics.DrawLine(pen, pt1_3, pt2_3);
                Point pt1_4 = new Point(num1, this.Height - 2 * num1);
                Point pt2_4 = new Point(num1, 2 * num1);
                graphics.DrawLine(pen, pt1_4, pt2_4);
                if (bmpText != null)
                {
                    switch (this.DrawBorderStyle)
                    {
                        case groupBox.enuDrawBorder.Top_Left:
                            point = new Point(3 * num1, 0);
                            break;
                        case groupBox.enuDrawBorder.Top_Center:
                            point = new Point((this.Width - bmpText.Width) / 2, 0);
                            break;
                        case groupBox.enuDrawBorder.Top_Right:
                            point = new Point(this.Width - 3 * num1 - bmpText.Width, 0);
                            break;
                        case groupBox.enuDrawBorder.Right_Top:
                            bmpText.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            point = new Point(this.Width - bmpText.Width, 3 * num1);
                            break;
                        case groupBox.enuDrawBorder.Right_Center:
                            bmpText.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            point = new Point(this.Width - bmpText.Width, (this.Height - bmpText.Height) / 2);
                            break;
                        case groupBox.enuDrawBorder.Right_Bottom:
                            bmpText.RotateFlip(RotateFlipType.Rotate90FlipNone);
                            point = new Point(this.Width - bmpText.Width, this.Height - bmpText.Height - 3 * num1);
                            break;
                        case groupBox.enuDrawBorder.Bottom_Right:
                            point = new Point(this.Width - 3 * num1 - bmpText.Width, this.Height - bmpText.Height);
                            break;
                        case groupBox.enuDrawBorder.Bottom_Center:
                            point = new Point((this.Width - bmpText.Width) / 2, this.Height - bmpText.Height);
                            break;
                        case groupBox.enuDrawBorder.Bottom_Left:
                            point = new Point(3 * num1, this.Height - bmpText.Height);
                            break;
                        case groupBox.enuDrawBorder.Left_Bottom:
                            bmpText.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            point = new Point(0, this.Height - bmpText.Height - 3 * num1);
                            break;
                        case groupBox.enuDrawBorder.Left_Center:
                            bmpText.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            point = new Point(0, (this.Height - bmpText.Height) / 2);
                            break;
                        case groupBox.enuDrawBorder.Left_Top:
                            bmpText.RotateFlip(RotateFlipType.Rotate270FlipNone);
                            point = new Point(0, 3 * num1);
                            break;
                        default:
                            point = new Point();
                            break;
                    }
                    graphics.DrawImage((System.Drawing.Image)bmpText, point);
                    this.recArea_Text = new Rectangle(point, bmpText.Size);
                }
            }
            this.BackgroundImage = (System.Drawing.Image)this.bmpBack;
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

        private groupBox.enuDrawBorder _DrawBorderStyle = groupBox.enuDrawBorder.Top_Left;
        private Font fnt = new Font("sans serif", 8f);
        private string strText = "group box";
        private Color clrBack = Color.LightGray;
        private Color clrFore = Color.Black;
        private Bitmap bmpBack = (Bitmap)null;
        private Rectangle recArea_Contents = new Rectangle();
        private Rectangle recArea_Text = new Rectangle();

        public groupBox()
        {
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
