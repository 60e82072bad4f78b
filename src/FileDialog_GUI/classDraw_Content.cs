/*
 * Lays out the contents of the current directory as a grid of buttons in a content region and
 * paints the part near the view into the region's bitmap. Draw(enuViewStyle) lists subdirectories
 * and the files matching the dialog's search patterns. It sizes one button per entry for the view
 * style, stacks them in columns of at most lines_max rows and registers each in the region's
 * sweep-and-prune structure. DrawButtonsOnScreen then asks that structure for buttons around the
 * visible rectangle and paints them into a bitmap larger than the view. The region's IsRefreshed
 * flag chooses between a full relayout and a repaint of changed buttons, and bolDrawButtons blocks
 * nested calls while painting.
 */
using System;
using System.IO;
using System.Linq;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using classSAPC = FileDialog_GUI.classSweepAndPrune.classElement;

namespace FileDialog_GUI
{
    public class classDraw_Content
    {
        /// <summary>
        /// _num counts the real styles and is rejected by the Style setter; the integer values of
        /// the others index lstIconSizes.
        /// </summary>
        public enum enuViewStyle : int { List=0, Small_icons=1, Medium_icons=2, Large_icons=3, _num=4 };
        /// <summary>
        /// Shared by all instances and filled once, by the first layout that finds it empty; the
        /// entry at a style's integer value is that style's icon size, e.g. Large_icons (3) uses
        /// 50x50.
        /// </summary>
        public static List<Size> lstIconSizes = new List<Size>();

        /// <summary>
        /// Changing the style marks the region stale and lays it out again at once; assigning _num
        /// or the current style does nothing. Draw() may still use the current tree item's own
        /// style instead.
        /// </summary>
        public enuViewStyle Style
        {
            get
            {
                return this.eViewStyle;
            }
            set
            {
                if(value != enuViewStyle._num)
                    if(this.eViewStyle != value)
                    {
                        this.eViewStyle = value;
                        cRegContent.IsRefreshed = false; 
                        Draw(); 
                    }
            }
        }
        private enuViewStyle eViewStyle = enuViewStyle.Medium_icons;

        private classRegion cRegContent = null;        
        private classDraw_Content   cMyRef = null;

        private List<classButton> lstBtnOnScreen = new List<classButton>();

        /// <summary>
        /// Takes the content region whose rec, font, brushes, bitmap and IsRefreshed flag drive
        /// every layout and paint done here.
        /// </summary>
        public classDraw_Content(ref classRegion _cRegContent)
        {
            cMyRef = this;
            cRegContent = _cRegContent;
            
        }
        /// <summary>
        /// True only when a layout exists and the region is not highlighted, so a highlighted
        /// region always passes Draw()'s early return and gets a partial repaint.
        /// </summary>
        public bool Refreshed { get { return cRegContent.IsRefreshed && !cRegContent.Highlight;} }

        public void Draw()
        {
            if(Refreshed) return;

            // When a current tree item exists its stored view style is laid out, not Style.
            Draw(cRegContent.fd_Parent.cTICurrent != null ? cRegContent.fd_Parent.cTICurrent.eViewStyle : Style);
        }

