/*
 * Describes one rectangular area of a FileDialog_GUI window, named by an enuRegions value: its
 * place, its scrollable bitmap content, its buttons and its colours. Its place is kept both in
 * pixels and as percentages of the parent's size; ParentSizeChanged rebuilds the pixel rectangle
 * from those percentages, an anchor, or fixed edges. The content size compared with the rectangle
 * decides which scroll bars show, and recVisible_Update derives the visible part of the content
 * from the bars' Values. Changing the place, colours or font clears IsRefreshed, and each colour
 * change replaces its brush and pen.
 */
using System.Drawing;

namespace FileDialog_GUI
{
    public class classRegion
    {
        /// <summary>
        /// Names the region; recVisible_Set uses it to choose which of the parent's drawers redraws
        /// its buttons.
        /// </summary>
        public FileDialog_GUI.enuRegions Region;
        /// <summary>
        /// Read for sizes, colours, drawers and resize; the constructor dereferences it, so it must
        /// not be null.
        /// </summary>
        public FileDialog_GUI fd_Parent = null;

        #region Place

        /// <summary>
        /// The region's rectangle in pixels; set through rec, Location or size, or rebuilt by
        /// ParentSizeChanged.
        /// </summary>
        private Rectangle _rec = new Rectangle();
        /// <summary>
        /// rec as percentages of the parent's size; a parent of 400 by 300 and rec (40, 30, 200,
        /// 150) give (10, 10, 50, 50).
        /// </summary>
        public RectangleF PercentageForm = new RectangleF();
        /// <summary>
        /// When set, ParentSizeChanged takes left and top from the anchor point plus its offset
        /// instead of from PercentageForm.
        /// </summary>
        public classAnchor Anchor = null;
        /// <summary>
        /// Each IsFixed flag makes ParentSizeChanged keep that value of rec as it is.
        /// </summary>
        public bool IsFixedLeft = false;
        public bool IsFixedTop = false;
        public bool IsFixedWidth = false;
        public bool IsFixedHeight = false;

        #endregion

        #region Content

        public Bitmap bmp = null;
        /// <summary>
        /// Full size of the content; where it exceeds rec on a side, that side's scroll bar can
        /// show.
        /// </summary>
        private Size _szBmp = new Size();
        private Rectangle _recVisible = new Rectangle();
        /// <summary>
        /// Moved by the same amount as recVisible's corner each time recVisible_Update runs.
        /// </summary>
        public Point ptRecVisible_Offset = new Point();
        public bool bolRecVisible_OffSet_Valid = false;

        public classScrollBar cScrollBarH = null;
        public classScrollBar cScrollBarV = null;
        /// <summary>
        /// These only allow a bar; it shows only if the content is also larger than rec on that
        /// side.
        /// </summary>
        public bool ScrollBarH_Shown = true;
        public bool ScrollBarV_Shown = true;
        public int ScrollBarWidth = 12;

        /// <summary>
        /// Holds each button's area, with the button as the element's object.
        /// </summary>
        public classSweepAndPrune cSweepAndPrune = new classSweepAndPrune();
        public classButton btnSelected = null;

        #endregion

        #region Drawing

        private Color clrBackground;
        private Color clrForeground;
        private Font fnt = null;
        public bool BlendBackground = false;
        public bool DrawBorder = true;
        public bool IsRefreshed = false;
        public bool Highlight = false;

        #endregion

        /// <summary>
        /// cMe is needed because this cannot be passed by ref; the colours and font are set through
        /// their properties so that the brushes and pens exist from the start.
        /// </summary>
        public classRegion(FileDialog_GUI.enuRegions eRegion, ref FileDialog_GUI fdParent)
        {
            Region = eRegion;
            fd_Parent = fdParent;
            classRegion cMe = this;
            cScrollBarH = new classScrollBar(ref cMe);
            cScrollBarV = new classScrollBar(ref cMe);
            // Only the second bar is given the Vertical type.
            cScrollBarV.eType = classScrollBar.enuScrollBarType.Vertical;
            ColorBackground = fd_Parent.BackColor;
            ColorForeground = fd_Parent.ForeColor;
            font = fd_Parent.Font;
        }

        #region Place - Properties

