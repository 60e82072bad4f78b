/*
 * These tests drive ObdeRen's WinForms controls by calling their protected key, mouse and focus
 * handlers through Reflect.Call instead of sending real input. Each test then checks the state
 * those handlers leave behind. The class inherits WorkingFolder, so every test instance starts in
 * a fresh empty current directory. The panel drag test relies on that: a second panel reads back
 * what the first one left there.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using ObdeRen;
using Xunit;

namespace GridMethod.Tests
{
    public class ObdeRenTests : WorkingFolder
    {
        /// <summary>
        /// The handler rejects a character by setting Handled, so this returns true when the box
        /// accepts it. For example, '7' is accepted by the double box.
        /// </summary>
        private static bool Typed(TextBox txt, char c)
        {
            KeyPressEventArgs e = new KeyPressEventArgs(c);
            Reflect.Call(txt, "OnKeyPress", e);
            return !e.Handled;
        }

        [Fact]
        public void NumericInput_TakesOnlyNumbers_KeepsMin_AndReportsEachChange()
        {
            List<double> lstSeen = new List<double>();
            textBox_NumericInput_Double txtRatio = new textBox_NumericInput_Double();
            txtRatio.Min = 0.0;
            // Records Value at each change notification, so the list shows both the order and the
            // number of notifications.
            txtRatio._eventValueChanged = delegate { lstSeen.Add(txtRatio.Value); };
            textBox_NumericInput_Integer txtCanvas = new textBox_NumericInput_Integer();
            txtCanvas.Min = 10;

            Assert.True(Typed(txtRatio, '7') && Typed(txtRatio, '.') && Typed(txtRatio, '\b'));
            Assert.False(Typed(txtRatio, 'x'));
            // The integer box refuses a decimal point, and before any text is typed its Value
            // already equals Min, 10.
            Assert.False(Typed(txtCanvas, '.'));
            Assert.Equal(10, txtCanvas.Value);

            // Traced: the text "2.5" reports 2.5, setting Value directly reports 0.25, and the
            // text "-3" is below Min 0, so 0.0 is reported instead.
            txtRatio.Text = "2.5";
            txtRatio.Value = 0.25;
            txtRatio.Text = "-3";
            Assert.Equal(new List<double> { 2.5, 0.25, 0.0 }, lstSeen);
            // Leaving the box rewrites its text to the kept value, so "-3" becomes "0".
            Reflect.Call(txtRatio, "OnLeave", EventArgs.Empty);
            Assert.Equal("0", txtRatio.Text);

            txtCanvas.Text = "25";
            // Raising Min above the current 25 pulls Value up to the new minimum, 30.
            txtCanvas.Min = 30;
            Assert.Equal(30, txtCanvas.Value);
        }

        /// <summary>
        /// The panel starts at (40,30) with size 200x150. The later tests compare their locations
        /// and sizes against these numbers.
        /// </summary>
        private static panelDebug Debug_Shown(Form frm)
        {
            panelDebug pnl = new panelDebug();
            pnl.Location = new Point(40, 30);
            pnl.Size = new Size(200, 150);
            frm.Controls.Add(pnl);
            return pnl;
        }

        [Fact]
        public void PanelDebug_KeepsTheLastLines_ScrollsOffAndOn_AndClears()
        {
            using (Form frm = new Form())
            {
                panelDebug pnl = Debug_Shown(frm);
                // With a two-line limit, "a" is dropped once "b" and "c" arrive.
                pnl.NumLines = 2;
                pnl.Write("a");
                pnl.scroll = false;
                pnl.Write(new List<string> { "b", "c" });
                Assert.Equal("b\r\nc\r\n", pnl.txtDebug.Text);
                pnl.scroll = true;
                // With scroll back on, writing "d" leaves three lines, so this write does not trim
                // to the limit.
                pnl.Write("d");
                Assert.Equal("b\r\nc\r\nd\r\n", pnl.txtDebug.Text);
                pnl.Clear();
                Assert.Equal("", pnl.txtDebug.Text);
            }
        }

        [Fact]
        public void PanelDebug_DragsByItsHeading_Collapses_AndComesBackAfterARestart()
        {
            using (Form frm = new Form())
            {
                panelDebug pnl = Debug_Shown(frm);
                Reflect.Call(pnl.Heading, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                Reflect.Call(pnl.Heading, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 25, 15, 0));
                // A drag from (5,5) to (25,15) moves the panel by (20,10), from (40,30) to
                // (60,40), and does not collapse it.
                Reflect.Call(pnl.Heading, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 25, 15, 0));
                Assert.Equal(new Point(60, 40), pnl.Location);
                Assert.Equal(150, pnl.Height);

                Reflect.Call(pnl.Heading, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                // A press and release with no movement counts as a click and collapses the panel
                // to its heading's height.
                Reflect.Call(pnl.Heading, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 5, 5, 0));
                Assert.Equal(pnl.Heading.Height, pnl.Height);
            }
            using (Form frm = new Form())
            {
                // This new panel comes up at the dragged location and collapsed, taken from what
                // the first panel left in the working folder. Expand then returns it to its full
                // 200x150.
                panelDebug pnl = Debug_Shown(frm);
                Assert.Equal(new Point(60, 40), pnl.Location);
                Assert.Equal(pnl.Heading.Height, pnl.Height);
                pnl.Expand();
                Assert.Equal(new Size(200, 150), pnl.Size);
            }
        }

        [Fact]
        public void PanelMoveable_OpeningUpwards_KeepsItsHeadingInPlace()
        {
            using (Form frm = new Form())
            {
                panelDebug pnl = Debug_Shown(frm);
                // When the panel opens upwards, collapsing moves Top down to where the heading
                // was, so the heading stays put on screen.
                pnl.ExpansionDirection = panelMoveable.enuExpansionDirection.Up;
                int intHeadingTop = pnl.Top + pnl.Heading.Top;
                pnl.Collapse();
                Assert.Equal(intHeadingTop, pnl.Top);
                // cInitSettings keeps the location from before the collapse, and Expand restores
                // the full bounds from it.
                Assert.Equal(new Point(40, 30), pnl.cInitSettings.ptLocation);
                pnl.Expand();
                Assert.Equal(new Rectangle(40, 30, 200, 150), pnl.Bounds);
            }
        }

        [Fact]
        public void GraphicalHSlider_SitsOnTheGraphAtItsValue_AndADragPastAnEndGivesThatEnd()
        {
            Bitmap bmpGraph = new Bitmap(100, 50);
            using (Graphics g = Graphics.FromImage(bmpGraph))
            {
                g.Clear(Color.White);
                // The black block covers x 50 to 99, from y 10 down to the bottom edge at 50.
                g.FillRectangle(Brushes.Black, 50, 10, 50, 40);
                g.FillRectangle(Brushes.Black, 0, 0, 1, 1);
            }
            classGraphical_HSlider sld = new classGraphical_HSlider();
            sld.Size = new Size(100, 50);
            sld.text = "speed";
            sld.bmpBackground_Graph = bmpGraph;
            sld.bmpBackground = new Bitmap(100, 50);
            sld.bmpSlider = new Bitmap[] { new Bitmap(8, 8), new Bitmap(8, 8) };

            sld.Value = 80;
            // At value 80 the slider sits on the top of the black block, at y 10. At value 20 the
            // column is white, so it drops to the bottom edge, y 50.
            Assert.Equal(new Point(80, 10), sld.ptSlider_Screen);
            sld.Value = 20;
            Assert.Equal(new Point(20, 50), sld.ptSlider_Screen);

            Reflect.Call(sld, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 20, 30, 0));
            // Dragging to x 130, past the right edge, gives the maximum 100, and dragging to x -10
            // gives 0.
            Reflect.Call(sld, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 130, 30, 0));
            Assert.Equal(100, sld.Value);
            Reflect.Call(sld, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, -10, 30, 0));
            Assert.Equal(0, sld.Value);
        }

        [Fact]
        public void RadioButtonArray_ShowsTheButtonsCursor_AndItsLabelCyclesTheSelection()
        {
            Bitmap bmpCursor = new Bitmap(16, 16);
            // CursorBitmaps is static and is set before the constructor runs.
            classRadioButtonArray.CursorBitmaps = new Bitmap[] { bmpCursor, bmpCursor, bmpCursor };
            classRadioButtonArray rba = new classRadioButtonArray("size", 3);

            Reflect.Call(rba.rdbArray[1], "OnMouseEnter", EventArgs.Empty);
            // Hovering a button replaces the cursor, and leaving it sets Arrow.
            Assert.NotEqual(Cursors.Default, rba.Cursor);
            Reflect.Call(rba.rdbArray[1], "OnMouseLeave", EventArgs.Empty);
            Assert.Equal(Cursors.Arrow, rba.Cursor);

            Reflect.Call(rba.lblName, "OnClick", EventArgs.Empty);
            Reflect.Call(rba.lblName, "OnClick", EventArgs.Empty);
            Reflect.Call(rba.lblName, "OnClick", EventArgs.Empty);
            // With three buttons, three clicks on the label come back to 0 and a fourth gives 1,
            // so the label steps through the buttons and wraps around.
            Assert.Equal(0, rba.Selected);
            Reflect.Call(rba.lblName, "OnClick", EventArgs.Empty);
            Assert.Equal(1, rba.Selected);
        }

        [Fact]
        public void DirectionButtons_GiveTheAllowedArrowUnderTheMouse_AndNoneOnceItLeaves()
        {
            picDirectionButtons pic = new picDirectionButtons { Size = new Size(90, 90), AllowCornerDirections = false };
            Action<int, int> Move = (intX, intY) => Reflect.Call(pic, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, intX, intY, 0));

            Move(80, 45);
            Assert.Equal(picDirectionButtons.enuDirections.East, pic.eDirection);
            // At (80,5), in a 90x90 box, the mouse is in a corner. Corners are disallowed here, so
            // the result is _numDir, meaning no direction.
            Move(80, 5);
            Assert.Equal(picDirectionButtons.enuDirections._numDir, pic.eDirection);
            Move(80, 45);
            Assert.Equal(picDirectionButtons.enuDirections.East, pic.eDirection);
            Reflect.Call(pic, "OnMouseLeave", EventArgs.Empty);
            Assert.Equal(picDirectionButtons.enuDirections._numDir, pic.eDirection);
            // After the mouse leaves, coming back over East assigns a different Image object.
            Image imgLeft = pic.Image;
            Move(80, 45);
            Assert.Equal(picDirectionButtons.enuDirections.East, pic.eDirection);
            Assert.NotSame(imgLeft, pic.Image);
        }

        [Fact]
        public void ScrollingPanels_LineUpTheirPanels_InOrderOrAlphabetically()
        {
            panelScrolling_Horizontal pnlH = new panelScrolling_Horizontal();
            pnlH.Size = new Size(100, 60);
            foreach (string strName in new[] { "c", "a", "b" })
            {
                Panel pnl = new Panel { Name = strName, Width = 80 };
                pnlH.AddPanel(ref pnl);
            }
            // Panels 80 wide are laid side by side at 0, 80 and 160, in the order they were added.
            Assert.Equal(new[] { 0, 80, 160 }, pnlH.lstPanels.ConvertAll(p => p.Left).ToArray());
            pnlH.Alphabetize = true;
            Assert.Equal("abc", string.Concat(pnlH.lstPanels.ConvertAll(p => p.Name)));
            // Turning on Alphabetize sorts the list and lays the panels out again, so "b" moves to
            // 80.
            Assert.Equal(80, pnlH.lstPanels[1].Left);
            // resized with the content still wider: the scroll bar's step follows the new width
            pnlH.Size = new Size(120, 60);
            // The content is 240 wide and the view is 120, so 100 * 120 / 240 + 1 = 51.
            Assert.Equal(100 * 120 / 240 + 1, pnlH.Hsb.LargeChange);

            panelScrolling_Vertical pnlV = new panelScrolling_Vertical();
            // Alphabetize is set before any panel is added, so each added panel is sorted in as it
            // arrives. "a" ends first and "b" sits at top 30.
            pnlV.Alphabetize = true;
            foreach (string strName in new[] { "b", "a" })
            {
                Panel pnl = new Panel { Name = strName, Height = 30 };
                pnlV.AddPanel(ref pnl);
            }
            pnlV.Size = new Size(100, 40);
            Assert.Equal("ab", string.Concat(pnlV.lstPanels.ConvertAll(p => p.Name)));
            Assert.Equal(30, pnlV.lstPanels[1].Top);
            pnlV.Size = new Size(120, 40);
            // On resize, the inner panel's width follows the new width less the scroll bar.
            Assert.Equal(120 - pnlV.vsb.Width, pnlV.pnl.Width);

            pnlV = new panelScrolling_Vertical();
            foreach (string strName in new[] { "b", "a" })
            {
                Panel pnl = new Panel { Name = strName, Height = 30 };
                pnlV.AddPanel(ref pnl);
                // Each added panel is fitted to the view's width less the vertical scroll bar.
                Assert.Equal(pnlV.Width - pnlV.vsb.Width, pnl.Width);
            }
            // Without Alphabetize, the order of adding is kept: "b" at 0, then "a" at 30.
            Assert.Equal(new[] { 0, 30 }, pnlV.lstPanels.ConvertAll(p => p.Top).ToArray());
        }
    }
}
