/*
 * Gives SlotState a total order, with hashing and equality that agree with it case by case.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    internal abstract partial class SlotState
    {
        /// <summary>By case (Making, Made, Broken), then by the case's item: Made by handle, Broken by ordinal text.</summary>
        public int CompareTo(SlotState obj)
        {
            if (obj == null) return 1;
            // Cases order by tag, so Making sorts before Made, and Made before Broken, whatever
            // their items.
            if (Tag != obj.Tag) return Tag < obj.Tag ? -1 : 1;
            switch (Tag)
            {
                // Handles compare as signed 64-bit values.
                case Tags.Made: return ((Made)this).item.ToInt64().CompareTo(((Made)obj).item.ToInt64());
                case Tags.Broken: return string.CompareOrdinal(((Broken)this).item, ((Broken)obj).item);
                default: return 0;
            }
        }

        public int CompareTo(object obj, IComparer comp) => CompareTo((SlotState)obj);

        public int GetHashCode(IEqualityComparer comp)
        {
            switch (Tag)
            {
                case Tags.Made: return Hash.Combine(1, ((Made)this).item.GetHashCode());
                // A null Broken text hashes as 0, and CompareOrdinal sorts it below any text.
                case Tags.Broken: return Hash.Combine(2, ((Broken)this).item?.GetHashCode() ?? 0);
                default: return 0;
            }
        }

        /// <summary>
        /// Making has no item, so any two Making values are equal.
        /// </summary>
        public bool Equals(SlotState obj) => obj != null && CompareTo(obj) == 0;

        public bool Equals(SlotState obj, IEqualityComparer comp) => Equals(obj);
    }
}
