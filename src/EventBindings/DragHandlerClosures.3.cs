using System;
using System.Collections.Generic;
using Qualerel;
using Microsoft.FSharp.Core;

namespace EventBindings
{
  internal static partial class DragHandlerClosures
  {
    [Serializable]
    internal sealed class CleanupEdgeDragClosure : FSharpFunc<Unit, Unit>
    {
      public TabStripDecorator @this;

      public override Unit Invoke(Unit unitVar)
      {
        this.@this.cleanupEdgeDrag();
        // F# represents unit as null, so returning null is the unit result.
        return null;
      }
    }

    [Serializable]
    internal sealed class EndEdgeDragClosure : FSharpFunc<Unit, Unit>
    {
      public TabStripDecorator @this;

      /// <summary>
      /// endDrag gets the allowed edges and two callbacks: one stops scrolling and finishes the
      /// drag, the other runs the edge-drag cleanup.
      /// </summary>
      public override Unit Invoke(Unit unitVar0)
      {
        FSharpFunc<Unit, Unit> onReturn = new DragHandlerClosures.StopDragScrollClosure { @this = this.@this };
        TabEdges.endDrag(this.@this.ts.allowedEdges, onReturn, new DragHandlerClosures.CleanupEdgeDragOnEndClosure { @this = this.@this });
        return null;
      }
    }

    [Serializable]
    internal sealed class StopDragScrollClosure : FSharpFunc<Unit, Unit>
    {
      public TabStripDecorator @this;

      /// <summary>
      /// Scrolling stops and isReceiving is cleared before dragEndBody runs, so the body sees a
      /// strip that is no longer receiving.
      /// </summary>
      public override Unit Invoke(Unit unitVar0)
      {
        this.@this.ts.stopDragScroll();
        this.@this.ts.isReceiving = false;
        this.@this.dragEndBody();
        return null;
      }
    }

    /// <summary>
    /// Same cleanup as CleanupEdgeDragClosure, passed to endDrag as its second callback.
    /// </summary>
    [Serializable]
    internal sealed class CleanupEdgeDragOnEndClosure : FSharpFunc<Unit, Unit>
    {
      public TabStripDecorator @this;

      public override Unit Invoke(Unit unitVar)
      {
        this.@this.cleanupEdgeDrag();
        return null;
      }
    }

    /// <summary>
    /// The FSharpRef fields are shared mutable cells, so writes made through them are visible to
    /// whoever created this closure.
    /// </summary>
    [Serializable]
    internal sealed class FindCoveredWindowClosure : FSharpFunc<Unit, FSharpOption<IntPtr>>
    {
      public TabStripDecorator @this;
      public FSharpFunc<IntPtr, bool> registered;
      public FSharpRef<Rect> homeBounds;
      public FSharpRef<FSharpOption<IWindow>> anchor;
      public FSharpRef<FSharpOption<Tuple<IntPtr, bool, long>>> lastCoveredHit;
      public Pt pt;
      public IntPtr visible;
      public FSharpOption<IntPtr> current;
    }

    [Serializable]
    internal sealed class FirstHwndMatchPredicate : FSharpFunc<TabStripDecorator, bool>
    {
      public TabStripDecorator @this;
      public IntPtr firstHwnd;
    }

    [Serializable]
    internal sealed class StaleEntryPredicate : FSharpFunc<KeyValuePair<IntPtr, DateTime>, bool>
    {
      public TabStripDecorator @this;
      public DateTime now;
    }

    [Serializable]
    internal sealed class ExcludeGroupFilter : FSharpFunc<TabGroupInfo, bool>
    {
      public TabStripDecorator @this;
      public FSharpFunc<TabGroupInfo, bool> exclude;
    }

    [Serializable]
    internal sealed class MouseCaptureHandler : FSharpFunc<Tuple<IntPtr, MouseButton, TabPart, MouseAction, Pt>, Unit>
    {
      public TabStripDecorator @this;
      public FSharpRef<FSharpOption<IntPtr>> capturedHwnd;
    }

    [Serializable]
    internal sealed class HwndActionClosure : FSharpFunc<IntPtr, Unit>
    {
      public TabStripDecorator @this;
      public IntPtr hwnd;
    }

    [Serializable]
    internal sealed class HwndBoundsSelector : FSharpFunc<IntPtr, LinkGroupLayout.Bounds>
    {
      public TabStripDecorator @this;
    }

    [Serializable]
    internal sealed class TabHwndActionClosure : FSharpFunc<Tab, Unit>
    {
      public TabStripDecorator @this;
      public IntPtr hwnd;
    }
  }
}
