using System;
using System.Collections;
using System.Globalization;
using Microsoft.FSharp.Core;

namespace Qualerel;

/// <summary>
/// How tab glass is drawn.
/// Pure decisions, kept apart from the window code so the rules can be unit tested.
///
/// The forced route may be:
///   auto       host, falling back when the host cannot run
///   host       the host route
///   host-probe the host probe route
///   wallpaper  a window with its pixels copied from the desktop wallpaper
///   plain      the flat colour
/// </summary>
public static partial class TabGlassWay {
    /// <summary>The route forced from the environment.</summary>
    public sealed class Forced : IEquatable<Forced>, IComparable<Forced>, IComparable {
        readonly int _tag;

        /// <summary>
        /// The constructor is private, so only these five instances exist and tag equality matches
        /// reference equality.
        /// </summary>
        Forced(int tag) { _tag = tag; }

        public static Forced Auto { get; } = new Forced(Tags.Auto);
        public static Forced Host { get; } = new Forced(Tags.Host);
        public static Forced Probe { get; } = new Forced(Tags.Probe);
        public static Forced Wallpaper { get; } = new Forced(Tags.Wallpaper);
        public static Forced Plain { get; } = new Forced(Tags.Plain);

        public int Tag => _tag;
        public bool IsAuto => Tag == Tags.Auto;
        public bool IsHost => Tag == Tags.Host;
        public bool IsProbe => Tag == Tags.Probe;
        public bool IsWallpaper => Tag == Tags.Wallpaper;
        public bool IsPlain => Tag == Tags.Plain;

        public bool Equals(Forced obj) => obj != null && obj._tag == _tag;
        public override bool Equals(object obj) => Equals(obj as Forced);
        public override int GetHashCode() => _tag;
        /// <summary>
        /// Tags run from 0 to 4, so the difference cannot overflow.
        /// </summary>
        public int CompareTo(Forced obj) => obj == null ? 1 : _tag - obj._tag;
        /// <summary>
        /// A value of any other type fails at the cast, while null sorts this value after it.
        /// </summary>
        public int CompareTo(object obj) => CompareTo((Forced)obj);

        public static class Tags {
            public const int Auto = 0;
            public const int Host = 1;
            public const int Probe = 2;
            public const int Wallpaper = 3;
            public const int Plain = 4;
        }
    }

    /// <summary>How far the host has got in starting.</summary>
    public partial class Start : IEquatable<Start>, IComparable<Start>, IComparable {
        internal readonly int _tag;

        /// <summary>
        /// Internal so that Failed can carry an item alongside the shared tag.
        /// </summary>
        internal Start(int tag) { _tag = tag; }

        public static Start NotStarted { get; } = new Start(Tags.NotStarted);
        public static Start Starting { get; } = new Start(Tags.Starting);
        public static Start Ready { get; } = new Start(Tags.Ready);
        /// <summary>
        /// Each call makes a new instance, so Failed values must be compared with Equals rather
        /// than by reference.
        /// </summary>
        public static Start NewFailed(string item) => new Failed(item);

        public int Tag => _tag;
        public bool IsNotStarted => Tag == Tags.NotStarted;
        public bool IsStarting => Tag == Tags.Starting;
        public bool IsReady => Tag == Tags.Ready;
        public bool IsFailed => Tag == Tags.Failed;

        public bool Equals(Start obj) {
            if (obj == null || obj._tag != _tag) return false;
            // Two Failed values are equal only when their items match ordinally. Two null items
            // are also equal.
            if (Tag == Tags.Failed) return string.Equals(((Failed)this).item, ((Failed)obj).item);
            return true;
        }

        public override bool Equals(object obj) => Equals(obj as Start);

