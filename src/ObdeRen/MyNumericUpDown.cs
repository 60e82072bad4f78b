/*
 * Divides each wheel delta by the system scroll-line count, at least 1, before the base
 * NumericUpDown handles it, then copies the base Handled flag back to the caller's event.
 */
using System;
using System.Windows.Forms;

namespace ObdeRen
{
    public class MyNumericUpDown : NumericUpDown
    {
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            HandledMouseEventArgs e2 = new HandledMouseEventArgs(e.Button, e.Clicks, e.X, e.Y, e.Delta / Math.Max(1, SystemInformation.MouseWheelScrollLines));
            base.OnMouseWheel(e2);
            if (e is HandledMouseEventArgs) ((HandledMouseEventArgs)e).Handled = e2.Handled;
        }
    }
}
