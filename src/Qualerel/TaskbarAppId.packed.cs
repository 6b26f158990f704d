namespace Qualerel {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing.Imaging;
    using System.Linq;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Threading;
    using System.Windows.Forms;
    using Microsoft.FSharp.Core;
    using Microsoft.FSharp.Collections;

    public static partial class TaskbarAppId
    {









        /// <summary>
        /// The filed slot is removed even when nothing is held for the window. This keeps filed
        /// from holding handles that held no longer tracks.
        /// </summary>
        internal static void ReturnHeldWindow(string reason, IntPtr hwnd)
        {
            FSharpOption<Held> fSharpOption = held.TryFind(hwnd);
            if (fSharpOption != null) {
                FSharpOption<Held> fSharpOption2 = fSharpOption;
                Held heldState = fSharpOption2.Value;
                // The window's desktop is taken from its filed slot key, if one exists, and passed
                // on so the original identity is restored against that desktop.
                giveBackTo(reason, hwnd, heldState.written, heldState.originalText, OptionModule.Map<TaskbarAppIdPolicy.SlotKey, Guid>(TaskbarAppId.FiledSlotMapper.Instance, filed.TryFind(hwnd)));
                held = held.Remove(hwnd);
            }
            filed = filed.Remove(hwnd);
        }









        /// <summary>
        /// A snapshot equal to the last one posted is skipped, so the worker only sees changes. The
        /// forcePublish flag overrides this and posts anyway.
        /// </summary>
        public static void publish(Snapshot snapshot)
        {
            if (
              !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<TaskbarAppId.Snapshot>>(lastPosted, 
              new FSharpOption<TaskbarAppId.Snapshot>(snapshot)) || 
            Volatile.Read(ref EventBindings.TaskbarAppIdStore.IsSaving)) {
                lastPosted = new FSharpOption<TaskbarAppId.Snapshot>(snapshot);
                post(new TaskbarAppId.SnapshotMessage(snapshot));
            }
        }

        /// <summary>
        /// Clearing lastPosted makes the next publish post even an identical snapshot. A release
        /// message is posted only when something is held or the worker is running.
        /// </summary>
        public static void release(string reason)
        {
            lastPosted = null;
            if (isHolding() || running()) {
                post(new TaskbarAppId.ReleaseMessage(reason));
            }
        }



        /// <summary>
        /// This has the same order as CompareSnapshots, but with the comparer the caller supplies.
        /// </summary>
        internal static int CompareSnapshotsWith(IComparer comp, Snapshot @this, Snapshot objTemp, Unit unitVar)
        {
            int v = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpSet<IntPtr>>(comp, @this.excludedSet, objTemp.excludedSet);
            int num;
            if (v < 0) {
                num = v;
            }
            else if (v > 0) {
                num = v;
            }
            else {
                int num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpSet<IntPtr>>(comp, @this.sharedSet, objTemp.sharedSet);
                if (num2 < 0) {
                    num = num2;
                }
                else if (num2 > 0) {
                    num = num2;
                }
                else {
                    int num3 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpSet<IntPtr>>(comp, @this.shownSet, objTemp.shownSet);
                    if (num3 < 0) {
                        num = num3;
                    }
                    else if (num3 > 0) {
                        num = num3;
                    }
                    else {
                        int num4 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpMap<IntPtr, TaskbarAppIdPolicy.Place>>(comp, @this.placeByHandle, objTemp.placeByHandle);
                        if (num4 < 0) {
                            num = num4;
                        }
                        else {
                            if (num4 <= 0) {
                                return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<Guid>>(comp, @this.appGuid, objTemp.appGuid);
                            }
                            num = num4;
                        }
                    }
                }
            }
            return num;
        }


        internal static int OrderHeld(Held @this, Held objTemp, Unit unitVar)
        {
            int v = string.CompareOrdinal(@this.idText, objTemp.idText);
            int num;
            if (v < 0) {
                num = v;
            }
            else if (v > 0) {
                num = v;
            }
            else {
                int num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<bool>(LanguagePrimitives.GenericComparer, @this.pinPendingValue, objTemp.pinPendingValue);
                if (num2 < 0) {
                    num = num2;
                }
                else if (num2 > 0) {
                    num = num2;
                }
                else {
                    int num3 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<bool>(LanguagePrimitives.GenericComparer, @this.pinIssuedValue, objTemp.pinIssuedValue);
                    if (num3 < 0) {
                        num = num3;
                    }
                    else if (num3 > 0) {
                        num = num3;
                    }
                    else {
                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<int>(LanguagePrimitives.GenericComparer, @this.pinAtIndex, objTemp.pinAtIndex);
                    }
                }
            }
            return num;
        }


        internal static int OrderGiven(Given @this, Given objTemp, Unit unitVar)
        {
            int v = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<bool>(LanguagePrimitives.GenericComparer, @this.rebuiltFlag, objTemp.rebuiltFlag);
            int num;
            if (v < 0) {
                num = v;
            }
            else if (v > 0) {
                num = v;
            }
            else {
                int num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<bool>(LanguagePrimitives.GenericComparer, @this.retriedFlag, objTemp.retriedFlag);
                if (num2 < 0) {
                    num = num2;
                }
                else if (num2 > 0) {
                    num = num2;
                }
                else {
                    int num3 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<bool>(LanguagePrimitives.GenericComparer, @this.pausedFlag, objTemp.pausedFlag);
                    if (num3 < 0) {
                        num = num3;
                    }
                    else if (num3 > 0) {
                        num = num3;
                    }
                    else {
                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<bool>(LanguagePrimitives.GenericComparer, @this.confirmedFlag, objTemp.confirmedFlag);
                    }
                }
            }
            return num;
        }


        /// <summary>
        /// The null test is made on obj, while the fields are read from objTemp. This has the same
        /// field order as CompareUnpinning, but with the supplied comparer.
        /// </summary>
        internal static int CompareUnpinningWith(IComparer comp, Unpinning @this, object obj, Unpinning objTemp, Unit unitVar)
        {
            int result;
            if (!((Unpinning)obj == null)) {
                int v = @this.entryPolicy.CompareTo((object)objTemp.entryPolicy, comp);
                if (v < 0) {
                    result = v;
                }
                else if (v > 0) {
                    result = v;
                }
                else {
                    int num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<string>>(comp, @this.originalValue, objTemp.originalValue);
                    if (num2 < 0) {
                        result = num2;
                    }
                    else if (num2 > 0) {
                        result = num2;
                    }
                    else {
                        int num3 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<Guid>>(comp, @this.desktopValue, objTemp.desktopValue);
                        if (num3 < 0) {
                            result = num3;
                        }
                        else if (num3 > 0) {
                            result = num3;
                        }
                        else {
                            result = @this.atPosition.CompareTo(objTemp.atPosition);
                        }
                    }
                }
            }
            else {
                result = 1;
            }
            return result;
        }
    }
}
