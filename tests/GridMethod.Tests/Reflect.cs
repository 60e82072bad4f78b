using System;
using System.IO;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Windows.Forms;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GridMethod.Tests
{
    /// <summary>
    /// Reaches the private members that the program's own handlers use
    /// </summary>
    static class Reflect
    {
        /// <summary>
        /// Private members of a base type are only listed on that type itself, so each lookup walks
        /// up the bases with DeclaredOnly.
        /// </summary>
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

        /// <summary>
        /// Takes the first method with that name and number of parameters, from the most derived
        /// type up; argument types are not compared.
        /// </summary>
        public static object Call(object obj, string strMethod, params object[] args)
        {
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
            {
                foreach (MethodInfo mi in t.GetMethods(flags | BindingFlags.DeclaredOnly))
                {
                    if (mi.Name != strMethod || mi.GetParameters().Length != args.Length) continue;
                    try { return mi.Invoke(obj, args); }
                    catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
                }
            }
            throw new MissingMethodException(obj.GetType().Name, strMethod);
        }

        public static T Get<T>(object obj, string strMember)
        {
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo fi = t.GetField(strMember, flags | BindingFlags.DeclaredOnly);
                // On each type a field is tried before a property.
                if (fi != null) return (T)fi.GetValue(obj);
                PropertyInfo pi = t.GetProperty(strMember, flags | BindingFlags.DeclaredOnly);
                if (pi != null) return (T)pi.GetValue(obj);
            }
            throw new MissingMemberException(obj.GetType().Name, strMember);
        }

        public static void Set(object obj, string strMember, object value)
        {
            for (Type t = obj.GetType(); t != null; t = t.BaseType)
            {
                FieldInfo fi = t.GetField(strMember, flags | BindingFlags.DeclaredOnly);
                if (fi != null) { fi.SetValue(obj, value); return; }
                PropertyInfo pi = t.GetProperty(strMember, flags | BindingFlags.DeclaredOnly);
                if (pi != null) { pi.SetValue(obj, value); return; }
            }
            throw new MissingMemberException(obj.GetType().Name, strMember);
        }
    }

    /// <summary>
    /// Runs a test in a new empty working folder, where the program keeps its files
    /// </summary>
    public class WorkingFolder : IDisposable
    {
        public readonly string strDir = Path.Combine(Path.GetTempPath(), "GridMethod.Tests." + Guid.NewGuid().ToString("N"));
        private readonly string strPrevious = Directory.GetCurrentDirectory();

        /// <summary>
        /// Changing the process-wide current folder is why tests in this assembly run one at a
        /// time.
        /// </summary>
        public WorkingFolder()
        {
            Directory.CreateDirectory(strDir);
            Directory.SetCurrentDirectory(strDir);
        }

        public virtual void Dispose()
        {
            // The folder is left before it is deleted, since Windows will not remove a process's
            // current folder.
            Directory.SetCurrentDirectory(strPrevious);
            Directory.Delete(strDir, true);
        }

        /// <summary>
        /// answers the next file dialog, once it shows, with that file. Where the folder that Mono's dialog remembers
        /// is gone, its Save or Open shows a message box instead: that is closed, the dialog goes to the first place it
        /// lists ("Personal"), and is answered again
        /// </summary>
        public static void FileDialog_Answer(string strFile)
        {
            // A Forms timer ticks on the UI thread, so it runs inside the dialog's modal loop.
            Timer tmr = new Timer { Interval = 500 };
            Form frmAnswered = null;
            bool bolFolderGone = false;
            tmr.Tick += delegate
            {
                // Stops once the dialog it answered has closed.
                if (frmAnswered != null && !frmAnswered.Visible) { tmr.Stop(); return; }
                // The form shown last is the one on top.
                Form frmDialog = Application.OpenForms[Application.OpenForms.Count - 1];
                // No accept button yet: not ready, try again next tick.
                if (frmDialog.AcceptButton == null) return;
                ComboBox cmbFile = null;
                foreach (Control c in frmDialog.Controls)
                {
                    ComboBox cmb = c as ComboBox;
                    if (cmb != null && cmb.DropDownStyle == ComboBoxStyle.DropDown) cmbFile = cmb;
                    ListView lvw = c as ListView;
                    if (lvw != null && bolFolderGone) lvw.Items[0].Selected = true;
                }
                // An accept button but no file-name box: the message box about the missing folder,
                // closed here.
                if (cmbFile == null)
                {
                    bolFolderGone = true;
                    frmDialog.AcceptButton.PerformClick();
                    return;
                }
                // While the folder is gone, the name stays empty so accepting opens the selected
                // first place; the next tick then enters the file.
                cmbFile.Text = bolFolderGone ? "" : strFile;
                bolFolderGone = false;
                frmAnswered = frmDialog;
                // later, so that this timer still ticks while the message box shows
                frmDialog.BeginInvoke((MethodInvoker)frmDialog.AcceptButton.PerformClick);
            };
            tmr.Start();
        }
    }
}
