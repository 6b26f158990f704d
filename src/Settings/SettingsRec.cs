/*
 * Holds the settings as an immutable record: every value is set once by the constructor and read
 * through get-only properties. Equality comes in two forms, and both hand part of the work to
 * EventBindings.SettingsComparer. The typed Equals checks the first seven fields itself and leaves
 * the rest to the flag comparison. The Equals that takes a comparer, and both GetHashCode
 * overloads, send the whole record through that class.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;
using EventBindings;

namespace Qualerel
{
    /// <summary>
    /// One snapshot of the settings as a record of 26 values, compared and hashed field by field
    /// (EventBindings.SettingsComparer); a change is a new record, as Program's SettingsUpdater makes.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class SettingsRec : IEquatable<SettingsRec>, IStructuralEquatable
    {
        /// <summary>
        /// These are get-only properties with no setters, so after construction two references to
        /// one record see the same values.
        /// </summary>
        public string muo { get; }
        public FSharpOption<string> mup { get; }
        public FSharpOption<string> muq { get; }
        public FSharpOption<string> mur { get; }
        public FSharpOption<string> mus { get; }
        public string version { get; }
        public TabAppearanceInfo tabAppearance { get; }
        public bool muv { get; }
        public bool muw { get; }
        public bool mux { get; }
        public bool muy { get; }
        public bool muz { get; }
        public bool mva { get; }
        public bool mvb { get; }
        public string mvc { get; }
        public string mvd { get; }
        public string mve { get; }
        public string mvf { get; }
        public string mvg { get; }
        public int mvh { get; }
        public bool mvi { get; }
        public bool mvj { get; }
        public bool mvk { get; }
        public bool mvl { get; }
        public string mvm { get; }
        public bool mvn { get; }

        /// <summary>
        /// Arguments are positional and stored as given, with no checks. Callers must keep this
        /// exact order, because many neighbouring parameters share a type and a swap still
        /// compiles.
        /// </summary>
        public SettingsRec(string muo, FSharpOption<string> mup, FSharpOption<string> muq, FSharpOption<string> mur, FSharpOption<string> mus, string version, TabAppearanceInfo tabAppearance,
            bool muv, bool muw, bool mux, bool muy, bool muz, bool mva, bool mvb, string mvc, string mvd, string mve, string mvf, string mvg, int mvh,
            bool mvi, bool mvj, bool mvk, bool mvl, string mvm, bool mvn)
        {
            this.muo = muo; this.mup = mup; this.muq = muq; this.mur = mur; this.mus = mus; this.version = version; this.tabAppearance = tabAppearance;
            this.muv = muv; this.muw = muw; this.mux = mux; this.muy = muy; this.muz = muz; this.mva = mva; this.mvb = mvb;
            this.mvc = mvc; this.mvd = mvd; this.mve = mve; this.mvf = mvf; this.mvg = mvg; this.mvh = mvh;
            this.mvi = mvi; this.mvj = mvj; this.mvk = mvk; this.mvl = mvl; this.mvm = mvm; this.mvn = mvn;
        }

        public bool Equals(object obj, IEqualityComparer comp)
        {
            // For null or any other type, as yields null, so the result is false and the comparer
            // is never called.
            SettingsRec other = obj as SettingsRec;
            return other != null && SettingsComparer.AreTabFieldsEqual(this, other, comp, null);
        }

        /// <summary>The first seven fields here, the rest through the flag chain.</summary>
        public bool Equals(SettingsRec obj)
        {
            // The checks run cheapest first, and && stops at the first mismatch, so the flag
            // comparison runs only when the two strings, the four options and tabAppearance all
            // match. An option that is None is null here, and two Nones compare equal through er.
            // tabAppearance.Equals is called on this record's own value, so that value must not be
            // null.
            IEqualityComparer er = LanguagePrimitives.GenericEqualityERComparer;
            return obj != null && string.Equals(muo, obj.muo) && er.Equals(mup, obj.mup) && er.Equals(muq, obj.muq)
                && er.Equals(mur, obj.mur) && er.Equals(mus, obj.mus) && string.Equals(version, obj.version)
                && tabAppearance.Equals(obj.tabAppearance) && SettingsComparer.AreFlagFieldsEqual(this, obj, null);
        }

        public override bool Equals(object obj) => Equals(obj as SettingsRec);

        public int GetHashCode(IEqualityComparer comp) => SettingsComparer.GetSettingsHashCode(comp, this, null);

        public override int GetHashCode() => GetHashCode(LanguagePrimitives.GenericEqualityComparer);
    }
}
