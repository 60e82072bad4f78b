/*
 * Lays out a combo box and an auto-sized caption label inside a panel, placing the label at one of
 * five horizontal and five vertical positions. Any change of position, panel size or label size
 * runs repositionObjects, which first sets the combo's width and height and then places both
 * controls. The outer positions put the label beside, above or below the combo and shrink the
 * combo by the label's size. The edge and centre positions lay the label over a full-size combo.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace ObdeRen
{
    public class classLabel_ComboBox_Combo : Panel
    {
        /// <summary>
        /// Left and Right place the label beside the combo. Left_Edge, CLeave and Right_Edge place
        /// it over the combo's area.
        /// </summary>
        public enum enuLabelPosition_Horizontal
        {
            Left,
            Left_Edge,
            CLeave,
            Right_Edge,
            Right
        }

        /// <summary>
        /// Top and Bottom stack the label and the combo. The other three values lay the label over
        /// the combo.
        /// </summary>
        public enum enuLabelPosition_Vertical
        {
            Top,
            Top_Edge,
            CLeave,
            Bottom_Edge,
            Bottom
        }

        /// <summary>
        /// Setting the current value again does nothing, while a new value re-lays the panel out at
        /// once.
        /// </summary>
        public classLabel_ComboBox_Combo.enuLabelPosition_Horizontal LabelPosition_Horizontal
        {
            get
            {
                return this.eLabelPosition_Horizontal;
            }
            set
            {
                if (value == this.eLabelPosition_Horizontal)
                    return;
                this.eLabelPosition_Horizontal = value;
                this.repositionObjects();
            }
        }

        public classLabel_ComboBox_Combo.enuLabelPosition_Vertical LabelPosition_Vertical
        {
            get
            {
                return this.eLabelPosition_Vertical;
            }
            set
            {
                if (value == this.eLabelPosition_Vertical)
                    return;
                this.eLabelPosition_Vertical = value;
                this.repositionObjects();
            }
        }

        private void repositionObjects()
        {
            this.repositionObjects(false);
        }

        /// <summary>
        /// Size is set before position, and the position switches read only the panel's and the
        /// label's sizes. Example: a 200×50 panel, a 60×13 label, Left and Top give a combo 140
        /// wide at x 60 and 37 high at y 13.
        /// </summary>
        private void repositionObjects(bool bolForce)
        {
            switch (this.eLabelPosition_Horizontal)
            {
                case classLabel_ComboBox_Combo.enuLabelPosition_Horizontal.Left_Edge:
                case classLabel_ComboBox_Combo.enuLabelPosition_Horizontal.CLeave:
                case classLabel_ComboBox_Combo.enuLabelPosition_Horizontal.Right_Edge:
                    this.resize_LabelSide(false);
                    break;
                default:
                    this.resize_LabelSide(true);
                    break;
            }
            switch (this.eLabelPosition_Vertical)
            {
                case classLabel_ComboBox_Combo.enuLabelPosition_Vertical.Top_Edge:
                case classLabel_ComboBox_Combo.enuLabelPosition_Vertical.CLeave:
                case classLabel_ComboBox_Combo.enuLabelPosition_Vertical.Bottom_Edge:
                    this.resize_LabelTopBottom(false);
                    break;
                default:
                    this.resize_LabelTopBottom(true);
                    break;
            }
            switch (this.eLabelPosition_Horizontal)
            {
                case classLabel_ComboBox_Combo.enuLabelPosition_Horizontal.Left:
                    this.lbl.Left = 0;
                    this.cmb.Left = this.lbl.Width;
                    break;
                case classLabel_ComboBox_Combo.enuLabelPosition_Horizontal.Left_Edge:
                    this.lbl.Left = 0;
                    this.cmb.Left = 0;
                    break;
                case classLabel_ComboBox_Combo.enuLabelPosition_Horizontal.CLeave:
                    this.lbl.Left = (this.Width - this.lbl.Width) / 2;
                    this.cmb.Left = 0;
                    break;
                case classLabel_ComboBox_Combo.enuLabelPosition_Horizontal.Right:
                // Right puts the narrowed combo at x 0 with the label after it. Right_Edge lays
                // the label's right end over a full-width combo.
                case classLabel_ComboBox_Combo.enuLabelPosition_Horizontal.Right_Edge:
                    this.lbl.Left = this.Width - this.lbl.Width;
                    this.cmb.Left = 0;
                    break;
            }
            switch (this.eLabelPosition_Vertical)
            {
                case classLabel_ComboBox_Combo.enuLabelPosition_Vertical.Top:
                    this.lbl.Top = 0;
                    this.cmb.Top = this.lbl.Height;
                    break;
                case classLabel_ComboBox_Combo.enuLabelPosition_Vertical.Top_Edge:
                    this.lbl.Top = 0;
                    this.cmb.Top = 0;
                    break;
                case classLabel_ComboBox_Combo.enuLabelPosition_Vertical.CLeave:
                    this.lbl.Top = (this.Height - this.lbl.Height) / 2;
                    this.cmb.Top = 0;
                    break;
                case classLabel_ComboBox_Combo.enuLabelPosition_Vertical.Bottom:
                // Bottom leaves a shorter combo at the top with the label below it. Bottom_Edge
                // lays the label over the combo's lower part.
                case classLabel_ComboBox_Combo.enuLabelPosition_Vertical.Bottom_Edge:
                    this.lbl.Top = this.Height - this.lbl.Height;
                    this.cmb.Top = 0;
                    break;
            }
        }

        /// <summary>
        /// True subtracts the label's width, for the positions where the two sit side by side.
        /// </summary>
        private void resize_LabelSide(bool bolCheck)
        {
            if (bolCheck)
                this.cmb.Width = this.Width - this.lbl.Width;
            else
                this.cmb.Width = this.Width;
        }

        private void resize_LabelTopBottom(bool bolCheck)
        {
            if (bolCheck)
                this.cmb.Height = this.Height - this.lbl.Height;
            else
                this.cmb.Height = this.Height;
        }

        public ComboBox cmb = new ComboBox();
        public Label lbl = new Label();
        /// <summary>
        /// With these defaults the label lies over the combo's left edge horizontally and sits
        /// above the combo vertically, so the combo fills the full width below the label.
        /// </summary>
        private classLabel_ComboBox_Combo.enuLabelPosition_Horizontal eLabelPosition_Horizontal = classLabel_ComboBox_Combo.enuLabelPosition_Horizontal.Left_Edge;
        private classLabel_ComboBox_Combo.enuLabelPosition_Vertical eLabelPosition_Vertical = classLabel_ComboBox_Combo.enuLabelPosition_Vertical.Top;
        public Bitmap[] bmpCursors;

        public classLabel_ComboBox_Combo()
        {
            // AutoSize makes the label's size follow its text, and the label's SizeChanged handler
            // then re-lays out the panel.
            this.lbl.AutoSize = true;
            this.Controls.Add(this.cmb);
            this.Controls.Add(this.lbl);
            this.SizeChanged += new EventHandler(this.classLabel_Textbox_Combo_SizeChanged);
            this.lbl.SizeChanged += new EventHandler(this.Lbl_SizeChanged);
        }

        private void Lbl_SizeChanged(object sender, EventArgs e)
        {
            this.repositionObjects();
        }

        private void classLabel_Textbox_Combo_SizeChanged(object sender, EventArgs e)
        {
            this.repositionObjects();
        }
    }
}
