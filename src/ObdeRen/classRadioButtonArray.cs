/*
 * Shows a row of unlabelled radio buttons followed by a name label, and keeps one selected index
 * that drives the panel's font and colours. Checking a button, clicking the label or setting
 * Selected all go through the Selected setter. That setter checks the button and applies the font
 * and colours for that index, but only when the matching arrays hold one entry per button.
 * Hovering over a button replaces the cursor with one built from a bitmap shared by every
 * instance, so CursorBitmaps needs an entry for each button index before the pointer enters.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ObdeRen
{
    public class classRadioButtonArray : Panel
    {
        /// <summary>
        /// Shared by all instances. Each new instance takes the current value as intMyID and then
        /// increments it.
        /// </summary>
        private static int intCounter;
        private static Bitmap[] bmpArray;
        /// <summary>
        /// Index last passed to the Selected setter, which setColors reads.
        /// </summary>
        private int intSelected;
        public int intMyID = classRadioButtonArray.intCounter++;
        public Label lblName = new Label();
        public RadioButton[] rdbArray = null;
        public Font[] fnt = null;
        private Color[] foreColors_ = null;
        private Color[] backColors_ = null;

        public classRadioButtonArray(string strName, int intNumberButtons)
        {
            // With fewer than one button the constructor shows a message and disposes the panel,
            // leaving rdbArray null.
            if (intNumberButtons < 1)
            {
                MessageBox.Show("must have more than zero number of buttons.");
                this.Dispose();
            }
            else
            {
                this.rdbArray = new RadioButton[intNumberButtons];
                for (int index = 0; index < this.rdbArray.Length; ++index)
                {
                    RadioButton rdbNew = new RadioButton();
                    rdbNew.Text = "";
                    rdbNew.AutoSize = true;
                    rdbNew.CheckedChanged += new EventHandler(this.RdbNew_CheckedChanged);
                    rdbNew.MouseLeave += new EventHandler(this.RdbNew_MouseLeave);
                    rdbNew.MouseEnter += new EventHandler(this.RdbNew_MouseEnter);
                    rdbNew.Name = "classRadioButtonArray->rdbNew[" + index.ToString() + "]";
                    this.Controls.Add(rdbNew);
                    this.rdbArray[index] = rdbNew;
                }
                // Runs before the label is added. lblName already exists as a field, so setColors
                // can use it.
                this.Selected = 0;
                this.lblName.Name = "classRadioButtonArray->lblName";
                this.Controls.Add(this.lblName);
                this.lblName.Text = strName;
                this.lblName.AutoSize = true;
                this.lblName.Click += new EventHandler(this.LblName_Click);
                this.placeControls();
                // The panel is made tall enough for the button row plus a 10-pixel margin.
                this.Height = this.rdbArray[0].Bottom + 10;
                this.SizeChanged += new EventHandler(this.ClassRadioButtonArray_SizeChanged);
            }
        }

        private void LblName_Click(object sender, EventArgs e)
        {
            // Clicking the name moves the selection along and wraps. With 3 buttons, index 2 goes
            // to 0.
            this.Selected = (this.Selected + 1) % this.rdbArray.Length;
        }

        /// <summary>
        /// Both the button losing its check and the one gaining it raise this event, and only the
        /// newly checked one is handled.
        /// </summary>
        private void RdbNew_CheckedChanged(object sender, EventArgs e)
        {
            RadioButton rdb = (RadioButton)sender;
            if (!rdb.Checked)
                return;
            int rdbIndex = this.getThisRDBIndex(ref rdb);
            this.Selected = rdbIndex;
        }

        private int getThisRDBIndex(ref RadioButton rdb)
        {
            for (int index = 0; index < this.rdbArray.Length; ++index)
            {
                if (rdb == this.rdbArray[index])
                    return index;
            }
            // -1 means the sender is not one of this panel's buttons.
            return -1;
        }

        private void RdbNew_MouseLeave(object sender, EventArgs e)
        {
            // Disposes the cursor that getCursor made when the pointer entered, but leaves the
            // stock arrow alone.
            Cursor crsButton = this.Cursor;
            this.Cursor = Cursors.Arrow;
            if (crsButton != Cursors.Arrow) crsButton.Dispose();
        }

        private void RdbNew_MouseEnter(object sender, EventArgs e)
        {
            RadioButton rdb = (RadioButton)sender;
            int rdbIndex = this.getThisRDBIndex(ref rdb);
            this.Cursor = this.getCursor(rdbIndex);
        }

        /// <summary>
        /// Copies the shared bitmap for this index and turns it into an icon handle for a new
        /// cursor. An index past the end of the shared array throws.
        /// </summary>
        public Cursor getCursor(int intButton)
        {
            Bitmap bmp = new Bitmap(classRadioButtonArray.bmpArray[intButton], classRadioButtonArray.bmpArray[intButton].Width, classRadioButtonArray.bmpArray[intButton].Height);
            IntPtr hicon = bmp.GetHicon();
            bmp.Dispose();
            return new Cursor(hicon);
        }

        public static Bitmap[] CursorBitmaps
        {
            get
            {
                return classRadioButtonArray.bmpArray;
            }
            set
            {
                classRadioButtonArray.bmpArray = value;
            }
        }

        public Color[] foreColors
        {
            get
            {
                return this.foreColors_;
            }
            set
            {
                this.foreColors_ = value;
                this.setColors();
            }
        }

        public Color[] backColors
        {
            get
            {
                return this.backColors_;
            }
            set
            {
                this.backColors_ = value;
                this.setColors();
            }
        }

        private void ClassRadioButtonArray_SizeChanged(object sender, EventArgs e)
        {
            this.placeControls();
        }

        private void placeControls()
        {
            for (int index = 0; index < this.rdbArray.Length; ++index)
            {
                this.rdbArray[index].AutoSize = true;
                // Buttons are spaced by the first button's height plus 3 pixels. For example, a
                // height of 17 gives x = 0, 20, 40.
                this.rdbArray[index].Location = new Point((3 + this.rdbArray[0].Height) * index, 0);
            }
            this.lblName.Location = new Point(this.rdbArray[this.rdbArray.Length - 1].Right + 3, this.rdbArray[0].Top);
        }

        public string Name_
        {
            get
            {
                return this.lblName.Text;
            }
            set
            {
                this.lblName.Text = value;
            }
        }

        /// <summary>
        /// Reading scans for the checked button. If none is checked, the getter checks the first
        /// one and returns 0.
        /// </summary>
        public int Selected
        {
            get
            {
                for (int index = 0; index < this.rdbArray.Length; ++index)
                {
                    if (this.rdbArray[index].Checked)
                        return index;
                }
                this.rdbArray[0].Checked = true;
                return 0;
            }
            set
            {
                // The value must lie in 0..N−1, or the array access throws. Setting Checked on a
                // button that is already checked raises no further CheckedChanged.
                this.intSelected = value;
                this.rdbArray[value].Checked = true;
                // The font array is used only when it has exactly one entry per button.
                if (this.fnt != null && this.fnt.Length == this.rdbArray.Length)
                    this.Font = this.fnt[value];
                this.setColors();
            }
        }

        /// <summary>
        /// The fore colour goes to the label only, and the back colour goes to both the label and
        /// the panel. Each array is skipped unless its length equals the button count.
        /// </summary>
        private void setColors()
        {
            if (this.foreColors != null && this.foreColors.Length == this.rdbArray.Length)
                this.lblName.ForeColor = this.foreColors[this.intSelected];
            if (this.backColors == null || this.backColors.Length != this.rdbArray.Length)
                return;
            this.lblName.BackColor = this.backColors[this.intSelected];
            this.BackColor = this.backColors[this.intSelected];
        }
    }
}
