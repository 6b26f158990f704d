using System;
using System.Windows.Forms;

namespace Qualerel
{
    public static partial class Win32
    {
        /// <summary>
        /// A box that takes a hot key: the key pressed in it with Control, Alt, Shift held is its
        /// value (a Keys value, key code | modifiers; None for no key); Backspace or Delete alone
        /// clears it. HotKeyChanged is raised when the value changes.
        /// </summary>
        public class HotKeyControl : TextBox
        {
            Keys hotKey;

            public event EventHandler HotKeyChanged;

            public HotKeyControl()
            {
                ShortcutsEnabled = false;
                Text = describe(Keys.None);
            }

            public Keys HotKey
            {
                get { return hotKey; }
                set
                {
                    Text = describe(value);
                    if (value == hotKey) return;
                    hotKey = value;
                    HotKeyChanged?.Invoke(this, EventArgs.Empty);
                }
            }

            static string describe(Keys keys) => keys == Keys.None ? Localization.getString("HotKeyNone") : new KeysConverter().ConvertToString(keys);

            protected override bool IsInputKey(Keys keyData) => true;

            protected override void OnKeyDown(KeyEventArgs e)
            {
                e.Handled = e.SuppressKeyPress = true;
                if ((e.KeyCode == Keys.Back || e.KeyCode == Keys.Delete) && e.Modifiers == Keys.None) HotKey = Keys.None;
                else if (e.KeyCode != Keys.ShiftKey && e.KeyCode != Keys.ControlKey && e.KeyCode != Keys.Menu && e.KeyCode != Keys.LWin && e.KeyCode != Keys.RWin)
                    HotKey = e.KeyCode | e.Modifiers;
            }

            protected override void OnKeyPress(KeyPressEventArgs e) => e.Handled = true;
        }
    }
}