        /// <summary>
        /// The setter keeps the previous percentages when the parent has no positive size, instead
        /// of storing infinite or NaN ones, then clears IsRefreshed and updates recVisible.
        /// </summary>
        public Rectangle rec
        {
            get { return _rec; }
            set
            {
                _rec = value;
                Size szParent = fd_Parent.Size;
                if (szParent.Width > 0 && szParent.Height > 0)
                    PercentageForm = new RectangleF(100f * _rec.Left  / szParent.Width,  100f * _rec.Top    / szParent.Height,
                                                    100f * _rec.Width / szParent.Width,  100f * _rec.Height / szParent.Height);
                IsRefreshed = false;
                recVisible_Update();
            }
        }
        public Point Location
        {
            get { return _rec.Location; }
            // Location and size both go through rec, so the percentages follow them too.
            set { rec = new Rectangle(value, _rec.Size); }
        }
        public Size size
        {
            get { return _rec.Size; }
            set { rec = new Rectangle(_rec.Location, value); }
        }

        /// <summary>
        /// Rebuilds rec for a new parent size; width and height always come from PercentageForm
        /// unless fixed, e.g. a width of 50 percent in an 800-wide parent gives 400.
        /// </summary>
        public void ParentSizeChanged()
        {
            Size szParent = fd_Parent.Size;
            Point ptAnchor = new Point();
            if (Anchor != null)
            {
                classAnchor.enuAnchorPoints eAP = Anchor.eAnchorPoint;
                // Left-column anchors give X 0, Top and Bottom give half the width, and the rest
                // the full width.
                ptAnchor.X = eAP == classAnchor.enuAnchorPoints.TopLeft || eAP == classAnchor.enuAnchorPoints.Left || eAP == classAnchor.enuAnchorPoints.BottomLeft
                           ? 0
                           : (eAP == classAnchor.enuAnchorPoints.Top || eAP == classAnchor.enuAnchorPoints.Bottom ? szParent.Width / 2 : szParent.Width);
                // Anchor points no later than TopRight in enuAnchorPoints order are on the top
                // row; Left and Right take half the height and the others the full height.
                ptAnchor.Y = eAP <= classAnchor.enuAnchorPoints.TopRight
                           ? 0
                           : (eAP == classAnchor.enuAnchorPoints.Right || eAP == classAnchor.enuAnchorPoints.Left ? szParent.Height / 2 : szParent.Height);
                // With a parent of 800 by 600, Bottom and an offset of (-100, -50) give the point
                // (300, 550).
                ptAnchor.Offset(Anchor.ptRelToAnchorPoint);
            }
            Rectangle recNew = new Rectangle(
                IsFixedLeft   ? _rec.Left   : (Anchor != null ? ptAnchor.X : (int)(PercentageForm.Left * szParent.Width  / 100f)),
                IsFixedTop    ? _rec.Top    : (Anchor != null ? ptAnchor.Y : (int)(PercentageForm.Top  * szParent.Height / 100f)),
                IsFixedWidth  ? _rec.Width  : (int)(PercentageForm.Width  * szParent.Width  / 100f),
                IsFixedHeight ? _rec.Height : (int)(PercentageForm.Height * szParent.Height / 100f));
            // Only a real change marks the region for redrawing.
            if (recNew != _rec)
            {
                _rec = recNew;
                IsRefreshed = false;
                recVisible_Update();
            }
            if (bmp == null) bmp = new Bitmap(_rec.Width, _rec.Height);    // blank until it is drawn
        }

        #endregion

        #region Content - Properties

        /// <summary>
        /// Notes which bars showed before the change, and asks the parent to lay out again only if
        /// a bar appears or disappears.
        /// </summary>
        public Size szBmp
        {
            get { return _szBmp; }
            set
            {
                bool bolH = ScrollBar_H, bolV = ScrollBar_V;
                _szBmp = value;
                recVisible_Update();
                if (bolH != ScrollBar_H || bolV != ScrollBar_V) fd_Parent.resize();  // scroll bars come or go
            }
        }
        public Rectangle recVisible
        {
            get { return _recVisible; }
        }

        // recVisible: the size of rec less the scroll bars, at each bar's Value of the hidden part of the content
        private void recVisible_Update()
        {
            // A rec of 200 by 100 with content 500 by 80 shows only the horizontal bar, leaving
            // 200 by 88 of content in view.
            Size szShown = new Size(_rec.Width  - (ScrollBar_V ? ScrollBarWidth : 0),
                                    _rec.Height - (ScrollBar_H ? ScrollBarWidth : 0));
            // Each bar's Value scales the hidden part: with Value 0.5, content 500 wide and 200
            // shown, the left edge is 150.
            Point ptNew = new Point(ScrollBar_H ? (int)(cScrollBarH.Value * (_szBmp.Width  - szShown.Width))  : 0,
                                    ScrollBar_V ? (int)(cScrollBarV.Value * (_szBmp.Height - szShown.Height)) : 0);
            // The change of corner, not the corner itself, is added to ptRecVisible_Offset.
            ptRecVisible_Offset.Offset(ptNew.X - _recVisible.X, ptNew.Y - _recVisible.Y);
            _recVisible = new Rectangle(ptNew, szShown);
            // Large steps are the fraction in view, 200 / 500 = 0.4 in that example, or 1.0 when
            // all the content fits.
            cScrollBarH.Step_Large = _szBmp.Width  > szShown.Width  ? szShown.Width  / (double)_szBmp.Width  : 1.0;
            cScrollBarV.Step_Large = _szBmp.Height > szShown.Height ? szShown.Height / (double)_szBmp.Height : 1.0;
        }

