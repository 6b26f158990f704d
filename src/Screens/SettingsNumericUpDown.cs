using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    /// <summary>
    /// The number field of the settings screens: a NumericUpDown whose context menu offers Copy,
    /// Paste (of a number the field accepts) and Select All, and, when given, a reset to its default.
    /// </summary>
    [Serializable]
    public class SettingsNumericUpDown : NumericUpDown
    {
        public static SettingsNumericUpDown Create()
        {
            SettingsNumericUpDown field = new SettingsNumericUpDown();
            field.SetNumericMenu(null);
            return field;
        }

        /// <summary>Replaces the field's menu by one with the reset entry (its caption suffix and action), if any.</summary>
        public void SetNumericMenu(FSharpOption<Tuple<string, FSharpFunc<Unit, Unit>>> reset)
        {
            ContextMenuStrip old = ContextMenuStrip;
            NumericFieldMenu.attach(this, FuncConvert.FromFunc<string, bool>(accepts), FuncConvert.FromAction(ValidateEditText), reset);
            old?.Dispose();
        }

        /// <summary>A whole or decimal number within the field's range.</summary>
        internal bool accepts(string text)
        {
            decimal value;
            return decimal.TryParse(text, NumberStyles.Number, CultureInfo.CurrentCulture, out value) && value >= Minimum && value <= Maximum;
        }
    }

    public static partial class NumericFieldMenu
    {
        /// <summary>
        /// Gives the control a context menu: Copy, Paste (enabled when the clipboard holds text that
        /// accepts takes; commit runs after the text is set), Select All, and the reset entry if any.
        /// The menu goes with the control.
        /// </summary>
        public static ContextMenuStrip attach(Control control, FSharpFunc<string, bool> accepts, FSharpFunc<Unit, Unit> commit, FSharpOption<Tuple<string, FSharpFunc<Unit, Unit>>> reset)
        {
            ContextMenuStrip menu = new ContextMenuStrip();
            CreateMenuItem(menu, "Copy", new ControlFunc(control));
            ToolStripMenuItem paste = CreateMenuItem(menu, "Paste", new AcceptedValueCommit(control, accepts, commit));
            CreateMenuItem(menu, "SelectAll", new SelectTextAction(control));
            OptionModule.Iterate(new MenuEntryAdder(menu), reset);
            FSharpOption<System.Drawing.Font> font = SettingsDpi.font(SettingsDpi.current());
            MenuOpeningState opening = new MenuOpeningState(accepts, menu, paste, font == null ? null : font.Value);
            menu.Opening += new CancelEventAdapter(FuncConvert.FromFunc<object, FSharpFunc<CancelEventArgs, Unit>>(sender => opening)).Invoke;
            control.Disposed += new ControlCallbackTarget(FuncConvert.FromFunc<object, FSharpFunc<EventArgs, Unit>>(sender => new MenuDisposer(menu))).Invoke;
            control.ContextMenuStrip = menu;
            return menu;
        }

        /// <summary>The clipboard's text, trimmed, when accepts takes it.</summary>
        internal static FSharpOption<string> acceptedClipboardText(FSharpFunc<string, bool> accepts, Unit unitVar)
        {
            string text;
            try
            {
                text = Clipboard.ContainsText() ? Clipboard.GetText().Trim() : null;
            }
            catch (Exception)
            {
                text = null;
            }
            return text != null && accepts.Invoke(text) ? FSharpOption<string>.Some(text) : null;
        }

        internal sealed partial class ControlFunc
        {
            /// <summary>Copies the control's text; an empty text leaves the clipboard as it was.</summary>
            public override Unit Invoke(Unit unitVar0)
            {
                if (!string.IsNullOrEmpty(control.Text)) Clipboard.SetText(control.Text);
                return null;
            }
        }

        internal sealed partial class MenuOpeningState
        {
            /// <summary>As the menu opens: Paste only with an accepted clipboard text, the dialog's font, the dark look when on.</summary>
            public override Unit Invoke(CancelEventArgs e)
            {
                paste.Enabled = acceptedClipboardText(accepts, null) != null;
                if (menuFont != null) menu.Font = menuFont;
                if (DarkMode.darkModeEnabled) menu.Renderer = EventBindings.DarkModeTheme.MenuRenderer;
                return null;
            }
        }

        [Serializable]
        internal sealed class ClickSubscriber : FSharpFunc<EventHandler, Unit>
        {
            public ToolStripMenuItem item;
            internal ClickSubscriber(ToolStripMenuItem item) { this.item = item; }
            public override Unit Invoke(EventHandler eventDelegate) { item.Click += eventDelegate; return null; }
        }

        [Serializable]
        internal sealed class ClickUnsubscriber : FSharpFunc<EventHandler, Unit>
        {
            public ToolStripMenuItem item;
            internal ClickUnsubscriber(ToolStripMenuItem item) { this.item = item; }
            public override Unit Invoke(EventHandler eventDelegate) { item.Click -= eventDelegate; return null; }
        }

        [Serializable]
        internal sealed class ClickHandlerFactory : FSharpFunc<FSharpFunc<object, FSharpFunc<EventArgs, Unit>>, EventHandler>
        {
            public override EventHandler Invoke(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback) => new ClickCallbackTarget(callback).Invoke;
            internal static readonly ClickHandlerFactory Instance = new ClickHandlerFactory();
        }
    }
}
