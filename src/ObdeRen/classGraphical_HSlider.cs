/*
 * Shows a background picture with a sprite that rides along a curve traced from a separate graph
 * bitmap, and maps horizontal mouse drags onto an integer Value between Min and Max. Dragging sets
 * Value, the Value setter calls Slider_Refresh, and Slider_Refresh turns the value into an x
 * position, looks up the curve's row for that column, and picks the next sprite frame. Draw then
 * builds a new bitmap from the background, the scaled sprite, an optional foreground overlay and
 * the optional caption and value text, and shows it as Image. bmpBackground, bmpBackground_Graph
 * and bmpSlider should all be set before Value changes or refresh is called, because
 * Slider_Refresh reads the curve table, the background and the frames directly.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ObdeRen
{
    public class classGraphical_HSlider : PictureBox
    {
        /// <summary>
        /// Pixel size of the value string as last measured by Draw, read through both Size_Value
        /// and sizeValue.
        /// </summary>
        private Size szValue;
        private Size szText;
        private string strText;
        /// <summary>
        /// Last bitmap built by Draw, kept so it can be disposed once its replacement is shown.
        /// </summary>
        private Bitmap bmpCurrent = null;
        /// <summary>
        /// For each column of the graph bitmap, the row of the first pixel in the line colour.
        /// evaluateNewBackground fills it and Slider_Refresh reads it.
        /// </summary>
        private int[] intGraph_Height = null;
        private double dblAspectRatio = 1.0;
        private bool bolMouseDown = false;
        private Point ptMouse = new Point();
        /// <summary>
        /// Sprite scale at the left edge and at the right edge of the control. Draw blends linearly
        /// between them by the sprite's x position.
        /// </summary>
        private double dblSlider_Scale_Left = 1.0;
        private double dblSlider_Scale_Right = 0.15;
        private bool bolDisplayValue = true;
        private bool bolDisplayText = true;
        private int _intValue = 0;
        private int intMax = 100;
        private int intMin = 0;
        /// <summary>
        /// Point on the traced curve, in control pixels, where the sprite is anchored.
        /// </summary>
        private Point _ptSlider_Screen = new Point();
        private bool bolAutoSetGraphColor = true;
        private Color clrGraph = Color.White;
        private Bitmap _bmpForeground = null;
        private Bitmap _bmpBackground = null;
        private Bitmap _bmpBackground_Graph = null;
        private bool bolAutoCycleSliderImage = true;
        /// <summary>
        /// Index into bmpSlider of the sprite frame that Draw uses.
        /// </summary>
        private int intSlider_BitmapIndex = 0;
        private Bitmap[] _bmpSlider = null;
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

        /// <summary>
        /// While a button is held, maps the pointer's x, clamped to 0..Width, linearly onto
        /// Min..Max and truncates the result. Example: Width 200, Min 0, Max 100 and the pointer at
        /// x 50 give 0.25 × 100 = 25. The clamp keeps the result inside the range that the Value
        /// setter accepts.
        /// </summary>
        private void ClassGraphical_HSlider_MouseMove(object sender, MouseEventArgs e)
        {
            if (!this.bolMouseDown)
                return;
            this.ptMouse.X = Math.Max(0, Math.Min(this.Width, e.X));
            double dblFraction = (double)this.ptMouse.X / (double)this.Width;
            double dblRange = (double)(this.Max - this.Min);
            this.Value = (int)((double)this.Min + dblFraction * dblRange);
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
                bool bolChanged = this.bolDisplayValue != value;
                this.bolDisplayValue = value;
                if (!bolChanged)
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
                bool bolChanged = this.bolDisplayText != value;
                this.bolDisplayText = value;
                if (!bolChanged)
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

        /// <summary>
        /// A value outside Min..Max is dropped with no change. The signed difference from the old
        /// value is passed on, so the sprite frame steps forward on an increase and back on a
        /// decrease. An unchanged value causes no redraw.
        /// </summary>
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
                bool bolChanged = this._intValue != value;
                int intDifference = value - this._intValue;
                this._intValue = value;
                if (!bolChanged)
                    return;
                this.Slider_Refresh(intDifference);
            }
        }

        /// <summary>
        /// Repositions and redraws with a zero difference, so the sprite frame stays the same.
        /// </summary>
        public void Slider_Refresh()
        {
            this.Slider_Refresh(0);
        }

        /// <summary>
        /// Converts the current value to an x position, looks up the curve row for that x, and
        /// scales the row from background-bitmap pixels to control pixels.
        /// </summary>
        private void Slider_Refresh(int intDifference)
        {
            double dblFraction = (double)(this.intValue - this.intMin) / (double)(this.intMax - this.intMin);
            int intSlider_X = (int)(dblFraction * this.Width);
            // Dividing by Width + 1 keeps x = Width just below the table length, and the clamps
            // catch anything that still falls outside. Example: Width 200 and 400 columns at x 100
            // give 100 / 201 × 400 = 199.0, which is index 199.
            int index = (int)((double)intSlider_X / (double)(this.Width + 1) * (double)this.intGraph_Height.Length);
            if (index < 0)
                index = 0;
            if (index >= this.intGraph_Height.Length)
                index = this.intGraph_Height.Length - 1;
            // The row is multiplied by Height / bmpBackground.Height, so the graph bitmap's rows
            // are read at the background bitmap's pixel scale.
            this._ptSlider_Screen = new Point(intSlider_X, (int)((double)this.intGraph_Height[index] * (double)this.Height / this.bmpBackground.Height));
            // The frame index wraps both ways. With 4 frames, stepping back from 0 gives (0 + 4 −
            // 1) % 4 = 3.
            if (this.bolAutoCycleSliderImage)
            {
                if (intDifference > 0)
                    this.intSlider_BitmapIndex = (this.intSlider_BitmapIndex + 1) % this.bmpSlider.Length;
                else if (intDifference < 0)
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
                bool bolChanged = string.Compare(value, this.strText) != 0;
                this.strText = value;
                if (!bolChanged)
                    return;
                this.Draw();
            }
        }

        /// <summary>
        /// A value not above Min is ignored, so Max stays greater than the Min at the time it is
        /// set.
        /// </summary>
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

        /// <summary>
        /// Only a switch from off to on rescans the graph bitmap.
        /// </summary>
        public bool AutoSetGraphColor
        {
            get
            {
                return this.bolAutoSetGraphColor;
            }
            set
            {
                bool bolSwitchedOn = value && value != this.bolAutoSetGraphColor;
                this.bolAutoSetGraphColor = value;
                if (!bolSwitchedOn)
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
            // Any change of colour rescans the graph bitmap.
            set
            {
                bool bolChanged = this.clrGraph != value;
                this.clrGraph = value;
                if (!bolChanged)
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
            // The colour of the top-left pixel is made transparent in the bitmap passed in, so the
            // caller's bitmap is changed. Draw stretches this overlay over the whole control.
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
                // Shown at once as the control image until Draw replaces it. Its pixel height also
                // sets the vertical scale used by Slider_Refresh.
                this._bmpBackground = value;
                this.Image = this._bmpBackground;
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
                // Setting the graph bitmap rebuilds the curve table straight away.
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
            // An index outside the frame array is ignored.
            set
            {
                if (value < 0 || value >= this.bmpSlider.Length)
                    return;
                bool bolChanged = value != this.intSlider_BitmapIndex;
                this.intSlider_BitmapIndex = value;
                if (!bolChanged)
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
                // Each non-null frame becomes transparent in its own top-left pixel colour, which
                // changes the bitmaps passed in.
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
                bool bolChanged = this._ptDraw_Value.X != value.X || this._ptDraw_Value.Y != value.Y;
                this._ptDraw_Value = value;
                if (!bolChanged)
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
                bool bolChanged = this._ptDraw_Text.X != value.X || this._ptDraw_Text.Y != value.Y;
                this._ptDraw_Text = value;
                if (!bolChanged)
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
                bool bolChanged = this.br != value;
                this.br = value;
                if (!bolChanged)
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
                bool bolChanged = this.fnt != value;
                this.fnt = value;
                if (!bolChanged)
                    return;
                this.Draw();
            }
        }

        /// <summary>
        /// Traces the curve. The top-left pixel gives the line colour, and for each column from 1
        /// onward the code stores the first row from the top with exactly that colour, or the
        /// bitmap height if no row matches. Column 0 holds the reference pixel itself, so it copies
        /// column 1. Example: if the line is first found at row 30 in column 5, intGraph_Height[5]
        /// = 30.
        /// </summary>
        private void evaluateNewBackground()
        {
            if (this.bmpBackground_Graph == null)
                return;
            this.intGraph_Height = new int[this.bmpBackground_Graph.Width];
            Color clrGraphLine = this.bmpBackground_Graph.GetPixel(0, 0);
            for (int x = 1; x < this.bmpBackground_Graph.Width; ++x)
            {
                int y;
                for (y = 0; y < this.bmpBackground_Graph.Height && this.bmpBackground_Graph.GetPixel(x, y) != clrGraphLine; ++y)
                    ;
                this.intGraph_Height[x] = y;
            }
            this.intGraph_Height[0] = this.intGraph_Height[1];
        }

        /// <summary>
        /// Uses double division, so a zero height gives infinity rather than an exception.
        /// </summary>
        private void setAspectRatio()
        {
            this.dblAspectRatio = (double)this.Width / (double)this.Height;
        }

        /// <summary>
        /// Recomputes the sprite position and redraws without changing the sprite frame.
        /// </summary>
        public void refresh()
        {
            this.Slider_Refresh();
            this.Draw();
        }

        /// <summary>
        /// Builds a new bitmap in layer order: stretched background, scaled sprite frame, stretched
        /// foreground, caption text, then value text. Nothing is drawn until both the sprite frames
        /// and the background are set.
        /// </summary>
        private void Draw()
        {
            if (this.bmpSlider == null || this.bmpBackground == null)
                return;
            Bitmap bmpPrevious = this.bmpCurrent;
            this.bmpCurrent = new Bitmap(this.Size.Width, this.Size.Height);
            // The current frame is first copied into a bitmap of the same size, which is disposed
            // after it has been drawn.
            Bitmap bmp = new Bitmap(this.bmpSlider[this.intSlider_BitmapIndex].Width, this.bmpSlider[this.intSlider_BitmapIndex].Height);
            using (Graphics graphics = Graphics.FromImage(bmp))
            {
                Rectangle recSource = new Rectangle(new Point(0, 0), this.bmpSlider[this.intSlider_BitmapIndex].Size);
                Rectangle recDest = new Rectangle(new Point(0, 0), bmp.Size);
                graphics.DrawImage(this.bmpSlider[this.intSlider_BitmapIndex], recDest, recSource, GraphicsUnit.Pixel);
            }
            using (Graphics graphics = Graphics.FromImage(this.bmpCurrent))
            {
                Rectangle recSource = new Rectangle(new Point(0, 0), this.bmpBackground.Size);
                Rectangle recDest = new Rectangle(new Point(0, 0), this.Size);
                graphics.DrawImage(this.bmpBackground, recDest, recSource, GraphicsUnit.Pixel);
                // A single scale for both axes, taken from the summed sides. Example: a 400×100
                // background shown at 200×50 gives 250 / 500 = 0.5.
                double dblDisplayScale = (double)(recDest.Width + recDest.Height) / (double)(recSource.Width + recSource.Height);
                // Blends linearly from Slider_Scale_Left at x = 0 to Slider_Scale_Right at x =
                // Width. With the defaults 1.0 and 0.15 at mid-width this gives 0.15 + 0.85 × 0.5
                // = 0.575, and a display scale of 0.5 brings it to 0.2875.
                double dblSliderScale = (this.dblSlider_Scale_Right + (this.dblSlider_Scale_Left - this.dblSlider_Scale_Right) * ((double)(recDest.Width - this.ptSlider_Screen.X) / (double)recDest.Width)) * dblDisplayScale;
                recSource = new Rectangle(new Point(0, 0), this.bmpSlider[this.intSlider_BitmapIndex].Size);
                Size szSlider = new Size((int)((double)this.bmpSlider[this.intSlider_BitmapIndex].Width * dblSliderScale), (int)((double)this.bmpSlider[this.intSlider_BitmapIndex].Height * dblSliderScale));
                // Centres the sprite horizontally on the curve point, with 80% of its height above
                // the point.
                Point ptSlider = new Point(this.ptSlider_Screen.X - szSlider.Width / 2, this.ptSlider_Screen.Y - (int)((double)szSlider.Height * 0.8));
                recDest = new Rectangle(ptSlider, szSlider);
                graphics.DrawImage(bmp, recDest, recSource, GraphicsUnit.Pixel);
                bmp.Dispose();
                if (this.bmpForeground != null)
                {
                    recSource = new Rectangle(new Point(0, 0), this.bmpForeground.Size);
                    recDest = new Rectangle(new Point(0, 0), this.Size);
                    graphics.DrawImage(this.bmpForeground, recDest, recSource, GraphicsUnit.Pixel);
                }
                if (this.DisplayText && this.strText != null && this.strText.Length > 0)
                {
                    // The measured sizes are stored for callers through sizeText and sizeValue, so
                    // they only describe the most recent draw.
                    this.szText = TextRenderer.MeasureText(this.strText, this.fnt);
                    graphics.DrawString(this.strText, this.fnt, this.br, this.ptDraw_Text);
                }
                if (this.DisplayValue)
                {
                    string strValue = this.Value.ToString();
                    this.szValue = TextRenderer.MeasureText(strValue, this.fnt);
                    graphics.DrawString(strValue, this.fnt, this.br, this.ptDraw_Value);
                }
            }
            // The old bitmap is disposed only after Image points to the new one. bmpPrevious is
            // only ever an earlier bitmap from Draw, never the background, so the background stays
            // alive.
            this.Image = this.bmpCurrent;
            if (bmpPrevious != null) bmpPrevious.Dispose();
            this.Refresh();
        }
    }
}
