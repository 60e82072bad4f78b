/*
 * Drives the grid-method main window through its private handlers and controls, reached by name
 * through Reflect, and checks what the viewer shows. Picture_Set stands in for loading a picture,
 * and Mouse turns a pixel of the source picture into a point on the viewer. Most tests change the
 * grid settings or toggle menu entries and then count or sample pixels of the viewer's source
 * bitmap, or read the cursor label. Others save and load projects and sessions in the working
 * folder, and the last two check the tool-tip list and the feet-and-inches conversion directly.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using Xunit;

namespace GridMethod.Tests
{
    public class MainWindowTests : WorkingFolder
    {
        /// <summary>
        /// xUnit makes a new instance for each test, so every test begins with a new form.
        /// </summary>
        private formGridMethod frm = new formGridMethod();

        private PictureViewer.PictureViewer picViewer { get { return Reflect.Get<PictureViewer.PictureViewer>(frm, "picViewer"); } }
        private PictureViewer.PictureViewer.classRegion region { get { return picViewer.lstRegions[0]; } }
        /// <summary>
        /// The grid colour is read from the label that shows it, so every pixel count follows
        /// whatever colour that label holds.
        /// </summary>
        private Color clrGrid { get { return Reflect.Get<Label>(frm, "lbtnGridColor").BackColor; } }

        public override void Dispose()
        {
            frm.Dispose();
            base.Dispose();
        }

        private static Bitmap Black(int intWidth, int intHeight)
        {
            Bitmap bmp = new Bitmap(intWidth, intHeight);
            using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.Black);
            return bmp;
        }

        /// <summary>
        /// what the Image button does once the file dialog has given a picture
        /// </summary>
        private void Picture_Set(Bitmap bmp)
        {
            Reflect.Set(frm, "_bmpAutoSized", null);
            Reflect.Set(frm, "_bmpSource", bmp);
            Reflect.Call(frm, "drawGrid");
        }

        private static bool SameColor(Color clr1, Color clr2)
        {
            return clr1.ToArgb() == clr2.ToArgb();
        }

        private NumericUpDown nudGridWidth { get { return Reflect.Get<NumericUpDown>(frm, "nudGridWidth"); } }
        private NumericUpDown nudGridHeight { get { return Reflect.Get<NumericUpDown>(frm, "nudGridHeight"); } }
        private Label lblOutput { get { return Reflect.Get<Label>(frm, "lblOutput"); } }
        private CheckBox chkAutoSize { get { return Reflect.Get<CheckBox>(frm, "chkAutoSize"); } }

        private void Menu_Click(string strHandler)
        {
            Reflect.Call(frm, strHandler, frm, EventArgs.Empty);
        }

        private void GridStyle_Click(formGridMethod.enuGridStyle eStyle)
        {
            Reflect.Call(frm, "event_GridStyle_click", new MenuItem(eStyle.ToString()) { Tag = eStyle }, EventArgs.Empty);
        }

        private void Start()
        {
            frm.Show();
            Reflect.Call(frm, "FormGridMethod_Activated", frm, EventArgs.Empty);
        }

        private int GridColored(Bitmap bmp)
        {
            int intCount = 0;
            for (int x = 0; x < bmp.Width; x++)
                for (int y = 0; y < bmp.Height; y++)
                    if (SameColor(bmp.GetPixel(x, y), clrGrid)) intCount++;
            return intCount;
        }

        /// <summary>
        /// the mouse at that source pixel of the viewer, with Zoom 1
        /// </summary>
        private MouseEventArgs Mouse(MouseButtons eButton, int intX, int intY, int intDelta = 0)
        {
            // The viewer's centre shows ptFocus, so at Zoom 1 a source pixel lies at the centre
            // plus its distance from the focus. For example, on a 400 by 300 viewer with the focus
            // at (100, 50), pixel (110, 70) lies at (210, 170).
            return new MouseEventArgs(eButton, 1, picViewer.Width / 2 + intX - region.ptFocus.X, picViewer.Height / 2 + intY - region.ptFocus.Y, intDelta);
        }

        [Fact]
        public void Start_WithNoSession_ShowsTheWindowAndAnEmptyViewer()
        {
            Start();

            Assert.True(frm.Visible);
            Assert.True(Reflect.Get<Control>(frm, "grbControls").Visible);
            Assert.Null(region.bmpSource);
            // Starting without a session must not write a session file by itself.
            Assert.False(File.Exists(Path.Combine(strDir, "GridMethod.bin")));
        }

        [Fact]
        public void BeforeAnyPicture_MouseOverAndClicksOnTheViewer_DoNothing()
        {
            Start();
            Reflect.Call(picViewer, "OnMouseMove", Mouse(MouseButtons.None, 10, 10));
            Reflect.Call(picViewer, "OnMouseDown", Mouse(MouseButtons.Left, 10, 10));

            Assert.Equal("", lblOutput.Text);
            Menu_Click("mnuFileQuit_click");
            // Quitting before any picture was set writes no session either.
            Assert.False(File.Exists(Path.Combine(strDir, "GridMethod.bin")));
        }

        [Fact]
        public void ImageButton_ShowsThePickedPictureWithItsGrid()
        {
            string strPicture = Path.Combine(strDir, "picture.png");
            using (Bitmap bmp = Black(200, 100)) bmp.Save(strPicture);
            Reflect.Get<NumericUpDown>(frm, "nudGridWidth").Value = 4;
            Reflect.Set(frm, "eGridStyle", formGridMethod.enuGridStyle.full);
            // The answer is given before the click because the Image handler opens the file dialog
            // and takes the file from it.
            FileDialog_Answer(strPicture);
            Reflect.Call(frm, "LbtnImage_Click", frm, EventArgs.Empty);

            Assert.Equal(new Size(200, 100), region.bmpSource.Size);
            // Four cells across 200 pixels meet at x = 50, 100 and 150. Pixel (51, 50) is on the
            // first line and (40, 50) inside a cell.
            Assert.True(SameColor(clrGrid, region.bmpSource.GetPixel(51, 50)));
            Assert.True(SameColor(Color.Black, region.bmpSource.GetPixel(40, 50)));
        }

        [Fact]
        public void GridBoxesAndStyles_RedrawTheGrid()
        {
            Picture_Set(Black(200, 100));
            nudGridWidth.Value = 4;
            nudGridHeight.Value = 2;
            // The click turns the quadrant labels off, so only the grid lines remain in the
            // picture.
            Menu_Click("event_DrawQuadrantInfo_click");

            // corners: a cross where the cells meet, nothing along the lines
            Assert.True(SameColor(clrGrid, region.bmpSource.GetPixel(51, 51)));
            Assert.True(SameColor(Color.Black, region.bmpSource.GetPixel(51, 90)));
            GridStyle_Click(formGridMethod.enuGridStyle.full);
            Assert.True(SameColor(clrGrid, region.bmpSource.GetPixel(51, 90)));
            GridStyle_Click(formGridMethod.enuGridStyle.none);
            Assert.Equal(0, GridColored(region.bmpSource));
        }

        [Fact]
        public void QuadrantInfoAndRuler_AreDrawnWhenOn()
        {
            Picture_Set(Black(200, 200));
            nudGridWidth.Value = 2;
            nudGridHeight.Value = 2;
            GridStyle_Click(formGridMethod.enuGridStyle.none);
            // With no grid, every grid-coloured pixel belongs to the quadrant labels that are on
            // from the start.
            int intLabels = GridColored(region.bmpSource);

            Menu_Click("event_DrawQuadrantInfo_click");
            Assert.True(intLabels > 0);
            Assert.Equal(0, GridColored(region.bmpSource));

            // the ruler alone
            Menu_Click("mnuToggleDrawRuler_click");
            Assert.True(GridColored(region.bmpSource) > 0);
            Menu_Click("event_DrawQuadrantInfo_click");
            // With both the ruler and the labels on, there are more coloured pixels than with the
            // labels alone.
            Assert.True(GridColored(region.bmpSource) > intLabels);
        }

        [Fact]
        public void CursorLabel_ShowsThePositionInCanvasUnits()
        {
            Picture_Set(Black(200, 100));
            nudGridWidth.Value = 2;
            Reflect.Get<ObdeRen.textBox_NumericInput_Double>(frm, "txtRatio_X").Value = 0.5;

            Reflect.Call(picViewer, "OnMouseMove", Mouse(MouseButtons.None, 110, 70));
            Assert.Equal("(4.5, 70.0)", lblOutput.Text);
            Menu_Click("event_Ruler_click");
            Reflect.Call(picViewer, "OnMouseMove", Mouse(MouseButtons.None, 110, 70));
            // With the ruler on, the label shows canvas units: x = 110 × 0.5 = 55.0.
            Assert.Equal("(55.0, 70.0)", lblOutput.Text);
            Menu_Click("event_DrawMetricInfo_click");
            Reflect.Call(picViewer, "OnMouseMove", Mouse(MouseButtons.None, 110, 70));
            // The same point is now shown in feet and inches: 55 / 12 is 4 feet 7 inches, and 70 /
            // 12 is 5 feet 10 inches.
            Assert.Equal("(4' 7\", 5' 10\")", lblOutput.Text);
        }

        [Fact]
        public void CursorLabel_MovesRoundTheCursorWithTheMiddleButtonAndWheel_AndGrowsWithCtrlShiftZ()
        {
            Picture_Set(Black(200, 100));
            double dblZoom = region.Zoom;
            int intShift = Reflect.Get<int>(frm, "_intLblShift");

            Reflect.Call(picViewer, "OnMouseDown", Mouse(MouseButtons.Middle, 100, 50));
            // The wheel turned while the middle button is held moves the label round the cursor
            // and leaves the zoom unchanged.
            Reflect.Call(picViewer, "OnMouseWheel", Mouse(MouseButtons.Middle, 100, 50, -120));
            Assert.NotEqual(intShift, Reflect.Get<int>(frm, "_intLblShift"));
            Assert.Equal(dblZoom, region.Zoom);

            Reflect.Call(frm, "OnKeyDown", new KeyEventArgs(Keys.Z | Keys.Control | Keys.Shift));
            // Ctrl+Shift+Z switches the label's font between 48 and 12 points.
            Assert.Equal(48f, lblOutput.Font.Size);
            Reflect.Call(frm, "OnKeyDown", new KeyEventArgs(Keys.Z | Keys.Control | Keys.Shift));
            Assert.Equal(12f, lblOutput.Font.Size);
        }

        [Fact]
        public void AutoSize_PadsThePictureToTheCanvas_AndSetsTheRatios()
        {
            Picture_Set(Black(200, 100));
            Reflect.Get<ObdeRen.textBox_NumericInput_Integer>(frm, "txtCanvas_Width").Value = 300;
            Reflect.Get<ObdeRen.textBox_NumericInput_Integer>(frm, "txtCanvas_Height").Value = 300;
            chkAutoSize.Checked = true;

            // The 200 by 100 picture is padded to the canvas's square shape, 200 by 200, with the
            // picture in the middle: (100, 20) is padding in the back colour and (100, 100) is
            // picture.
            Assert.Equal(new Size(200, 200), region.bmpSource.Size);
            Assert.True(SameColor(Reflect.Get<Label>(frm, "lbtnBackColor").BackColor, region.bmpSource.GetPixel(100, 20)));
            Assert.True(SameColor(Color.Black, region.bmpSource.GetPixel(100, 100)));
            // The 300-unit canvas over 200 pixels gives 1.5 on each axis.
            Assert.Equal(1.5, frm.Ratio_X);
            Assert.Equal(1.5, frm.Ratio_Y);
        }

        [Fact]
        public void Viewer_WheelZooms_LeftClickCentresTheCell_MiddleDragPans()
        {
            Picture_Set(Black(200, 100));
            nudGridWidth.Value = 2;

            // One notch up (delta 120) zooms out, and the form keeps the viewer's zoom in dblZoom.
            Reflect.Call(picViewer, "OnMouseWheel", Mouse(MouseButtons.None, 100, 50, 120));
            Assert.True(region.Zoom < 1.0);
            Assert.Equal(region.Zoom, Reflect.Get<double>(frm, "dblZoom"));

            Reflect.Call(picViewer, "OnMouseMove", Mouse(MouseButtons.None, 160, 30));
            Reflect.Call(picViewer, "OnMouseDown", Mouse(MouseButtons.Left, 160, 30));
            // A left click moves the focus to the middle of the clicked cell, (151, 50) here.
            Assert.Equal(new Point(151, 50), region.ptFocus);

            Reflect.Call(picViewer, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 100, 100, 0));
            Reflect.Call(picViewer, "OnMouseDown", new MouseEventArgs(MouseButtons.Middle, 1, 100, 100, 0));
            Reflect.Call(picViewer, "OnMouseMove", new MouseEventArgs(MouseButtons.Middle, 0, 50, 100, 0));
            // Dragging with the middle button 50 pixels to the left moves the focus 50 × Zoom
            // source pixels to the right.
            Assert.Equal(new Point(151 + (int)(50 * region.Zoom), 50), region.ptFocus);
        }

        [Fact]
        public void FileSaveAndLoad_KeepThePictureAndTheSettings()
        {
            string strProject = Path.Combine(strDir, "project");
            chkAutoSize.Checked = true;
            // With auto-size on, the 120 by 80 picture is padded to 120 by 120, and that padded
            // size is what the load must bring back.
            Picture_Set(Black(120, 80));
            nudGridHeight.Value = 5;
            GridStyle_Click(formGridMethod.enuGridStyle.dash);
            FileDialog_Answer(strProject);
            Menu_Click("mnuFileSave_click");
            // The save adds ".grd" to the name the dialog gave.
            Assert.True(File.Exists(strProject + ".grd"));

            // The picture and settings are changed before loading, so the asserts below can only
            // pass if the load restores them.
            Picture_Set(Black(10, 10));
            nudGridHeight.Value = 1;
            GridStyle_Click(formGridMethod.enuGridStyle.none);
            FileDialog_Answer(strProject + ".grd");
            Menu_Click("mnuFileLoad_click");

            Assert.Equal(new Size(120, 120), region.bmpSource.Size);
            Assert.Equal(5, nudGridHeight.Value);
            Assert.Equal(formGridMethod.enuGridStyle.dash, frm.eGridStyle);
        }

        [Fact]
        public void FileLoad_OfAFileThatIsNotAProject_ShowsTheErrorPicture()
        {
            string strProject = Path.Combine(strDir, "other.grd");
            File.WriteAllText(strProject, "not a project");
            chkAutoSize.Checked = true;
            Picture_Set(Black(120, 80));
            FileDialog_Answer(strProject);
            Menu_Click("mnuFileLoad_click");

            Bitmap bmpError = (Bitmap)typeof(formGridMethod).Assembly.GetType("GridMethod.Properties.Resources")
                .GetProperty("Error_Loading_Grid_Method", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
            // A file that is not a project leaves the error picture in the viewer, recognised here
            // by its width.
            Assert.Equal(bmpError.Width, region.bmpSource.Width);
        }

        [Fact]
        public void Quit_SavesTheSession_AndTheNextStartRestoresIt()
        {
            Start();
            Picture_Set(Black(120, 80));
            nudGridWidth.Value = 3;
            Menu_Click("event_DrawMetricInfo_click");
            Reflect.Call(picViewer, "OnMouseWheel", Mouse(MouseButtons.None, 60, 40, 120));
            double dblZoom = region.Zoom;
            Menu_Click("mnuFileQuit_click");
            // Quitting writes the session to GridMethod.bin in the working folder.
            Assert.True(File.Exists(Path.Combine(strDir, "GridMethod.bin")));

            // A new form starting in the same folder reads that session back.
            frm = new formGridMethod();
            Start();
            Assert.Equal(new Size(120, 80), region.bmpSource.Size);
            Assert.Equal(3, nudGridWidth.Value);
            // The Metric flag comes back as the single click above left it.
            Assert.False(Reflect.Get<bool>(frm, "Metric"));
            Assert.Equal(dblZoom, region.Zoom);
            Assert.True(frm.Width > 100 && frm.Height > 100);
        }

        [Fact]
        public void Menus_ToggleToolTipsAndControls_ClicksCollapseControlsAndOpenAbout()
        {
            Start();
            Menu_Click("mnuToolTip_click");
            Assert.False(frm.toolTip.Active);
            Menu_Click("mnuToolTip_click");
            Assert.True(frm.toolTip.Active);

            Control grbControls = Reflect.Get<Control>(frm, "grbControls");
            Menu_Click("mnuControls_click");
            Assert.False(grbControls.Visible);
            Reflect.Call(frm, "GrbControls_Click", grbControls, EventArgs.Empty);
            // Clicking the hidden controls box collapses it to 20 pixels high.
            Assert.Equal(20, grbControls.Height);

            PictureBox picAbout = Reflect.Get<PictureBox>(frm, "picAbout");
            Reflect.Call(frm, "PicAbout_Click", picAbout, EventArgs.Empty);
            // The first click opens the About picture to its image's height, and the second
            // shrinks it back to 10 pixels.
            Assert.Equal(picAbout.Image.Height, picAbout.Height);
            Reflect.Call(frm, "PicAbout_Click", picAbout, EventArgs.Empty);
            Assert.Equal(10, picAbout.Height);
        }

        [Fact]
        public void ToolTips_ComeInTurnForEachControl()
        {
            Control lbtnImage = Reflect.Get<Control>(frm, "lbtnImage");
            Control nudGridWidthControl = nudGridWidth;
            Reflect.Call(frm, "ToolTip_Popup", frm.toolTip, new PopupEventArgs(frm, lbtnImage, false, new Size(10, 10)));
            string strFirst = frm.toolTip.GetToolTip(lbtnImage);
            Reflect.Call(frm, "ToolTip_Popup", frm.toolTip, new PopupEventArgs(frm, nudGridWidthControl, false, new Size(10, 10)));
            // The same control is asked a second time after another one, and gets a different tip
            // from its first.
            Reflect.Call(frm, "ToolTip_Popup", frm.toolTip, new PopupEventArgs(frm, lbtnImage, false, new Size(10, 10)));

            Assert.Equal("you can load a new image by clicking this button", strFirst);
            Assert.NotEqual(strFirst, frm.toolTip.GetToolTip(lbtnImage));
        }

        [Fact]
        public void ClassToolTip_GivesEachTipInTurn_AndNothingForAnUnknownName()
        {
            _ToolTip.classToolTip cTips = new _ToolTip.classToolTip();
            cTips.Tip_set("a", "1");
            cTips.Tip_set("a", "2");

            // Two tips set under one name come back in turn, wrapping round to the first after the
            // last.
            Assert.Equal(new[] { "1", "2", "1" }, new[] { cTips.Tip_get("a"), cTips.Tip_get("a"), cTips.Tip_get("a") });
            Assert.Equal("", cTips.Tip_get("b"));
            cTips.Tip_Clear_All();
            Assert.Equal("", cTips.Tip_get("a"));
        }

        [Fact]
        public void FeetDecimalToFraction_GivesFeetInchesAndAReducedSixteenth()
        {
            // 1.3125 feet is 1 foot and 0.3125 × 12 = 3.75 inches, written as 3 3/4.
            Assert.Equal("1' 3 3/4\"", Math3.classMath3.FeetDecimalToFraction(1.3125f));
            Assert.Equal("2' 0\"", Math3.classMath3.FeetDecimalToFraction(2f));
            // 0.997 × 12 = 11.964 inches, and 0.964 × 16 is about 15.4, written as 15/16.
            Assert.Equal("0' 11 15/16\"", Math3.classMath3.FeetDecimalToFraction(0.997f));
            // A negative length keeps its sign in front of the feet.
            Assert.Equal("-0' 6 1/2\"", Math3.classMath3.FeetDecimalToFraction(-6.5f / 12f));
        }
    }
}
