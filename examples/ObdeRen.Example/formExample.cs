/*
 * Builds one window that puts several ObdeRen controls, the two FileDialog_GUI dialogs,
 * classPointTree and classFunction_2D side by side, and reports what they do as text in a debug
 * panel. The static helpers Blank, Knob and Tile make the bitmaps and small panels that the
 * controls are given. The constructor creates, places and configures each control, then adds them
 * all to the form at once. Click handlers and Dialog_Show write their results into pnlDebug, which
 * is created with the form so that each handler can reach it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using FileDialog_GUI;
using ObdeRen;

namespace ObdeRen.Example
{
    /// <summary>
    /// Each ObdeRen control that the Grid Method window does not use, the two file dialogs, classPointTree and classFunction_2D
    /// </summary>
    public class formExample : Form
    {
        /// <summary>
        /// Created as a field, not in the constructor, so the click delegates and Dialog_Show can
        /// write to it; it is placed and added with the other controls in the constructor.
        /// </summary>
        private panelDebug pnlDebug = new panelDebug();

        /// <summary>
        /// Windows Forms and its common dialogs need a single-threaded apartment on the UI thread.
        /// </summary>
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new formExample());
        }

        /// <summary>
        /// A new bitmap of the given size filled with one colour; the caller owns it.
        /// </summary>
        private static Bitmap Blank(int intWidth, int intHeight, Color clr)
        {
            Bitmap bmp = new Bitmap(intWidth, intHeight);
            using (Graphics g = Graphics.FromImage(bmp)) g.Clear(clr);
            return bmp;
        }

        /// <summary>
        /// A 16 by 16 white bitmap with a filled circle of the given colour, used as the slider's
        /// knob images.
        /// </summary>
        private static Bitmap Knob(Color clr)
        {
            Bitmap bmp = Blank(16, 16, Color.White);
            using (Graphics g = Graphics.FromImage(bmp)) g.FillEllipse(new SolidBrush(clr), 0, 0, 15, 15);
            return bmp;
        }

        /// <summary>
        /// A 70 by 40 panel whose Name and label text are both strName.
        /// </summary>
        private static Panel Tile(string strName, Color clr)
        {
            Panel pnl = new Panel { Name = strName, BackColor = clr, Width = 70, Height = 40 };
            pnl.Controls.Add(new Label { Text = strName, AutoSize = true });
            return pnl;
        }

        public formExample()
        {
            Text = "ObdeRen controls";
            ClientSize = new Size(760, 560);

            picDirectionButtons picDirections = new picDirectionButtons { Location = new Point(10, 10), Size = new Size(120, 120) };
            // The handler reads eDirection and StepSize when the click happens, not when the
            // delegate is made.
            picDirections.eventhandler_click = delegate { pnlDebug.Write("direction " + picDirections.eDirection + ", step " + picDirections.StepSize); };

            MyNumericUpDown nud = new MyNumericUpDown { Location = new Point(150, 10), Width = 80 };

            panelScrolling_Horizontal pnlHorizontal = new panelScrolling_Horizontal { Location = new Point(150, 40), Size = new Size(200, 70) };
            panelScrolling_Vertical pnlVertical = new panelScrolling_Vertical { Location = new Point(370, 10), Alphabetize = true };
            // Tile is called twice per name because a WinForms control can have only one parent,
            // so each scrolling panel needs its own copy of each tile.
            foreach (string strName in new[] { "one", "two", "three", "four" })
            {
                Panel pnl = Tile(strName, Color.LightBlue);
                pnlHorizontal.AddPanel(ref pnl);
                pnl = Tile(strName, Color.LightGreen);
                pnlVertical.AddPanel(ref pnl);
            }
            // Unlike pnlHorizontal, this size is set only after the four panels are added.
            pnlVertical.Size = new Size(120, 100);

            classHScroll_Label_Combo hscLabel = new classHScroll_Label_Combo { Location = new Point(10, 150), Size = new Size(340, 20), Text = "value: " };
            classLabel_Textbox_Label_Combo ltlCombo = new classLabel_Textbox_Label_Combo { Location = new Point(10, 180), Size = new Size(340, 24) };
            ltlCombo.lbl_Preceding.Text = "Width:";
            ltlCombo.lbl_Following.Text = "cm";
            classLabel_Textbox_Combo ltCombo = new classLabel_Textbox_Combo { Location = new Point(10, 210), Size = new Size(340, 60) };
            ltCombo.lbl.Text = "Notes";
            classLabel_ComboBox_Combo lcCombo = new classLabel_ComboBox_Combo { Location = new Point(10, 280), Size = new Size(340, 45) };
            lcCombo.lbl.Text = "Grid style";
            // The three combo entries are shown by the combo's exposed cmb field; the labels above
            // are set through lbl, lbl_Preceding and lbl_Following.
            lcCombo.cmb.Items.AddRange(new object[] { "none", "corners", "full" });

            classGraphical_HSlider sldGraph = new classGraphical_HSlider { Location = new Point(10, 340), Size = new Size(340, 60) };
            // Both background bitmaps have the slider's own size, 340 by 60.
            sldGraph.bmpBackground = Blank(340, 60, Color.White);
            Bitmap bmpGraph = Blank(340, 60, Color.White);
            using (Graphics g = Graphics.FromImage(bmpGraph))
            {
                g.FillRectangle(Brushes.Black, 0, 0, 1, 1); // the graph's colour is the one at (0, 0)
                // A line from (0, 50) to (340, 20), rising from left to right across the slider.
                g.DrawLine(Pens.Black, 0, 50, 340, 20);
            }
            sldGraph.bmpBackground_Graph = bmpGraph;
            sldGraph.bmpSlider = new Bitmap[] { Knob(Color.Gray), Knob(Color.DarkGray) };
            sldGraph.text = "slider";

            // CursorBitmaps is static, so it is shared by every classRadioButtonArray; it is set
            // here, before the three-button array below is constructed, one bitmap per button.
            classRadioButtonArray.CursorBitmaps = new Bitmap[] { Blank(16, 16, Color.Red), Blank(16, 16, Color.Green), Blank(16, 16, Color.Blue) };
            classRadioButtonArray rbaColors = new classRadioButtonArray("colour", 3) { Location = new Point(10, 410) };
            foreach (RadioButton rdb in rbaColors.rdbArray) rdb.Width = rdb.Height; // Mono does not shrink an AutoSize RadioButton without text
            // The width is set after the buttons are made square.
            rbaColors.Width = 200;

            Button btnOpen = new Button { Text = "Open...", Location = new Point(10, 450) };
            // Each click builds a new dialog; Dialog_Show disposes it once it closes.
            btnOpen.Click += delegate { Dialog_Show(new OpenFileDialog_GUI()); };
            Button btnSave = new Button { Text = "Save...", Location = new Point(100, 450) };
            btnSave.Click += delegate { Dialog_Show(new SaveFileDialog_GUI { DefaultExt = "txt" }); };

            pnlDebug.Location = new Point(500, 10);
            pnlDebug.Size = new Size(250, 300);

            // Every control made above, pnlDebug included, joins the form in this one call.
            Controls.AddRange(new Control[] { picDirections, nud, pnlHorizontal, pnlVertical, hscLabel, ltlCombo, ltCombo, lcCombo, sldGraph, rbaColors, btnOpen, btnSave, pnlDebug });

            Math3.classPointTree cTree = new Math3.classPointTree();
            // Held in an object variable because Insert takes it by ref.
            object obj = "point (1, 2)";
            cTree.Insert(new PointF(1, 2), ref obj);
            // The lambda gives 3 * 3 + 1 = 10 for the point (3, 1) written below.
            GridMethod.classFunction_2D cFunction = new GridMethod.classFunction_2D((x, y) => x * x + y);
            pnlDebug.Write("classPointTree.Search(1, 2): " + string.Join(", ", cTree.Search(new Point(1, 2))) + "; classFunction_2D x*x+y at (3, 1): " + cFunction.eval(3, 1));
        }

        /// <summary>
        /// Shows the dialog modally, writes its type name, result and FileName to pnlDebug, then
        /// disposes it.
        /// </summary>
        private void Dialog_Show(FileDialog_GUI.FileDialog_GUI dlg)
        {
            DialogResult eResult = dlg.ShowDialog();
            pnlDebug.Write(dlg.GetType().Name + ": " + eResult + " " + dlg.FileName);
            dlg.Dispose();
        }
    }
}
