/*
 * Drives the dialog classes in FileDialog_GUI without a real user, calling their private mouse,
 * key and timer handlers by name through Reflect and checking the regions, buttons and bitmaps the
 * dialog builds. Each test gets its own temporary folder that holds three files and a subfolder,
 * and the dialog's static start folder is pointed there before any dialog is made. The helpers
 * under "Driving the dialog" turn a button's text into a point on the form and send the move,
 * press and release a real pointer would. The first group of tests follows what a user does with
 * the dialog. The second checks the layout, scrolling, filter parsing and transparency rules that
 * those jobs depend on.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using FileDialog_GUI;
using FileDialog_GUI.PerPixelForm;
using Xunit;
using Dialog = FileDialog_GUI.FileDialog_GUI;

namespace GridMethod.Tests
{
    /// <summary>
    /// xUnit makes a new instance for each test and calls Dispose after it, so every test starts
    /// with a fresh folder and leaves nothing behind.
    /// </summary>
    public class FileDialogTests : IDisposable
    {
        /// <summary>
        /// The GUID in "N" form gives each instance a folder name no other run shares.
        /// </summary>
        private readonly string strDir = Path.Combine(Path.GetTempPath(), "FileDialogTests." + Guid.NewGuid().ToString("N"));

        public FileDialogTests()
        {
            Directory.CreateDirectory(Path.Combine(strDir, "sub"));
            // The top folder gets two pictures, one text file and "sub"; "sub" gets one picture
            // and one text file. The name lists asserted below depend on exactly these five files.
            foreach (string strFile in new[] { "a.png", "b.jpg", "c.txt", Path.Combine("sub", "d.png"), Path.Combine("sub", "e.txt") })
                File.WriteAllText(Path.Combine(strDir, strFile), "x");
            // the folder the dialog starts in, kept for the next dialog
            typeof(Dialog).GetField("_CurrentDirectory", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, strDir);
        }

        public void Dispose()
        {
            // The delete is recursive, so it also removes "sub" and any files a test added.
            Directory.Delete(strDir, true);
        }

        #region Driving the dialog

        private static void Pump()
        {
            // Each DoEvents call handles the window messages waiting at that moment, so paints and
            // other messages queued by the previous step are done before the test reads the
            // dialog.
            for (int i = 0; i < 5; i++) Application.DoEvents();
        }

        // Show, then what the dialog does when the window manager activates it
        private static T Shown<T>(T dlg) where T : Dialog
        {
            dlg.Show();
            // The Pump that follows lets the drawing this handler starts finish before the caller
            // looks at the dialog.
            Reflect.Call(dlg, "FileDialog_GUI_Activated", dlg, EventArgs.Empty);
            Pump();
            return dlg;
        }

        // ShowDialog as the program calls it, act running on the shown dialog; a dialog that act leaves open is closed
        private static DialogResult Modal(Dialog dlg, Action act)
        {
            // ShowDialog blocks until the dialog closes, so act runs from a timer tick inside the
            // dialog's own message loop.
            Exception exc = null;
            Timer tmr = new Timer { Interval = 100 };
            tmr.Tick += delegate
            {
                // The timer is stopped before anything else, so act runs once even if it takes
                // longer than the 100 ms interval.
                tmr.Stop();
                try { Reflect.Call(dlg, "FileDialog_GUI_Activated", dlg, EventArgs.Empty); act(); }
                catch (Exception e) { exc = e; }
                // Closing a dialog that act left open makes ShowDialog return, so a test that
                // never clicks Confirm or Cancel still ends.
                if (dlg.Visible) dlg.Close();
            };
            tmr.Start();
            DialogResult eResult = dlg.ShowDialog();
            if (exc != null) throw new Exception("in the dialog", exc);
            return eResult;
        }

        private static void Mouse(Dialog dlg, string strEvent, Point pt, MouseButtons eButton = MouseButtons.Left, int intDelta = 0)
        {
            // The handler name is "FileDialog_GUI_" plus the event, for example
            // "FileDialog_GUI_MouseDown". Every event is sent with a click count of 1.
            Reflect.Call(dlg, "FileDialog_GUI_" + strEvent, dlg, new MouseEventArgs(eButton, 1, pt.X, pt.Y, intDelta));
        }

        private static void Click(Dialog dlg, Point pt, bool bolDouble = false)
        {
            // The move without a button comes first so the dialog can find what lies under the
            // point before the press, as it would for a real pointer.
            Mouse(dlg, "MouseMove", pt, MouseButtons.None);
            Mouse(dlg, "MouseDown", pt);
            Mouse(dlg, "MouseUp", pt);
            if (bolDouble) Mouse(dlg, "MouseDoubleClick", pt);
        }

        private static List<classButton> Buttons(classRegion reg)
        {
            // Every element's obj must be a classButton or the cast throws. The expand and
            // collapse toggles of the folder tree are dropped, and Distinct keeps each button once
            // even where more than one element points at it.
            return reg.cSweepAndPrune.lstElements.Select(ele => (classButton)ele.obj)
                      .Where(btn => btn.eButtonType != classButton.enuButtonType.ExpandCollapse).Distinct().ToList();
        }

        private static string[] Names(classRegion reg)
        {
            // The names are sorted, so the asserts compare sets of names whatever order the layout
            // places them in.
            return Buttons(reg).Select(btn => btn.Text).OrderBy(str => str).ToArray();
        }

        // the point of the dialog where the region shows that button
        private static Point At(classRegion reg, string strText)
        {
            classButton btn = Buttons(reg).First(b => b.Text == strText);
            // Button areas are in bitmap coordinates, so the scrolled-off part (recVisible's
            // corner) is subtracted and the region's place on the form added. For example, a
            // region at left 10, a button at 120 and a view starting at 100 give x = 10 + 120 −
            // 100 + 2 = 32, two pixels inside the button.
            return new Point(reg.rec.Left + btn.recArea.Left - reg.recVisible.Left + 2, reg.rec.Top + btn.recArea.Top - reg.recVisible.Top + 2);
        }

        // the point where the region shows that button, once clicks on its scroll bar before or after the slider, a page each, have brought it into view, as a user would
        private static Point AtInView(Dialog dlg, classRegion reg, string strText)
        {
            // A click two pixels in from the top end of the vertical bar pages up, and one two
            // pixels in from the bottom end pages down. Each loop repeats until the button's top
            // and bottom lie within the shown part.
            Rectangle recBar = reg.cScrollBarV.recArea;
            while (Buttons(reg).First(b => b.Text == strText).recArea.Top < reg.recVisible.Top)
                Click(dlg, new Point(recBar.Left + 2, recBar.Top + 2));
            while (Buttons(reg).First(b => b.Text == strText).recArea.Bottom > reg.recVisible.Bottom)
                Click(dlg, new Point(recBar.Left + 2, recBar.Bottom - 2));
            return At(reg, strText);
        }

        private static Point Centre(classRegion reg)
        {
            // Integer division rounds down: a region at (10, 20) of size 81 by 41 gives (50, 40).
            return new Point(reg.rec.Left + reg.rec.Width / 2, reg.rec.Top + reg.rec.Height / 2);
        }

        #endregion

        #region Jobs

        [Fact]
        public void ShowDialog_ShowsTitleFolderTreeContentInputFilterAndButtons()
        {
            using (OpenFileDialog_GUI dlg = new OpenFileDialog_GUI())
            {
                Bitmap bmpForm = null;
                Point ptCurrent = Point.Empty;
                Assert.Equal(DialogResult.Cancel, Modal(dlg, delegate
                {
                    // The form is drawn while it is still shown, because the pixel checks below
                    // run after Modal has returned.
                    bmpForm = new Bitmap(dlg.Width, dlg.Height);
                    dlg.DrawToBitmap(bmpForm, new Rectangle(Point.Empty, dlg.Size));
                    // At gives a point two pixels inside the button; taking one off each side
                    // gives a point one pixel inside its corner.
                    ptCurrent = At(dlg.regDirTree, Path.GetFileName(strDir)) - new Size(1, 1);
                    Click(dlg, Centre(dlg.regUserInput_Cancel));
                }));

                // The screen bitmap the dialog draws into is as large as the dialog itself.
                Assert.Equal(dlg.Size, dlg.bmpScreen.Size);
                Assert.Equal(Color.Blue.ToArgb(), bmpForm.GetPixel(dlg.regTitle.rec.Right - 5, dlg.regTitle.rec.Top + 5).ToArgb());
                List<classButton> lstTree = Buttons(dlg.regDirTree);
                // from the root, named, down to the current folder
                foreach (string strName in strDir.Split(Path.DirectorySeparatorChar).Select(str => str.Length == 0 ? Path.DirectorySeparatorChar.ToString() : str))
                    Assert.Contains(strName, lstTree.Select(btn => btn.Text));
                // Only the button whose path is the current folder may be toggled; Single throws
                // if there are none or more than one.
                Assert.True(lstTree.Single(btn => btn.cTI.strPath == strDir).Toggled);
                // highlighted, where a click finds it
                Assert.Equal(dlg.regDirTree.ColorForeground.ToArgb(), bmpForm.GetPixel(ptCurrent.X, ptCurrent.Y).ToArgb());
                Assert.Contains(dlg.regDirTree.cSweepAndPrune.lstElements, ele => ((classButton)ele.obj).eButtonType == classButton.enuButtonType.ExpandCollapse);
                Assert.Equal(new[] { "a.png", "b.jpg", "c.txt", "sub" }, Names(dlg.regContent));
                Bitmap bmpFile = Buttons(dlg.regContent).First(btn => btn.Text == "c.txt").bmp;
                // The index i walks the 16 by 16 icon row by row (x = i % 16, y = i / 16). The
                // assert needs only one pixel that differs from the background, which shows that a
                // picture was drawn for a text file.
                Assert.Contains(Enumerable.Range(0, 16 * 16), i => bmpFile.GetPixel(i % 16, i / 16).ToArgb() != dlg.regContent.ColorBackground.ToArgb());
                Assert.Equal("Open", ((classButton)dlg.regUserInput_Confirm.cSweepAndPrune.lstElements[0].obj).Text);
            }
        }

        [Fact]
        public void Clicks_MakeFoldersCurrent_PutFileNames_PlaceTheCaret_AndTypingNarrows()
        {
            using (OpenFileDialog_GUI dlg = Shown(new OpenFileDialog_GUI()))
            {
                string strSub = Path.Combine(strDir, "sub");
                // Clicking the tree alone makes a folder current; the content does not need a
                // double click.
                Click(dlg, AtInView(dlg, dlg.regDirTree, "sub"));
                Assert.Equal(strSub, dlg.CurrentDirectory);
                Click(dlg, AtInView(dlg, dlg.regDirTree, Path.GetFileName(strDir)));
                Assert.Equal(strDir, dlg.CurrentDirectory);
                // In the content pane a folder needs a double click to become current.
                Click(dlg, At(dlg.regContent, "sub"), true);
                Assert.Equal(strSub, dlg.CurrentDirectory);

                // The bitmap is kept so the test can check below that it was disposed.
                Bitmap bmpShown = dlg.bmpScreen;
                Click(dlg, At(dlg.regContent, "e.txt"));
                Assert.Equal("e.txt", dlg.UserInput_Text);
                // the screen drawn before is let go once the new one shows
                Assert.Throws<ArgumentException>(() => bmpShown.Width);
                dlg.UserInput_Text = "other.txt";
                // A name typed in the input is the result even when no such file exists in the
                // folder.
                Assert.Equal(new[] { "other.txt" }, dlg.FileNames);
                dlg.UserInput_Text = "e.txt";
                Click(dlg, Centre(dlg.regUserInput_TextInput));
                // Element 2 of the input region is its third character. A click one pixel inside
                // its left edge puts the caret before it, at SelectionStart 2.
                Rectangle recChar = dlg.regUserInput_TextInput.cSweepAndPrune.lstElements[2].rec;
                Click(dlg, new Point(dlg.regUserInput_TextInput.rec.Left + recChar.Left + 1, dlg.regUserInput_TextInput.rec.Top + recChar.Top + 1));
                Assert.Equal(2, dlg.txtInput.SelectionStart);
                // each blink of the caret draws the input anew and lets its bitmap before go
                Bitmap bmpInput = dlg.regUserInput_TextInput.bmp;
                // The handler is called twice, and after both calls the bitmap the input held
                // before them must be disposed.
                Reflect.Call(dlg, "TmrCursor_Tick", dlg, EventArgs.Empty);
                Reflect.Call(dlg, "TmrCursor_Tick", dlg, EventArgs.Empty);
                Assert.Throws<ArgumentException>(() => bmpInput.Width);

                // Typing a folder path followed by part of a name makes that folder current and
                // keeps only the entries that start with "d".
                dlg.UserInput_Text = strSub + Path.DirectorySeparatorChar + "d";
                Assert.Equal(new[] { "d.png" }, Names(dlg.regContent));
            }
        }

        [Fact]
        public void OpenEnterOrDoubleClickOnAFile_EndOK_WithItsFullPath_CancelEndsCancel()
        {
            // Each of the three ways uses a new dialog, which opens in the folder the constructor
            // set, and must end with OK and the clicked file's full path as the only name.
            foreach (string strHow in new[] { "Open", "Enter", "DoubleClick" })
                using (OpenFileDialog_GUI dlg = new OpenFileDialog_GUI())
                {
                    string strName = null;
                    Assert.Equal(DialogResult.OK, Modal(dlg, delegate
                    {
                        // the file shown last, that the name put in the input would move if it narrowed the content
                        strName = Buttons(dlg.regContent).OrderBy(btn => btn.recArea.Top).Last().Text;
                        Click(dlg, At(dlg.regContent, strName), strHow == "DoubleClick");
                        if (strHow == "Open") Click(dlg, Centre(dlg.regUserInput_Confirm));
                        // Enter goes to the input's key handler, with the text box as sender,
                        // rather than to the form.
                        if (strHow == "Enter") Reflect.Call(dlg, "TxtInput_KeyDown", dlg.txtInput, new KeyEventArgs(Keys.Return));
                    }));
                    Assert.Equal(Path.Combine(strDir, strName), dlg.FileName);
                    Assert.Equal(new[] { Path.Combine(strDir, strName) }, dlg.FileNames);
                }
            using (OpenFileDialog_GUI dlg = new OpenFileDialog_GUI())
                Assert.Equal(DialogResult.Cancel, Modal(dlg, () => Click(dlg, Centre(dlg.regUserInput_Cancel))));
        }

        [Fact]
        public void DraggingTheTitle_MovesTheDialog()
        {
            using (OpenFileDialog_GUI dlg = Shown(new OpenFileDialog_GUI()))
            {
                Point ptTitle = new Point(dlg.regTitle.rec.Left + 40, dlg.regTitle.rec.Top + 5);
                Mouse(dlg, "MouseMove", ptTitle, MouseButtons.None);
                Mouse(dlg, "MouseDown", ptTitle);
                // The move event still carries the old point, so the new place can only come from
                // Cursor.Position. The dialog ends with its top-left corner at the cursor less the
                // grab point, so a grab at (60, 5) with the cursor at (300, 200) puts it at (240,
                // 195).
                Cursor.Position = new Point(300, 200);
                Mouse(dlg, "MouseMove", ptTitle, MouseButtons.Left);
                Mouse(dlg, "MouseUp", ptTitle);
                Assert.Equal(new Point(300 - ptTitle.X, 200 - ptTitle.Y), dlg.Location);
            }
        }

        [Fact]
        public void SaveDialog_GivesDefaultExtToANameTypedWithoutOne()
        {
            using (SaveFileDialog_GUI dlg = new SaveFileDialog_GUI { DefaultExt = "png" })
            {
                Assert.Equal(DialogResult.OK, Modal(dlg, delegate
                {
                    // a name typed over the one a click put there
                    Click(dlg, At(dlg.regContent, "c.txt"));
                    // Setting the text replaces "c.txt", which has an extension of its own, so
                    // "drawing" has none and DefaultExt is added.
                    dlg.UserInput_Text = "drawing";
                    Click(dlg, Centre(dlg.regUserInput_Confirm));
                }));
                Assert.Equal(Path.Combine(strDir, "drawing.png"), dlg.FileName);
            }
        }

        [Fact]
        public void WheelOverTheFilter_SwitchesIt_AndTheContentShowsOnlyMatchingFiles()
        {
            using (OpenFileDialog_GUI dlg = Shown(new OpenFileDialog_GUI { Filter = "Images|*.png;*.jpg|All files|*.*" }))
            {
                Point ptFilter = Centre(dlg.regUserInput_FilterInput);
                Assert.Equal(new[] { "a.png", "b.jpg", "sub" }, Names(dlg.regContent));
                // One notch up (delta 120) moves from the first filter, "Images", to "All files"
                // at FilterIndex 2. One notch down moves back. The folder "sub" is shown under
                // both filters.
                Mouse(dlg, "MouseWheel", ptFilter, MouseButtons.None, 120);
                Assert.Equal(2, dlg.FilterIndex);
                Assert.Equal(new[] { "a.png", "b.jpg", "c.txt", "sub" }, Names(dlg.regContent));
                Mouse(dlg, "MouseWheel", ptFilter, MouseButtons.None, -120);
                Assert.Equal(new[] { "a.png", "b.jpg", "sub" }, Names(dlg.regContent));
            }
        }

        [Fact]
        public void ViewMenu_SwitchesListSmallMediumAndLargeIcons()
        {
            File.WriteAllText(Path.Combine(strDir, "README"), "x");
            using (OpenFileDialog_GUI dlg = Shown(new OpenFileDialog_GUI()))
            {
                // The popup handler is called by hand because no menu is opened on screen, and the
                // view items read below come from it.
                Reflect.Call(dlg, "CMnu_Popup", dlg.ContextMenu, EventArgs.Empty);
                List<string> lstLayouts = new List<string>();
                // a picture that another program holds while the small icons are drawn
                using (new FileStream(Path.Combine(strDir, "a.png"), FileMode.Open, FileAccess.Read, FileShare.None))
                    foreach (MenuItem mnuStyle in dlg.ContextMenu.MenuItems[0].MenuItems.Cast<MenuItem>().Concat(new[] { dlg.ContextMenu.MenuItems[0].MenuItems[0] }))
                    {
                        mnuStyle.PerformClick();
                        Pump();
                        classButton btn = Buttons(dlg.regContent).First(b => b.Text == "a.png");
                        // A positive recText.Y means the name sits under the icon, at that height;
                        // otherwise it sits beside it, at recText.X.
                        lstLayouts.Add(dlg.cTICurrent.eViewStyle + (btn.recText.Y > 0 ? " under " + btn.recText.Y : " beside " + btn.recText.X));
                        // a file without an extension shows its name
                        Bitmap bmpReadme = Buttons(dlg.regContent).First(b => b.Text == "README").bmp;
                        Assert.Contains(Enumerable.Range(0, bmpReadme.Width * bmpReadme.Height), i => bmpReadme.GetPixel(i % bmpReadme.Width, i / bmpReadme.Width).ToArgb() != dlg.regContent.ColorBackground.ToArgb());
                    }
                Assert.Equal(new[] { "Large_icons under 50", "Medium_icons under 16", "Small_icons beside 16", "List beside 16", "Large_icons under 50" }, lstLayouts);
            }
        }

        [Fact]
        public void ScrollBars_FollowTheWheel_ClicksBeforeAndAfterTheSlider_AndDraggingIt()
        {
            // Three hundred more names do not fit in the pane, so the content needs a horizontal
            // scroll bar.
            for (int i = 0; i < 300; i++) File.WriteAllText(Path.Combine(strDir, "f" + i + ".txt"), "x");
            using (OpenFileDialog_GUI dlg = Shown(new OpenFileDialog_GUI()))
            {
                classRegion reg = dlg.regContent;
                classScrollBar cBar = reg.cScrollBarH;
                Assert.True(reg.ScrollBar_H);
                // the columns side by side, as wide as their widest name, and the bitmap ends with the last one
                List<Rectangle> lstAreas = Buttons(reg).Select(btn => btn.recArea).ToList();
                Assert.DoesNotContain(lstAreas, rec => lstAreas.Any(rec2 => rec2 != rec && rec2.IntersectsWith(rec)));
                // The content bitmap ends three pixels after the rightmost button.
                Assert.Equal(lstAreas.Max(rec => rec.Right) + 3, reg.szBmp.Width);
                Point ptLeft = new Point(reg.rec.Left + 20, reg.rec.Top + 20);
                // This is the name under the pane's point (20, 20) before scrolling, compared at
                // the end of the test.
                string strShown = Buttons(reg).First(btn => btn.recArea.Contains(ptLeft.X - reg.rec.Left, ptLeft.Y - reg.rec.Top)).Text;

                Mouse(dlg, "MouseWheel", Centre(reg), MouseButtons.None, -120);
                // One notch down (delta −120) scrolls by one small step from the start, so Value
                // is Step_Small. The 6 is the number of decimal places compared.
                Assert.Equal(cBar.Step_Small, cBar.Value, 6);
                // A click near the right end of the bar pages forward by Step_Large; the click
                // near the left end after it takes that page back.
                Click(dlg, new Point(cBar.recArea.Right - 2, cBar.recArea.Top + 2));
                Assert.Equal(cBar.Step_Small + cBar.Step_Large, cBar.Value, 6);
                Click(dlg, new Point(cBar.recArea.Left + 2, cBar.recArea.Top + 2));
                Assert.Equal(cBar.Step_Small, cBar.Value, 6);

                // The slider can travel (1 − Step_Large) of the bar's width, so it starts Value
                // times that far from the bar's left edge; the +3 lands just inside it.
                Point ptSlider = new Point(cBar.recArea.Left + (int)(cBar.Value * (1 - cBar.Step_Large) * cBar.recArea.Width) + 3, cBar.recArea.Top + 2);
                Mouse(dlg, "MouseMove", ptSlider, MouseButtons.None);
                Mouse(dlg, "MouseDown", ptSlider);
                Mouse(dlg, "MouseMove", new Point(ptSlider.X + 50, ptSlider.Y));
                Mouse(dlg, "MouseUp", new Point(ptSlider.X + 50, ptSlider.Y));
                // Dragging the slider 50 pixels adds 50 divided by its travel. For example, a
                // 400-pixel bar with Step_Large 0.25 has 300 pixels of travel, so Value grows by
                // 50 / 300, about 0.167.
                Assert.Equal(cBar.Step_Small + 50 / ((1 - cBar.Step_Large) * cBar.recArea.Width), cBar.Value, 6);

                // what shows under the same point of the pane has moved on
                Mouse(dlg, "MouseMove", ptLeft, MouseButtons.None);
                Assert.NotEqual(strShown, dlg.cBtnUnderMouse == null ? null : dlg.cBtnUnderMouse.Text);
            }
        }

        [Fact]
        public void MultiSelect_DraggingOverFiles_SelectsThemAll()
        {
            using (OpenFileDialog_GUI dlg = Shown(new OpenFileDialog_GUI { MultiSelect = true }))
            {
                classRegion reg = dlg.regContent;
                // The drag runs backwards, from near the bottom-right corner to the top-left, and
                // covers every entry. Only the three files come back, so the folder "sub" is not
                // part of the result.
                Point ptFrom = new Point(reg.rec.Right - 20, reg.rec.Bottom - 20), ptTo = new Point(reg.rec.Left + 1, reg.rec.Top + 1);
                Mouse(dlg, "MouseMove", ptFrom, MouseButtons.None);
                Mouse(dlg, "MouseDown", ptFrom);
                Mouse(dlg, "MouseMove", ptTo);
                Mouse(dlg, "MouseUp", ptTo);
                Assert.Equal(new[] { "a.png", "b.jpg", "c.txt" }.Select(str => Path.Combine(strDir, str)), dlg.FileNames.OrderBy(str => str));
            }
        }

        [Fact]
        public void GUI_Save_WritesTheLook_AndGUI_LoadReadsItBack()
        {
            string strFile = Path.Combine(strDir, "look");
            using (OpenFileDialog_GUI dlg = Shown(new OpenFileDialog_GUI()))
            {
                dlg.Size = new Size(640, 520);
                dlg.regTitle.ColorBackground = Color.Green;
                dlg.regContent.font = new Font(FontFamily.GenericSerif, 12f, FontStyle.Italic);
                // The look is saved while the first dialog is still open, and a second, unchanged
                // dialog then reads it back.
                dlg.GUI_Save(strFile);
            }
            // GUI_Save adds Dialog.FileExtension to the name it is given, while GUI_Load below is
            // given the name without it.
            Assert.True(File.Exists(strFile + "." + Dialog.FileExtension));
            using (OpenFileDialog_GUI dlg = Shown(new OpenFileDialog_GUI()))
            {
                dlg.GUI_Load(strFile);
                Assert.Equal(new Size(640, 520), dlg.Size);
                // The title colour is read from the redrawn screen bitmap, so the load must also
                // redraw the dialog, not only set the value.
                Assert.Equal(Color.Green.ToArgb(), dlg.bmpScreen.GetPixel(dlg.regTitle.rec.Right - 5, dlg.regTitle.rec.Top + 5).ToArgb());
                Assert.Equal(12f, dlg.regContent.font.Size);
                Assert.True(dlg.regContent.font.Italic);
            }
        }

        #endregion

        #region Rules the jobs rest on

        [Fact]
        public void SweepAndPrune_FindsElementsWhereCallersPutThemAfterAdding()
        {
            classSweepAndPrune cSAP = new classSweepAndPrune();
            classSweepAndPrune.classElement eleWide  = new classSweepAndPrune.classElement { rec = new Rectangle(0, 0, 100, 10) };
            classSweepAndPrune.classElement eleMoved = new classSweepAndPrune.classElement { rec = new Rectangle(0, 20, 10, 10) };
            classSweepAndPrune.classElement eleRight = new classSweepAndPrune.classElement { rec = new Rectangle(50, 20, 10, 10) };
            cSAP.Add(ref eleWide);
            cSAP.Add(ref eleMoved);
            cSAP.Add(ref eleRight);
            // The element is moved after it was added, and the searches below find it at its new
            // place.
            eleMoved.rec.Location = new Point(200, 20);

            Assert.Same(eleWide, cSAP.Search(new Point(90, 5)));
            Assert.Same(eleMoved, cSAP.Search(new Point(205, 25)));
            // (5, 25) is where eleMoved was first placed and lies in no element now.
            Assert.Null(cSAP.Search(new Point(5, 25)));
            // The rectangle spans x 40 to 60 and y 5 to 25. That meets eleWide (y 0 to 10) and
            // eleRight (x 50 to 60, y 20 to 30), and the result comes in the order they were
            // added.
            Assert.Equal(new[] { eleWide, eleRight }, cSAP.Search(new Rectangle(40, 5, 20, 20)));
            Assert.Empty(cSAP.Search(new Rectangle(300, 0, 5, 5)));

            // Clearing the list directly is enough to remove every element; the one added
            // afterwards is the only one found.
            cSAP.lstElements.Clear();
            classSweepAndPrune.classElement eleNew = new classSweepAndPrune.classElement { rec = new Rectangle(0, 0, 5, 5) };
            cSAP.Add(ref eleNew);
            Assert.Same(eleNew, cSAP.Search(new Point(1, 1)));
            Assert.Null(cSAP.Search(new Point(90, 5)));
        }

        [Fact]
        public void Resizing_KeepsFixedPlaces_ScalesTheRest_AndKeepsTheGripInTheCorner()
        {
            using (OpenFileDialog_GUI dlg = Shown(new OpenFileDialog_GUI()))
            {
                Rectangle recTitle = dlg.regTitle.rec, recContent = dlg.regContent.rec;
                Size szOld = dlg.Size;
                dlg.Size = new Size(800, 700);
                Assert.Equal(recTitle, dlg.regTitle.rec);
                // The content's left edge scales with the width by integer division, and its top
                // stays fixed. Width and height are scaled in float and then truncated: an old
                // width of 600 with content at left 150 and 300 wide gives left 200 and width 400.
                Assert.Equal(new Rectangle(recContent.Left * 800 / szOld.Width, recContent.Top,
                                           (int)(recContent.Width * 800f / szOld.Width), (int)(recContent.Height * 700f / szOld.Height)), dlg.regContent.rec);
                // The resize grip is 10 by 10 in the bottom-right corner, so at 800 by 700 it sits
                // at (790, 690).
                Assert.Equal(new Rectangle(790, 690, 10, 10), dlg.regResize.rec);
            }
        }

        [Fact]
        public void Scrolling_MovesTheShownPartAndItsPlaceInTheBitmap_ByValueTimesTheHiddenPart()
        {
            Dialog dlg = new OpenFileDialog_GUI();
            classRegion reg = new classRegion(Dialog.enuRegions.UserInput_Label, ref dlg);
            reg.rec = new Rectangle(0, 0, 100, 50);
            reg.szBmp = new Size(400, 250);
            reg.ptRecVisible_Offset = new Point(50, 25);
            // The hidden width is 400 − 88 = 312, and half of it gives the view's left edge at
            // 156. Value 1 on the vertical bar gives its full hidden height, 250 − 38 = 212. Both
            // are also added to the offset, and each bar's large step is the shown size over the
            // bitmap's size.
            reg.Scroll_H(0.5);
            reg.cScrollBarV.Value = 1;
            // shown: 100 - 12 by 50 - 12, the scroll bars taking the rest
            Assert.Equal(new Rectangle(156, 212, 88, 38), reg.recVisible);
            Assert.Equal(new Point(50 + 156, 25 + 212), reg.ptRecVisible_Offset);
            Assert.Equal(88 / 400.0, reg.cScrollBarH.Step_Large, 6);
            Assert.Equal(38 / 250.0, reg.cScrollBarV.Step_Large, 6);
            dlg.Dispose();
        }

        [Fact]
        public void FilterParse_PairsLabelsWithPatterns_AndRefusesALabelWithoutOne()
        {
            List<classFileFilterItem> lstFilters = classFileFilterItem.Parse("Images|*.png;*.jpg|All files|*.*");
            Assert.Equal(new[] { "Images", "All files" }, lstFilters.Select(f => f.Label));
            Assert.Equal(new[] { "*.png;*.jpg", "*.*" }, lstFilters.Select(f => f.SearchPattern));
            // The string has three parts; the last label has no pattern, so nothing at all is
            // returned rather than just the complete first pair.
            Assert.Empty(classFileFilterItem.Parse("Images|*.png|All files"));
        }

        [Fact]
        public void SetBitmap_SizesTheFormToIt_AndLeavesItsTransparentPixelsOut()
        {
            using (_PerPixelAlphaForm frm = new _PerPixelAlphaForm())
            using (Bitmap bmp = new Bitmap(40, 30))
            {
                // A new Bitmap starts fully transparent, so only the right half, from x = 20, is
                // opaque red.
                using (Graphics g = Graphics.FromImage(bmp)) g.FillRectangle(Brushes.Red, 20, 0, 20, 30);
                frm.SetBitmap(bmp, 255);
                Assert.Equal(bmp.Size, frm.ClientSize);
                Assert.True(frm.Region.IsVisible(30, 10));
                Assert.False(frm.Region.IsVisible(10, 10));
                using (Graphics g = Graphics.FromImage(bmp)) g.Clear(Color.Red);
                frm.SetBitmap(bmp, 255);
                // Once every pixel is opaque, no region is needed and the form is left without
                // one.
                Assert.Null(frm.Region);
            }
        }

        #endregion
    }
}
