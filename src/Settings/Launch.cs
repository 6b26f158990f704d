using System;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    /// <summary>Programs the user started from a tab, whose new window goes to a chosen place.</summary>
    public static class ExplicitLaunch
    {
        /// <summary>One launch: id tells it apart, destination is where its window goes.</summary>
        [Serializable]
        [CompilationMapping(SourceConstructFlags.RecordType)]
        public sealed class Request<T>
        {
            public Guid id { get; }
            public T destination { get; }

            public Request(Guid id, T destination)
            {
                this.id = id; this.destination = destination;
            }
        }
    }

    /// <summary>Where a launched program's window goes: into the group of this window.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ExplicitDestination
    {
        public IntPtr group { get; }

        public ExplicitDestination(IntPtr group) { this.group = group; }
    }

    /// <summary>A window that is to join the group of this window again when it comes back.</summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class PendingRegroup
    {
        public IntPtr group { get; }

        public PendingRegroup(IntPtr group) { this.group = group; }
    }
}