        public override int GetHashCode() {
            if (Tag == Tags.Failed) {
                var item = ((Failed)this).item;
                int hash = 3;
                // Mixes the Failed tag (3) with the item hash. Here 3 << 6 is 192 and 3 >> 2 is 0,
                // so the result is -1640531527 + itemHash + 192. A null item counts as 0.
                return -1640531527 + ((item == null ? 0 : item.GetHashCode()) + ((hash << 6) + (hash >> 2)));
            }
            // Cases without an item hash to their tag, 0 to 2.
            return _tag;
        }

        public int CompareTo(Start obj) {
            if (obj == null) return 1;
            if (_tag != obj._tag) return _tag - obj._tag;
            // Failed values with the same tag sort by ordinal item order, and a null item sorts
            // first.
            if (Tag == Tags.Failed) return string.CompareOrdinal(((Failed)this).item, ((Failed)obj).item);
            return 0;
        }

        /// <summary>
        /// A value of any other type fails at the cast.
        /// </summary>
        public int CompareTo(object obj) => CompareTo((Start)obj);

        public class Failed : Start {
            internal readonly string item;

            internal Failed(string item) : base(Tags.Failed) {
                this.item = item;
            }

            public string Item => item;
        }

        public static class Tags {
            public const int NotStarted = 0;
            public const int Starting = 1;
            public const int Ready = 2;
            public const int Failed = 3;
        }
    }

    /// <summary>
    /// Windows conditions that decide whether glass effects run.
    /// </summary>
    public sealed partial class Conditions : IEquatable<Conditions>, IComparable<Conditions>, IComparable, IStructuralComparable {
        internal bool TransparencyOn;
        internal bool HighContrastOn;
        internal bool PowerSaverOn;
        internal FSharpOption<int> EnergySaverLevel;   // 0 disabled, 1 off, 2 on
        internal bool IsRemote;
        internal FSharpOption<bool> EffectsSupportedFlag;
        internal FSharpOption<bool> EffectsFastFlag;

        public Conditions(
            bool transparency,
            bool highContrast,
            bool powerSaver,
            FSharpOption<int> energySaver,
            bool remote,
            FSharpOption<bool> effectsSupported,
            FSharpOption<bool> effectsFast) {
            TransparencyOn = transparency;
            HighContrastOn = highContrast;
            PowerSaverOn = powerSaver;
            EnergySaverLevel = energySaver;
            IsRemote = remote;
            EffectsSupportedFlag = effectsSupported;
            EffectsFastFlag = effectsFast;
        }

        public bool transparency => TransparencyOn;
        public bool highContrast => HighContrastOn;
        public bool powerSaver => PowerSaverOn;
        public FSharpOption<int> energySaver => EnergySaverLevel;
        public bool remote => IsRemote;
        public FSharpOption<bool> effectsSupported => EffectsSupportedFlag;
        public FSharpOption<bool> effectsFast => EffectsFastFlag;

        public bool Equals(Conditions obj) =>
            obj != null
            && TransparencyOn == obj.TransparencyOn
            && HighContrastOn == obj.HighContrastOn
            && PowerSaverOn == obj.PowerSaverOn
            && Equals(EnergySaverLevel, obj.EnergySaverLevel)
            && IsRemote == obj.IsRemote
            && Equals(EffectsSupportedFlag, obj.EffectsSupportedFlag)
            && Equals(EffectsFastFlag, obj.EffectsFastFlag);

        public override bool Equals(object obj) => Equals(obj as Conditions);

        /// <summary>
        /// Same mixing step as Start's Failed hash. From hash 0 with value 1 it gives -1640531527 +
        /// 1. The sums can pass the int range and then wrap in an unchecked context.
        /// </summary>
        static int mix(int hash, int value) => -1640531527 + (value + ((hash << 6) + (hash >> 2)));