        /// <summary>
        /// Set while DrawButtonsOnScreen runs; during that time Draw(enuViewStyle) and
        /// DrawButtonsOnScreen return at once, so nested calls are ignored.
        /// </summary>
        private bool bolDrawButtons = false;
        private void Draw(enuViewStyle eViewStyle)
        {
            if (bolDrawButtons) return;
            classTreeItem   cTIParent = cRegContent.fd_Parent.cTICurrent;            

            int max_width = 0;
            // Layout already exists: only buttons whose Refreshed flag is false are repainted, at
            // the ptDraw positions from the last DrawButtonsOnScreen, and each spot is cleared
            // with the background first so the previous image does not show through.
            if (cRegContent.IsRefreshed)
            {                
                using (Graphics g = Graphics.FromImage(cRegContent.bmp ))
                {
                    for (int index = 0; index < lstBtnOnScreen.Count; index++)
                    {
                        classButton cBtn = lstBtnOnScreen[index];                        
                        if (!cBtn.Refreshed)
                        {
                            Rectangle rec = new Rectangle(cBtn.ptDraw, cBtn.recArea.Size);
                            g.FillRectangle(cRegContent.brBackground, rec);
                            g.DrawImage(cBtn.HighLight ? cBtn.bmpHighlight : cBtn.bmp, rec.Location);
                            cBtn.Refreshed = true;
                        }
                    }
                }
                // With BlendBackground the background colour becomes transparent across the
                // bitmap, so the content shows over whatever lies beneath the region.
                if (cRegContent.BlendBackground) cRegContent.bmp.MakeTransparent(cRegContent.ColorBackground);
            }
            else
            {
                // No layout yet, so everything is rebuilt; without a current tree item only a
                // blank region-sized bitmap is made in the else branch below.
                if (cTIParent != null)
                {
                    /*Initialization*/
                    cTIParent.setDirContents();
                    // Both lists are emptied first so buttons and hit elements from the previous
                    // layout are not carried into the new one.
                    lstBtnOnScreen.Clear();
                    cRegContent.cSweepAndPrune.lstElements.Clear();

                    int iChCount = 8;
                    /*_strLines is used for the calculation of the line height of the font. Since the Font Height may differ from the line height, iChCount chars are "measured" and "divided" by iChCount once more to the line height of the chars.*/ 
                    string _strLines = "Testing\r\n";
                    // Doubling eight times yields 2^8 = 256 copies of the line, matching dFactor
                    // below.
                    for (int index = 0; index < iChCount; index++) _strLines += _strLines;
                    double iLineH = TextRenderer.MeasureText(_strLines, cRegContent.font).Height;
                    double dFactor = Math.Pow(2, iChCount);
                    // Example: a measured height of 3840 px for 256 lines gives lineH_Est = 15.
                    double lineH_Est = iLineH / dFactor;

                    if (lstIconSizes.Count == 0)
                    {
                        Size[] szTemp = new Size[] { new Size(16,16 ), 
                                                     new Size(16,16 ), 
                                                     new Size(16,16), 
                                                     new Size(50, 50), 
                                                     new Size(90, 90), 
                                                     new Size(256, 256) };
                        lstIconSizes.AddRange(szTemp.ToList());
                    }

                    // List and Small_icons rows are one text line tall; Medium and Large add the
                    // icon height. Example: lineH_Est 15 with Large_icons gives 15 + 50 = 65 px.
                    // lines_max is the number of rows fitting in the region height less the scroll
                    // bar and a margin top and bottom: rec height 300 and scroll bar 20 give
                    // bmp_Height 280 and floor(274 / 65) = 4 rows per column.
                    int     iBtnHeight = (int)lineH_Est + ((int)eViewStyle > (int)classDraw_Content.enuViewStyle.Small_icons ? lstIconSizes[(int)eViewStyle].Height : 0),                            
                            space = 3,                            
                            bmp_Height = cRegContent.rec.Height - cRegContent.ScrollBarWidth,
                            lines_max = (int)Math.Floor((double)(bmp_Height - 2 * space) / (double)(iBtnHeight)),                            
                            lines_cur = 0;

                    // At least one row, so a very short region still places one button per column
                    // and the modulo arithmetic below never divides by zero.
                    if(lines_max < 1) lines_max = 1;

                    int     bmp_Width = space,
                            column_width = 0;

                    // With BlendBackground a colour one step above the background in each channel
                    // is prepared (255 wraps to 0); the brush is disposed at the end of the layout
                    // only when it was created here.
                    SolidBrush  _brBack = cRegContent.BlendBackground? new SolidBrush( Color.FromArgb((cRegContent.brBackground.Color.R+1) % 256,
                                                                                                      (cRegContent.brBackground.Color.G+1) % 256,
                                                                                                      (cRegContent.brBackground.Color.B+1) % 256)):cRegContent.brBackground;

                    int     column_count = 0;
                    List<classButton>   lstButtons = new List<classButton>();

                    // Only reloads when the content list is still null after the call above.
                    if (cTIParent.lstContent == null) cTIParent.setDirContents();
                    int fileCount = 0;

                    string strParent = cRegContent.fd_Parent.CurrentDirectory;
                    List<string> _lstPatterns = cRegContent.fd_Parent.SearchPattern;
                    List<string> _lstFilter = new List<string>();
                    // Subdirectories come first, then the files of each non-empty pattern in turn,
                    // so directories precede files; a pattern whose GetFiles call throws adds no
                    // files.
                    _lstFilter.AddRange(Directory.GetDirectories(cRegContent.fd_Parent.CurrentDirectory));
                    for(int i = 0; i < _lstPatterns.Count; i++)
                    {
                        if(_lstPatterns[i].Length > 0) 
                        {
                            try
                            {
                                _lstFilter.AddRange(Directory.GetFiles(strParent, _lstPatterns[i], SearchOption.TopDirectoryOnly).ToList());
                            }
                            catch(Exception)
                            {                                
                            }
                        }
                    }

                    for (int index =0; index < _lstFilter.Count; index++)
                    {                        
                        // Only paths found in the dialog's tree produce a button; the tree item
                        // supplies the name and whether the entry is a directory or a file.
                        classTreeItem cTI = cRegContent.fd_Parent.TI_BinTree.Search(_lstFilter[index]);                        
                        if (cTI != null)
                        { 
                            classSAPC cSAPC = new classSAPC();
                            classButton btn = new classButton();
                            btn.Text = cTI.strName;
                            btn.cTI = cTI;
                            lstButtons.Add(btn);
                            btn.cParentRegion = cRegContent;

                            // The same directory/file type is kept as the hit element's tag and as
                            // the button's type.
                            cSAPC.tag = cTI.eTreeItemType == classTreeItem.enuTreeItemType.directory?classButton.enuButtonType.Directory:classButton.enuButtonType.File;
                            cSAPC.obj = btn;

                            btn.obj = cTI;
                            btn.eButtonType = cTI.eTreeItemType == classTreeItem.enuTreeItemType.directory?classButton.enuButtonType.Directory:classButton.enuButtonType.File;


                            Size    szText = TextRenderer.MeasureText(cTI.strName, cRegContent.font),                                    
                                    szIcon = lstIconSizes[(int)eViewStyle],
                                    sz = new Size();

                            // List and Small_icons put icon and text side by side (width = icon +
                            // text, text right of the icon); Medium and Large put text under the
                            // icon, centred, with width the larger of the two. Example: a 70 px
                            // text with a 50 px icon gives width 70 and text at x 0; a 30 px text
                            // gives width 50 and text at x 10.
                            switch (eViewStyle)
                            {
                                case enuViewStyle.List:
                                case enuViewStyle.Small_icons:
                                    {
                                        sz.Width = szText.Width + szIcon.Width;
                                        sz.Height = iBtnHeight;
                                                                                
                                        btn.recArea.Size = new Size(sz.Width, sz.Height);
                                        if (column_width < sz.Width + space) column_width = sz.Width + space;
                                        
                                        btn.recText.Location = new Point(szIcon.Width, 0);
                                        btn.recText.Size = TextRenderer.MeasureText(btn.Text, cRegContent.font);

                                        break;
                                    }

                                case enuViewStyle.Medium_icons:
                                case enuViewStyle.Large_icons: 
                                default:
                                    {
                                        sz.Width = szText.Width > szIcon.Width ? szText.Width : szIcon.Width;
                                        sz.Height = iBtnHeight;
                                                                                
                                        btn.recArea.Size = new Size(sz.Width, sz.Height);
                                        if (column_width < sz.Width + space) column_width = sz.Width + space;
                                        
                                        btn.recText.Location = new Point((btn.recArea.Width - szText.Width) / 2, szIcon.Height);
                                        btn.recText.Size = TextRenderer.MeasureText(btn.Text, cRegContent.font);
                                        break;
                                    }
                            }


                            // A button that would exceed lines_max closes the previous column: it
                            // is taken out, the column is sorted widest first and every button
                            // gets the widest size, so the column has one width; bmp_Width grows
                            // by that width plus spacing and the new button starts the next
                            // column. The sort reorders only this local list, not the order used
                            // for placement.
                            if (lstButtons.Count > lines_max)/*New column*/                            
                            {                                
                                lstButtons.Remove(btn);
                                var columnGroup = from button in lstButtons orderby button.recArea.Width descending select button;
                                lstButtons = columnGroup.ToList();


                                for(int i = 1; i < lstButtons.Count; i++)
                                {
                                    classButton cBtn = lstButtons[i];
                                    cBtn.recArea.Size = lstButtons[0].recArea.Size;
                                }

                                bmp_Width += lstButtons[0].recArea.Width + space;
                                column_width = 0;
                                lstButtons.Clear();
                                lstButtons.Add(btn);
                            }
    
                            // Every accepted button goes into the sweep-and-prune structure; its
                            // rectangle is set during placement below, which walks that
                            // structure's element order.
                            cSAPC.obj = btn;
                            cRegContent.cSweepAndPrune.Add(ref cSAPC);                            
                        }
                                
                    }
                    if(cRegContent.cSweepAndPrune.lstElements.Count > 0)
                    {                           
                        // The loop above never closes the last column, so its first index is
                        // derived from the element count. Example with lines_max 4: 10 elements
                        // give 10 - 2 = 8 (elements 8 and 9); 8 elements give 8, equal to the
                        // count, so it becomes 8 - 4 = 4; 3 elements give 0.
                        int _last_column = cRegContent.cSweepAndPrune.lstElements.Count - cRegContent.cSweepAndPrune.lstElements.Count % lines_max;                                                
                        if(_last_column == cRegContent.cSweepAndPrune.lstElements.Count) { if(cRegContent.cSweepAndPrune.lstElements.Count > lines_max) _last_column = cRegContent.cSweepAndPrune.lstElements.Count - lines_max; else _last_column = 0;}

                        List<classButton>   lstLastColumnButtons = new List<classButton> ();                        
                        for (int index = _last_column; index < cRegContent.cSweepAndPrune.lstElements.Count; index++)
                        {
                            lstLastColumnButtons.Add((classButton)cRegContent.cSweepAndPrune.lstElements[index].obj);                        
                        }

                        /*To beautify the output the buttons within the last column are sorted by width and all buttons are resized to the max width of the column.*/
                        var columnGroup = from button in lstLastColumnButtons orderby button.recArea.Width descending select button;                        
                        lstLastColumnButtons = columnGroup.ToList();


                        for(int i = 1; i < lstLastColumnButtons.Count; i++)
                        {
                            classButton cBtn = lstLastColumnButtons[i];
                            cBtn.recArea.Size = lstLastColumnButtons[0].recArea.Size;
                        }

                        // Adds the last column's width so the bitmap covers it.
                        bmp_Width += lstLastColumnButtons[0].recArea.Width + space;                                                
                    }

                    // The bitmap is never smaller than the region itself.
                    if(bmp_Width < cRegContent.rec.Width) bmp_Width = cRegContent.rec.Width;
                    if(bmp_Height < cRegContent.rec.Height) bmp_Height = cRegContent.rec.Height;
                            
                    cRegContent.szBmp = new Size(bmp_Width, bmp_Height);            

                    #region Create bitmap    
                    /*After the button were allocated and sorted, the elements are marked by their coordinates in a two-dimensional grid.*/
                    Point   ptBtn = new Point(space, space);      
                    for (int index = 0; index < cRegContent.cSweepAndPrune.lstElements.Count; index++)
                    {

                        classSAPC element = cRegContent.cSweepAndPrune.lstElements[index];
                        classButton btn = (classButton)element.obj;
                        
                        // Button and hit element share location and size, so a hit-test result
                        // maps straight onto the drawn button.
                        btn.recArea.Location = element.rec.Location = ptBtn;
                        element.rec.Size = btn.recArea.Size;

                        // Every lines_max-th element ends a column and the next starts back at the
                        // top, right of this button plus spacing. Example with lines_max 4:
                        // elements 3 and 7 close columns, so element 4 opens column two. With
                        // lines_max 1 each element is its own column.
                        if(((index > 0 || lines_max==1)) && ((index + 1) % lines_max == 0))
                        {
                            ptBtn = new Point(btn.recArea.Right + space, space);
                            max_width = btn.recArea.Width;
                            lines_cur++;
                        }
                        else
                        {
                            ptBtn = new Point(ptBtn.X, ptBtn.Y + btn.recArea.Height );
                        }
                    }
                    // Invalidating the offset forces DrawButtonsOnScreen past its cache check so
                    // the new layout is painted.
                    cRegContent.bolRecVisible_OffSet_Valid = false;
                    DrawButtonsOnScreen(eViewStyle);                    

                    // Marks the layout current; later Draw() calls return early until the style
                    // changes or the region is highlighted.
                    cRegContent.IsRefreshed = true;
                    if (_brBack != cRegContent.brBackground) _brBack.Dispose();
                    #endregion
                }
                else
                {
                    // No current tree item: the bitmap is the region size filled with background,
                    // and the visible offset is reset.
                    try                    {
                        cRegContent.szBmp = cRegContent.rec.Size;
                    }
                    catch(Exception ex)
                    {
                        System.Diagnostics.Debug.Print(ex.Message);
                    }
                    cRegContent.bmp = new Bitmap(cRegContent.szBmp.Width, cRegContent.szBmp.Height);
                    using (Graphics g = Graphics.FromImage(cRegContent.bmp))
                    {
                        g.FillRectangle(cRegContent.brBackground, 0, 0, cRegContent.bmp.Width, cRegContent.bmp.Height);  
                    }
                    cRegContent.ptRecVisible_Offset = new Point();                    
                }
            }            
        }

