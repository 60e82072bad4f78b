using System;
using System.Windows.Forms;
using System.Drawing;

namespace ObdeRen
{
    public class classGraphical_HSlider : PictureBox
    {
        private Size szValue;
        private Size szText;
        private string strText;
        private Bitmap bmpCurrent = (Bitmap)null;
        private int[] intGraph_Height = (int[])null;
        private double dblAspectRatio = 1.0;
        private bool bolMouseDown = false;
        private Point ptMouse = new Point();
        private double dblSlider_Scale_Left = 1.0;
        private double dblSlider_Scale_Right = 0.15;
        private bool bolDisplayValue = true;
        private bool bolDisplayText = true;
        private int _intValue = 0;
        private int intMax = 100;
        private int intMin = 0;
        private Point _ptSlider_Screen = new Point();
        private bool bolAutoSetGraphColor = true;
        private Color clrGraph = Color.White;
        private Bitmap _bmpForeground = (Bitmap)null;
        private Bitmap _bmpBackground = (Bitmap)null;
        private Bitmap _bmpBackground_Graph = (Bitmap)null;
        private bool bolAutoCycleSliderImage = true;
        private int intSlider_BitmapIndex = 0;
        private Bitmap[] _bmpSlider = (Bitmap[])null;
        private Point _ptDraw_Value = new Point();
        private Point _ptDraw_Text = new Point();
        private Brush br = Brushes.Black;
        private Font fnt = new Font("Courier", 12f);

        public classGraphical_HSlider()
        {
            this.SizeChanged += new EventHandler(this.ClassGraphical_HSlider_SizeChanged);
            this.MouseDown += new MouseEventHandler(this.ClassGraphical_HSlider_MouseDown);
            this.MouseUp += new MouseEventHandler(this.ClassGraphical_HSlider_MouseUp);
            this.MouseMove += new MouseEventHandler(this.ClassGraphical_HSlider_MouseMove);
        }

        private void ClassGraphical_HSlider_MouseMove(object sender, MouseEventArgs e)
        {
            if (!this.bolMouseDown)
                return;
            this.ptMouse.X = e.X;
            double num1 = (double)this.ptMouse.X / (double)this.Width;
            double num2 = (double)(this.Max - this.Min);
            this.Value = (int)((double)this.Min + num1 * num2);
        }

        private void ClassGraphical_HSlider_MouseUp(object sender, MouseEventArgs e)
        {
            this.bolMouseDown = false;
        }

        private void ClassGraphical_HSlider_MouseDown(object sender, MouseEventArgs e)
        {
            this.bolMouseDown = true;
        }

        private void ClassGraphical_HSlider_SizeChanged(object sender, EventArgs e)
        {
            this.setAspectRatio();
        }

        public double Slider_Scale_Left
        {
            get
            {
                return this.dblSlider_Scale_Left;
            }
            set
            {
                this.dblSlider_Scale_Left = value;
            }
        }

        public double Slider_Scale_Right
        {
            get
            {
                return this.dblSlider_Scale_Right;
            }
            set
            {
                this.dblSlider_Scale_Right = value;
            }
        }

        public bool DisplayValue
        {
            get
            {
                return this.bolDisplayValue;
            }
            set
            {
                bool flag = this.bolDisplayValue != value;
                this.bolDisplayValue = value;
                if (!flag)
                    return;
                this.Draw();
            }
        }

        public Size Size_Value
        {
            get
            {
                return this.szValue;
            }
        }

        public bool DisplayText
        {
            get
            {
                return this.bolDisplayText;
            }
            set
            {
                bool flag = this.bolDisplayText != value;
                this.bolDisplayText = value;
                if (!flag)
                    return;
                this.Draw();
            }
        }

        public Size sizeValue
        {
            get
            {
                return this.szValue;
            }
        }

        private int intValue
        {
            get
            {
                return this._intValue;
            }
            set
            {
                this._intValue = value;
            }
        }

        public int Value
        {
            get
            {
                return this._intValue;
            }
            set
            {
                if (value < this.Min || value > this.Max)
                    return;
                bool flag = this._intValue != value;
                int intDifference = value - this._intValue;
                this._intValue = value;
                if (!flag)
                    return;
                this.Slider_Refresh(intDifference);
            }
        }

        public void Slider_Refresh()
        {
            this.Slider_Refresh(0);
        }

