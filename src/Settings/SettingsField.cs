using System;
using System.Windows.Forms;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    /// <summary>The look the settings screens give their input fields.</summary>
    public static class SettingsField
    {
        /// <summary>The dialog font at the settings scale; the combo keeps its font when there is none.</summary>
        public static void apply(ComboBox combo)
        {
            FSharpOption<System.Drawing.Font> font = SettingsDpi.font(SettingsDpi.current());
            if (font != null) combo.Font = font.Value;
        }

        /// <summary>The scale of the monitor under the cursor, read when the settings first need it.</summary>
        [Serializable]
        internal sealed class ScaleSettings : FSharpFunc<Unit, double>
        {
            public override double Invoke(Unit unitVar0) => SettingsDpi.forCursor();

            internal static readonly ScaleSettings Instance = new ScaleSettings();
        }
    }
}
