using System.Windows.Forms;

namespace ObdeRen
{
    public class MyNumericUpDown : NumericUpDown
    {
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            MouseEventArgs e2 = new MouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta / SystemInformation.MouseWheelScrollLines);
            base.OnMouseWheel(e2);
        }
    }
}
