/*
 * Lays out WinForms panels and small composite controls: two scrolling containers keep an ordered
 * list of child panels, chain them end to end inside an inner holder panel, and move that holder
 * by a negative offset taken from a scrollbar. The scrollbar's Maximum stays at 100, and its
 * LargeChange is resized to the visible fraction. Adding, removing, sorting and resizing all lead
 * into PositionPanels, which lays the panels out and then calls ScrollPanel. ScrollPanel caches
 * the last scrollbar value and holder length, so repeated calls do nothing unless forced. The
 * three composite controls pair a scrollbar or textbox with labels and recompute their layout when
 * the host or an auto-sized label changes size.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Drawing;

namespace ObdeRen
{
    /// <summary>
    /// Horizontal strip: child panels sit side by side in the holder, and the scrollbar along the
    /// bottom shifts the holder left.
    /// </summary>
    public class panelScrolling_Horizontal : Panel
    {
        /// <summary>
        /// Order in this list is the on-screen left-to-right order. AddPanel(ref, ref) replaces
        /// this list object with a new one, so a reference to the old list taken by outside code
        /// stops tracking the panels.
        /// </summary>
        public  List<Panel> lstPanels = new List<Panel>();
        /// <summary>
        /// The holder's Width is the total strip length, and its negative Left, set in ScrollPanel,
        /// is the scroll offset.
        /// </summary>
        private Panel pnl = new Panel(); //This panel will house the panels listed above.
        public HScrollBar Hsb = new HScrollBar();

        /// <summary>
        /// These two fields cache the state from the last ScrollPanel run, so an unforced call
        /// returns early when neither the scrollbar value nor the holder width has moved.
        /// </summary>
        private int intHsb_lastScrollvalue = 0;
        private int intPnlWidth_lastScrollvalue = 0;

        private bool bolAlphabetize = false;

        public panelScrolling_Horizontal()
        {
            Hsb.Name = "panelScrolling_Horizontal->Hsb";
            this.Controls.Add(Hsb);  //Add the scrollbar to this control
            pnl.Name = "panelScrolling_Horizontal->pnl";
            this.Controls.Add(pnl);  //Add the panel holder to this control

            this.SizeChanged += PanelScrolling_Horizontal_SizeChanged;

            // Positions are fractions of this fixed range of 0 to 100, not pixels; ScrollPanel
            // turns the fraction into a pixel offset.
            Hsb.Minimum = 0;
            Hsb.Maximum = 100;
            Hsb.SmallChange = 3;

            // Both events lead to ScrollPanel; when they fire together, the cache turns the second
            // call into a no-op.
            Hsb.ValueChanged += Hsb_ValueChanged;
            Hsb.Scroll += Hsb_Scroll;
        }
        /// <summary>
        /// The panels are sorted only on the change from false to true. Setting false later keeps
        /// the current order, and while true, AddPanel inserts new panels by name.
        /// </summary>
        public bool Alphabetize
        {
            get
            {
                return bolAlphabetize;
            }
            set
            {
                if (!(bolAlphabetize == value))
                {
                    bolAlphabetize = value;
                    if (bolAlphabetize)
                        AlphabeticizePanels(); //Only call once upon activation through this function directly.
                }
            }
        }
        /// <summary>
        /// Appends after the current last panel, or inserts by name when Alphabetize is on, then
        /// lays everything out again.
        /// </summary>
        public void AddPanel(ref Panel pnlNew)
        {
            if (Alphabetize)
            {
                AddPanel_AlphabeticalOrder(ref pnlNew);
            }
            else
            {
                Panel pnlPrecedingPanel;
                if (lstPanels.Count > 0)
                {
                    pnlPrecedingPanel = lstPanels[lstPanels.Count - 1]; //Set the position behind the last panel
                    AddPanel(ref pnlNew, ref pnlPrecedingPanel);
                    pnl.Controls.Add(pnlNew);
                }
                else
                {
                    // An empty list has no preceding panel to insert after, so the first panel is
                    // added directly.
                    lstPanels.Add(pnlNew);
                    pnl.Controls.Add(pnlNew);
                }
                PositionPanels();
            }
        }
        /// <summary>
        /// Rebuilds the list, inserting pnlNew right after pnlPanelPreceding, then lays out and
        /// scrolls. If pnlPanelPreceding is not in the list, pnlNew is hosted in the holder but
        /// never enters the list, so it is never positioned.
        /// </summary>
        public void AddPanel(ref Panel pnlNew, ref Panel pnlPanelPreceding)
        {
            pnl.Controls.Add(pnlNew);
            List<Panel> lstTempPanels = new List<Panel>();
            Panel pnlTemp;
            for (int z = 0; z < lstPanels.Count; z++)
            {
                pnlTemp = lstPanels[z];
                lstTempPanels.Add(pnlTemp);
                if (pnlTemp == pnlPanelPreceding) lstTempPanels.Add(pnlNew);
            }
            // The list is swapped wholesale rather than edited in place.
            lstPanels = lstTempPanels;
            pnlNew.Visible = true;
            PositionPanels();
            ScrollPanel();
        }
        /// <summary>
        /// Sorts the list by name prefix. For each slot z, it compares only the first N characters,
        /// where N is the shortest name length from z onward, and swaps in any later panel whose
        /// prefix sorts lower. Example: "beta", "al", "gamma" at z=0 gives N=2; "al" &lt; "be"
        /// swaps, then "ga" &gt; "al" stays, which gives al, beta, gamma. At z=1, N=4, so "beta" vs
        /// "gamm" stays.
        /// </summary>
        void AlphabeticizePanels()
        {
            string strCompare1 = "";
            string strCompare2 = "";

            for (int z = 0; z < (lstPanels.Count - 1); z++)
            {
                // 1024 caps the prefix length when every remaining name is longer.
                int intLength = 1024;
                for (int k = z; k < lstPanels.Count; k++)
                {
                    if (lstPanels[k].Name.Length < intLength) intLength = lstPanels[k].Name.Length;
                }
                strCompare2 = lstPanels[z].Name.Substring(0, intLength); //each time this loops, it has to do this check, but the integer is saved, so one char's lower every time...bad math, plz use caution.

                for (int k = (z + 1); k < lstPanels.Count; k++)
                {
                    strCompare1 = lstPanels[k].Name.Substring(0, intLength);
                    // Uses culture-aware string.Compare on the names as they are, without the
                    // lowercasing and trimming that AddPanel_AlphabeticalOrder applies.
                    if (string.Compare(strCompare1, strCompare2) < 0)
                    {
                        //Swap the two entries
                        Panel pnlTemp = lstPanels[z];
                        lstPanels[z] = lstPanels[k];
                        lstPanels[k] = pnlTemp;
                        // After a swap, the new occupant of slot z becomes the baseline, so slot z
                        // ends up holding the lowest prefix among the rest.
                        strCompare2 = strCompare1;
                    }
                }
            }
            PositionPanels();
            // Forced, because reordering leaves the scrollbar value and holder width unchanged,
            // and the cache would otherwise skip the refresh.
            ScrollPanel(true);
        }
        /// <summary>
        /// Inserts before the first panel whose lowercased, trimmed name sorts after the new one.
        /// Example: with "Alpha", "Delta", a new "charlie" compares below "delta" and lands at
        /// index 1. An equal name goes after the existing one.
        /// </summary>
        void AddPanel_AlphabeticalOrder(ref Panel pnlNew)
        {
            pnl.Controls.Add(pnlNew);
            if (lstPanels.Count == 0)
            {
                lstPanels.Add(pnlNew);
            }
            else
            {
                string strNewTabName = pnlNew.Name.ToLower().Trim();
                bool bolInserted = false;

                for (int i = 0; i < lstPanels.Count; i++)
                {
                    // This local pnl hides the holder field only inside the loop; the Controls.Add
                    // above targets the holder.
                    Panel pnl = lstPanels[i];
                    string strCompare = pnl.Name.ToLower().Trim();

                    if (string.Compare(strNewTabName, strCompare) < 0)
                    {
                        lstPanels.Insert(i, pnlNew);
                        bolInserted = true;
                        break;
                    }
                }
                // No existing name sorted after the new one, so it goes at the end.
                if (!bolInserted) lstPanels.Add(pnlNew);
            }
            pnlNew.Visible = true;
            PositionPanels();
        }
        /// <summary>
        /// Removes the panel from both the list and the holder, then closes the gap by laying out
        /// again. A panel that is not present still triggers the relayout.
        /// </summary>
        public void SubPanel(ref Panel pnlRemove)
        {
            bool bolRemoved = lstPanels.Remove(pnlRemove);
            pnl.Controls.Remove(pnlRemove);
            PositionPanels();
            ScrollPanel();
        }
        /// <summary>
        /// Clears from index 0 across a span equal to the holder's control count, applying the rule
        /// in clear(int, int) to each collection.
        /// </summary>
        public void clear()
        {
            int intStartEnd = 0;
            int intEnd = pnl.Controls.Count; //Base this on controls first, because the lstPanels will usually be the controls minus one... meaning it will go one too short unless we base the endpoint of the controls count.
            clear(intStartEnd, intEnd);
        }
        /// <summary>
        /// The span runs from intStart to the larger of the two collection counts.
        /// </summary>
        public void clear(int intStart)
        {
            int intEnd = (pnl.Controls.Count > lstPanels.Count ? pnl.Controls.Count : lstPanels.Count);
            clear(intStart, intEnd);
        }
        /// <summary>
        /// Removes (intEnd - intStart) items starting at index intStart from each collection by
        /// repeatedly taking the item at that index. Example: with 5 controls, clear(1, 3) sets
        /// intLowest=3 and removes index 1 twice, which drops the original items 1 and 2. If the
        /// span exceeds a collection's count, intLowest is negative and that collection is left
        /// untouched.
        /// </summary>
        public void clear(int intStart, int intEnd)
        {
            int intLowest = pnl.Controls.Count - (intEnd - intStart);
            while ((pnl.Controls.Count > intLowest) && (intLowest >= 0))
            {
                Panel pnlRemove = (Panel)pnl.Controls[intStart];
                pnl.Controls.Remove(pnlRemove);
                // Removed panels are hidden rather than disposed.
                pnlRemove.Visible = false;
            }
            intLowest = lstPanels.Count - (intEnd - intStart);
            if (intLowest >= 0)
            {
                while (lstPanels.Count > intLowest)
                {
                    Panel pnlRemove = lstPanels[intStart];
                    lstPanels.Remove(pnlRemove);
                    pnlRemove.Visible = false;
                }
            }
        }
        /// <summary>
        /// Chains the panels left to right and sizes the holder. Example: widths 100 and 150 give
        /// Lefts 0 and 100 and a holder width of 250; if the control is 300 wide, the holder is
        /// widened to 300.
        /// </summary>
        public void PositionPanels()
        {
            Hsb.Location = new Point(0, this.Height - Hsb.Height);
            Hsb.Width = this.Width;

            for (int i = 0; i < lstPanels.Count; i++)
            {
                Panel pnl = lstPanels[i];
                pnl.Top = 0;
                // Each panel starts at the previous panel's Right, so a width change to one panel
                // shifts every later panel on the next call.
                pnl.Left = (i > 0 ? lstPanels[i - 1].Right : 0); //good chunk of math there for how it behaves when the panel is jittered
                pnl.Height = this.Height - Hsb.Height;
                // BringToFront in list order leaves the z-order matching the list.
                pnl.BringToFront();
            }
            // After the loop, pnl refers to the holder field again.
            if (lstPanels.Count > 0) this.pnl.Width = lstPanels[lstPanels.Count - 1].Right;
            // A holder narrower than the view is widened to the view, which makes ScrollPanel take
            // the no-scroll branch.
            if (pnl.Width < this.Width) pnl.Width = this.Width;
            ScrollPanel();
        }
        private void ScrollPanel()
        {
            ScrollPanel(false);
        }
        /// <summary>
        /// Sizes the scroll thumb to the visible fraction and offsets the holder. bolForce bypasses
        /// the cache check.
        /// </summary>
        private void ScrollPanel(bool bolForce)
        {
            if ((!bolForce) && ((Hsb.Value == this.intHsb_lastScrollvalue) && (pnl.Width == this.intPnlWidth_lastScrollvalue))) return;
            intHsb_lastScrollvalue = Hsb.Value;
            intPnlWidth_lastScrollvalue = pnl.Width;

            // Example: a view 200 wide and a holder 800 wide give ratio 0.25, so intNormalized is
            // 26 and LargeChange is 26.
            double dblRatio = (double)this.Width / (double)pnl.Width;
            int intNormalized = (int)((double)Hsb.Maximum * dblRatio) + 1;
            // When the holder is no wider than the view, the ratio is at least 1, so intNormalized
            // reaches 101 or more and is held to 99.
            if (intNormalized >= Hsb.Maximum) intNormalized = Hsb.Maximum - 1; //This will fail if intNormalized is equal to maximum
            Hsb.LargeChange = ((intNormalized <= Hsb.Maximum) && (intNormalized >= 1) ? intNormalized : Hsb.Maximum - 1);

            pnl.BackColor = Color.Empty; //the holder shows this control's own colour
            pnl.Height = this.Height - Hsb.Height;
            Hsb.Width = this.Width;
            Hsb.Top = this.Height - Hsb.Height;

            //By virtue of valuechanged, hsb must be greater than a single entry...so just calculate the positioning
            if (pnl.Width <= this.Width)
            {
                pnl.Left = 0; //let's not be silly here, and say if it's already this far over, why are we bothering?
            }
            else
            {
                // Offset = overflow × Value/(Maximum − LargeChange), capped at 1. Example:
                // overflow 600 with LargeChange 26 gives a divisor of 74. Value 37 gives Left
                // -300. Value 75, the highest a user can drag to, caps at -600, so the right edge
                // lines up.
                pnl.Left = -(int)((double)(pnl.Width - this.Width) * Math.Min(1.0, (double)Hsb.Value / (double)(Hsb.Maximum - Hsb.LargeChange)));
            }
        }
        /// <summary>
        /// Steps the scrollbar by small or large changes and keeps Value between Minimum and
        /// Maximum − LargeChange. Example: Value 70 with LargeChange 26 would reach 96, above 74,
        /// so Value is set to 74. The constructor wires Hsb_Scroll, not this method.
        /// </summary>
        public void Scroll(object sender, ScrollEventArgs e)
        {
            switch (e.Type)
            {
                case ScrollEventType.LargeDecrement:
                    if ((Hsb.Value - Hsb.LargeChange) >= Hsb.Minimum) Hsb.Value -= Hsb.LargeChange; else Hsb.Value = Hsb.Minimum;
                    break;
                case ScrollEventType.LargeIncrement:
                    if ((Hsb.Value + Hsb.LargeChange) <= (Hsb.Maximum - Hsb.LargeChange)) Hsb.Value += Hsb.LargeChange; else Hsb.Value = (Hsb.Maximum - Hsb.LargeChange);
                    break;
                case ScrollEventType.SmallDecrement:
                    if ((Hsb.Value - Hsb.SmallChange) >= Hsb.Minimum) Hsb.Value -= Hsb.SmallChange; else Hsb.Value = Hsb.Minimum;
                    break;
                case ScrollEventType.SmallIncrement:
                    if ((Hsb.Value + Hsb.SmallChange) <= (Hsb.Maximum - Hsb.LargeChange)) Hsb.Value += Hsb.SmallChange; else Hsb.Value = (Hsb.Maximum - Hsb.LargeChange);
                    break;
            }
            // Setting Value has already raised ValueChanged and scrolled, so this call normally
            // returns early from the cache.
            ScrollPanel();
        }
        private void Hsb_Scroll(object sender, ScrollEventArgs e)
        {
            ScrollPanel();
        }
        private void Hsb_ValueChanged(object sender, EventArgs e)
        {
            ScrollPanel();
        }
        /// <summary>
        /// A resize changes the visible fraction without changing Value, so the scroll is forced.
        /// </summary>
        private void PanelScrolling_Horizontal_SizeChanged(object sender, EventArgs e)
        {
            // Full height here is only temporary; ScrollPanel then reduces it by the scrollbar
            // height.
            this.pnl.Height = this.Height;
            PositionPanels();
            ScrollPanel(true);
        }
    }
    /// <summary>
    /// Vertical version of the strip: panels stack top to bottom, and the scrollbar sits on the
    /// right edge. Unlike the horizontal version, PositionPanels here also makes each listed panel
    /// visible.
    /// </summary>
    public class panelScrolling_Vertical : Panel
    {
        public List<Panel> lstPanels = new List<Panel>();
        /// <summary>
        /// The holder's Height is the stacked length, and its negative Top is the scroll offset.
        /// </summary>
        public Panel pnl = new Panel(); //This panel will house the panels listed above.
        public VScrollBar vsb = new VScrollBar();

        private int intVSB_lastScrollValue = 0;
        private int intPnlHeight_lastScrollValue = 0;

        private bool bolAlphabetize = false;

        public panelScrolling_Vertical()
        {
            vsb.Name = "panelScrolling_Vertical->vsb";
            this.Controls.Add(vsb);  //Add the scrollbar to this control
            pnl.Name = "panelScrolling_Vertical->pnl";
            this.Controls.Add(pnl);  //Add the panel holder to this control

            this.SizeChanged += PanelScrolling_Vertical_SizeChanged;

            vsb.Minimum = 0;
            vsb.Maximum = 100;
            vsb.SmallChange = 3;

            vsb.ValueChanged += Vsb_ValueChanged;
            vsb.Scroll += Vsb_Scroll;
        }
        public bool Alphabetize  {
            get
            {
                return bolAlphabetize;
            }
            set
            {
                if (!(bolAlphabetize == value))
                {
                    bolAlphabetize = value;
                    if (bolAlphabetize)
                        AlphabeticizePanels(); //Only call once upon activation through this function directly.
                }
            }
        }
        /// <summary>
        /// Appends below the last panel, or inserts by name when Alphabetize is on. Layout then
        /// runs through PositionPanels in every branch.
        /// </summary>
        public void AddPanel(ref Panel pnlNew)
        {
            Panel pnlPrecedingPanel;
            if (Alphabetize)
            {
                AddPanel_AlphabeticalOrder(ref pnlNew);
            }
            else if (lstPanels.Count > 0)
            {
                pnlPrecedingPanel = lstPanels[lstPanels.Count - 1]; //Set the position behind the last panel
                AddPanel(ref pnlNew, ref pnlPrecedingPanel);
                pnl.Controls.Add(pnlNew);
            }
            else
            {
                lstPanels.Add(pnlNew);
                pnl.Controls.Add(pnlNew);
                PositionPanels();
            }
        }
        /// <summary>
        /// Inserts pnlNew after pnlPanelPreceding by rebuilding the list. Scrolling happens through
        /// PositionPanels, which calls ScrollPanel. A missing pnlPanelPreceding leaves pnlNew
        /// hosted but out of the list.
        /// </summary>
        public void AddPanel(ref Panel pnlNew, ref Panel pnlPanelPreceding)
        {
            pnl.Controls.Add(pnlNew);
            List<Panel> lstTempPanels = new List<Panel>();
            Panel pnlTemp;
            for (int z = 0; z < lstPanels.Count; z++)
            {
                pnlTemp = lstPanels[z];
                lstTempPanels.Add(pnlTemp);
                if (pnlTemp == pnlPanelPreceding) lstTempPanels.Add(pnlNew);
            }
            lstPanels = lstTempPanels;
            pnlNew.Visible = true;
            PositionPanels();
        }

        /// <summary>
        /// Same prefix sort as the horizontal strip: slot z takes the lowest prefix, where the
        /// prefix length is the shortest remaining name length.
        /// </summary>
        void AlphabeticizePanels()
        {
            string strCompare1 = "";
            string strCompare2 = "";

            for (int z = 0; z < (lstPanels.Count - 1); z++)
            {
                int intLength = 1024;
                for (int k = z; k < lstPanels.Count; k++)
                {
                    if (lstPanels[k].Name.Length < intLength) intLength = lstPanels[k].Name.Length;
                }
                strCompare2 = lstPanels[z].Name.Substring(0, intLength); //each time this loops, it has to do this check, but the integer is saved, so one char's lower every time...bad math, plz use caution.

                for (int k = (z+1); k < lstPanels.Count; k++)
                {
                    strCompare1 = lstPanels[k].Name.Substring(0, intLength);
                    if (string.Compare(strCompare1, strCompare2) < 0)
                    {
                        //Swap the two entries
                        Panel pnlTemp = lstPanels[z];
                        lstPanels[z] = lstPanels[k];
                        lstPanels[k] = pnlTemp;
                        strCompare2 = strCompare1;
                    }
                }
            }
            PositionPanels();
            ScrollPanel(true);
        }
        /// <summary>
        /// Inserts before the first lowercased, trimmed name that sorts after the new one; if none
        /// does, the new panel is appended.
        /// </summary>
        void AddPanel_AlphabeticalOrder(ref Panel pnlNew)
        {
            pnl.Controls.Add(pnlNew);
            if (lstPanels.Count==0)
            {
                lstPanels.Add(pnlNew);
            }
            else
            {
                string strNewTabName = pnlNew.Name.ToLower().Trim();
                bool bolInserted = false;

                for (int i = 0; i < lstPanels.Count; i++)
                {
                    Panel pnl = lstPanels[i];
                    string strCompare = pnl.Name.ToLower().Trim();

                    if (string.Compare(strNewTabName, strCompare) < 0)
                    {
                        lstPanels.Insert(i, pnlNew);
                        bolInserted = true;
                        break;
                    }
                }
                if (!bolInserted) lstPanels.Add(pnlNew);
            }
            pnlNew.Visible = true;
            PositionPanels();
        }
        /// <summary>
        /// Removes from the list and the holder, then restacks.
        /// </summary>
        public void SubPanel(ref Panel pnlRemove)
        {
            bool bolRemoved = lstPanels.Remove(pnlRemove);
            pnl.Controls.Remove(pnlRemove);
            PositionPanels();
            ScrollPanel();
        }
        public void clear()
        {
            int intStartEnd = 0;
            int intEnd = pnl.Controls.Count; //Base this on controls first, because the lstPanels will usually be the controls minus one... meaning it will go one too short unless we base the endpoint of the controls count.
            clear(intStartEnd, intEnd);
        }
        public void clear(int intStart)
        {
            int intEnd = (pnl.Controls.Count > lstPanels.Count ? pnl.Controls.Count : lstPanels.Count);
            clear(intStart, intEnd);
        }
        /// <summary>
        /// Removes (intEnd - intStart) items starting at intStart from each collection. A span
        /// larger than a collection's count leaves that collection unchanged.
        /// </summary>
        public void clear(int intStart, int intEnd)
        {
            int intLowest = pnl.Controls.Count - (intEnd - intStart);
            while ((pnl.Controls.Count > intLowest) && (intLowest >= 0))
            {
                Panel pnlRemove = (Panel)pnl.Controls[intStart];
                pnl.Controls.Remove(pnlRemove);
                pnlRemove.Visible = false;
            }
            intLowest = lstPanels.Count - (intEnd - intStart);
            if (intLowest >= 0)
            {
                while (lstPanels.Count > intLowest)
                {
                    Panel pnlRemove = lstPanels[intStart];
                    lstPanels.Remove(pnlRemove);
                    pnlRemove.Visible = false;
                }
            }
        }
        /// <summary>
        /// Stacks the panels and sizes the holder. Example: heights 80 and 120 give Tops 0 and 80
        /// and a holder height of 200, raised to the control's height if that is larger.
        /// </summary>
        public void PositionPanels()
        {
            vsb.Location = new Point(this.Width - vsb.Width, 0);
            vsb.Height = this.Height;
            for (int i=0; i < lstPanels.Count; i++)
            {
                Panel pnl = lstPanels[i];
                pnl.Left = 0;
                pnl.Top = (i > 0 ? lstPanels[i - 1].Bottom : 0);
                pnl.Width = this.Width - vsb.Width;
                // Making each panel visible here re-shows panels that clear() hid, once they are
                // back in the list.
                pnl.Visible = true;
                pnl.BringToFront();
            }
            if (lstPanels.Count > 0) this.pnl.Height = lstPanels[lstPanels.Count - 1].Bottom;
            if (pnl.Height < this.Height) pnl.Height = this.Height;
            ScrollPanel();
        }
        private void ScrollPanel()
        {
            ScrollPanel(false);
        }
        /// <summary>
        /// Same thumb sizing and offset as the horizontal ScrollPanel, applied to height and Top.
        /// The holder width is reset to exclude the scrollbar.
        /// </summary>
        private void ScrollPanel(bool bolForce)
        {
            if ((!bolForce) && ((this.vsb.Value == this.intVSB_lastScrollValue) && (this.pnl.Height == this.intPnlHeight_lastScrollValue))) return;
            this.intVSB_lastScrollValue = this.vsb.Value;
            this.intPnlHeight_lastScrollValue = this.pnl.Height;

            double dblRatio = (double)this.Height / (double)pnl.Height;
            int intNormalized = (int)((double)this.vsb.Maximum * dblRatio)+1;
            if (intNormalized >= vsb.Maximum) intNormalized = vsb.Maximum - 1; //This will fail if intNormalized is equal to maximum
            vsb.LargeChange = ((intNormalized <= vsb.Maximum) && (intNormalized >= 1) ? intNormalized : vsb.Maximum - 1);

            pnl.Width = this.Width - vsb.Width;
            vsb.Height = this.Height;
            vsb.Left = this.Width - vsb.Width;

            //By virtue of valuechanged, vsb must be greater than a single entry...so just calculate the positioning
            if (pnl.Height <= this.Height)
            {
                pnl.Top = 0; //let's not be silly here, and say if it's already this far over, why are we bothering?
            }
            else
            {
                // Example: overflow 400 with LargeChange 34 gives a divisor of 66, so Value 33
                // moves the holder to Top -200.
                pnl.Top = -(int)((double)(pnl.Height - this.Height )* Math.Min(1.0, (double)vsb.Value / (double)(vsb.Maximum - vsb.LargeChange)));
            }
        }
        /// <summary>
        /// Clamps stepped values to the range Minimum to Maximum − LargeChange; the ValueChanged
        /// handler does the scrolling.
        /// </summary>
        public void Scroll(object sender, ScrollEventArgs e)
        {
            switch (e.Type)
            {
                case ScrollEventType.LargeDecrement:
                    if ((vsb.Value - vsb.LargeChange) >= vsb.Minimum) vsb.Value -= vsb.LargeChange; else vsb.Value = vsb.Minimum;
                    break;
                case ScrollEventType.LargeIncrement:
                    if ((vsb.Value + vsb.LargeChange) <= (vsb.Maximum - vsb.LargeChange)) vsb.Value += vsb.LargeChange; else vsb.Value = (vsb.Maximum - vsb.LargeChange);
                    break;
                case ScrollEventType.SmallDecrement:
                    if ((vsb.Value - vsb.SmallChange) >= vsb.Minimum) vsb.Value -= vsb.SmallChange; else vsb.Value = vsb.Minimum;
                    break;
                case ScrollEventType.SmallIncrement:
                    if ((vsb.Value + vsb.SmallChange) <= (vsb.Maximum - vsb.LargeChange)) vsb.Value += vsb.SmallChange; else vsb.Value = (vsb.Maximum - vsb.LargeChange);
                    break;
            }
            ScrollPanel();
        }
        private void Vsb_Scroll(object sender, ScrollEventArgs e)
        {
            ScrollPanel();
        }
        private void Vsb_ValueChanged(object sender, EventArgs e)
        {
            ScrollPanel();
        }
        /// <summary>
        /// Width set to full here is narrowed by vsb.Width in the forced ScrollPanel.
        /// </summary>
        private void PanelScrolling_Vertical_SizeChanged(object sender, EventArgs e)
        {
            this.pnl.Width = this.Width;
            PositionPanels();
            ScrollPanel(true);
        }
    }
    /// <summary>
    /// Shows a horizontal scrollbar beside a label whose text is the caption followed by the
    /// formatted scrollbar value.
    /// </summary>
    public class classHScroll_Label_Combo : Panel
    {
        private string strText = "label";
        private string strValueModifier = "";
        private bool bolLabelOnLeft = true;
        private double dblPercentageWidth_Label = .25;
        public HScrollBar hsb = new HScrollBar();
        public Label lbl = new Label();
        /// <summary>
        /// Values outside Minimum to Maximum are ignored without error.
        /// </summary>
        public int Value {
            get
            {
                return hsb.Value;
            }
            set
            {
                if ((value >= hsb.Minimum) && (value <= hsb.Maximum)) hsb.Value = value;
            }
        }
        public classHScroll_Label_Combo()
        {
            hsb.Name = "classHScroll_Label_Combo->hsb";
            this.Controls.Add(hsb);
            this.Controls.Add(lbl);
            hsb.ValueChanged += Hsb_ValueChanged;
            this.SizeChanged += ClassHScroll_Label_Combo_SizeChanged;

        }

        #region "deliverable properties"

        public Color backColor { get { return this.BackColor; } set { this.BackColor = value; } }
        /// <summary>
        /// The caption is stored here, and base Text is left unchanged; the label shows it followed
        /// by the value.
        /// </summary>
        public override string Text
        {
            get
            {
                return strText;
            }
            set
            {
                strText = value;
                placeControls();
            }
        }
        /// <summary>
        /// Used as a numeric format string for the value. An empty string gives default formatting.
        /// </summary>
        public string Label_Value_Modifer
        {
            get
            {
                return strValueModifier;
            }
            set
            {
                strValueModifier = value;
                setLabelText();
            }
        }
        public bool LabelOnLeft
        {
            get
            {
                return bolLabelOnLeft;
            }
            set
            {
                bolLabelOnLeft = value;
                placeControls();
            }
        }
        /// <summary>
        /// The fraction of the width given to the label; the scrollbar takes the rest.
        /// </summary>
        public double PercentageWidth_Label
        {
            get
            {
                return dblPercentageWidth_Label;
            }
            set
            {
                dblPercentageWidth_Label = value;
                placeControls();
            }
        }
        #endregion
        /// <summary>
        /// Example: width 200 at 0.25 gives the label 50 pixels and the scrollbar 150. With the
        /// label on the left, the scrollbar starts at 50; with it on the right, the label starts at
        /// 150.
        /// </summary>
        private void placeControls()
        {
            lbl.Width = (int)(this.Width * dblPercentageWidth_Label);
            hsb.Width = this.Width - lbl.Width;
            // Both child controls fill the full height.
            lbl.Height = hsb.Height = this.Height;
            setLabelText();
            if (bolLabelOnLeft)
            {
                lbl.Left = 0;
                hsb.Left = lbl.Left + lbl.Width;
            }
            else
            {
                hsb.Left = 0;
                lbl.Left = hsb.Left + hsb.Width;
            }
        }
        private void ClassHScroll_Label_Combo_SizeChanged(object sender, EventArgs e)
        {
            placeControls();
        }
        private void Hsb_ValueChanged(object sender, EventArgs e)
        {
            setLabelText();
        }
        /// <summary>
        /// Example: caption "Vol " with modifier "000" and Value 7 gives "Vol 007".
        /// </summary>
        private void setLabelText()
        {
            lbl.Text = strText + hsb.Value.ToString(strValueModifier);
        }
    }
    /// <summary>
    /// Shows a textbox between two auto-sized labels and refits the textbox whenever the host or
    /// either label changes size.
    /// </summary>
    public class classLabel_Textbox_Label_Combo : Panel
    {
        public TextBox txt = new TextBox();
        public Label lbl_Preceding = new Label();
        public Label lbl_Following = new Label();
        public classLabel_Textbox_Label_Combo()
        {
            lbl_Preceding.AutoSize = true;
            lbl_Following.AutoSize = true;
            this.Controls.Add(txt);
            this.Controls.Add(lbl_Following);
            this.Controls.Add(lbl_Preceding);
            this.SizeChanged += classLabel_Textbox__Label_Combo_SizeChanged;
            // Auto-sized labels change width when their text changes, so the textbox has to refit.
            lbl_Preceding.SizeChanged += Lbl_SizeChanged;
            lbl_Following.SizeChanged += Lbl_SizeChanged;
        }

        private void Lbl_SizeChanged(object sender, EventArgs e)
        {
            resizeObjects();
        }

        private void classLabel_Textbox__Label_Combo_SizeChanged(object sender, EventArgs e)
        {
            resizeObjects();
        }

        /// <summary>
        /// Example: width 300 with labels of 40 and 30 gives the textbox Left 41 and Width 230, and
        /// the trailing label Left 271. The leading label keeps its own Left, and no Top is set.
        /// </summary>
        private void resizeObjects()
        {
            txt.Left = lbl_Preceding.Width + 1;
            txt.Width = this.Width - lbl_Preceding.Width - lbl_Following.Width;
            lbl_Following.Left = txt.Left + txt.Width;
        }
    }
    /// <summary>
    /// Shows a multiline textbox with an auto-sized label placed on either side, at an edge, or
    /// centred, horizontally and vertically.
    /// </summary>
    public class classLabel_Textbox_Combo : Panel
    {
        /// <summary>
        /// Left, Right, Top and Bottom shrink the textbox so the label sits beside it. The Edge and
        /// CLeave values keep the textbox at full size, so the label overlaps it.
        /// </summary>
        public enum enuLabelPosition_Horizontal { Left, Left_Edge, CLeave, Right_Edge, Right }
        public enum enuLabelPosition_Vertical { Top, Top_Edge, CLeave, Bottom_Edge, Bottom }

        /// <summary>
        /// Layout runs again only when the value actually changes.
        /// </summary>
        public classLabel_Textbox_Combo.enuLabelPosition_Horizontal LabelPosition_Horizontal {
            get {
                return eLabelPosition_Horizontal;
            }
            set {
                if (value != eLabelPosition_Horizontal)
                {
                    eLabelPosition_Horizontal = value;
                    repositionObjects();
                }
            }
        }

        public classLabel_Textbox_Combo.enuLabelPosition_Vertical LabelPosition_Vertical
        {
            get
            {
                return eLabelPosition_Vertical;
            }
            set
            {
                if (value != eLabelPosition_Vertical)
                {
                    eLabelPosition_Vertical = value;
                    repositionObjects();
                }
            }
        }

        public TextBox txt = new TextBox();
        public Label lbl = new Label();
        /// <summary>
        /// The defaults take effect on the first size change, because no layout runs before then.
        /// </summary>
        private classLabel_Textbox_Combo.enuLabelPosition_Horizontal eLabelPosition_Horizontal = enuLabelPosition_Horizontal.Left_Edge;
        private classLabel_Textbox_Combo.enuLabelPosition_Vertical eLabelPosition_Vertical = enuLabelPosition_Vertical.Top;
        public classLabel_Textbox_Combo()
        {
            lbl.AutoSize = true;
            // Multiline lets the textbox take the Height set in resize_LabelTopBottom.
            txt.Multiline = true;
            this.Controls.Add(txt);
            this.Controls.Add(lbl);
            this.SizeChanged += classLabel_Textbox_Combo_SizeChanged;
            lbl.SizeChanged += Lbl_SizeChanged;
        }

        private void Lbl_SizeChanged(object sender, EventArgs e)
        {
            repositionObjects();
        }

        private void classLabel_Textbox_Combo_SizeChanged(object sender, EventArgs e)
        {
            repositionObjects();
        }
        /// <summary>
        /// Sizes the textbox first, then places the label and textbox, because placement for Left
        /// and Top depends on the label size.
        /// </summary>
        private void repositionObjects()
        {
            switch(eLabelPosition_Horizontal)
            {
                case enuLabelPosition_Horizontal.Left_Edge:
                case enuLabelPosition_Horizontal.CLeave:
                case enuLabelPosition_Horizontal.Right_Edge:
                    resize_LabelSide(false);
                    break;
                case enuLabelPosition_Horizontal.Left:
                case enuLabelPosition_Horizontal.Right:
                default:
                    resize_LabelSide(true);
                    break;
            }

            switch (eLabelPosition_Vertical)
            {
                case enuLabelPosition_Vertical.Top_Edge:
                case enuLabelPosition_Vertical.CLeave:
                case enuLabelPosition_Vertical.Bottom_Edge:
                    resize_LabelTopBottom(false);
                    break;
                case enuLabelPosition_Vertical.Top:
                case enuLabelPosition_Vertical.Bottom:
                default:
                    resize_LabelTopBottom(true);
                    break;
            }

            // Example: width 200, label width 50. Left places the label at 0 and the textbox at
            // 50. CLeave centres the label at 75 over a textbox starting at 0.
            switch(eLabelPosition_Horizontal)
            {
                case enuLabelPosition_Horizontal.Left:
                    lbl.Left = 0;
                    txt.Left = lbl.Width;
                    break;
                case enuLabelPosition_Horizontal.Left_Edge:
                    lbl.Left = 0;
                    txt.Left = 0;
                    break;
                case enuLabelPosition_Horizontal.CLeave:
                    lbl.Left = (this.Width - lbl.Width) / 2;
                    txt.Left = 0;
                    break;
                case enuLabelPosition_Horizontal.Right_Edge:
                case enuLabelPosition_Horizontal.Right:
                    lbl.Left = this.Width - lbl.Width;
                    txt.Left = 0;
                    break;
            }

            // Top puts the textbox below the label. Bottom keeps the textbox at 0 with the label
            // under its shortened height. The other cases overlay the label.
            switch (eLabelPosition_Vertical)
            {
                case enuLabelPosition_Vertical.Top:
                    lbl.Top = 0;
                    txt.Top = lbl.Height;
                    break;
                case enuLabelPosition_Vertical.Top_Edge:
                    lbl.Top = 0;
                    txt.Top = 0;
                    break;
                case enuLabelPosition_Vertical.CLeave:
                    lbl.Top = (this.Height - lbl.Height) / 2;
                    txt.Top = 0;
                    break;
                case enuLabelPosition_Vertical.Bottom_Edge:
                case enuLabelPosition_Vertical.Bottom:
                    lbl.Top = this.Height - lbl.Height;
                    txt.Top = 0;
                    break;
            }
        }
        /// <summary>
        /// When true, the label's width is subtracted so the label and textbox sit side by side.
        /// </summary>
        private void resize_LabelSide(bool bolCheck)
        {
            if (bolCheck)
                txt.Width = this.Width - lbl.Width;
            else
                txt.Width = this.Width;
        }
        /// <summary>
        /// When true, the label's height is subtracted so the label and textbox stack without
        /// overlap.
        /// </summary>
        private void resize_LabelTopBottom(bool bolCheck)
        {
            if (bolCheck)
                txt.Height = this.Height - lbl.Height;
            else
                txt.Height = this.Height;
        }
    }
}
