/*
 * Text boxes for whole or decimal numbers: keys are limited to number characters, and each text
 * change that parses is raised to at least Min, stored, and reported through _eventValueChanged if
 * it differs. Setting Value or Min only writes Text, so the stored value always goes through the
 * same parsing step. On leaving, the text is rewritten from the stored value.
 */
using System;
using System.Globalization;
using System.Windows.Forms;

namespace ObdeRen
{
    /// <summary>
    /// TextBox that takes only a number, never less than Min; _eventValueChanged is called whenever the value changes
    /// </summary>
    public class textBox_NumericInput : TextBox
    {
        public EventHandler _eventValueChanged = null;
        protected double dblValue = 0.0;
        /// <summary>
        /// Starts at int.MinValue, so no lower limit applies until Min is set.
        /// </summary>
        protected double dblMin = int.MinValue;
        private bool bolWholeNumber;

        protected textBox_NumericInput(bool bolWholeNumber)
        {
            this.bolWholeNumber = bolWholeNumber;
        }

        protected void Value_Set(double dblNew)
        {
            // The value is stored only by OnTextChanged when it parses this text; "R" writes it in
            // the current culture, which the parse also uses.
            Text = Math.Max(dblNew, dblMin).ToString("R");
        }

        protected void Min_Set(double dblNew)
        {
            dblMin = dblNew;
            // The value is raised only when it is below the new minimum.
            if (dblValue < dblMin) Value_Set(dblMin);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            string strDecimalSeparator = CultureInfo.CurrentCulture.NumberFormat.NumberDecimalSeparator;
            // The minus sign is accepted at any place; text that does not parse is left until it
            // does.
            bool bolNumberChar = char.IsDigit(e.KeyChar) || char.IsControl(e.KeyChar) || e.KeyChar == '-'
                || (!bolWholeNumber && strDecimalSeparator.IndexOf(e.KeyChar) >= 0);
            e.Handled = !bolNumberChar;
            base.OnKeyPress(e);
        }

        protected override void OnTextChanged(EventArgs e)
        {
            base.OnTextChanged(e);
            double dblNew;
            // Text that does not parse, such as a lone "-" or nothing, keeps the previous value.
            if (!double.TryParse(Text, bolWholeNumber ? NumberStyles.Integer : NumberStyles.Float, CultureInfo.CurrentCulture, out dblNew)) return;
            dblNew = Math.Max(dblNew, dblMin);
            if (dblNew == dblValue) return;
            dblValue = dblNew;
            if (_eventValueChanged != null) _eventValueChanged(this, e);
        }

        protected override void OnLeave(EventArgs e)
        {
            // With Min 5, typing 3 stores 5, and leaving shows "5".
            Text = dblValue.ToString("R");
            base.OnLeave(e);
        }
    }

    public class textBox_NumericInput_Integer : textBox_NumericInput
    {
        public textBox_NumericInput_Integer() : base(true) { }
        public int Value { get { return (int)dblValue; } set { Value_Set(value); } }
        public int Min { get { return (int)dblMin; } set { Min_Set(value); } }
    }

    public class textBox_NumericInput_Double : textBox_NumericInput
    {
        public textBox_NumericInput_Double() : base(false) { }
        public double Value { get { return dblValue; } set { Value_Set(value); } }
        public double Min { get { return dblMin; } set { Min_Set(value); } }
    }
}
