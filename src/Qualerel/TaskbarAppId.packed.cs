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
        /// Rebuilds the window's taskbar button so the shell picks up its current identity. The
        /// reason argument is not read here.
        /// </summary>
        internal static TaskbarAppId.Rebuilt rebuild(string reason, IntPtr hwnd)
        {
            // A window with no taskbar button needs no rebuild, so this counts as Done. A window
            // on another virtual desktop is reported as Away and left untouched.
            if (!hasButton(hwnd)) {
                return TaskbarAppId.Rebuilt.Done;
            }
            if (!onCurrentDesktop(hwnd)) {
                return TaskbarAppId.Rebuilt.Away;
            }
            try {
                // This CLSID is the shell's taskbar list object. A new instance is created on each
                // call and released in the inner finally, so no COM reference outlives the
                // rebuild.
                object obj = Activator.CreateInstance(
                  Type.GetTypeFromCLSID(new Guid("56FDF344-FD6D-11D0-958A-006097C9A090")));
                TaskbarAppId.ITaskbarList list = LanguagePrimitives.IntrinsicFunctions.UnboxGeneric<TaskbarAppId.ITaskbarList>(obj);
                try {
                    // HrInit must succeed before DeleteTab or AddTab is called. A negative HRESULT
                    // ends the rebuild as Failed, and the finally still releases the object.
                    int num = list.HrInit();
                    if (num < 0) {
                        return TaskbarAppId.Rebuilt.Failed;
                    }
                    int num2 = 0;
                    int num3 = 0;
                    try {
                        // The tab is deleted and then added back in a finally block, so a delete
                        // that throws still leaves the window with a taskbar button. The result of
                        // each call is kept, and either one failing reports Failed.
                        num2 = list.DeleteTab(hwnd);
                    }
                    finally {
                        num3 = list.AddTab(hwnd);
                    }
                    if (num2 < 0 || num3 < 0) {
                        return TaskbarAppId.Rebuilt.Failed;
                    }
                    return TaskbarAppId.Rebuilt.Done;
                }
                finally {
                    Marshal.ReleaseComObject(list);
                }
            }
            catch (global::System.Exception) {
                return TaskbarAppId.Rebuilt.Failed;
            }
        }

        /// <summary>
        /// Builds a fresh group identity: the fixed prefix followed by a 32-digit hex GUID with no
        /// dashes, so every call gives a distinct id.
        /// </summary>
        internal static string newId()
        {
            string v = "WindowTabs.Group.";
            Guid v_1 = Guid.NewGuid();
            return v + v_1.ToString("N");
        }

        internal static void decline(IntPtr hwnd)
        {
            declined = declined.Add(hwnd, processOf(hwnd));
        }

        /// <summary>
        /// Returns Some Guid.Empty when desktop ids cannot be read at all. It returns None when the
        /// read fails or yields an empty id. Callers can therefore tell "no virtual desktops" apart
        /// from "unknown".
        /// </summary>
        internal static FSharpOption<Guid> desktopOf(IntPtr hwnd)
        {
            FSharpOption<Guid> forLoopVar;
            // The loop always runs exactly once. Each branch sets the result and breaks.
            while (true) {
                Guid id;
                if (!DesktopIdReader.IsSupported) {
                    forLoopVar = FSharpOption<Guid>.Some(Guid.Empty);
                    break;
                }
                int num = DesktopIdReader.TryGetWindowDesktopId(hwnd, out id);
                if (num == 0 && 
                !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<Guid>(id, Guid.Empty)) {
                    forLoopVar = FSharpOption<Guid>.Some(id);
                    break;
                }
                forLoopVar = FSharpOption<Guid>.None;
                break;
            }
            return forLoopVar;
        }

        internal static bool changePin(IntPtr hwnd, bool pin)
        {
            return withPinnedView(hwnd, new TaskbarAppId.PinAction(pin));
        }

        /// <summary>
        /// The pin action writes its answer into this ref cell. It stays None when the pinned view
        /// cannot be reached, so the bool from withPinnedView is not needed.
        /// </summary>
        internal static FSharpOption<bool> readPin(IntPtr hwnd)
        {
            FSharpRef<FSharpOption<bool>> pinned = new FSharpRef<FSharpOption<bool>>(null);
            bool result = withPinnedView(hwnd, new TaskbarAppId.IsViewOperation(pinned));
            return pinned.contents;
        }

        /// <summary>
        /// A window whose identity could not be handed back is recorded with its written entry and
        /// then declined, so later passes leave it alone.
        /// </summary>
        internal static void keep(IntPtr hwnd, TaskbarAppIdPolicy.Written entry)
        {
            stuck = stuck.Add(hwnd, entry);
            decline(hwnd);
        }

        /// <summary>
        /// Tag 0 means the window still matches the entry that was written. Tag 1 is a match with
        /// nothing left to do, and tag 2 is a mismatch. Both a mismatch and any exception fall back
        /// to keep, so a failed hand-back is never silently dropped.
        /// </summary>
        internal static void giveBackCore(bool unpinned, string reason, IntPtr hwnd, TaskbarAppIdPolicy.Written entry, FSharpOption<string> original, FSharpOption<Guid> desktop)
        {
            try {
                switch (sameWindow(entry).Tag) {
                    case 0: {
                        // A null result means the current id could not be read. The written entry
                        // is kept instead of guessing.
                        FSharpOption<FSharpOption<string>> fSharpOption = readId(hwnd);
                        if (!(fSharpOption == null)) {
                            ApplyMatchedWrite(unpinned, hwnd, entry, original, desktop, fSharpOption, null);
                            break;
                        }
                        keep(hwnd, entry);
                        break;
                    }
                    case 1: {
                        break;
                    }
                    case 2: {
                        keep(hwnd, entry);
                        break;
                    }
                }
            }
            catch (global::System.Exception) {
                keep(hwnd, entry);
            }
        }

        internal static void giveBackTo(string reason, IntPtr hwnd, TaskbarAppIdPolicy.Written entry, FSharpOption<string> original, FSharpOption<Guid> desktop)
        {
            giveBackCore(false, reason, hwnd, entry, original, desktop);
        }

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
                giveBackTo(reason, hwnd, heldState.written, heldState.originalText, OptionModule.Map<TaskbarAppIdPolicy.SlotKey, Guid>(TaskbarAppId.SlotDesktopConverter.Instance, filed.TryFind(hwnd)));
                held = held.Remove(hwnd);
            }
            filed = filed.Remove(hwnd);
        }

        /// <summary>
        /// Every held window is handed back, forgotten or kept according to whether it is still the
        /// same window. All planning state is then cleared, and the cleared state is saved only if
        /// it changed.
        /// </summary>
        internal static void releaseAll(string reason)
        {
            // The handles are copied into a list first, because the loop modifies held while it
            // walks.
            FSharpList<IntPtr> windows = ListModule.Map<Tuple<IntPtr, Held>, IntPtr>(TaskbarAppId.HeldHandleProjector.Instance, MapModule.ToList<IntPtr, Held>(held));
            FSharpList<IntPtr> fSharpList = windows;
            FSharpList<IntPtr> fSharpList2 = fSharpList.TailOrNull;
            while (fSharpList2 != null) {
                IntPtr headOrDefault = fSharpList.HeadOrDefault;
                // A window can already have left held by the time it is reached, so it is looked
                // up again here.
                FSharpOption<Held> fSharpOption = held.TryFind(headOrDefault);
                if (fSharpOption != null) {
                    FSharpOption<Held> fSharpOption2 = fSharpOption;
                    Held heldState = fSharpOption2.Value;
                    TaskbarAppIdPolicy.Identity identity = sameWindow(heldState.written);
                    switch (identity.Tag) {
                        case 0: {
                            ReturnHeldWindow(reason, headOrDefault);
                            break;
                        }
                        case 1: {
                            held = held.Remove(headOrDefault);
                            break;
                        }
                        case 2: {
                            held = held.Remove(headOrDefault);
                            keep(headOrDefault, heldState.written);
                            break;
                        }
                    }
                }
                fSharpList = fSharpList2;
                fSharpList2 = fSharpList.TailOrNull;
            }
            // Clearing lastProcessed and the waiting and replan flags makes the next snapshot plan
            // from scratch.
            lastProcessed = null;
            filed = MapModule.Empty<IntPtr, TaskbarAppIdPolicy.SlotKey>();
            slotState = MapModule.Empty<TaskbarAppIdPolicy.SlotKey, TaskbarAppIdPolicy.Slot>();
            checks = MapModule.Empty<TaskbarAppIdPolicy.SlotKey, TaskbarAppId.Check>();
            lastDesired = MapModule.Empty<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>>();
            waiting = false;
            replan = false;
            saveIfChanged();
        }

        /// <summary>
        /// Continues a pending pin. If the window's identity or its id text has changed since the
        /// pin was issued, the window is declined instead of pinned.
        /// </summary>
        internal static void finishPin(IntPtr hwnd, Held h)
        {
            TaskbarAppIdPolicy.Identity identity = sameWindow(h.written);
            bool unchanged = false;
            if (identity.Equals(TaskbarAppIdPolicy.Identity.Same, LanguagePrimitives.GenericEqualityComparer)) {
                FSharpOption<FSharpOption<string>> currentId = readId(hwnd);
                FSharpOption<FSharpOption<string>> original = FSharpOption<FSharpOption<string>>.Some(FSharpOption<string>.Some(h.idText));
                unchanged = LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<FSharpOption<string>>>(currentId, original);
            }
            if (!unchanged) {
                DeclineWindow(hwnd, "pin-changed");
                return;
            }
            // Tag 0 clears the pending flag. Tag 1 issues the pin and records the time. Tag 2
            // waits. Tag 3 gives up because the pin could not be confirmed.
            switch (TaskbarAppIdPolicy.pinObservation(Environment.TickCount, h.pinAtIndex, h.pinIssuedValue, desktopOf(hwnd)).Tag) {
                case 0: {
                    held = held.Add(hwnd, new Held(h.written, h.originalText, h.idText, false, h.pinIssuedValue, h.pinAtIndex));
                    break;
                }
                case 1: {
                    if (changePin(hwnd, true)) {
                        Held updated = new Held(h.written, h.originalText, h.idText, h.pinPendingValue, true, Environment.TickCount);
                        // The pin stays pending while the window's desktop does not yet read back
                        // as the pinned-everywhere desktop.
                        held = held.Add(hwnd, new Held(updated.written, updated.originalText, updated.idText, 
                          !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<Guid>>(desktopOf(hwnd), FSharpOption<Guid>.Some(TaskbarAppIdPolicy.windowPinnedDesktop)), true, updated.pinAtIndex));
                    }
                    else {
                        DeclineWindow(hwnd, "pin-command-failed");
                    }
                    break;
                }
                case 2: {
                    break;
                }
                case 3: {
                    DeclineWindow(hwnd, "pin-unverified");
                    break;
                }
            }
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static object gate
        {
            get
            {
                return EventBindings.SharedState.gate;
            }
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static TaskbarAppId.Inbox inbox
        {
            get
            {
                return EventBindings.SharedState.inbox;
            }
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static Lazy<AutoResetEvent> signal
        {
            get
            {
                return EventBindings.SharedState.signal;
            }
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static Thread worker
        {
            get
            {
                return EventBindings.SharedState.worker;
            }
            set
            {
                EventBindings.SharedState.worker = value;
            }
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static bool recoveryPending
        {
            get
            {
                return EventBindings.SharedState.recoveryPending;
            }
            set
            {
                EventBindings.SharedState.recoveryPending = value;
            }
        }

        [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.Value)]
        internal static FSharpOption<TaskbarAppId.Snapshot> lastPosted
        {
            get
            {
                return EventBindings.SharedState.lastPosted;
            }
            set
            {
                EventBindings.SharedState.lastPosted = value;
            }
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
            Volatile.Read(ref EventBindings.SharedState.forcePublish)) {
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
        /// While grouping is disabled, an empty snapshot is posted only when the current desktop
        /// differs from the last posted one, or when a publish is forced. This lets held windows
        /// follow desktop switches.
        /// </summary>
        public static void observeDisabled(FSharpFunc<Unit, FSharpList<IntPtr>> windows)
        {
            if (isHolding()) {
                FSharpOption<Guid> value;
                if (!DesktopIdReader.IsSupported) {
                    value = FSharpOption<Guid>.Some(Guid.Empty);
                }
                else {
                    Guid id;
                    // A failed read of the current desktop gives None, which never equals a posted
                    // Some value and so forces a post.
                    value = (DesktopIdReader.TryReadCurrentDesktopId(out id) ? FSharpOption<Guid>.Some(id) : null);
                }
                FSharpOption<Guid> desktop = value;
                if (Volatile.Read(ref EventBindings.SharedState.forcePublish) || 
                !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpOption<Guid>>(
                  OptionModule.Bind<TaskbarAppId.Snapshot, Guid>(TaskbarAppId.SnapshotDesktopSelector.Instance, lastPosted), desktop)) {
                    publish(new TaskbarAppId.Snapshot(false, 
                    FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>>.Empty, 
                    SetModule.Empty<IntPtr>(), SetModule.Empty<IntPtr>(), SetModule.Empty<IntPtr>(), 
                    MapModule.OfList<IntPtr, TaskbarAppIdPolicy.Place>(ListModule.Map<IntPtr, Tuple<IntPtr, TaskbarAppIdPolicy.Place>>(TaskbarAppId.WindowPlaceSelector.Instance, windows.Invoke(null))), desktop));
                }
            }
        }

        /// <summary>
        /// Snapshots are ordered field by field: excluded, shared and shown sets, then places, then
        /// the desktop guid. The first nonzero result wins.
        /// </summary>
        internal static int CompareSnapshots(Snapshot @this, Snapshot obj, Unit unitVar)
        {
            int v = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpSet<IntPtr>>(LanguagePrimitives.GenericComparer, @this.excludedSet, obj.excludedSet);
            int num;
            if (v < 0) {
                num = v;
            }
            else if (v > 0) {
                num = v;
            }
            else {
                int num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpSet<IntPtr>>(LanguagePrimitives.GenericComparer, @this.sharedSet, obj.sharedSet);
                if (num2 < 0) {
                    num = num2;
                }
                else if (num2 > 0) {
                    num = num2;
                }
                else {
                    int num3 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpSet<IntPtr>>(LanguagePrimitives.GenericComparer, @this.shownSet, obj.shownSet);
                    if (num3 < 0) {
                        num = num3;
                    }
                    else if (num3 > 0) {
                        num = num3;
                    }
                    else {
                        int num4 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpMap<IntPtr, TaskbarAppIdPolicy.Place>>(LanguagePrimitives.GenericComparer, @this.placeByHandle, obj.placeByHandle);
                        if (num4 < 0) {
                            num = num4;
                        }
                        else {
                            if (num4 <= 0) {
                                return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<Guid>>(LanguagePrimitives.GenericComparer, @this.appGuid, obj.appGuid);
                            }
                            num = num4;
                        }
                    }
                }
            }
            return num;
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

        /// <summary>
        /// Held records are ordered by ordinal id text, then the pending flag, the issued flag and
        /// the pin tick. Only the first nonzero result is returned.
        /// </summary>
        internal static int CompareHeld(Held @this, Held obj, Unit unitVar)
        {
            int v = string.CompareOrdinal(@this.idText, obj.idText);
            int num;
            if (v < 0) {
                num = v;
            }
            else if (v > 0) {
                num = v;
            }
            else {
                int num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<bool>(LanguagePrimitives.GenericComparer, @this.pinPendingValue, obj.pinPendingValue);
                if (num2 < 0) {
                    num = num2;
                }
                else if (num2 > 0) {
                    num = num2;
                }
                else {
                    int num3 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<bool>(LanguagePrimitives.GenericComparer, @this.pinIssuedValue, obj.pinIssuedValue);
                    if (num3 < 0) {
                        num = num3;
                    }
                    else if (num3 > 0) {
                        num = num3;
                    }
                    else {
                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<int>(LanguagePrimitives.GenericComparer, @this.pinAtIndex, obj.pinAtIndex);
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

        /// <summary>
        /// Given records are ordered by the rebuilt, retried, paused and confirmed flags, in that
        /// order.
        /// </summary>
        internal static int CompareGiven(Given @this, Given obj, Unit unitVar)
        {
            int v = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<bool>(LanguagePrimitives.GenericComparer, @this.rebuiltFlag, obj.rebuiltFlag);
            int num;
            if (v < 0) {
                num = v;
            }
            else if (v > 0) {
                num = v;
            }
            else {
                int num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<bool>(LanguagePrimitives.GenericComparer, @this.retriedFlag, obj.retriedFlag);
                if (num2 < 0) {
                    num = num2;
                }
                else if (num2 > 0) {
                    num = num2;
                }
                else {
                    int num3 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<bool>(LanguagePrimitives.GenericComparer, @this.pausedFlag, obj.pausedFlag);
                    if (num3 < 0) {
                        num = num3;
                    }
                    else if (num3 > 0) {
                        num = num3;
                    }
                    else {
                        return LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<bool>(LanguagePrimitives.GenericComparer, @this.confirmedFlag, obj.confirmedFlag);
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
        /// A null other record sorts this record after it, returning 1. Otherwise the policy entry,
        /// the original id, the desktop and the position are compared in turn.
        /// </summary>
        internal static int CompareUnpinning(Unpinning @this, Unpinning obj, Unit unitVar)
        {
            int result;
            if (!(obj == null)) {
                int v = @this.entryPolicy.CompareTo((object)obj.entryPolicy, LanguagePrimitives.GenericComparer);
                if (v < 0) {
                    result = v;
                }
                else if (v > 0) {
                    result = v;
                }
                else {
                    int num2 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<string>>(LanguagePrimitives.GenericComparer, @this.originalValue, obj.originalValue);
                    if (num2 < 0) {
                        result = num2;
                    }
                    else if (num2 > 0) {
                        result = num2;
                    }
                    else {
                        int num3 = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<FSharpOption<Guid>>(LanguagePrimitives.GenericComparer, @this.desktopValue, obj.desktopValue);
                        if (num3 < 0) {
                            result = num3;
                        }
                        else if (num3 > 0) {
                            result = num3;
                        }
                        else {
                            result = LanguagePrimitives.HashCompare.GenericComparisonWithComparerIntrinsic<int>(LanguagePrimitives.GenericComparer, @this.atPosition, obj.atPosition);
                        }
                    }
                }
            }
            else {
                result = 1;
            }
            return result;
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
