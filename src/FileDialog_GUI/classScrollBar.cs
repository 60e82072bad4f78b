/*
 * Models a horizontal or vertical scroll bar whose Value is clamped to Min..Max and whose image is
 * rebuilt lazily. Setting Value clears Refreshed and calls the parent region's recVisible_Set. The
 * next read of bmp redraws the track with a slider sized by Step_Large and placed by Value. It
 * also registers three rectangles (before the slider, the slider, after it) in cSweepAndPrune so a
 * point on the bar can be matched to one of them.
 */
using System.Drawing;

namespace FileDialog_GUI
{
    public class classScrollBar
    {
        public enum enuScrollBarType : int { Horizontal = 0, Vertical = 1, _num = 2 };
        public enum enuScrollBar_Regions : int { BeforeSlider = 0, Slider = 1, AfterSlider = 2, _num = 3 };
        /// <summary>
        /// Smallest slider length in pixels, applied both to the drawn slider and to its hit
        /// rectangle.
        /// </summary>
        private const int conSliderMinWidth = 5;
        /// <summary>
        /// Rebuilt on every bmp redraw; holds the three bar regions, each element's obj being an
        /// enuScrollBar_Regions value.
        /// </summary>
        public classSweepAndPrune cSweepAndPrune = new classSweepAndPrune();
        public Point ptGrab = new Point(-1, -1);        

        private bool bolGrab = false;
        public bool Grab { get { return bolGrab; } set { bolGrab = value; } }

        private double dblMax = 1;
        public double Max { get { return dblMax; } set { dblMax = value; } }

        private double dblMin = 0;
        public double Min { get { return dblMin; } set { dblMin = value; } }        

        private bool bolRefreshed  = false;
        public bool Refreshed { get { return bolRefreshed; } set { bolRefreshed = value; } }

        private double _dblValue = 0;
        /// <summary>
        /// NaN and unchanged values are ignored. The new value is clamped to Min..Max, the bar is
        /// marked for redraw and the parent's visible rectangle recomputed through the cParent set
        /// by the constructor.
        /// </summary>
        public double Value { get { return _dblValue; }
                              set {
                                    if(_dblValue != value && !double.IsNaN(value))  { 
                                        _dblValue = value;
                                        if(_dblValue < dblMin) _dblValue = dblMin;
                                        if(_dblValue > dblMax) _dblValue = dblMax;
                        
                                        Refreshed = false;                                        
                                        cParent.recVisible_Set();
                                    }
                                  }
                        }

        /// <summary>
        /// Fraction of the bar length taken by the slider; 0.2 gives a slider one fifth of the bar.
        /// </summary>
        private double dblStep_Large = 0.2;        
        public double Step_Large { get { return dblStep_Large; } set {  dblStep_Large = value; } }

        private double dblStep_Small = 0.2;        
        public double Step_Small { get { return dblStep_Small; } set {  dblStep_Small = value; } }

        public enuScrollBarType eType = enuScrollBarType.Horizontal;

        public classRegion cParent = null;

