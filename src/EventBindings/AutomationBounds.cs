/*
 * Converts a UI Automation element's bounding rectangle into at most one integer caption
 * rectangle, keeping it only if CaptionDragPolicy.validCaptionButton accepts it against the given
 * bounds. It also supplies a reusable function object that maps a caption rectangle to its left
 * edge, and a worker that drives a CaptionButtonCache's run method. However run ends, the worker
 * marks the cache stopped and disposes its changed member, and it empties the entries first when
 * run throws.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using Qualerel;
using Microsoft.FSharp.Core;

namespace EventBindings {
    internal static class AutomationBounds {
        /// <summary>
        /// Returns a sequence of zero or one item, so results from many elements can be flattened
        /// together. An empty, NaN or outside-int-range rectangle, or one the policy rejects, gives
        /// the empty sequence.
        /// </summary>
        internal static IEnumerable<CaptionDragPolicy.CaptionRect> ToCaptionRects(CaptionDragPolicy.CaptionRect bounds, AutomationElement.AutomationElementInformation current, Unit unitVar) {
            var rect = current.BoundingRectangle;
            if (!rect.IsEmpty) {
                bool nonFinite = double.IsNaN(rect.Left) || double.IsNaN(rect.Top) || double.IsNaN(rect.Right) || double.IsNaN(rect.Bottom);
                bool inIntRange = rect.Left >= int.MinValue && rect.Top >= int.MinValue && rect.Right <= int.MaxValue && rect.Bottom <= int.MaxValue;
                if (!nonFinite && inIntRange) {
                    // Ceiling on left/top and floor on right/bottom shrink the rectangle to whole
                    // pixels inside the original: Left 10.2 becomes 11 and Right 50.8 becomes 50.
                    var captionRect = new CaptionDragPolicy.CaptionRect((int)Math.Ceiling(rect.Left), (int)Math.Ceiling(rect.Top), (int)Math.Floor(rect.Right), (int)Math.Floor(rect.Bottom));
                    if (CaptionDragPolicy.validCaptionButton(bounds, captionRect)) {
                        return Microsoft.FSharp.Collections.SeqModule.Singleton(captionRect);
                    }
                }
            }

            return Microsoft.FSharp.Collections.SeqModule.Empty<CaptionDragPolicy.CaptionRect>();
        }

        /// <summary>
        /// F# function value that maps a CaptionRect to its left field, for use with F# collection
        /// functions that take a key selector.
        /// </summary>
        [Serializable]
        internal sealed class CaptionRectSelector : FSharpFunc<CaptionDragPolicy.CaptionRect, int> {
            [DebuggerNonUserCode]
            internal CaptionRectSelector() {
            }

            /// <summary>
            /// Projects the left edge, used as a key when sorting or grouping caption rectangles.
            /// </summary>
            public override int Invoke(CaptionDragPolicy.CaptionRect r) {
                return r.left;
            }

            /// <summary>
            /// The selector holds no state, so one shared instance serves every caller.
            /// </summary>
            internal static readonly AutomationBounds.CaptionRectSelector Instance = new AutomationBounds.CaptionRectSelector();
        }

        [Microsoft.FSharp.Core.CompilationMapping(Microsoft.FSharp.Core.SourceConstructFlags.Closure)]
        [System.Runtime.InteropServices.StructLayout(System.Runtime.InteropServices.LayoutKind.Auto, CharSet = System.Runtime.InteropServices.CharSet.Auto)]
        [System.Runtime.CompilerServices.SpecialName()]
        [Serializable()]
        internal sealed class CacheWorker {
            [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
            public CaptionButtonCache @this;

            internal void Invoke() {
                try {
                    @this.run();
                } catch (Exception e) {
                    // Objects thrown that do not derive from Exception arrive wrapped in
                    // RuntimeWrappedException; this unwraps them.
                    var value = e is System.Runtime.CompilerServices.RuntimeWrappedException ?
                        ((System.Runtime.CompilerServices.RuntimeWrappedException)e).WrappedException : e;
                    var _ = (Exception)value;

                    // On failure the entries are emptied, so readers see an empty cache instead of
                    // whatever was collected before the throw.
                    @this.entries.Clear();
                }

                // Interlocked makes the stop flag visible to other threads; this and the Dispose
                // run whether run returned or threw.
                _ = Interlocked.Exchange(ref @this.stopped, 1);
                @this.changed.Dispose();
            }
        }
    }
}