        /// <summary>
        /// Updates the visible part, then has the matching drawer redraw its buttons; other
        /// regions, or a drawer that is null, only get the update.
        /// </summary>
        public void recVisible_Set()
        {
            recVisible_Update();
            if (Region == FileDialog_GUI.enuRegions.DirTree && fd_Parent.cDrawer_DirTree != null)
                fd_Parent.cDrawer_DirTree.DrawButtonsOnScreen();
            else if (Region == FileDialog_GUI.enuRegions.ContentCurrentDirectory && fd_Parent.cDrawer_Content != null)
                fd_Parent.cDrawer_Content.DrawButtonsOnScreen(fd_Parent.cDrawer_Content.Style);
        }

        #endregion

        #region Scrolling

        /// <summary>
        /// True only when the bar is allowed and the content is wider than rec.
        /// </summary>
        public bool ScrollBar_H
        {
            get { return ScrollBarH_Shown && _szBmp.Width > _rec.Width; }
        }
        public bool ScrollBar_V
        {
            get { return ScrollBarV_Shown && _szBmp.Height > _rec.Height; }
        }
        /// <summary>
        /// Every read marks the bar as not refreshed before handing out its bitmap.
        /// </summary>
        public Bitmap ScrollBar_H_Image
        {
            get
            {
                cScrollBarH.Refreshed = false;              // its place or Step_Large may have changed
                return cScrollBarH.bmp;
            }
        }
        public Bitmap ScrollBar_V_Image
        {
            get
            {
                cScrollBarV.Refreshed = false;
                return cScrollBarV.bmp;
            }
        }
        /// <summary>
        /// Only the bar's Value changes here; recVisible is derived from that Value in
        /// recVisible_Update.
        /// </summary>
        public void Scroll_H(double dblAmount)
        {
            cScrollBarH.Value += dblAmount;
        }
        public void Scroll_V(double dblAmount)
        {
            cScrollBarV.Value += dblAmount;
        }

        #endregion

        #region Buttons

        /// <summary>
        /// The button and its sweep-and-prune element share the same rectangle, and the element's
        /// object is the button itself.
        /// </summary>
        public classButton Button_Add(Rectangle recArea, ref object obj)
        {
            classButton cBtn = new classButton();
            cBtn.cParentRegion = this;
            cBtn.recArea = recArea;
            cBtn.obj = obj;
            classSweepAndPrune.classElement cElement = new classSweepAndPrune.classElement();
            cElement.rec = recArea;
            cElement.obj = cBtn;
            cSweepAndPrune.Add(ref cElement);
            return cBtn;
        }

        #endregion

        #region Drawing - Properties

        /// <summary>
        /// Set only by the colour setters, which dispose the old ones, so a brush or pen should not
        /// be kept across a colour change.
        /// </summary>
        public SolidBrush brBackground { get; private set; }
        public SolidBrush brForeground { get; private set; }
        public Pen pBackground { get; private set; }
        public Pen pForeground { get; private set; }

        /// <summary>
        /// The old brush and pen are disposed before new ones of the colour are made.
        /// </summary>
        public Color ColorBackground
        {
            get { return clrBackground; }
            set
            {
                clrBackground = value;
                if (brBackground != null) brBackground.Dispose();
                if (pBackground != null) pBackground.Dispose();
                brBackground = new SolidBrush(value);
                pBackground = new Pen(value);
                IsRefreshed = false;
            }
        }
        public Color ColorForeground
        {
            get { return clrForeground; }
            set
            {
                clrForeground = value;
                if (brForeground != null) brForeground.Dispose();
                if (pForeground != null) pForeground.Dispose();
                brForeground = new SolidBrush(value);
                pForeground = new Pen(value);
                IsRefreshed = false;
            }
        }
        /// <summary>
        /// The font is only stored; the setter clears IsRefreshed so the region is drawn again.
        /// </summary>
        public Font font
        {
            get { return fnt; }
            set
            {
                fnt = value;
                IsRefreshed = false;
            }
        }

        #endregion
    }
}
