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
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic;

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

        public WorkingFolder()
        {
            Directory.CreateDirectory(strDir);
            Directory.SetCurrentDirectory(strDir);
        }

        public virtual void Dispose()
        {
            Directory.SetCurrentDirectory(strPrevious);
            Directory.Delete(strDir, true);
        }

        /// <summary>
        /// answers the next file dialog, once it shows, with that file
        /// </summary>
        public static void FileDialog_Answer(string strFile)
        {
            Timer tmr = new Timer { Interval = 500 };
            tmr.Tick += delegate
            {
                Form frmDialog = Application.OpenForms[Application.OpenForms.Count - 1];
                if (frmDialog.AcceptButton == null) return;
                tmr.Stop();
                foreach (Control c in frmDialog.Controls)
                {
                    ComboBox cmb = c as ComboBox;
                    if (cmb != null && cmb.DropDownStyle == ComboBoxStyle.DropDown) cmb.Text = strFile;
                }
                frmDialog.AcceptButton.PerformClick();
            };
            tmr.Start();
        }
    }
}
