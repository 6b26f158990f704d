using System;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace EventBindings
{
    internal static partial class AppearanceClosures
    {
        /// <summary>The colour between two (0xRRGGBB): a selected tab's fill when a theme gives none.</summary>
        internal static int defaultSelectedTabColor(int inactiveTab, int mouseOverTab) =>
            Qualerel.ColorThemes.toInt(Qualerel.ColorMix.midpoint(Qualerel.ColorThemes.toColor(inactiveTab), Qualerel.ColorThemes.toColor(mouseOverTab)));

        /// <summary>The save dialog's OK: only for a name that is not empty and not a preset's (in any case).</summary>
        internal static void updateSaveOkButton(Qualerel.AppearanceView view, ComboBox comboBox, Button okBtn, Unit unitVar)
        {
            string name = comboBox.Text.Trim();
            okBtn.Enabled = name.Length > 0 && !ListModule.Exists(new NameMatchesIgnoreCase(name), view.presetThemes);
        }

        internal sealed partial class CallbackEventForwarderD
        {
            internal void Invoke(object sender, EventArgs e) => FSharpFunc<object, EventArgs>.InvokeFast(this.callback, sender, e);
        }
    }
}
