/*
 * Declares the IDrawBitmap repaint interface and the base form's virtual DrawScreen, which does
 * nothing here; FileDialog_GUI derives from this form and declares its own DrawScreen.
 */
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Forms;

namespace FileDialog_GUI
{
    namespace PerPixelForm
    {
        public interface IDrawBitmap
        {
            void DrawScreen();
        }
        public partial class _PerPixelAlphaForm : Form, IDrawBitmap
        {
            #region IDriawBitmap Implementation

            public delegate void DrawScreenCallback();

            public virtual void DrawScreen() { }

            #endregion
        }
    }
}