        public override int GetHashCode() {
            var comp = LanguagePrimitives.GenericEqualityComparer;
            int hash = 0;
            // Fields are mixed in reverse declaration order. Changing that order changes every
            // hash, but not equality.
            hash = mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, EffectsFastFlag));
            hash = mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, EffectsSupportedFlag));
            hash = mix(hash, IsRemote ? 1 : 0);
            hash = mix(hash, LanguagePrimitives.HashCompare.GenericHashWithComparerIntrinsic(comp, EnergySaverLevel));
            hash = mix(hash, PowerSaverOn ? 1 : 0);
            hash = mix(hash, HighContrastOn ? 1 : 0);
            hash = mix(hash, TransparencyOn ? 1 : 0);
            return hash;
        }

        public int CompareTo(Conditions obj) {
            if (obj == null) return 1;
            // The bools compare with false before true. Transparency and high contrast come first,
            // and the rest follows in declaration order.
            int result = TransparencyOn.CompareTo(obj.TransparencyOn);
            if (result != 0) return result;
            result = HighContrastOn.CompareTo(obj.HighContrastOn);
            if (result != 0) return result;
            return CompareConditions(this, obj, null);
        }

        public int CompareTo(object obj) => CompareTo((Conditions)obj);

        public int CompareTo(object obj, IComparer comp) {
            var other = (Conditions)obj;
            // Any other type fails at the cast, while null sorts this value after it.
            if (other == null) return 1;
            int result = TransparencyOn.CompareTo(other.TransparencyOn);
            if (result != 0) return result;
            result = HighContrastOn.CompareTo(other.HighContrastOn);
            if (result != 0) return result;
            // The passed comparer reaches only the option fields. The bools always use their own
            // CompareTo.
            return CompareConditionsWithComparer(comp, this, other, null);
        }
    }

    /// <summary>
    /// The Unit argument is unused here.
    /// </summary>
    internal static int CompareConditions(Conditions self, Conditions obj, Unit unit) =>
        CompareConditionsWithComparer(LanguagePrimitives.GenericComparer, self, obj, unit);

    /// <summary>
    /// The remaining fields are compared in declaration order. An absent option sorts before a
    /// present one.
    /// </summary>
    internal static int CompareConditionsWithComparer(IComparer comp, Conditions self, Conditions obj, Unit unit) {
        int result = self.PowerSaverOn.CompareTo(obj.PowerSaverOn);
        if (result != 0) return result;
        result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, self.EnergySaverLevel, obj.EnergySaverLevel);
        if (result != 0) return result;
        result = self.IsRemote.CompareTo(obj.IsRemote);
        if (result != 0) return result;
        result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, self.EffectsSupportedFlag, obj.EffectsSupportedFlag);
        if (result != 0) return result;
        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic(comp, self.EffectsFastFlag, obj.EffectsFastFlag);
    }

    /// <summary>Readings from before a reading was made.</summary>
    public static Conditions unread => EventBindings.SharedState.unread;

    /// <summary>Rendering is saving battery rather than running low.</summary>
    public static bool savingEnergy(Conditions c) =>
        c.energySaver != null ? c.energySaver.Value == 2 : c.powerSaver;

    public static string describe(Conditions c) {
        // Levels outside 0 to 2 are printed as invariant-culture numbers.
        var saver = c.energySaver == null ? "unknown" : c.energySaver.Value switch {
            0 => "disabled",
            1 => "off",
            2 => "on",
            var v => v.ToString(CultureInfo.InvariantCulture),
        };
        return $"transparency={flag(c.transparency)} highContrast={flag(c.highContrast)} " +
               $"powerSaver={flag(c.powerSaver)} energySaver={saver} remote={flag(c.remote)} " +
               $"effectsSupported={DescribeOptionalBool(c.effectsSupported)} effectsFast={DescribeOptionalBool(c.effectsFast)}";
    }

    static string flag(bool value) => value ? "true" : "false";

    internal static string DescribeOptionalBool(FSharpOption<bool> value) =>
        value == null ? "unknown" : value.Value ? "yes" : "no";

    /// <summary>
    /// Case and surrounding whitespace are ignored. Null, empty, "auto", "none" and any unknown
    /// word all give Auto, so forcedName's output always parses back to the same route.
    /// </summary>
    public static Forced parseForced(string value) => value?.Trim().ToLowerInvariant() switch {
        "host" => Forced.Host,
        "host-probe" => Forced.Probe,
        "wallpaper" => Forced.Wallpaper,
        "plain" => Forced.Plain,
        _ => Forced.Auto,
    };

    /// <summary>
    /// Auto is named "none".
    /// </summary>
    public static string forcedName(Forced forced) => forced.Tag switch {
        Forced.Tags.Host => "host",
        Forced.Tags.Probe => "host-probe",
        Forced.Tags.Wallpaper => "wallpaper",
        Forced.Tags.Plain => "plain",
        _ => "none",
    };

    /// <summary>Why the current conditions block glass effects, if they do.</summary>
    public static FSharpOption<string> blockedBy(Conditions c) {
        // The checks run in a fixed order and only the first match is reported. An unknown
        // effectsSupported does not block, and remote and effectsFast are never checked here.
        if (!c.transparency) return FSharpOption<string>.Some("transparency-effects-off");
        if (c.highContrast) return FSharpOption<string>.Some("high-contrast");
        if (savingEnergy(c)) return FSharpOption<string>.Some("energy-saver");
        // Blocks only on a known "no". An absent option is not equal to Some(false).
        if (Equals(c.effectsSupported, FSharpOption<bool>.Some(false))) return FSharpOption<string>.Some("effects-unsupported");
        return null;
    }

    /// <summary>Why the host route is refused before it is tried at all.</summary>
    public static FSharpOption<string> hostRefused(
        Forced forced, Start start, Conditions conditions, bool windowFailed) {
        // A forced wallpaper or plain route is refused before the start state is looked at.
        switch (forced.Tag) {
            case Forced.Tags.Wallpaper: return FSharpOption<string>.Some("forced-wallpaper");
            case Forced.Tags.Plain: return FSharpOption<string>.Some("forced-plain");
        }
        switch (start.Tag) {
            case Start.Tags.NotStarted: case Start.Tags.Starting:
                return FSharpOption<string>.Some("host-starting");
            case Start.Tags.Failed:
                // A null item leaves the reason ending in a bare space.
                return FSharpOption<string>.Some("host-start-failed " + ((Start.Failed)start).Item);
        }
        if (windowFailed) return FSharpOption<string>.Some("host-window-failed");

        // A forced host or probe skips the Windows conditions. It is still refused while the host
        // is starting, after it failed, or after its window failed.
        if (forced.Tag == Forced.Tags.Host || forced.Tag == Forced.Tags.Probe) return null;
        return blockedBy(conditions);
    }

    public static FSharpOption<string> maskRefused(int count, int limit) {
        // An empty mask is refused whatever the limit. A count equal to the limit is still
        // accepted.
        if (count == 0) return FSharpOption<string>.Some("mask-empty");
        if (count > limit) return FSharpOption<string>.Some($"mask-too-complex rects={count}");
        return null;
    }

    // ----- retrying windows that were not yet placed below the strip -----

    /// <summary>A route's writer finished with the completed status.</summary>
    public static bool queueCompleted(FSharpOption<int> status) =>
        Equals(status, FSharpOption<int>.Some(1));

    /// <summary>
    /// Counts consecutive failures, capped at the limit and reset by a success.
    /// </summary>
    public static int nextFailures(int count, bool succeeded) =>
        succeeded ? 0 : Math.Min(count + 1, 3);

    /// <summary>The failure limit has been reached and no more retries are due.</summary>
    public static bool failuresExhausted(int count) => count >= 3;

    /// <summary>Retrying is armed and its time has come.</summary>
    public static bool retryDue(long now, long retryAfter) =>
        retryAfter > 0 && now >= retryAfter;

    /// <summary>
    /// A refusal that can change between two consecutive passes, so the same pass
    /// run again a moment later may succeed.
    /// </summary>
    public static bool transientFailure(string reason) =>
        reason == "backdrop-cloaked" || reason == "not-below-strip"
        || reason == "bounds-changed" || reason == "strip-hidden"
        || reason == "backdrop-hidden" || reason == "layer-mismatch"
        || reason == "place-again" || reason == "place-again-exhausted";

    /// <summary>Milliseconds to wait before the next try; negative once the limit is reached.</summary>
    public static long retryDelay(int failures, bool transient) {
        // The cap of 3 matches nextFailures and failuresExhausted, so a count that has stopped
        // growing also stops retries.
        if (failures >= 3) return -1;
        // Transience only shortens the first wait. The schedule runs 500 ms or 5000 ms, then 10000
        // ms, then 20000 ms, then -1.
        if (failures == 0) return transient ? 500L : 5000L;
        if (failures == 1) return 10000L;
        return 20000L;
    }

    // ----- SetWindowPos flags for a window held just below the strip -----

    /// <summary>Position only; the window keeps its own size.</summary>
    public static uint SWP_NOSIZE { get; } = 0x0001;
    /// <summary>Order only; the window keeps its place on screen.</summary>
    public static uint SWP_NOMOVE { get; } = 0x0002;
    /// <summary>Keep the window at its current place among windows.</summary>
    public static uint SWP_NOZORDER { get; } = 0x0004;
    /// <summary>
    /// Do not activate the window.
    /// </summary>
    public static uint SWP_NOACTIVATE { get; } = 0x0010;
    public static uint SWP_SHOWWINDOW { get; } = 0x0040;
    public static uint SWP_HIDEWINDOW { get; } = 0x0080;
    /// <summary>Leave its owner free to order it elsewhere (dialogs, menus).</summary>
    public static uint SWP_NOOWNERZORDER { get; } = 0x0200;

    /// <summary>
    /// Each helper tests a single flag bit.
    /// </summary>
    static bool hidden(uint flags) => (flags & SWP_HIDEWINDOW) != 0;
    static bool keepsPosition(uint flags) => (flags & SWP_NOMOVE) != 0;
    static bool keepsSize(uint flags) => (flags & SWP_NOSIZE) != 0;

    /// <summary>
    /// Whether a window still needs putting into place.  A window already below the
    /// strip that has not moved and is shown is left completely alone.
    /// </summary>
    public static bool placeNeeded(bool directlyBelow, bool moved, bool shown) =>
        !directlyBelow || moved || !shown;

    /// <summary>
    /// Flags for putting a window into place.  They neither move an active window
    /// forward nor disturb its owner relationships.
    /// </summary>
    public static uint placeFlags(bool directlyBelow, bool moved, bool shown) {
        // Every placement carries these two flags, whatever the window's state.
        var flags = SWP_NOACTIVATE | SWP_NOOWNERZORDER;
        // A window already directly below the strip keeps its z-order slot.
        if (directlyBelow) flags |= SWP_NOZORDER;
        // An unmoved window keeps both its place and its size. For example, directlyBelow, unmoved
        // and shown gives 0x0217, but placeNeeded skips that case.
        if (!moved) flags |= SWP_NOMOVE | SWP_NOSIZE;
        // For example, a window not below the strip, moved and hidden gets 0x0010 | 0x0200 |
        // 0x0040 = 0x0250.
        if (!shown) flags |= SWP_SHOWWINDOW;
        return flags;
    }

    /// <summary>
    /// Whether a set of position flags would actually change a window's place or size.
    /// Hiding the window always counts as a change.
    /// </summary>
    public static bool geometryChanging(System.Drawing.Rectangle before, System.Drawing.Rectangle after, uint flags) =>
        hidden(flags)
        || (!keepsPosition(flags) && before.Location != after.Location)
        || (!keepsSize(flags) && before.Size != after.Size);

    /// <summary>Flags for taking a window off the taskbar's top edge.</summary>
    public static uint hideFlags =>
        SWP_NOSIZE | SWP_NOMOVE | SWP_NOOWNERZORDER
        | SWP_NOACTIVATE | SWP_HIDEWINDOW | SWP_NOZORDER;
}
