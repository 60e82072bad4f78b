/*
 * Specializes the base file-dialog GUI by labeling its confirm action "Open".
 */
using System.Windows.Forms;

namespace FileDialog_GUI
{
    // Open File Dialog GUI
    public class OpenFileDialog_GUI : FileDialog_GUI
    {
        public OpenFileDialog_GUI() : base()
        {
            ConfirmText = "Open";
        }
    }
}
