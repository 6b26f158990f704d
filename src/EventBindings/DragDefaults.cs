/*
 * Keeps shared drag settings in static fields: a default caption-drag state, a dragging flag, a
 * snap flag and an attempt counter. The static constructor sets them before any of them is first
 * read. Every field except DefaultState stays writable by code in the assembly.
 */
using System.Timers;
using System.IO.Pipes;
using System.Windows.Forms;
using System.Security;

using Microsoft.Win32;

using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Security.Policy;



using System.Xml.XPath;
using System.Runtime.CompilerServices;
using System.Xml.Serialization;

using Qualerel;
using System.Net.NetworkInformation;
using System.Windows.Forms.VisualStyles;


namespace EventBindings
{
    internal static class DragDefaults
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly CaptionDragPolicy.State DefaultState;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static bool IsDragging;
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static bool IsSnapEnabled;
        /// <summary>
        /// The static constructor never sets this, so it starts at the int default of zero.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int AttemptCount;
        static DragDefaults()
        {
            DefaultState = new CaptionDragPolicy.State(disable: false, null);
            IsDragging = false;
            // Snapping starts on and dragging starts off. Both are plain static fields with no
            // locking around changes.
            IsSnapEnabled = true;
        }
    }
}
