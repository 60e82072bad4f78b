/*
 * Draws a 3x3 pad inside a PictureBox: eight arrows in the outer cells and a step size shown for a
 * while in the middle cell. The arrow under the mouse is highlighted, and the mouse wheel changes
 * the step size. A cached bitmap holding every allowed arrow in its normal color is built when
 * first needed. Highlight and step-size pictures are copies of that cache with one extra layer
 * drawn on top. Every path in this class sets Image either to the cache or to a private copy, and
 * disposes the old copy before replacing it. A click goes to one assignable handler, which can
 * read eDirection to learn which arrow was under the mouse.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace ObdeRen
{
    public class picDirectionButtons: PictureBox
    {
        /// <summary>
        /// Middle third of the control in both axes, recomputed on each resize. MouseMove compares
        /// the pointer against its edges to choose a direction.
        /// </summary>
        private Rectangle recCenter = new Rectangle();
        /// <summary>
        /// Each step-size draw restarts this timer. When it ticks, the number is wiped by showing
        /// the plain cache again.
        /// </summary>
        private Timer tmrEraseStepSize = new Timer();


        /// <summary>
        /// Backing field of the cache. Null means the next read of bmpDull rebuilds it at the
        /// current size and colors.
        /// </summary>
        private Bitmap _bmpDull = null;
        /// <summary>
        /// _numDir here means that no arrow is highlighted.
        /// </summary>
        private enuDirections _eHighLight = enuDirections._numDir;
        private bool bolAllowCrossDirections = true;
        private bool bolAllowCornerDirections = true;
        private Color clrArrowsDull = Color.White;
        private Color clrArrowHighlight = Color.Yellow;
        private Color clrBackground = Color.Gray;
        private Int32 intStepSize = 10;
        private Font fnt = new Font("ms sans-serif", 10f);
        private Color clrTextColor = Color.Black;

        /// <summary>
        /// Image with all allowed arrows drawn in their normal color
        /// </summary>
        private Bitmap bmpDull
        {
            get
            {
                if (_bmpDull == null)
                {
                    _bmpDull = new Bitmap(Width, Height);
                    using (Graphics g = Graphics.FromImage(_bmpDull))
                    {
                        g.FillRectangle(new SolidBrush(clrBackground), new RectangleF(0, 0, _bmpDull.Width, _bmpDull.Height));
                        for (int i = 0; i < (int)enuDirections._numDir; i++)
                        {
                            // The enum alternates cross and diagonal directions, so odd values are
                            // diagonals. Each of the two Allow flags adds or removes four arrows.
                            bool bolCorner = (i % 2 == 1);
                            if ((bolCorner && AllowCornerDirections) || (!bolCorner && AllowCrossDirections))
                            {
                                enuDirections eDir = (enuDirections)i;
                                Bitmap bmp = Arrow_Draw(eDir, colorArrows_Dull, colorBackground);
                                Point pt = ArrowCenter(eDir);
                                // Centers the arrow bitmap on its cell. For East in a 90x60
                                // control the center is (75,30) and the image is 27x18, so it is
                                // drawn at (75-13, 30-9) = (62,21).
                                g.DrawImage(bmp, new PointF(pt.X - (bmp.Width / 2), pt.Y - (bmp.Height / 2)));
                                // Each arrow bitmap is a new allocation from Arrow_Draw and is
                                // released once it has been copied onto the cache.
                                bmp.Dispose();
                            }
                        }
                    }
                }

                return _bmpDull;
            }
            set
            {
                // Assigning null makes the next read rebuild the cache.
                _bmpDull = value;
            }
        }

        /// <summary>
        /// enum Direction
        /// </summary>
        public enum enuDirections
        {
            /// <summary>
            /// Values run clockwise on screen from East in 45-degree steps. Even values are cross
            /// directions and odd values are diagonals, and the drawing and highlight checks rely
            /// on this.
            /// </summary>
            East,
            SouthEast,
            South,
            SouthWest,
            West,
            NorthWest,
            North,
            NorthEast,
            /// <summary>
            /// Count of real directions. It serves as the loop bound and as the value for nothing
            /// highlighted.
            /// </summary>
            _numDir
        }

        /// <summary>
        /// Direction under the mouse right now, or _numDir. Read it inside the click handler to
        /// know which arrow was pressed.
        /// </summary>
        public enuDirections eDirection
        {
            get { return _eHighLight; }
        }

        private enuDirections eHighLight
        {
            get { return _eHighLight; }
            set
            {
                // Redraws only on a change, so moving inside one cell does nothing. The picture
                // starts from a fresh copy of the cache, so a step size being shown is wiped by a
                // highlight change.
                if (_eHighLight != value)
                {
                    Bitmap bmp = new Bitmap(bmpDull);

                    // _numDir is 8, which is even, so it counts as a cross direction. With cross
                    // arrows disabled it reaches the else branch, which gives the same result: no
                    // highlight and the plain cache.
                    bool bolCorner = ((Int32)(value) % 2 == 1);
                    if ((bolCorner && AllowCornerDirections) || (!bolCorner && AllowCrossDirections))
                    {
                        _eHighLight = value;
                        if (_eHighLight != enuDirections._numDir)
                        {
                            using (Graphics g = Graphics.FromImage(bmp))
                            {
                                Bitmap bmpFore = Arrow_Draw(_eHighLight, colorArrows_Highlight, clrBackground);
                                Point pt = ArrowCenter(_eHighLight);
                                g.DrawImage(bmpFore, new PointF(pt.X - (bmpFore.Width / 2), pt.Y - (bmpFore.Height / 2)));
                                bmpFore.Dispose();
                            }
                        }

                        // Only a private copy is disposed. The cache stays alive because later
                        // pictures are copied from it.
                        if (Image != null && Image != _bmpDull) Image.Dispose();
                        Image = bmp;
                    }
                    else
                    {
                        // A disallowed direction clears the highlight instead of being stored.
                        _eHighLight = enuDirections._numDir;
                        bmp.Dispose();
                        if (Image != null && Image != _bmpDull) Image.Dispose();
                        Image = bmpDull;
                    }


                }



            }
        }

        /// <summary>
        /// TRUE = north, south, east and west arrows are shown and can be highlighted
        /// </summary>
        public bool AllowCrossDirections
        {
            get { return bolAllowCrossDirections; }
            set
            {
                // Rebuilding at once shows or hides the four cross arrows. _eHighLight itself is
                // left as it was.
                bolAllowCrossDirections = value;
                bmpDull = null;
                Redraw();
            }
        }

        /// <summary>
        /// TRUE = diagonal arrows are shown and can be highlighted
        /// </summary>
        public bool AllowCornerDirections
        {
            get { return bolAllowCornerDirections; }
            set
            {
                // Same as AllowCrossDirections, but for the four diagonal arrows.
                bolAllowCornerDirections = value;
                bmpDull = null;
                Redraw();
            }
        }

        /// <summary>
        /// Font used for drawing text
        /// </summary>
        public Font font
        {
            get { return fnt; }
            set
            {
                // Nothing is redrawn here. The new font shows the next time the step size is
                // drawn.
                fnt = value;
            }
        }

        /// <summary>
        /// Color of text displaying step size
        /// </summary>
        public Color TextColor
        {
            get { return clrTextColor; }
            set
            {
                // Takes effect on the next step-size draw.
                clrTextColor = value;
            }
        }






        /// <summary>
        /// Returns color used to paint buttons (normal)
        /// </summary>
        public Color colorArrows_Dull
        {
            get { return clrArrowsDull; }
            set
            {
                clrArrowsDull = value;
                bmpDull = null;
                Redraw();
            }
        }

        /// <summary>
        /// Returns color used to paint highlighted button
        /// </summary>
        public Color colorArrows_Highlight
        {
            get { return clrArrowHighlight; }
            set
            {
                clrArrowHighlight = value;
                // The cache does not use this color. The new color shows on the next highlight
                // change.
                bmpDull = null;
                Redraw();
            }
        }

        /// <summary>
        /// Returns the background color of buttons
        /// </summary>
        public Color colorBackground
        {
            get { return clrBackground; }
            set
            {
                clrBackground = value;
                bmpDull = null;
                Redraw();
            }
        }

        /// <summary>
        /// Increments or Decrements StepSize
        /// </summary>
        private void StepSize_Inc()
        {
            // No upper bound is applied.
            StepSize += 1;
        }

        private void StepSize_Dec()
        {
            // Keeps the step size at 1 or more on this path. The public setter accepts any value.
            if (intStepSize > 1)
                StepSize -= 1;
        }

        /// <summary>
        /// Returns or Sets current StepSize
        /// This action will draw the value inside the middle button
        /// </summary>
        public Int32 StepSize
        {
            get { return intStepSize; }
            set
            {
                intStepSize = value;
                // Every assignment shows the number in the center for four seconds.
                StepSize_Draw();
            }
        }

        /// <summary>
        /// Draws StepSize value in Center button
        /// </summary>
        private void StepSize_Draw()
        {
            // Disabling and then enabling the timer restarts its full interval. Repeated wheel
            // steps therefore keep the number visible until four seconds after the last one.
            tmrEraseStepSize.Enabled = false;

            Bitmap bmp = new Bitmap(bmpDull);
            using (Graphics g = Graphics.FromImage(bmp))
            {
                string str = intStepSize.ToString();
                Size size = TextRenderer.MeasureText(str, fnt);
                // Centers the text in the control. For example, a 20x15 text in a 90x60 control is
                // drawn at ((90-20)/2, (60-15)/2) = (35,22).
                g.DrawString(str, fnt, new SolidBrush(clrTextColor), new Point((Width - size.Width) / 2, (Height - size.Height) / 2));
            }

            if (Image != null && Image != _bmpDull) Image.Dispose();
            Image = bmp;

            tmrEraseStepSize.Enabled = true;
        }

        private Point ArrowCenter(enuDirections eDir)
        {
            // Each axis takes 1/6, 1/2 or 5/6 of the size, which are the centers of the three
            // thirds. Directions missing from a switch keep the middle value. For 90x60: NorthWest
            // gives (15,10), South gives (45,50) and East gives (75,30).
            Int32 intWidth = Width / 2;
            Int32 intHeight = Height / 2;

            switch (eDir)
            {
                case enuDirections.East:
                case enuDirections.SouthEast:
                case enuDirections.NorthEast:
                    intWidth = (Int32)((double)Width * 5D / 6D);
                    break;
                case enuDirections.SouthWest:
                case enuDirections.West:
                case enuDirections.NorthWest:
                    intWidth = (Int32)((double)Width * 1D / 6D);
                    break;
            }


            switch (eDir)
            {
                case enuDirections.SouthWest:
                case enuDirections.South:
                case enuDirections.SouthEast:
                    intHeight = (Int32)((double)Height * 5D / 6D);
                    break;
                case enuDirections.NorthWest:
                case enuDirections.North:
                case enuDirections.NorthEast:
                    intHeight = (Int32)((double)Height * 1D / 6D);
                    break;
            }


            return (new Point(intWidth, intHeight));
        }

        /// <summary>
        /// Draws an arrow of the given direction with given colors
        /// _numDir = no arrow drawn, returns null
        /// </summary>
        private Bitmap Arrow_Draw(enuDirections eDir, Color clrForeground, Color clrBackground)
        {
            // Only East, South and NorthEast are drawn directly; the other five are flips or
            // rotations of those. Each bitmap is 30% of the control size on each axis. The caller
            // owns it and must dispose it.
            switch (eDir)
            {
                case enuDirections.East:
                    Bitmap bmp = new Bitmap((Int32)((double)Width * 0.3), (Int32)((double)Height * 0.3));
                    using (Graphics g = Graphics.FromImage(bmp))
                    {
                        g.FillRectangle(new SolidBrush(clrBackground), new RectangleF(0, 0, bmp.Width, bmp.Height));

                        // For a 27x18 bitmap the outline runs (27,9) tip, (13,18), (13,10),
                        // (0,10), (0,7), (13,7), (13,0). That forms a head from x=13 to the right
                        // edge and a shaft between 40% and 60% of the height.
                        Point ptRight = new Point(bmp.Width, (Int32)((double)bmp.Height * 0.5));

                        Point ptBottom = new Point((Int32)((double)bmp.Width * 0.5), bmp.Height);
                        Point ptBottomJoin = new Point(ptBottom.X, (Int32)((double)bmp.Height * 0.6));
                        Point ptBottomLeft = new Point(0, ptBottomJoin.Y);

                        Point ptCenterBottom = new Point(ptBottomLeft.X, (Int32)((double)bmp.Height * 0.4));
                        Point ptCenterBottomRight = new Point(ptBottomJoin.X, ptCenterBottom.Y);

                        Point ptTop = new Point(ptBottom.X, 0);

                        Point[] arrHeadPoints = new Point[] {ptRight, ptBottom, ptBottomJoin, ptBottomLeft, ptCenterBottom,
                                                         ptCenterBottomRight, ptTop};

                        GraphicsPath _GraphicsPath = new GraphicsPath();
                        _GraphicsPath.AddPolygon(arrHeadPoints);
                        g.FillPath(new SolidBrush(clrForeground), _GraphicsPath);
                        _GraphicsPath.Dispose();
                    }

                    return bmp;

                case enuDirections.West:
                    Bitmap bmpWest = Arrow_Draw(enuDirections.East, clrForeground, clrBackground);
                    // A horizontal mirror turns the East arrow into West.
                    bmpWest.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    return bmpWest;

                case enuDirections.South:
                    Bitmap bmpSouth = new Bitmap((Int32)((double)Width * 0.3), (Int32)((double)Height * 0.3));
                    using (Graphics g = Graphics.FromImage(bmpSouth))
                    {
                        g.FillRectangle(new SolidBrush(clrBackground), new RectangleF(0, 0, bmpSouth.Width, bmpSouth.Height));

                        // The tip sits at the bottom middle, the wide edge of the head lies at
                        // half height, and the shaft spans 40% to 60% of the width up to the top
                        // edge.
                        Point ptCenter = new Point((Int32)((double)bmpSouth.Width * 0.5), bmpSouth.Height);
                        Point ptRight = new Point(bmpSouth.Width, (Int32)((double)bmpSouth.Height * 0.5));
                        Point ptRightJoin = new Point((Int32)((double)bmpSouth.Width * 0.6), ptRight.Y);
                        Point ptTopRight = new Point(ptRightJoin.X, 0);

                        Point ptTopLeft = new Point((Int32)((double)bmpSouth.Width * 0.4), ptTopRight.Y);
                        Point ptTopLeftDown = new Point(ptTopLeft.X, ptRightJoin.Y);

                        Point ptLeft = new Point(0, ptTopLeftDown.Y);

                        Point[] arrHeadPoints = new Point[] {ptCenter, ptRight, ptRightJoin, ptTopRight, ptTopLeft, ptTopLeftDown, ptLeft};

                        GraphicsPath _GraphicsPath = new GraphicsPath();
                        _GraphicsPath.AddPolygon(arrHeadPoints);
                        g.FillPath(new SolidBrush(clrForeground), _GraphicsPath);
                        _GraphicsPath.Dispose();
                    }


                    return bmpSouth;

                case enuDirections.North:
                    Bitmap bmpNorth = Arrow_Draw(enuDirections.South, clrForeground, clrBackground);
                    // Rotating by 180 degrees and then flipping in X is a vertical flip, which
                    // makes the downward arrow point up.
                    bmpNorth.RotateFlip(RotateFlipType.Rotate180FlipX);
                    return bmpNorth;

                case enuDirections.NorthEast:
                    Bitmap bmpNorthEast = new Bitmap((Int32)((double)Width * 0.3), (Int32)((double)Height * 0.3));

                    // Quarter-size insets used to shape the diagonal arrow, for example 6 and 4
                    // for a 27x18 bitmap.
                    int intTKWidth = (Int32)((double)bmpNorthEast.Width / 4D);
                    int intTKHeight = (Int32)((double)bmpNorthEast.Height / 4D);

                    using (Graphics g = Graphics.FromImage(bmpNorthEast))
                    {
                        g.FillRectangle(new SolidBrush(clrBackground), new RectangleF(0, 0, bmpNorthEast.Width, bmpNorthEast.Height));
                        // The outline starts near the top-right corner, which is the arrow's tip,
                        // runs down the right side, and then cuts back across to the bottom left.
                        Point ptRight = new Point(bmpNorthEast.Width - 1, 1);
                        Point ptRightBottom = new Point(ptRight.X, bmpNorthEast.Height - intTKHeight);

                        Point ptBottomRight = new Point(bmpNorthEast.Width - intTKWidth, bmpNorthEast.Height / 2);
                        Point ptBottomRightLeft = new Point(intTKWidth, bmpNorthEast.Height);

                        Point ptBottomLeft = new Point(0, bmpNorthEast.Height - intTKHeight);

                        Point ptCenter = new Point(bmpNorthEast.Width / 2, intTKHeight);

                        Point ptTK = new Point(intTKHeight, 1);

                        Point[] arrHeadPoints = new Point[] {ptRight, ptRightBottom, ptBottomRight, ptBottomRightLeft, ptBottomLeft, ptCenter, ptCenter, ptTK};

                        GraphicsPath _GraphicsPath = new GraphicsPath();
                        _GraphicsPath.AddPolygon(arrHeadPoints);
                        g.FillPath(new SolidBrush(clrForeground), _GraphicsPath);
                        _GraphicsPath.Dispose();
                    }

                    return bmpNorthEast;

                case enuDirections.NorthWest:
                    Bitmap bmp_NW = Arrow_Draw(enuDirections.NorthEast, clrForeground, clrBackground);
                    // A horizontal mirror turns NorthEast into NorthWest.
                    bmp_NW.RotateFlip(RotateFlipType.RotateNoneFlipX);
                    return bmp_NW;

                case enuDirections.SouthWest:
                    Bitmap bmp_SW = Arrow_Draw(enuDirections.NorthEast, clrForeground, clrBackground);
                    // A 180-degree rotation turns NorthEast into SouthWest.
                    bmp_SW.RotateFlip(RotateFlipType.Rotate180FlipNone);
                    return bmp_SW;

                case enuDirections.SouthEast:
                    Bitmap bmpSE = Arrow_Draw(enuDirections.NorthEast, clrForeground, clrBackground);
                    // A vertical flip turns NorthEast into SouthEast.
                    bmpSE.RotateFlip(RotateFlipType.Rotate180FlipX);
                    return bmpSE;

                default:
                    // This covers _numDir. Callers in this class never pass it here.
                    return null;
            }
        }

        public picDirectionButtons()
        {
            // In milliseconds, so the step size stays visible for four seconds.
            tmrEraseStepSize.Interval = 4000;
            tmrEraseStepSize.Tick += TmrEraseStepSize_Tick;
            SizeChanged += PicDirectionButtons_SizeChanged;
            MouseMove += PicDirectionButtons_MouseMove;
            MouseWheel += PicDirectionButtons_MouseWheel;
            MouseLeave += PicDirectionButtons_MouseLeave;
            MouseClick += PicDirectionButtons_MouseClick;
        }

        public void Redraw()
        {
            // Disposes the copy being shown and then the cache. Reading bmpDull afterward rebuilds
            // the cache at the current size and colors.
            if (Image != null && Image != _bmpDull) Image.Dispose();
            if (_bmpDull != null) _bmpDull.Dispose();
            _bmpDull = null;
            Image = bmpDull;
        }

        /// <summary>
        /// A single delegate instead of an event, so assigning replaces any earlier handler.
        /// </summary>
        private EventHandler _eventHandler_click = null;
        public EventHandler eventhandler_click
        {
            get { return _eventHandler_click; }
            set
            {
                _eventHandler_click = value;
            }
        }

        private void TmrEraseStepSize_Tick(object sender, EventArgs e)

        {
            // Disabled again so that the timer fires once per step-size draw.
            tmrEraseStepSize.Enabled = false;
            if (Image != null && Image != _bmpDull) Image.Dispose();
            Image = bmpDull;
        }

        private void PicDirectionButtons_MouseClick(object sender, MouseEventArgs e)
        {
            // Fires for any click, including one on the center cell, with a new empty EventArgs.
            if (eventhandler_click != null)
                eventhandler_click(this, new EventArgs());
        }

        private void PicDirectionButtons_MouseWheel(object sender, MouseEventArgs e)
        {
            // A wheel turn up increments the step size. A turn down, or a zero delta, decrements
            // it.
            if (e.Delta > 0)
                StepSize_Inc();
            else
                StepSize_Dec();
        }

        private void PicDirectionButtons_MouseMove(object sender, MouseEventArgs e)
        {


            // The left, middle and right columns are split at recCenter's edges. For 90x60 the
            // center cell is x 30 to 60 and y 20 to 40. A point at (10,50) is SouthWest, and
            // (10,40) is West because the comparison is strict.
            if (e.X < recCenter.Left)
            {
                if (e.Y > recCenter.Bottom)
                    eHighLight = enuDirections.SouthWest;
                else if (e.Y > recCenter.Top)
                    eHighLight = enuDirections.West;
                else
                    eHighLight = enuDirections.NorthWest;

            }
            else if (e.X < recCenter.Right)
            {
                // Inside the center cell no arrow is highlighted.
                if (e.Y < recCenter.Top)
                    eHighLight = enuDirections.North;
                else if (e.Y > recCenter.Bottom)
                    eHighLight = enuDirections.South;
                else
                    eHighLight = enuDirections._numDir;

            }
            else
            {
                if (e.Y > recCenter.Bottom)
                    eHighLight = enuDirections.SouthEast;
                else if (e.Y > recCenter.Top)
                    eHighLight = enuDirections.East;
                else
                    eHighLight = enuDirections.NorthEast;

            }


        }

        private void PicDirectionButtons_MouseLeave(object sender, EventArgs e)
        {
            // Writes the field directly instead of going through the setter. Because the stored
            // value is now _numDir, moving back into the same cell counts as a change and redraws
            // the highlight.
            _eHighLight = enuDirections._numDir;
            if (Image != null && Image != _bmpDull) Image.Dispose();
            Image = bmpDull;
        }



        /// <summary>
        /// Size of the control changed: recalculates the center button
        /// </summary>
        private void PicDirectionButtons_SizeChanged(object sender, EventArgs e)
        {
            // Keeps the control at least 10x10, so each arrow bitmap is at least 3x3 pixels and
            // each third at least 3 pixels wide.
            if (Height < 10)
                Height = 10;
            if (Width < 10) Width = 10;

            // For a 90x60 control the center cell becomes (30,20,30,20), so its Right is 60 and
            // its Bottom is 40.
            recCenter = new Rectangle((Int32)((double)Width / 3D), (Int32)((double)Height / 3D), (Int32)((double)Width / 3D), (Int32)((double)Height / 3D));
            Redraw();
        }
    }
}
