/*
 * Builds one shared all-zero Insets once; FramelessWindow.zeroInsets hands it out.
 */
using Qualerel;

namespace EventBindings
{
    internal static class DefaultInsets
    {
        internal static readonly FramelessWindow.Insets ZeroValue;

        static DefaultInsets()
        {
            ZeroValue = new FramelessWindow.Insets(0, 0, 0, 0);
        }
    }
}
