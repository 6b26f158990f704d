/*
 * Gives LoadedTop value semantics over its four members Key, Label, IndentNormal and Column, plus
 * F#-style text output. The Equals overloads compare these members one by one. Any object that is
 * not a LoadedTop is unequal. Hashing mixes the same four members, so equal instances hash alike.
 * Ordering is handed to CompareLoadedTop and CompareLoadedTopBoxed.
 */
using System;
using System.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public static partial class TabEdges
    {
        public sealed partial class LoadedTop : IEquatable<LoadedTop>, IStructuralEquatable, IComparable<LoadedTop>, IComparable, IStructuralComparable
        {
            public override string ToString()
            {
                // The %+A format prints the record in F#'s structured layout through the printf
                // machinery.
                PrintfFormat<FSharpFunc<LoadedTop, string>, Unit, string, string, LoadedTop> format = new PrintfFormat<FSharpFunc<LoadedTop, string>, Unit, string, string, LoadedTop>("%+A");
                return ExtraTopLevelOperators.PrintFormatToString(format).Invoke(this);
            }

            public int CompareTo(LoadedTop obj)
            {
                // When the receiver is null, it orders equal to a null argument and before any
                // non-null one.
                if (this != null)
                {
                    return CompareLoadedTop(this, obj, null);
                }
                if (!(obj != null))
                {
                    return 0;
                }
                return -1;
            }

            public int CompareTo(object obj)
            {
                // A null argument casts to null. Any other type throws InvalidCastException.
                return CompareTo((LoadedTop)obj);
            }

            public int CompareTo(object obj, IComparer comp)
            {
                LoadedTop obj2 = (LoadedTop)obj;
                if (this != null)
                {
                    // Both the boxed argument and its cast form are passed on, so the compare
                    // helper gets each one.
                    return CompareLoadedTopBoxed(this, obj, obj2, null);
                }
                if (!((LoadedTop)obj != null))
                {
                    return 0;
                }
                return -1;
            }

            public int GetHashCode(IEqualityComparer comp)
            {
                if (this != null)
                {
                    int num = 0;
                    // Each step adds the constant to the new member and to a shifted mix of the
                    // running value. Overflow wraps around. With num at 0 and Column at 3, the
                    // result is -1640531527 + 3 = -1640531524. The members are folded in as
                    // Column, IndentNormal, Label, Key. That is the reverse of the order Equals
                    // checks them.
                    num = -1640531527 + (Column + ((num << 6) + (num >> 2)));
                    num = -1640531527 + (IndentNormal + ((num << 6) + (num >> 2)));
                    int num2 = -1640531527;
                    string text = Label;
                    // A null string adds 0. The result goes into num3, and the final step mixes
                    // that value with Key.
                    int num3 = num2 + (((text != null) ? text.GetHashCode() : 0) + ((num << 6) + (num >> 2)));
                    int num4 = -1640531527;
                    text = Key;
                    return num4 + (((text != null) ? text.GetHashCode() : 0) + ((num3 << 6) + (num3 >> 2)));
                }
                return 0;
            }

            public sealed override int GetHashCode()
            {
                // The comparer argument is never read by the overload. Each member hashes with its
                // own GetHashCode.
                return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
            }

            public bool Equals(object obj, IEqualityComparer comp)
            {
                LoadedTop loadedTop = this;
                // The as cast yields null for other types, which makes the result false.
                LoadedTop loadedTop2 = obj as LoadedTop;
                if (loadedTop2 != null)
                {
                    return loadedTop.Equals(loadedTop2, comp);
                }
                return false;
            }

            public bool Equals(LoadedTop obj)
            {
                if (this != null)
                {
                    if (obj != null)
                    {
                        // Static string.Equals compares ordinally and treats two nulls as equal.
                        // The checks stop at the first member that differs.
                        if (string.Equals(Key, obj.Key))
                        {
                            if (string.Equals(Label, obj.Label))
                            {
                                if (IndentNormal == obj.IndentNormal)
                                {
                                    return Column == obj.Column;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                // A null receiver equals only a null argument.
                return !(obj != null);
            }

            public bool Equals(LoadedTop obj, IEqualityComparer comp)
            {
                // Works the same as Equals(LoadedTop). The comparer is not consulted.
                if (this != null)
                {
                    if (obj != null)
                    {
                        if (string.Equals(Key, obj.Key))
                        {
                            if (string.Equals(Label, obj.Label))
                            {
                                if (IndentNormal == obj.IndentNormal)
                                {
                                    return Column == obj.Column;
                                }
                                return false;
                            }
                            return false;
                        }
                        return false;
                    }
                    return false;
                }
                return !(obj != null);
            }

            public sealed override bool Equals(object obj)
            {
                // Sends LoadedTop arguments to the typed Equals. Everything else, null included,
                // is unequal.
                LoadedTop loadedTop = obj as LoadedTop;
                if (loadedTop != null)
                {
                    return Equals(loadedTop);
                }
                return false;
            }
        }
    }
}