        private Bitmap _bmp = null;
        public classScrollBar(ref classRegion cRegionParent)
        {
            this.cParent = cRegionParent;
        }
        /// <summary>
        /// Redraws only when Refreshed is false, so setting recArea alone does not resize the image
        /// until Refreshed is cleared.
        /// </summary>
        public Bitmap bmp
        {
            get
            {                
                if(!Refreshed)
                {                    
                    cSweepAndPrune.lstElements.Clear();

                    switch (eType)
                    {
                        case enuScrollBarType.Horizontal:
                            {
                                Size        sz = recArea.Size;
                                // The slider travels over the bar length minus its own width,
                                // scaled by Value. Example: width 200, Step_Large 0.2 and Value
                                // 0.5 give a 40 px slider at x 80, so the regions span 0-80,
                                // 80-120 and 120-200.
                                int         iSliderWidth = (int)(sz.Width * dblStep_Large),
                                            iSliderlocation = (int)((sz.Width - iSliderWidth) * Value);

                                // The previous image is disposed before the new one replaces it.
                                if (_bmp != null) _bmp.Dispose();
                                _bmp = new Bitmap(sz.Width, sz.Height);                            
                                SolidBrush  br = cParent.brBackground;
                                Pen         pen = cParent.pForeground;

                                using (Graphics g = Graphics.FromImage(_bmp))                               
                                {
                                    g.FillRectangle(br, 0, 0, _bmp.Width, _bmp.Height);
                                    g.DrawRectangle(pen, 0, 0, _bmp.Width - 1, _bmp.Height - 1);

                                    // A slider shorter than conSliderMinWidth is drawn at that
                                    // width, e.g. a 20 px bar gives 4 px, drawn as 5 px.
                                    g.FillRectangle(cParent.brForeground,
                                                    iSliderlocation, 0,
                                                    iSliderWidth > conSliderMinWidth?iSliderWidth: conSliderMinWidth, sz.Height);
                                }

                                
                                // The three rectangles tile the whole bar with no gap, the
                                // after-slider part taking whatever remains.
                                classSweepAndPrune.classElement elementBeforeSlider = new classSweepAndPrune.classElement ();
                                elementBeforeSlider.obj = enuScrollBar_Regions.BeforeSlider;
                                elementBeforeSlider.rec = new Rectangle(0, 0, iSliderlocation, sz.Height);                                
                                cSweepAndPrune.Add(ref elementBeforeSlider);

                                classSweepAndPrune.classElement elementSlider = new classSweepAndPrune.classElement ();
                                elementSlider.obj = enuScrollBar_Regions.Slider;
                                elementSlider.rec = new Rectangle(iSliderlocation, 0, iSliderWidth > conSliderMinWidth?iSliderWidth: conSliderMinWidth, sz.Height);
                                cSweepAndPrune.Add(ref elementSlider);

                                classSweepAndPrune.classElement elementAfterSlider = new classSweepAndPrune.classElement ();
                                elementAfterSlider.obj = enuScrollBar_Regions.AfterSlider;
                                elementAfterSlider.rec = new Rectangle(iSliderlocation + (iSliderWidth > conSliderMinWidth?iSliderWidth: conSliderMinWidth),
                                                             0,
                                                             sz.Width - iSliderlocation - (iSliderWidth > conSliderMinWidth?iSliderWidth: conSliderMinWidth),
                                                             sz.Height);                                
                                cSweepAndPrune.Add(ref elementAfterSlider);
                                break;
                            }

                        case enuScrollBarType.Vertical:
                            {
                                Size        sz = recArea.Size;
                                // Same computation along the height: the slider is Step_Large of
                                // the height and its top is (height - slider height) * Value.
                                int         iSliderHeight = (int)(sz.Height * dblStep_Large),

                                            iSliderlocation = (int)((sz.Height - iSliderHeight) * Value);

                                if (_bmp != null) _bmp.Dispose();
                                _bmp = new Bitmap(sz.Width, sz.Height);                            
                                SolidBrush  br = cParent.brBackground;
                                Pen         pen = cParent.pForeground;

                                using (Graphics g = Graphics.FromImage(_bmp))                               
                                {
                                    g.FillRectangle(br, 0, 0, _bmp.Width, _bmp.Height);
                                    g.DrawRectangle(pen, 0, 0, _bmp.Width - 1, _bmp.Height - 1);

                                    g.FillRectangle(cParent.brForeground,
                                                    0, iSliderlocation,
                                                    sz.Width, iSliderHeight>conSliderMinWidth?iSliderHeight:conSliderMinWidth);
                                }


                                classSweepAndPrune.classElement elementBeforeSlider = new classSweepAndPrune.classElement();
                                elementBeforeSlider.obj = enuScrollBar_Regions.BeforeSlider;
                                elementBeforeSlider.rec = new Rectangle(0, 0, sz.Width, iSliderlocation);
                                cSweepAndPrune.Add(ref elementBeforeSlider);

                                classSweepAndPrune.classElement elementSlider = new classSweepAndPrune.classElement();
                                elementSlider.obj = enuScrollBar_Regions.Slider;
                                elementSlider.rec = new Rectangle(0, iSliderlocation, sz.Width, iSliderHeight>conSliderMinWidth?iSliderHeight:conSliderMinWidth);
                                cSweepAndPrune.Add(ref elementSlider);

                                classSweepAndPrune.classElement elementAfterSlider = new classSweepAndPrune.classElement();
                                elementAfterSlider.obj = enuScrollBar_Regions.AfterSlider;
                                elementAfterSlider.rec = new Rectangle(0,
                                                             iSliderlocation + (iSliderHeight > conSliderMinWidth? iSliderHeight: conSliderMinWidth),
                                                             sz.Width,
                                                             sz.Height - iSliderlocation - (iSliderHeight > conSliderMinWidth?iSliderHeight: conSliderMinWidth));
                                cSweepAndPrune.Add(ref elementAfterSlider);
                                break;
                            }
                    }


                    // With BlendBackground the background colour becomes transparent, leaving only
                    // the frame and slider visible.
                    if(cParent.BlendBackground) _bmp.MakeTransparent(cParent.brBackground.Color);
                    Refreshed = true;

                }
                return(this._bmp);
            }
        }

        /// <summary>
        /// Position and size of the bar; only the size is used when drawing.
        /// </summary>
        private Rectangle _recArea = new Rectangle();
        public  Rectangle recArea { get { return _recArea; } set { _recArea = value; } }
    }
}
