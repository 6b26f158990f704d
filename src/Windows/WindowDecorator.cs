using System;
using System.Collections;
using EventBindings;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    /// <summary>
    /// A window's outline as drawn around it: its bounds, the regions that make it up, the edge
    /// widths and its size. Equal values hash equal (RectBoundsHelpers).
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class WindowDecorator : IEquatable<WindowDecorator>, IStructuralEquatable
    {
        public Rect bounds { get; }
        public List2<Rect> regions { get; }
        public int left { get; }
        public int top { get; }
        public int right { get; }
        public int bottom { get; }
        public int width { get; }
        public int height { get; }

        public WindowDecorator(Rect bounds, List2<Rect> regions, int left, int top, int right, int bottom, int width, int height)
        {
            this.bounds = bounds;
            this.regions = regions;
            this.left = left;
            this.top = top;
            this.right = right;
            this.bottom = bottom;
            this.width = width;
            this.height = height;
        }

        public int GetHashCode(IEqualityComparer comp) => RectBoundsHelpers.ComputeDecoratorHash(comp, this, null);

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);

        public bool Equals(object obj, IEqualityComparer comp) => RectBoundsHelpers.DecoratorEquals(this, obj as WindowDecorator, comp, null);

        public bool Equals(WindowDecorator obj) => RectBoundsHelpers.DecoratorEquals(this, obj, LanguagePrimitives.GenericEqualityComparer, null);

        public override bool Equals(object obj) => Equals(obj as WindowDecorator);
    }
}
