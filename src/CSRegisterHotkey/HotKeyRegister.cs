using System;
using System.Windows.Forms;

namespace CSRegisterHotkey
{
	/// <summary>
	/// The values are bits, so modifiers combine: Control | Shift = 6.
	/// </summary>
	[Flags]
	public enum KeyModifiers
	{
		Control = 2,
		Shift = 4
	}

	/// <summary>
	/// A key with its modifiers that calls a handler while the window is active, through the form's own key events
	/// </summary>
	public static class HotKeyRegister
	{
		/// <summary>
		/// hWnd must be the handle of a Form. The handler runs only while that form has keyboard
		/// focus.
		/// </summary>
		public static void hotKey_Register(IntPtr hWnd, Keys key, KeyModifiers modifiers, EventHandler handler)
		{
			Form frm = Control.FromHandle(hWnd) as Form;
			Keys keysModifiers = ((modifiers & KeyModifiers.Control) != 0 ? Keys.Control : Keys.None)
				| ((modifiers & KeyModifiers.Shift) != 0 ? Keys.Shift : Keys.None);
			// KeyPreview lets the form see KeyDown before the focused child control. Without it,
			// keys typed into a child would never reach the handler.
			frm.KeyPreview = true;
			frm.KeyDown += delegate (object sender, KeyEventArgs e)
			{
				// The modifiers must match exactly, so Ctrl+Shift+key does not fire a hot key
				// registered for Control alone.
				if (e.KeyCode != key || e.Modifiers != keysModifiers) return;
				e.Handled = true;
				handler(frm, EventArgs.Empty);
			};
		}
	}
}