        /// <summary>
        /// Paints every button within half a region size around the visible rectangle into a new
        /// region bitmap, releases the bitmaps of buttons that left that band and asks the dialog
        /// to redraw.
        /// </summary>
        public void DrawButtonsOnScreen(enuViewStyle eViewStyle)
        {
            if(bolDrawButtons) return;                       
            Size    szOffsetView =  new Size(cRegContent.rec.Width / 2, cRegContent.rec.Height / 2);
            
            // First check if the view has to be moved (i.E. one half of the a region's hight/width was scrolled)
            if (cRegContent.bolRecVisible_OffSet_Valid)
            {
                // The cached bitmap is kept while the offset stays strictly between 0 and 1.5
                // times half the region size on both axes. Example: a region 400 wide gives a half
                // width of 200 and a starting offset of 200, so horizontally the cache holds for
                // offsets 1 to 299.
                if (cRegContent.ptRecVisible_Offset.X > 0 && cRegContent.ptRecVisible_Offset.X < 1.5 * szOffsetView.Width &&
                    cRegContent.ptRecVisible_Offset.Y > 0 && cRegContent.ptRecVisible_Offset.Y < 1.5 * szOffsetView.Height)
                    return;
            }
            cRegContent.bolRecVisible_OffSet_Valid = true;
            
            bolDrawButtons = true;            

            //Get visible area and an area that is one half of the vieweable area bigger in the height and the width; store the offests as well.
            Rectangle   recVisibleAndExtended_Est = new Rectangle(cRegContent.recVisible.Left - szOffsetView.Width, 
                                                                  cRegContent.recVisible.Top - szOffsetView.Height,
                                                                  cRegContent.recVisible.Width + 2 * szOffsetView.Width, 
                                                                  cRegContent.recVisible.Height + 2 * szOffsetView.Height);
            // The search rectangle is the visible one grown by half the region size on every side.
            // Example: a 400x300 region with recVisible at (1000, 0) gives (800, -150, 800, 600).
            List<classSAPC> lstElements = cRegContent.cSweepAndPrune.Search(recVisibleAndExtended_Est);

            cRegContent.bmp = new Bitmap(recVisibleAndExtended_Est.Width, recVisibleAndExtended_Est.Height);
            cRegContent.ptRecVisible_Offset = new Point(szOffsetView.Width, szOffsetView.Height);

            List<classButton> lstNewButtonsOnScreen = new List<classButton>();
            using (Graphics g = Graphics.FromImage(cRegContent.bmp))
            {
                g.FillRectangle(cRegContent.brBackground, 0, 0, recVisibleAndExtended_Est.Width, recVisibleAndExtended_Est.Height);

                for (int index = 0; index < lstElements.Count; index++)
                {
                    classSAPC cSAPC = lstElements[index];
                    classButton cBtn = (classButton)cSAPC.obj;
                    lstNewButtonsOnScreen.Add(cBtn);
                    // Converts layout coordinates to bitmap coordinates by subtracting the visible
                    // origin and adding the half-size margin. Continuing the example: a button at
                    // (1050, 30) is drawn at (1050 - 1000 + 200, 30 - 0 + 150) = (250, 180).
                    cBtn.ptDraw = new Point(cBtn.recArea.Left - cRegContent.recVisible.Left + cRegContent.ptRecVisible_Offset.X, 
                                            cBtn.recArea.Top - cRegContent.recVisible.Top + cRegContent.ptRecVisible_Offset.Y );
                    g.DrawImage(cBtn.bmp, cBtn.ptDraw);
                }
            }
            // Buttons previously on screen but outside the new band have both bitmaps disposed and
            // set to null; lstBtnOnScreen then holds exactly the buttons just painted.
            for (int index = 0; index < lstBtnOnScreen.Count; index++)
            {
                classButton cBtn = lstBtnOnScreen[index];
                if (!lstNewButtonsOnScreen.Contains(cBtn))
                {
                    cBtn.bmpHighlight.Dispose();
                    cBtn.bmp.Dispose();
                    cBtn.bmp = cBtn.bmpHighlight = null;
                }
            }
            lstBtnOnScreen = lstNewButtonsOnScreen;
            // The flag is cleared only after the dialog redraw, so draw calls made during
            // DrawScreen are ignored.
            cRegContent.fd_Parent.DrawScreen();
            bolDrawButtons = false;
        }

    }
}
