/*
 * Holds shared default edge values that are built once, the first time the class is used. The
 * static constructor fills the three readonly fields: every edge, an Allowed value holding only
 * Top, and a list read out of a DefaultAllowedSource sequence. Count is not assigned here.
 */
using System.Diagnostics;
using Qualerel;
using Microsoft.FSharp.Collections;

namespace EventBindings
{
    internal static class EdgeDefaults
    {
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpList<TabEdges.Edge> AllEdges;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly TabEdges.Allowed TopAllowed;
        
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static readonly FSharpList<TabEdges.Allowed> AllowedList;
       
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        internal static int Count;

        static EdgeDefaults()
        {
            // Cons puts each new item in front, so this list reads Top, Left, Right, Bottom.
            AllEdges = FSharpList<TabEdges.Edge>.Cons(TabEdges.Edge.Top, FSharpList<TabEdges.Edge>.Cons(TabEdges.Edge.Left, FSharpList<TabEdges.Edge>.Cons(TabEdges.Edge.Right, FSharpList<TabEdges.Edge>.Cons(TabEdges.Edge.Bottom, FSharpList<TabEdges.Edge>.Empty))));
            TopAllowed = new TabEdges.Allowed(FSharpList<TabEdges.Edge>.Cons(TabEdges.Edge.Top, FSharpList<TabEdges.Edge>.Empty));
            // SeqModule.ToList walks the whole source at once, so the sequence is read into a list
            // a single time.
            AllowedList = SeqModule.ToList(new TabEdges.DefaultAllowedSource(null, 0, null));
        }
    }
}