        private void Slider_Refresh(int intDifference)
        {
            double num1 = (double)(this.intValue - this.intMin) / (double)(this.intMax - this.intMin);
            int num2 = (int)(num1 * this.Width);
            int index = (int)((double)num2 / (double)(this.Width + 1) * (double)this.intGraph_Height.Length);
            if (index < 0)
                index = 0;
            if (index >= this.intGraph_Height.Length)
                index = this.intGraph_Height.Length - 1;
            this._ptSlider_Screen = new Point(num2, (int)((double)this.intGraph_Height[index] * (double)this.Height / this.bmpBackground.Height));
            if (this.bolAutoCycleSliderImage)
            {
                if (intDifference > 0)
                    this.intSlider_BitmapIndex = (this.intSlider_BitmapIndex + 1) % this.bmpSlider.Length;
                else
                    this.intSlider_BitmapIndex = (this.intSlider_BitmapIndex + this.bmpSlider.Length - 1) % this.bmpSlider.Length;
            }
            this.Draw();
        }

        public Size sizeText
        {
            get
            {
                return this.szText;
            }
        }

        public string text
        {
            get
            {
                return this.strText;
            }
            set
            {
                bool flag = string.Compare(value, this.strText) != 0;
                this.strText = value;
                if (!flag)
                    return;
                this.Draw();
            }
        }

        public int Max
        {
            get
            {
                return this.intMax;
            }
            set
            {
                if (value <= this.intMin)
                    return;
                this.intMax = value;
            }
        }

        public int Min
        {
            get
            {
                return this.intMin;
            }
            set
            {
                this.intMin = value;
            }
        }

        public Point ptSlider_Screen
        {
            get
            {
                return this._ptSlider_Screen;
            }
        }

        public bool AutoSetGraphColor
        {
            get
            {
                return this.bolAutoSetGraphColor;
            }
            set
            {
                bool flag = value && value != this.bolAutoSetGraphColor;
                this.bolAutoSetGraphColor = value;
                if (!flag)
                    return;
                this.evaluateNewBackground();
            }
        }

        public System.Drawing.Color colorGraph
        {
            get
            {
                return this.clrGraph;
            }
            set
            {
                bool flag = this.clrGraph != value;
                this.clrGraph = value;
                if (!flag)
                    return;
                this.evaluateNewBackground();
            }
        }

        public Bitmap bmpForeground
        {
            get
            {
                return this._bmpForeground;
            }
            set
            {
                this._bmpForeground = value;
                this._bmpForeground.MakeTransparent(this._bmpForeground.GetPixel(0, 0));
                this.SizeMode = PictureBoxSizeMode.StretchImage;
            }
        }

        public Bitmap bmpBackground
        {
            get
            {
                return this._bmpBackground;
            }
            set
            {
                this._bmpBackground = value;
                this.Image = (System.Drawing.Image)this._bmpBackground;
                this.SizeMode = PictureBoxSizeMode.StretchImage;
            }
        }

        public Bitmap bmpBackground_Graph
        {
            get
            {
                return this._bmpBackground_Graph;
            }
            set
            {
                this._bmpBackground_Graph = value;
                this.evaluateNewBackground();
            }
        }

        public bool AutoCycleSliderImage
        {
            get
            {
                return this.bolAutoCycleSliderImage;
            }
            set
            {
                this.bolAutoCycleSliderImage = value;
            }
        }

        public int Slider_BitmapIndex
        {
            get
            {
                return this.intSlider_BitmapIndex;
            }
            set
            {
                if (value < 0 || value >= this.bmpSlider.Length)
                    return;
                bool flag = value != this.intSlider_BitmapIndex;
                this.intSlider_BitmapIndex = value;
                if (!flag)
                    return;
                this.Draw();
            }
        }

        public Bitmap[] bmpSlider
        {
            get
            {
                return this._bmpSlider;
            }
            set
            {
                this._bmpSlider = value;
                foreach (Bitmap bitmap in this._bmpSlider)
                {
                    if (bitmap != null)
                        bitmap.MakeTransparent(bitmap.GetPixel(0, 0));
                }
            }
        }

        public Point ptDraw_Value
        {
            get
            {
                return this._ptDraw_Value;
            }
            set
            {
                bool flag = this._ptDraw_Value.X != value.X || this._ptDraw_Value.Y != value.Y;
                this._ptDraw_Value = value;
                if (!flag)
                    return;
                this.Draw();
            }
        }

        public Point ptDraw_Text
        {
            get
            {
                return this._ptDraw_Text;
            }
            set
            {
                bool flag = this._ptDraw_Text.X != value.X || this._ptDraw_Text.Y != value.Y;
                this._ptDraw_Text = value;
                if (!flag)
                    return;
                this.Draw();
            }
        }

