/*
 * Specializes the base file-dialog GUI for saving: the confirm action reads "Save", and the
 * returned file name gains DefaultExt when the user typed no extension.
 */
using System.Windows.Forms;

namespace FileDialog_GUI
{
    // Save File Dialog GUI
    public class SaveFileDialog_GUI : FileDialog_GUI
    {
        private string strDefaultExt = "";
        public string DefaultExt
        {
            get { return strDefaultExt; }
            set { strDefaultExt = value; }
        }


        public SaveFileDialog_GUI() : base()
        {
            ConfirmText = "Save";
        }


        public override string FileName
        {
            get
            {
                if (lstFiles.Count > 0)
                {
                    // User can omit file extension
                    string file = lstFiles[0];
                    // Only the name part is searched, so a dot in a folder name doesn't count;
                    // e.g. "report" with DefaultExt "txt" becomes "report.txt".
                    int dot = System.IO.Path.GetFileName(file).IndexOf('.');
                    if (dot < 0 && !string.IsNullOrEmpty(DefaultExt))
                        file += "." + DefaultExt;
                    return file;
                }
                // With lstFiles empty, the raw input text is returned without DefaultExt.
                return txtInput.Text;
            }
        }
    }
}
