using System.Drawing;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public static partial class Dpi
    {
        internal sealed partial class UnawareLegacyFontFunc
        {
            /// <summary>The message box font as the system gives it to a DPI-unaware thread (its 96-DPI size); None without one.</summary>
            public override FSharpOption<Font> Invoke(Unit unitVar0)
            {
                Font font = SystemFonts.MessageBoxFont;
                return font == null ? null : FSharpOption<Font>.Some(font);
            }
        }
    }
}