        public Brush brush
        {
            get
            {
                return this.br;
            }
            set
            {
                bool flag = this.br != value;
                this.br = value;
                if (!flag)
                    return;
                this.Draw();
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
                bool flag = this.fnt != value;
                this.fnt = value;
                if (!flag)
                    return;
                this.Draw();
            }
        }

        private void evaluateNewBackground()
        {
            if (this.bmpBackground_Graph == null)
                return;
            this.intGraph_Height = new int[this.bmpBackground_Graph.Width];
            Color pixel = this.bmpBackground_Graph.GetPixel(0, 0);
            for (int x = 1; x < this.bmpBackground_Graph.Width; ++x)
            {
                int y;
                for (y = 0; y < this.bmpBackground_Graph.Height && this.bmpBackground_Graph.GetPixel(x, y) != pixel; ++y)
                    ;
                this.intGraph_Height[x] = y;
            }
            this.intGraph_Height[0] = this.intGraph_Height[1];
        }

        private void setAspectRatio()
        {
            this.dblAspectRatio = this.Width / this.Height;
        }

        public void refresh()
        {
            this.Slider_Refresh();
            this.Draw();
        }

        private void Draw()
        {
            if (this.bmpSlider == null || this.bmpBackground == null)
                return;
            this.bmpCurrent = new Bitmap(this.Size.Width, this.Size.Height);
            Bitmap bmp = new Bitmap(this.bmpSlider[this.intSlider_BitmapIndex].Width, this.bmpSlider[this.intSlider_BitmapIndex].Height);
            using (Graphics graphics = Graphics.FromImage((System.Drawing.Image)bmp))
            {
                Rectangle recSource = new Rectangle(new Point(0, 0), this.bmpSlider[this.intSlider_BitmapIndex].Size);
                Rectangle recDest = new Rectangle(new Point(0, 0), bmp.Size);
                graphics.DrawImage((System.Drawing.Image)this.bmpSlider[this.intSlider_BitmapIndex], recDest, recSource, GraphicsUnit.Pixel);
            }
            using (Graphics graphics = Graphics.FromImage((System.Drawing.Image)this.bmpCurrent))
            {
                Rectangle rectangle1 = new Rectangle(new Point(0, 0), this.bmpBackground.Size);
                Rectangle recDest = new Rectangle(new Point(0, 0), this.Size);
                graphics.DrawImage((System.Drawing.Image)this.bmpBackground, recDest, rectangle1, GraphicsUnit.Pixel);
                double num1 = (double)(recDest.Width + recDest.Height) / (double)(rectangle1.Width + rectangle1.Height);
                double num3 = (this.dblSlider_Scale_Right + (this.dblSlider_Scale_Left - this.dblSlider_Scale_Right) * ((double)(recDest.Width - this.ptSlider_Screen.X) / (double)recDest.Width)) * num1;
                rectangle1 = new Rectangle(new Point(0, 0), this.bmpSlider[this.intSlider_BitmapIndex].Size);
                Size size = new Size((int)((double)this.bmpSlider[this.intSlider_BitmapIndex].Width * num3), (int)((double)this.bmpSlider[this.intSlider_BitmapIndex].Height * num3));
                Point point = new Point(this.ptSlider_Screen.X - size.Width / 2, this.ptSlider_Screen.Y - (int)((double)size.Height * 0.8));
                recDest = new Rectangle(point, size);
                graphics.DrawImage((System.Drawing.Image)bmp, recDest, rectangle1, GraphicsUnit.Pixel);
                if (this.bmpForeground != null)
                {
                    rectangle1 = new Rectangle(new Point(0, 0), this.bmpForeground.Size);
                    recDest = new Rectangle(new Point(0, 0), this.Size);
                    graphics.DrawImage((System.Drawing.Image)this.bmpForeground, recDest, rectangle1, GraphicsUnit.Pixel);
                }
                if (this.DisplayText && this.strText != null && this.strText.Length > 0)
                {
                    this.szText = TextRenderer.MeasureText(this.strText, this.fnt);
                    graphics.DrawString(this.strText, this.fnt, this.br, (PointF)this.ptDraw_Text);
                }
                if (this.DisplayValue)
                {
                    string s = this.Value.ToString();
                    this.szValue = TextRenderer.MeasureText(s, this.fnt);
                    graphics.DrawString(s, this.fnt, this.br, (PointF)this.ptDraw_Value);
                }
            }
            this.Image = (System.Drawing.Image)this.bmpCurrent;
            this.Refresh();
        }
    }
}
