/*
 * Holds two per-window state records, Held and Given, and a set of small function objects that
 * wrap COM calls. The records order, compare and hash by their policy entry first and hand the
 * remaining fields to helpers such as CompareHeld and EqualsHeld. To check whether a window's view
 * is pinned, PinnedViewCall gets the views interface from the shell services, and ViewPinClosure
 * looks up the view for the window handle, runs an action such as PinnedViewQuery with the pins
 * interface and then releases the view. IdReader and StringValueReader read a string property from
 * a property store through a PROPVARIANT buffer, while IdWriter and IdValueWriter fill that
 * buffer, call SetValue and only then Commit. Single-instance objects supply fixed callbacks, and
 * ProtectedTextEncoder turns text into a base64 string protected with DPAPI for the current user.
 */
namespace Qualerel
{
    /// <summary>Per-window AppUserModelID.
    /// 
    /// <para>
    /// Each window is given its own id with
    /// <c>IPropertyStore::SetValue(System.AppUserModel.ID, VT_LPWSTR)</c>,
    /// so Windows holds each as its own taskbar button.
    /// </para>
    /// </summary>
    public static partial class TaskbarAppId
    {
        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType | global::Microsoft.FSharp.Core.SourceConstructFlags.NonPublicRepresentation)]
        internal sealed partial class Held : global::System.IEquatable<Held>, global::System.Collections.IStructuralEquatable, global::System.IComparable<Held>, global::System.IComparable, global::System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Held is an immutable record: every field is set once in the constructor and read
            /// through a same-named lower-case property. The DebuggerBrowsable attribute hides the
            /// raw fields so a debugger shows the properties. PolicyEntry is the first key for
            /// ordering: CompareTo looks at it before any other field.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Qualerel.TaskbarAppIdPolicy.Written PolicyEntry;

            /// <summary>
            /// Optional string; an F# None is stored as a null reference, so a null here means no
            /// value rather than an error.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Microsoft.FSharp.Core.FSharpOption<string> OriginalId;

            /// <summary>
            /// Plain string with no option wrapper; the constructor stores whatever it is given,
            /// null included.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal string ItemId;

            /// <summary>
            /// Boolean flag kept alongside PinIssuedFlag; Held compares, hashes and tests equality
            /// on it only through the helpers named in those methods.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool PinPendingFlag;

            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool PinIssuedFlag;

            /// <summary>
            /// Integer time value paired with the pin flags; stored as given, with no range check.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int PinAtTime;

            /// <summary>
            /// Optional desktop Guid; None is a null reference, so readers must test for null
            /// before reading Value.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Microsoft.FSharp.Core.FSharpOption<global::System.Guid> LostDesktopId;

            /// <summary>
            /// Integer time value kept together with LostDesktopId.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int LostAtTime;

            /// <summary>
            /// Optional integer; None and Some 0 are different states, so a zero time is not the
            /// same as no time.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Microsoft.FSharp.Core.FSharpOption<int> LostRejectedAtTime;

            /// <summary>
            /// The Field index in CompilationMapping gives this property's position in the record
            /// (0 here, up to 8 for lostRejectedAt), which F# reflection and printing use to list
            /// the fields in order.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            internal Qualerel.TaskbarAppIdPolicy.Written entry
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this.PolicyEntry;
                }
            }

            /// <summary>
            /// Returns the same option instance held in OriginalId, so null means None.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            internal global::Microsoft.FSharp.Core.FSharpOption<string> original
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this.OriginalId;
                }
            }

            /// <summary>
            /// Returns ItemId as stored, with no copy or check.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            internal string id
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this.ItemId;
                }
            }

            /// <summary>
            /// Position 3 in the record; reads PinPendingFlag.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            internal bool pinPending
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this.PinPendingFlag;
                }
            }

            /// <summary>
            /// Position 4; reads PinIssuedFlag.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
            internal bool pinIssued
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this.PinIssuedFlag;
                }
            }

            /// <summary>
            /// Position 5; reads PinAtTime.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
            internal int pinAt
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this.PinAtTime;
                }
            }

            /// <summary>
            /// Position 6; returns the option object for the lost desktop, null when None.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 6)]
            internal global::Microsoft.FSharp.Core.FSharpOption<global::System.Guid> lostDesktop
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this.LostDesktopId;
                }
            }

            /// <summary>
            /// Position 7; reads LostAtTime.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 7)]
            internal int lostAt
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this.LostAtTime;
                }
            }

            /// <summary>
            /// Position 8, the last field of the record; returns the optional time, null when None.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 8)]
            internal global::Microsoft.FSharp.Core.FSharpOption<int> lostRejectedAt
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this.LostRejectedAtTime;
                }
            }

            /// <summary>
            /// DynamicDependency keeps all public and non-public fields and properties of Held when
            /// the constructor survives trimming, so reflection-based printing and comparison still
            /// find them.
            /// </summary>
            [global::System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Qualerel.TaskbarAppId.Held))]
            internal Held(global::Qualerel.TaskbarAppIdPolicy.Written entry, global::Microsoft.FSharp.Core.FSharpOption<string> original, string id, bool pinPending, bool pinIssued, int pinAt, global::Microsoft.FSharp.Core.FSharpOption<global::System.Guid> lostDesktop, int lostAt, global::Microsoft.FSharp.Core.FSharpOption<int> lostRejectedAt)
            {
                // Arguments are copied straight into the fields in record order, with no
                // validation; null options mean None.
                this.PolicyEntry = entry;
                this.OriginalId = original;
                this.ItemId = id;
                this.PinPendingFlag = pinPending;
                this.PinIssuedFlag = pinIssued;
                this.PinAtTime = pinAt;
                this.LostDesktopId = lostDesktop;
                this.LostAtTime = lostAt;
                this.LostRejectedAtTime = lostRejectedAt;
            }

            /// <summary>
            /// Formats the whole record with F# structured %A printing; the + flag asks the printer
            /// to include non-public details, which matters because this record's representation is
            /// non-public. A new format object is built on every call.
            /// </summary>
            public override string ToString()
            {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<Held, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TaskbarAppId.Held, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Qualerel.TaskbarAppId.Held>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders two Held values: the policy entry decides first, and only a tie goes to
            /// CompareHeld for the remaining fields. A null argument sorts before any instance, so
            /// x.CompareTo(null) gives 1.
            /// </summary>
            public int CompareTo(Held obj)
            {
                unchecked
                {
                    // Keeps the F# null ordering: when both sides are null the result is 0, and
                    // when only this is null the result is -1.
                    if ((object)this != null)
                    {
                        if ((object)obj != null)
                        {
                            int num;
                            // Uses F#'s generic comparer, so nested values inside the entry are
                            // compared structurally rather than by reference.
                            global::System.Collections.IComparer genericComparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                            Qualerel.TaskbarAppIdPolicy.Written x = this.PolicyEntry;
                            Qualerel.TaskbarAppIdPolicy.Written obj2 = obj.PolicyEntry;
                            // The Written value supplies its own structural CompareTo; any sign it
                            // returns is final.
                            num = x.CompareTo((object)obj2, genericComparer);
                            // A non-zero result is returned unchanged, not clamped to -1 or 1, so
                            // callers must test only the sign.
                            if (num < 0)
                            {
                                return num;
                            }
                            if (num > 0)
                            {
                                return num;
                            }
                            // Entries tie, so CompareHeld decides the order using the remaining
                            // fields.
                            return Qualerel.TaskbarAppId.CompareHeld(this, obj, null);
                        }
                        return 1;
                    }
                    if ((object)obj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
            }

            /// <summary>
            /// The cast throws InvalidCastException for a non-Held argument; a null argument casts
            /// to null and gives 1.
            /// </summary>
            public int CompareTo(object obj)
            {
                return this.CompareTo((Held)obj);
            }

            /// <summary>
            /// Same order as CompareTo(Held), but threads the caller's comparer through both the
            /// entry comparison and CompareHeldWithComparer so custom structural comparison reaches
            /// nested values.
            /// </summary>
            public int CompareTo(object obj, global::System.Collections.IComparer comp)
            {
                // A direct cast, not `as`: passing a different type throws rather than returning a
                // sign.
                Qualerel.TaskbarAppId.Held heldObj = (Qualerel.TaskbarAppId.Held)obj;
                unchecked
                {
                    if ((object)this != null)
                    {
                        if (heldObj != null)
                        {
                            int num;
                            Qualerel.TaskbarAppIdPolicy.Written x = this.PolicyEntry;
                            Qualerel.TaskbarAppIdPolicy.Written obj2 = heldObj.PolicyEntry;
                            num = x.CompareTo((object)obj2, comp);
                            if (num < 0)
                            {
                                return num;
                            }
                            if (num > 0)
                            {
                                return num;
                            }
                            // The entries tie, so the rest of the ordering comes from
                            // CompareHeldWithComparer with the same comparer.
                            return Qualerel.TaskbarAppId.CompareHeldWithComparer(comp, this, heldObj, null);
                        }
                        return 1;
                    }
                    if (heldObj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
            }

            /// <summary>
            /// Hashes through HashHeld with the caller's equality comparer; only a null this gives
            /// 0.
            /// </summary>
            public int GetHashCode(global::System.Collections.IEqualityComparer comp)
            {
                unchecked
                {
                    if ((object)this != null)
                    {
                        return Qualerel.TaskbarAppId.HashHeld(comp, this, null);
                    }
                    return 0;
                }
            }

            /// <summary>
            /// The parameterless hash uses F#'s generic equality comparer, the same one structural
            /// equality uses by default.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }

            /// <summary>
            /// Typed equality with a comparer: two nulls are equal, one null is unequal, and two
            /// instances go to EqualsHeldWithComparer.
            /// </summary>
            internal bool Equals(Held obj, global::System.Collections.IEqualityComparer comp)
            {
                unchecked
                {
                    if ((object)this != null)
                    {
                        if (obj != null)
                        {
                            return Qualerel.TaskbarAppId.EqualsHeldWithComparer(this, obj, comp, null);
                        }
                        return false;
                    }
                    // Reached only when this is null; equal only to another null.
                    return (object)obj == null;
                }
            }

            /// <summary>
            /// Uses `as`, so a null or non-Held argument gives false instead of throwing, unlike
            /// CompareTo(object, comp).
            /// </summary>
            public bool Equals(object obj, global::System.Collections.IEqualityComparer comp)
            {
                Qualerel.TaskbarAppId.Held heldObj = obj as Qualerel.TaskbarAppId.Held;
                if (heldObj != null)
                {
                    return this.Equals(heldObj, comp);
                }
                return false;
            }

            /// <summary>
            /// Typed equality without a comparer; EqualsHeld receives obj as given, null included.
            /// </summary>
            public bool Equals(Held obj)
            {
                unchecked
                {
                    if ((object)this != null)
                    {
                        return Qualerel.TaskbarAppId.EqualsHeld(this, obj, null);
                    }
                    return (object)obj == null;
                }
            }

            /// <summary>
            /// Object equality: anything that is not a Held, including null, is unequal.
            /// </summary>
            public sealed override bool Equals(object obj)
            {
                Qualerel.TaskbarAppId.Held heldObj = obj as Qualerel.TaskbarAppId.Held;
                if (heldObj != null)
                {
                    return this.Equals(heldObj);
                }
                return false;
            }
        }

        [global::System.Serializable]
        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.RecordType | global::Microsoft.FSharp.Core.SourceConstructFlags.NonPublicRepresentation)]
        internal sealed partial class Given : global::System.IEquatable<Given>, global::System.Collections.IStructuralEquatable, global::System.IComparable<Given>, global::System.IComparable, global::System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Given is a second immutable record built like Held, with its own nine fields.
            /// Ordering uses PolicyEntry first and Desktop second.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal Qualerel.TaskbarAppIdPolicy.Written PolicyEntry;

            /// <summary>
            /// Optional desktop Guid; None is stored as a null reference and sorts before any Some
            /// value.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Microsoft.FSharp.Core.FSharpOption<global::System.Guid> Desktop;

            /// <summary>
            /// Integer time value; stored as given.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal int At;

            /// <summary>
            /// Flag behind the rebuilt property; the field carries a different name than its
            /// property.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool Rebuilt2;

            /// <summary>
            /// Flag behind retried.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool Retried;

            /// <summary>
            /// Flag behind paused.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool Paused;

            /// <summary>
            /// Flag behind confirmed.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool Confirmed;

            /// <summary>
            /// Optional pair of a desktop Guid and an integer; both parts live together, so None
            /// means neither is present.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::System.Guid, int>> ReturnObservation;

            /// <summary>
            /// Flag behind slow, the last field of the record.
            /// </summary>
            [global::System.Diagnostics.DebuggerBrowsableAttribute(global::System.Diagnostics.DebuggerBrowsableState.Never)]
            internal bool Slow;

            /// <summary>
            /// Position 0 of the Given record; exposes PolicyEntry.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 0)]
            internal Qualerel.TaskbarAppIdPolicy.Written entry
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this.PolicyEntry;
                }
            }

            /// <summary>
            /// Position 1; exposes the optional desktop.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 1)]
            internal global::Microsoft.FSharp.Core.FSharpOption<global::System.Guid> desktop
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this.Desktop;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 2)]
            internal int at
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this.At;
                }
            }

            /// <summary>
            /// Position 3; the rebuilt property reads the Rebuilt2 field.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 3)]
            internal bool rebuilt
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this.Rebuilt2;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 4)]
            internal bool retried
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this.Retried;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 5)]
            internal bool paused
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this.Paused;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 6)]
            internal bool confirmed
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this.Confirmed;
                }
            }

            /// <summary>
            /// Position 7; returns the option, null when no observation is stored.
            /// </summary>
            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 7)]
            internal global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::System.Guid, int>> returnObservation
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this.ReturnObservation;
                }
            }

            [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Field, 8)]
            internal bool slow
            {
                [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
                get
                {
                    return this.Slow;
                }
            }

            /// <summary>
            /// Keeps every field and property of Given from trimming, as for Held; the arguments
            /// are stored in record order with no checks.
            /// </summary>
            [global::System.Diagnostics.CodeAnalysis.DynamicDependencyAttribute(global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicFields | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.PublicProperties | global::System.Diagnostics.CodeAnalysis.DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(global::Qualerel.TaskbarAppId.Given))]
            internal Given(Qualerel.TaskbarAppIdPolicy.Written entry, global::Microsoft.FSharp.Core.FSharpOption<global::System.Guid> desktop, int at, bool rebuilt, bool retried, bool paused, bool confirmed, global::Microsoft.FSharp.Core.FSharpOption<global::System.Tuple<global::System.Guid, int>> returnObservation, bool slow)
            {
                this.PolicyEntry = entry;
                this.Desktop = desktop;
                this.At = at;
                this.Rebuilt2 = rebuilt;
                this.Retried = retried;
                this.Paused = paused;
                this.Confirmed = confirmed;
                this.ReturnObservation = returnObservation;
                this.Slow = slow;
            }

            /// <summary>
            /// Structured %+A printing of the whole record, as Held does.
            /// </summary>
            public override string ToString()
            {
                return global::Microsoft.FSharp.Core.ExtraTopLevelOperators.PrintFormatToString<global::Microsoft.FSharp.Core.FSharpFunc<Given, string>>(new global::Microsoft.FSharp.Core.PrintfFormat<global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TaskbarAppId.Given, string>, global::Microsoft.FSharp.Core.Unit, string, string, global::Qualerel.TaskbarAppId.Given>("%+A")).Invoke(this);
            }

            /// <summary>
            /// Orders two Given values by the policy entry, then the optional desktop, and only on
            /// a double tie by CompareGiven. With equal entries, a None desktop comes before
            /// Some(guid), and two Some values order by their Guids.
            /// </summary>
            public int CompareTo(Given obj)
            {
                unchecked
                {
                    if ((object)this != null)
                    {
                        if ((object)obj != null)
                        {
                            int num;
                            // F#'s generic comparer handles the nested structure of the entry and
                            // the option.
                            global::System.Collections.IComparer genericComparer = global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer;
                            Qualerel.TaskbarAppIdPolicy.Written x = this.PolicyEntry;
                            Qualerel.TaskbarAppIdPolicy.Written obj2 = obj.PolicyEntry;
                            num = x.CompareTo((object)obj2, genericComparer);
                            if (num < 0)
                            {
                                return num;
                            }
                            if (num > 0)
                            {
                                return num;
                            }
                            // Option comparison: None is null, so it sorts below any Some; two
                            // Some values compare by their Guids.
                            int num2 = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<global::System.Guid>>(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericComparer, this.Desktop, obj.Desktop);
                            if (num2 < 0)
                            {
                                return num2;
                            }
                            if (num2 > 0)
                            {
                                return num2;
                            }
                            // The entry and desktop both tie, so CompareGiven decides from the
                            // remaining fields.
                            return Qualerel.TaskbarAppId.CompareGiven(this, obj, null);
                        }
                        // A null argument sorts first, so a non-null this compares greater.
                        return 1;
                    }
                    if ((object)obj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
            }

            public int CompareTo(object obj)
            {
                return this.CompareTo((Given)obj);
            }

            /// <summary>
            /// Comparer-aware ordering. It first compares the entry and then the desktop, both with
            /// the caller's comparer, before the remaining fields.
            /// </summary>
            public int CompareTo(object obj, global::System.Collections.IComparer comp)
            {
                // A direct cast, so an argument of another type throws InvalidCastException.
                Qualerel.TaskbarAppId.Given givenObj = (Qualerel.TaskbarAppId.Given)obj;
                unchecked
                {
                    if ((object)this != null)
                    {
                        if (givenObj != null)
                        {
                            int num;
                            Qualerel.TaskbarAppIdPolicy.Written x = this.PolicyEntry;
                            Qualerel.TaskbarAppIdPolicy.Written obj2 = givenObj.PolicyEntry;
                            num = x.CompareTo((object)obj2, comp);
                            if (num < 0)
                            {
                                return num;
                            }
                            if (num > 0)
                            {
                                return num;
                            }
                            // The desktop comparison also uses the caller's comparer, so a custom
                            // comparer affects how the option values order.
                            int num2 = global::Microsoft.FSharp.Core.LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<global::Microsoft.FSharp.Core.FSharpOption<global::System.Guid>>(comp, this.Desktop, givenObj.Desktop);
                            if (num2 < 0)
                            {
                                return num2;
                            }
                            // Only a negative desktop result returns here; a zero or positive
                            // value is passed into CompareGivenWithComparer along with both
                            // records.
                            return Qualerel.TaskbarAppId.CompareGivenWithComparer(comp, this, givenObj, num2, null);
                        }
                        return 1;
                    }
                    if (givenObj != null)
                    {
                        return -1;
                    }
                    return 0;
                }
            }

            /// <summary>
            /// Hashes through HashGiven with the given comparer; a null this gives 0.
            /// </summary>
            public int GetHashCode(global::System.Collections.IEqualityComparer comp)
            {
                unchecked
                {
                    if ((object)this != null)
                    {
                        return Qualerel.TaskbarAppId.HashGiven(comp, this, null);
                    }
                    return 0;
                }
            }

            /// <summary>
            /// Default hash with F#'s generic equality comparer.
            /// </summary>
            public sealed override int GetHashCode()
            {
                return this.GetHashCode(global::Microsoft.FSharp.Core.LanguagePrimitives.GenericEqualityComparer);
            }
        }

        internal partial struct PropertyKey : global::System.IEquatable<TaskbarAppId.PropertyKey>, global::System.Collections.IStructuralEquatable, global::System.IComparable<TaskbarAppId.PropertyKey>, global::System.IComparable, global::System.Collections.IStructuralComparable
        {
            /// <summary>
            /// Object equality for PropertyKey: a boxed PropertyKey is unboxed and compared with
            /// the typed Equals, and null or any other type gives false.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj is Qualerel.TaskbarAppId.PropertyKey)
                {
                    return this.Equals((Qualerel.TaskbarAppId.PropertyKey)obj);
                }
                return false;
            }
        }

        /// <summary>
        /// Function object that takes a pins interface (as object) and returns whether the action
        /// succeeded for one window. It captures the window handle, a failure callback, the action
        /// and the shell services object, and hands them on to ViewPinClosure.
        /// </summary>
        [global::System.Serializable]
        internal sealed class PinnedViewCall : global::Microsoft.FSharp.Core.FSharpFunc<object, bool>
        {
            /// <summary>
            /// Native window handle whose view is looked up; used only as a key for GetViewForHwnd.
            /// </summary>
            public System.IntPtr WindowHandle;

            /// <summary>
            /// Called with the failing HRESULT when the view lookup fails; FailureIgnorer.Instance
            /// discards it.
            /// </summary>
            public global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.Unit> failed;

            /// <summary>
            /// Curried action taking the pins interface and then the view pointer;
            /// PinnedViewQuery.Instance is one such action.
            /// </summary>
            public global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TaskbarAppId.IPins, global::Microsoft.FSharp.Core.FSharpFunc<System.IntPtr, bool>> action;

            /// <summary>
            /// Shell services object, typed as object; it is unboxed to IShellServices only when
            /// Invoke runs.
            /// </summary>
            public object shell;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal PinnedViewCall(System.IntPtr hwnd, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.Unit> failed, global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TaskbarAppId.IPins, global::Microsoft.FSharp.Core.FSharpFunc<System.IntPtr, bool>> action, object shell)
            {
                this.WindowHandle = hwnd;
                this.failed = failed;
                this.action = action;
                this.shell = shell;
            }

            /// <summary>
            /// Unboxes the shell, asks withService for the IViews service using that interface's
            /// GUID as both the service id and the interface id, and runs a ViewPinClosure on the
            /// result. The bool from the closure becomes this call's result.
            /// </summary>
            public override bool Invoke(object pins)
            {
                return global::Qualerel.TaskbarAppId.withService<bool>(global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<global::Qualerel.TaskbarAppId.IShellServices>(this.shell), typeof(global::Qualerel.TaskbarAppId.IViews).GUID, typeof(global::Qualerel.TaskbarAppId.IViews).GUID, new global::Qualerel.TaskbarAppId.ViewPinClosure(WindowHandle, failed, action, pins));
            }
        }

        [global::System.Serializable]
        internal sealed partial class ViewPinClosure : global::Microsoft.FSharp.Core.FSharpFunc<object, bool>
        {
            /// <summary>
            /// The second stage of the pinned-view chain, holding the same handle, failure callback
            /// and action plus the pins object captured by PinnedViewCall.
            /// </summary>
            public System.IntPtr WindowHandle;

            public global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.Unit> failed;

            public global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TaskbarAppId.IPins, global::Microsoft.FSharp.Core.FSharpFunc<System.IntPtr, bool>> action;

            /// <summary>
            /// Pins interface held as object; it is unboxed to IPins only when the action is
            /// invoked.
            /// </summary>
            public object pins;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ViewPinClosure(System.IntPtr hwnd, global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.Unit> failed, global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TaskbarAppId.IPins, global::Microsoft.FSharp.Core.FSharpFunc<System.IntPtr, bool>> action, object pins)
            {
                this.WindowHandle = hwnd;
                this.failed = failed;
                this.action = action;
                this.pins = pins;
            }

            /// <summary>
            /// Finds the shell's view of WindowHandle in the views service and runs the action on it with
            /// the pins service. A failing lookup goes to failed and gives false; the view is released after
            /// the action.
            /// </summary>
            public override bool Invoke(object views)
            {
                System.IntPtr view;
                // GetViewForHwnd returns an HRESULT and writes the view pointer through its out
                // parameter; the pointer is used only when the result is not negative.
                int hr = global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<global::Qualerel.TaskbarAppId.IViews>(views).GetViewForHwnd(this.WindowHandle, out view);
                // Any negative HRESULT is a failure. Success codes, including positive ones, carry
                // on to the action.
                if (hr < 0)
                {
                    // The view was not obtained, so there is nothing to release; the failure is
                    // reported and false is returned.
                    this.failed.Invoke(hr);
                    return false;
                }
                // The action gets the pins interface first, then the view, matching its curried
                // shape.
                try
                {
                    return this.action.Invoke(global::Microsoft.FSharp.Core.LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<global::Qualerel.TaskbarAppId.IPins>(this.pins)).Invoke(view);
                }
                finally
                {
                    // Runs even when the action throws, so the reference to the view is always
                    // released once the lookup has succeeded.
                    global::System.Runtime.InteropServices.Marshal.Release(view);
                }
            }
        }

        /// <summary>
        /// Failure callback that accepts an HRESULT and does nothing, for callers that treat a
        /// failed lookup as a plain false.
        /// </summary>
        [global::System.Serializable]
        internal sealed class FailureIgnorer : global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.Unit>
        {
            /// <summary>
            /// One shared instance, created by the static constructor; the object holds no state,
            /// so sharing it is enough.
            /// </summary>
            internal static readonly FailureIgnorer Instance;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal FailureIgnorer()
            {
            }

            /// <summary>
            /// Returns null, which is F#'s unit value; the HRESULT is discarded.
            /// </summary>
            public override global::Microsoft.FSharp.Core.Unit Invoke(int _arg1)
            {
                return null;
            }

            static FailureIgnorer()
            {
                FailureIgnorer.Instance = new FailureIgnorer();
            }
        }

        /// <summary>
        /// Action for ViewPinClosure that reports whether the pins interface accepts the view, as a
        /// two-argument F# function.
        /// </summary>
        [global::System.Serializable]
        internal sealed class PinnedViewQuery : global::Microsoft.FSharp.Core.OptimizedClosures.FSharpFunc<global::Qualerel.TaskbarAppId.IPins, global::System.IntPtr, bool>
        {
            internal static readonly PinnedViewQuery Instance;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal PinnedViewQuery()
            {
            }

            public override bool Invoke(Qualerel.TaskbarAppId.IPins pins, System.IntPtr view)
            {
                int num = 0;
                // Only the HRESULT's sign decides the result: 0 or a positive success code gives
                // true and any negative code gives false. The value written into num is not read.
                return pins.IsView(view, ref num) >= 0;
            }

            static PinnedViewQuery()
            {
                PinnedViewQuery.Instance = new PinnedViewQuery();
            }
        }

        /// <summary>
        /// Reads the string property from a property store by running StringValueReader on a buffer
        /// obtained through withVariant.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IdReader : global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TaskbarAppId.IPropertyStore, global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpOption<string>>>
        {
            internal static readonly IdReader Instance;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal IdReader()
            {
            }

            public override global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpOption<string>> Invoke(Qualerel.TaskbarAppId.IPropertyStore store)
            {
                // A new StringValueReader is built for each store, so the store travels with the
                // read.
                return global::Qualerel.TaskbarAppId.withVariant<global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpOption<string>>>(new global::Qualerel.TaskbarAppId.StringValueReader(store));
            }

            static IdReader()
            {
                IdReader.Instance = new IdReader();
            }
        }

        /// <summary>
        /// Reads the property into the PROPVARIANT buffer at the given pointer and decodes it into
        /// a nested option. The outer None means the read failed or gave an unsupported type.
        /// Some(None) means the property is empty, and Some(Some text) carries the string.
        /// </summary>
        [global::System.Serializable]
        internal sealed class StringValueReader : global::Microsoft.FSharp.Core.FSharpFunc<System.IntPtr, global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpOption<string>>>
        {
            public global::Qualerel.TaskbarAppId.IPropertyStore store;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal StringValueReader(Qualerel.TaskbarAppId.IPropertyStore store)
            {
                this.store = store;
            }

            public override global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpOption<string>> Invoke(System.IntPtr value)
            {
                // The same key, built from 5, is used by IdValueWriter, so the reader and the
                // writer address one property.
                global::Qualerel.TaskbarAppId.PropertyKey key = new global::Qualerel.TaskbarAppId.PropertyKey((uint)5);

                // A negative HRESULT from GetValue ends the read with the outer None, before the
                // buffer is looked at.
                if (this.store.GetValue(ref key, value) < 0)
                {
                    return null;
                }
                // The first two bytes of a PROPVARIANT are its variant type tag.
                short num = global::System.Runtime.InteropServices.Marshal.ReadInt16(value);
                switch (num)
                {
                    // Type 0 is VT_EMPTY: the property exists but holds no value, so the result is
                    // Some(None), since a null option is None.
                    case 0:
                        return global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpOption<string>>.Some(null);
                    // Type 31 is VT_LPWSTR, a pointer to a UTF-16 string.
                    case 31:
                        {
                            // The value part of a PROPVARIANT starts at byte 8, after the 2-byte
                            // type tag and three reserved 2-byte words (2 + 6 = 8).
                            System.IntPtr ptr = global::System.Runtime.InteropServices.Marshal.ReadIntPtr(value, 8);

                            // The string is copied into a managed string; the native memory is not
                            // freed here.
                            return global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpOption<string>>.Some(global::Microsoft.FSharp.Core.FSharpOption<string>.Some(global::System.Runtime.InteropServices.Marshal.PtrToStringUni(ptr)));
                        }
                    // Any other variant type gives the outer None, the same result as a failed
                    // read.
                    default:
                        return null;
                }
            }
        }

        /// <summary>
        /// Maps any integer to the outer None, the result StringValueReader uses for failure.
        /// </summary>
        [global::System.Serializable]
        internal sealed class EmptyStringResult : global::Microsoft.FSharp.Core.FSharpFunc<int, global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpOption<string>>>
        {
            /// <summary>
            /// Stateless shared instance set by the static constructor.
            /// </summary>
            internal static readonly EmptyStringResult Instance;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal EmptyStringResult()
            {
            }

            public override global::Microsoft.FSharp.Core.FSharpOption<global::Microsoft.FSharp.Core.FSharpOption<string>> Invoke(int _arg1)
            {
                return null;
            }

            static EmptyStringResult()
            {
                EmptyStringResult.Instance = new EmptyStringResult();
            }
        }

        /// <summary>
        /// Writes the property on a store by running IdValueWriter on a buffer obtained through
        /// withVariant, and returns the resulting HRESULT.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IdWriter : global::Microsoft.FSharp.Core.FSharpFunc<global::Qualerel.TaskbarAppId.IPropertyStore, int>
        {
            /// <summary>
            /// The id to write; None leaves the buffer as withVariant handed it over.
            /// </summary>
            public global::Microsoft.FSharp.Core.FSharpOption<string> ItemId;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal IdWriter(global::Microsoft.FSharp.Core.FSharpOption<string> id)
            {
                this.ItemId = id;
            }

            public override int Invoke(Qualerel.TaskbarAppId.IPropertyStore store)
            {
                // A new IdValueWriter captures the id and the store for each write.
                return global::Qualerel.TaskbarAppId.withVariant<int>(new global::Qualerel.TaskbarAppId.IdValueWriter(this.ItemId, store));
            }
        }

        /// <summary>
        /// Fills the PROPVARIANT buffer with the id, then sets the property and commits the store.
        /// Returns the first failing HRESULT, or Commit's result when SetValue succeeds.
        /// </summary>
        [global::System.Serializable]
        internal sealed class IdValueWriter : global::Microsoft.FSharp.Core.FSharpFunc<System.IntPtr, int>
        {
            public global::Microsoft.FSharp.Core.FSharpOption<string> ItemId;

            public global::Qualerel.TaskbarAppId.IPropertyStore store;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal IdValueWriter(global::Microsoft.FSharp.Core.FSharpOption<string> id, Qualerel.TaskbarAppId.IPropertyStore store)
            {
                this.ItemId = id;
                this.store = store;
            }

            public override int Invoke(System.IntPtr value)
            {
                global::Microsoft.FSharp.Core.FSharpOption<string> optionalString = this.ItemId;

                // Only Some writes into the buffer; with None, SetValue receives the buffer
                // unchanged.
                if (optionalString != null)
                {
                    global::Microsoft.FSharp.Core.FSharpOption<string> option = optionalString;
                    string text = option.Value;

                    // Tag 31 marks the buffer as VT_LPWSTR and must be in place before SetValue
                    // reads it.
                    global::System.Runtime.InteropServices.Marshal.WriteInt16(value, unchecked((short)31));
                    // The string is copied into COM task memory and its pointer stored at offset
                    // 8, the value slot; this method does not free it.
                    global::System.Runtime.InteropServices.Marshal.WriteIntPtr(value, 8, global::System.Runtime.InteropServices.Marshal.StringToCoTaskMemUni(text));
                }
                // Built from 5, the same key that StringValueReader reads.
                global::Qualerel.TaskbarAppId.PropertyKey key = new global::Qualerel.TaskbarAppId.PropertyKey((uint)5);

                // SetValue must succeed before Commit: a negative HRESULT is returned as is and
                // Commit is skipped.
                int num = this.store.SetValue(ref key, value);

                if (num < 0)
                {
                    return num;
                }
                // Commit's HRESULT becomes the result, so a successful SetValue can still report a
                // failure here.
                return this.store.Commit();
            }
        }

        /// <summary>
        /// Identity on an HRESULT, used where a callback must map an int result to itself.
        /// </summary>
        [global::System.Serializable]
        internal sealed class HResultPassthrough : global::Microsoft.FSharp.Core.FSharpFunc<int, int>
        {
            internal static readonly HResultPassthrough Instance;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal HResultPassthrough()
            {
            }

            /// <summary>
            /// Returns hr unchanged; for example, 0 stays 0 and a negative failure code stays
            /// negative.
            /// </summary>
            public override int Invoke(int hr)
            {
                return hr;
            }

            static HResultPassthrough()
            {
                HResultPassthrough.Instance = new HResultPassthrough();
            }
        }

        /// <summary>
        /// Shared stateless encoder that protects a string for the current Windows user and returns
        /// it as base64 text.
        /// </summary>
        [global::System.Serializable]
        internal sealed class ProtectedTextEncoder : global::Microsoft.FSharp.Core.FSharpFunc<string, string>
        {
            internal static readonly ProtectedTextEncoder Instance;

            [global::System.Diagnostics.DebuggerNonUserCodeAttribute]
            internal ProtectedTextEncoder()
            {
            }

            public override string Invoke(string text)
            {
                // The text is encoded as UTF-8, protected with DPAPI using the entropy value and
                // CurrentUser scope, and the bytes are base64-encoded. Unprotecting needs the same
                // user account and the same entropy, and a null text throws from GetBytes.
                return global::System.Convert.ToBase64String(global::System.Security.Cryptography.ProtectedData.Protect(global::System.Text.Encoding.UTF8.GetBytes(text), global::Qualerel.TaskbarAppId.entropy, global::System.Security.Cryptography.DataProtectionScope.CurrentUser));
            }

            static ProtectedTextEncoder()
            {
                ProtectedTextEncoder.Instance = new ProtectedTextEncoder();
            }
        }
    }
}
