using System.Windows.Forms;

namespace ObdeRen
{
    /// <summary>
    /// A Label that looks and acts as a button: a border, a hand cursor and Click
    /// </summary>
    public class classLabelButton : Label
    {
        public classLabelButton()
        {
            BorderStyle = BorderStyle.FixedSingle;
            // Padding of 2 keeps the text off the single-line border.
            Padding = new Padding(2);
            Cursor = Cursors.Hand;
        }
    }
}
