/*
 * Lays out and paints the directory tree region. Each directory item becomes a text button plus an
 * expand/collapse arrow button, indented by depth and stacked top to bottom, and every button is
 * registered in the region's sweep-and-prune index. Draw runs a full layout when Refreshed is
 * false and otherwise repaints only buttons whose own Refreshed flag is cleared.
 * DrawButtonsOnScreen renders the part of the tree around the visible rectangle into an oversized
 * region bitmap and reuses it while the visible window stays inside that margin.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace FileDialog_GUI
{
    public class classDraw_DirTree
    {
        /// <summary>
        /// Arrow images shared by all instances and built together by DrawExpandedCollapsedBitmaps;
        /// a null bmpCollapsed is the signal that all four need building.
        /// </summary>
        private static Bitmap bmpExpanded;
        private static Bitmap bmpCollapsed;
        private static Bitmap bmpExpanded_Highlight;
        private static Bitmap bmpCollapsed_Highlight;
        /// <summary>
        /// Incremented once per rendering pass of DrawButtonsOnScreen and stamped into each button
        /// drawn in that pass.
        /// </summary>
        public static uint untDirTreeButton_State_Counter = 0;
        /// <summary>
        /// Setting false also drops the collapsed arrow, so the next layout rebuilds all four arrow
        /// bitmaps from the region's current brushes and pens.
        /// </summary>
        public bool Refreshed
        {
            get => bolRefreshed;
            set
            {
                bolRefreshed = value;
                if (!bolRefreshed) bmpCollapsed = null;
            }
        }

        /// <summary>
        /// Horizontal pixels per tree level: an item with n parents starts at (1 + n) * 15, e.g. 45
        /// at depth 2, leaving room for its arrow to the left.
        /// </summary>
        public int intIndentStepSize = 15;
        private int intVIndent = 2;

        /// <summary>
        /// Running bottom-right of the laid-out content: X is the widest right edge so far and Y
        /// the top of the next row.
        /// </summary>
        private Point ptBR = new Point();

        private classRegion cRegDirTree = null;

        private bool bolRefreshed = false;

        private classDraw_DirTree cMyRef = null;

        /// <summary>
        /// Buttons painted into the region bitmap by the last DrawButtonsOnScreen; Draw's quick
        /// path repaints only from this list.
        /// </summary>
        System.Collections.Generic.List<classButton> lstBtnOnScreen = new System.Collections.Generic.List<classButton>();
        /// <summary>
        /// Set while DrawButtonsOnScreen runs, so a call made while it is already running returns
        /// at once.
        /// </summary>
        bool bolDrawButtons = false;

        public classDraw_DirTree(ref classRegion RegDirTree)
        {
            cRegDirTree = RegDirTree;
            cMyRef = this;
        }

        private SolidBrush brBackground { get => cRegDirTree.brBackground; }
        private SolidBrush brForeground { get => cRegDirTree.brForeground; }
        private Pen pForeground { get => cRegDirTree.pForeground; }
        private Pen pBackground { get => cRegDirTree.pBackground; }

        public void Draw(ref classTreeItem cTI_Root)
        {
            if (cTI_Root == null) return;
            if (Refreshed)
            {
                using (Graphics g = Graphics.FromImage(cRegDirTree.bmp))
                {
                    // Quick path: only buttons whose Refreshed flag was cleared, e.g. by a toggle
                    // or highlight change, are copied again at their ptDraw.
                    for (int i = 0; i < lstBtnOnScreen.Count; i++)
                    {
                        classButton cBtn = lstBtnOnScreen[i];
                        if (!cBtn.Refreshed)
                        {
                            Bitmap bmp = (!cBtn.HighLight) && (!cBtn.Toggled) ? cBtn.bmp : cBtn.bmpHighlight;
                            g.DrawImage(bmp, cBtn.ptDraw);
                            cBtn.Refreshed = true;
                        }
                    }
                }
            }
            else
            {
                // For a full layout, the index and the button list are rebuilt from scratch, and
                // layout starts one pixel in from the top-left.
                lstBtnOnScreen.Clear();
                cRegDirTree.cSweepAndPrune.lstElements.Clear();
                ptBR = new Point(1, 1);
                Draw_Recurse(ref cTI_Root);
                // Each scroll bar is needed when content overflows that axis, and the other axis
                // then loses its width. E.g. a 200x300 region with content to (150, 500) and a bar
                // width of 16 gives width 184 and height 500.
                bool bolH_Req = ptBR.X > cRegDirTree.rec.Width;
                bool bolV_Req = ptBR.Y > cRegDirTree.rec.Height;

                int intW_Target = cRegDirTree.rec.Width - (bolV_Req ? cRegDirTree.ScrollBarWidth : 0);
                if (ptBR.X < intW_Target) ptBR.X = intW_Target;

                int intH_Target = cRegDirTree.rec.Height - (bolH_Req ? cRegDirTree.ScrollBarWidth : 0);
                if (ptBR.Y < intH_Target) ptBR.Y = intH_Target;
                if (cRegDirTree.ScrollBarV_Shown)
                {
                    if (cRegDirTree.cScrollBarV != null)
                    {
                        if (cRegDirTree.fd_Parent.cTICurrent != null &&
                            cRegDirTree.fd_Parent.cTICurrent.btn != null)
                        {
                            // The scroll value is the current item's top over the scrollable
                            // height, e.g. top 100 with content 500 high in a 300-high region
                            // gives 0.5.
                            cRegDirTree.cScrollBarV.Value = (double)cRegDirTree.fd_Parent.cTICurrent.btn.recArea.Top / (ptBR.Y - cRegDirTree.rec.Height);
                        }
                    }
                }
                cRegDirTree.szBmp = new Size(ptBR.X, ptBR.Y);

                // Invalidating the offset makes DrawButtonsOnScreen render instead of taking its
                // early return.
                cRegDirTree.bolRecVisible_OffSet_Valid = false;
                DrawButtonsOnScreen();
                Refreshed = true;
            }
        }

        /// <summary>
        /// Lays out one item at the current row and then, depth first, its subdirectories,
        /// advancing ptBR as it goes, so rows come out in tree order.
        /// </summary>
        private void Draw_Recurse(ref classTreeItem cTI)
        {
            Size szText = TextRenderer.MeasureText(cTI.strName, cRegDirTree.font);
            Point ptOffset = new Point((1 + cTI.intNumParents) * intIndentStepSize, ptBR.Y);
            Rectangle recBtn = new Rectangle(ptOffset, szText);

            if (cTI.eTreeItemType == classTreeItem.enuTreeItemType.directory)
            {
                if (bmpCollapsed == null) DrawExpandedCollapsedBitmaps();
                // The arrow sits just left of the text and is centred on it vertically, e.g. at x
                // 45 with a collapsed arrow 8 wide and text 17 high it goes to x 37 and y + 3.
                Point ptBtn = new Point(ptOffset.X - (cTI.Expanded ? bmpExpanded.Width : bmpCollapsed.Width),
                    ptOffset.Y + (szText.Height - (cTI.Expanded ? bmpExpanded.Height : bmpCollapsed.Height)) / 2);

                classButton cBtn_ExpandCollapse_Directory = new classButton
                {
                    cParentRegion = cRegDirTree,
                    recArea = new Rectangle(ptBtn, cTI.Expanded ? bmpExpanded.Size : bmpCollapsed.Size),
                    bmp = cTI.Expanded ? bmpExpanded : bmpCollapsed,
                    bmpHighlight = cTI.Expanded ? bmpExpanded_Highlight : bmpCollapsed_Highlight,
                    eButtonType = classButton.enuButtonType.ExpandCollapse,
                    obj = cTI,
                    Text = "Expand_" + cTI.strName
                };
                // Arrow buttons go only into the sweep-and-prune index, not through Button_Add,
                // and keep the tree item in obj.
                classSweepAndPrune.classElement cElementBtn = new classSweepAndPrune.classElement
                {
                    obj = cBtn_ExpandCollapse_Directory,
                    rec = cBtn_ExpandCollapse_Directory.recArea,
                    tag = classButton.enuButtonType.ExpandCollapse
                };
                cRegDirTree.cSweepAndPrune.Add(ref cElementBtn);
            }
            object obj = cTI;
            classButton cBtn = cRegDirTree.Button_Add(recBtn, ref obj);
            cBtn.Text = cTI.strName;
            cBtn.bmp = new Bitmap(szText.Width, szText.Height);

            cBtn.eButtonType = cTI.eTreeItemType == classTreeItem.enuTreeItemType.directory ?
                classButton.enuButtonType.Directory : classButton.enuButtonType.File;
            cBtn.cTI = cTI;

            using (Graphics g = Graphics.FromImage(cBtn.bmp))
            {
                g.FillRectangle(brBackground, 0, 0, cBtn.bmp.Width, cBtn.bmp.Height);
                g.DrawString(cTI.strName, cRegDirTree.font, brForeground, new Point(0, 0));
            }
            cBtn.bmpHighlight = new Bitmap(szText.Width, szText.Height);
            using (Graphics g = Graphics.FromImage(cBtn.bmpHighlight))
            {
                g.FillRectangle(brForeground, 0, 0, cBtn.bmpHighlight.Width, cBtn.bmpHighlight.Height);
                g.DrawString(cTI.strName, cRegDirTree.font, brBackground, new Point(0, 0));
            }
            // Toggled marks the item whose path equals the dialog's current directory, compared
            // upper-cased and trimmed so case and surrounding spaces don't matter.
            cBtn.Toggled = string.Compare(cTI.strPath.ToUpper().Trim(), cRegDirTree.fd_Parent.CurrentDirectory.ToUpper().Trim()) == 0;
            cTI.btn = cBtn;
            // X keeps the widest right edge so far; Y moves below this row plus the 2-pixel gap.
            if (recBtn.Right > ptBR.X) ptBR.X = recBtn.Right;
            ptBR.Y = recBtn.Bottom + intVIndent;

            classSweepAndPrune.classElement cElement = new classSweepAndPrune.classElement();
            cElement.obj = cBtn;
            cElement.rec = new Rectangle(ptOffset, cBtn.bmp.Size);
            cElement.tag = cBtn.eButtonType;
            cRegDirTree.cSweepAndPrune.Add(ref cElement);

            // Contents load on first expansion; only subdirectories are laid out, so files never
            // appear in the tree.
            if (cTI.Expanded)
            {
                if (cTI.lstContent == null) cTI.setDirContents();
                for (int i = 0; i < cTI.lstContent.Count; i++)
                {
                    classTreeItem cTIChild = cTI.lstContent[i];
                    if (cTIChild.eTreeItemType == classTreeItem.enuTreeItemType.directory)
                        Draw_Recurse(ref cTIChild);
                }
            }
        }

        /// <summary>
        /// Renders every indexed button that falls within a margin around the visible rectangle
        /// into a fresh region bitmap. It records each button's ptDraw and then asks the dialog to
        /// redraw.
        /// </summary>
        public void DrawButtonsOnScreen()
        {
            if (bolDrawButtons) return;
            untDirTreeButton_State_Counter = untDirTreeButton_State_Counter + 1;
            // The margin is half the region size on each side, e.g. 200x150 for a 400x300 region,
            // so the bitmap spans the visible rectangle plus 400 wide and 300 high.
            Size szScreen = new Size(cRegDirTree.rec.Width / 2, cRegDirTree.rec.Height / 2);
            bool bolRecVisible_WithinBmp = cRegDirTree.bolRecVisible_OffSet_Valid &&
                cRegDirTree.ptRecVisible_Offset.X > 0 &&
                cRegDirTree.ptRecVisible_Offset.X < 1.5 * szScreen.Width &&
                cRegDirTree.ptRecVisible_Offset.Y > 0 &&
                cRegDirTree.ptRecVisible_Offset.Y < 1.5 * szScreen.Height;
            // The offset starts at the margin (200, 150 in that example); while it stays strictly
            // inside (0, 300) by (0, 225), the visible window is still covered and no rebuild is
            // needed.
            if (bolRecVisible_WithinBmp) return;
            cRegDirTree.bolRecVisible_OffSet_Valid = true;

            bolDrawButtons = true;
           
            Rectangle rec = new Rectangle(cRegDirTree.recVisible.Left - szScreen.Width,
                cRegDirTree.recVisible.Top - szScreen.Height,
                cRegDirTree.recVisible.Width + 2 * szScreen.Width,
                cRegDirTree.recVisible.Height + 2 * szScreen.Height);
            System.Collections.Generic.List<classSweepAndPrune.classElement> lstElements_OnScreen =
                cRegDirTree.cSweepAndPrune.Search(rec);

            cRegDirTree.bmp = new Bitmap(rec.Width, rec.Height);
            cRegDirTree.ptRecVisible_Offset = new Point(szScreen.Width, szScreen.Height);
            System.Collections.Generic.List<classButton> lstBtnOnScreen_TMP = new System.Collections.Generic.List<classButton>();
            using (Graphics g = Graphics.FromImage(cRegDirTree.bmp))
            {
                g.FillRectangle(cRegDirTree.brBackground, 0, 0, rec.Width, rec.Height);
                for (int i = 0; i < lstElements_OnScreen.Count; i++)
                {
                    classSweepAndPrune.classElement cElement = lstElements_OnScreen[i];
                    classButton cBtn = (classButton)cElement.obj;
                    cBtn.DirTreeState = untDirTreeButton_State_Counter;
                    lstBtnOnScreen_TMP.Add(cBtn);
                    // Converts content coordinates to bitmap coordinates, e.g. a button at x 500
                    // with the visible left at 450 and a margin of 200 is drawn at x 250.
                    cBtn.ptDraw = new Point(cBtn.recArea.Left - cRegDirTree.recVisible.Left + cRegDirTree.ptRecVisible_Offset.X,
                        cBtn.recArea.Top - cRegDirTree.recVisible.Top + cRegDirTree.ptRecVisible_Offset.Y);
                    cRegDirTree.fd_Parent.TI_BinTree.Insert(ref cBtn.cTI); // if not already added

                    Bitmap bmp = !cBtn.Toggled && !cBtn.HighLight ? cBtn.bmp : cBtn.bmpHighlight;
                    g.DrawImage(bmp, cBtn.ptDraw);
                }
            }
            lstBtnOnScreen = lstBtnOnScreen_TMP;
            // The region bitmap and button list are complete before the dialog is asked to redraw.
            cRegDirTree.fd_Parent.DrawScreen();


            bolDrawButtons = false;
        }

        /// <summary>
        /// Builds an 11x8 down-pointing chevron for expanded items and an 8x11 right-pointing one
        /// for collapsed items, each drawn with 2-pixel lines in foreground on background, plus an
        /// inverted highlight copy of each.
        /// </summary>
        private void DrawExpandedCollapsedBitmaps()
        {
            Size szArea = new Size(11, 8);
            bmpExpanded = new Bitmap(szArea.Width, szArea.Height);
            Point[] ptD = new Point[]
            {
                    new Point (1,1),
                    new Point (5,6),
                    new Point (9,1)
            };
            Pen p = new Pen(pForeground.Color, 2);
            Pen p_Highlight = new Pen(pBackground.Color, 2);
            using (Graphics g = Graphics.FromImage(bmpExpanded))
            {
                g.FillRectangle(brBackground, 0, 0, bmpExpanded.Width, bmpExpanded.Height);
                g.DrawLine(p, ptD[0], ptD[1]);
                g.DrawLine(p, ptD[1], ptD[2]);
            }
            bmpExpanded_Highlight = new Bitmap(szArea.Width, szArea.Height);
            using (Graphics g = Graphics.FromImage(bmpExpanded_Highlight))
            {
                g.FillRectangle(brForeground, 0, 0, bmpExpanded.Width, bmpExpanded.Height);
                g.DrawLine(p_Highlight, ptD[0], ptD[1]);
                g.DrawLine(p_Highlight, ptD[1], ptD[2]);
            }

            Point[] ptC = new Point[]
            {
                    new Point (1,1),
                    new Point (5,5),
                    new Point (1,9)
            };
            szArea = new Size(8, 11);

            bmpCollapsed = new Bitmap(szArea.Width, szArea.Height);
            using (Graphics g = Graphics.FromImage(bmpCollapsed))
            {
                g.FillRectangle(brBackground, 0, 0, bmpCollapsed.Width, bmpCollapsed.Height);
                g.DrawLine(p, ptC[0], ptC[1]);
                g.DrawLine(p, ptC[1], ptC[2]);
            }

            bmpCollapsed_Highlight = new Bitmap(szArea.Width, szArea.Height);
            using (Graphics g = Graphics.FromImage(bmpCollapsed_Highlight))
            {
                g.FillRectangle(brForeground, 0, 0, bmpCollapsed_Highlight.Width, bmpCollapsed_Highlight.Height);
                g.DrawLine(p_Highlight, ptC[0], ptC[1]);
                g.DrawLine(p_Highlight, ptC[1], ptC[2]);
            }
            p.Dispose();
            p_Highlight.Dispose();
        }
    }
}
