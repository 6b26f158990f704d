/*
 * Reads and writes a window's taskbar application ID through the shell property store and asks a
 * shell COM service about pinning. It also counts taskbar buttons through UI Automation and reads
 * Explorer settings that decide whether counting applies. Nearly all mutable state lives in
 * EventBindings.TaskbarAppIdStore and is exposed here as properties; the handle-keyed maps are
 * immutable F# collections, so every update replaces the whole value. updateFlags folds those maps
 * into two volatile flags. listed gathers their entries into Written records, and saveFile
 * persists them to a recovery file, deleting the file when the list is empty. unseal reverses
 * Base64 and DPAPI protection using the store's salt as entropy.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.InteropServices;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using System.Windows.Automation;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
namespace Qualerel
{
  [CompilationMapping(SourceConstructFlags.Module)]
  public static partial class TaskbarAppId
  {
    /// <summary>
    /// Returns an HRESULT; the out store is usable only when that result signals success.
    /// </summary>
    [DllImport("shell32.dll", EntryPoint = "SHGetPropertyStoreForWindow")]
    internal extern static int SHGetPropertyStoreForWindow(IntPtr hwnd, ref Guid iid, out TaskbarAppId.IPropertyStore store);
    /// <summary>
    /// Releases whatever a PROPVARIANT owns and resets it; withVariant calls it on every exit path.
    /// </summary>
    [DllImport("ole32.dll", EntryPoint = "PropVariantClear")]
    internal extern static int PropVariantClear(IntPtr value);
    /// <summary>
    /// The return value is the thread ID; callers that want the process read the by-ref argument
    /// instead.
    /// </summary>
    [DllImport("user32.dll", EntryPoint = "GetWindowThreadProcessId")]
    internal extern static uint GetWindowThreadProcessId(IntPtr hwnd, ref uint processId);
    [DllImport("user32.dll", EntryPoint = "IsWindow")]
    internal extern static bool IsWindow(IntPtr hwnd);
    [DllImport("user32.dll", EntryPoint = "IsWindowVisible")]
    internal extern static bool IsWindowVisible(IntPtr hwnd);
    [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "FindWindowEx")]
    internal extern static IntPtr FindWindowEx(IntPtr parent, IntPtr after, string className, string windowName);
    [DllImport("user32.dll", EntryPoint = "GetWindow")]
    internal extern static IntPtr GetWindow(IntPtr hwnd, uint command);
    [DllImport("user32.dll", EntryPoint = "GetWindowLongW")]
    internal extern static int GetWindowLong(IntPtr hwnd, int index);
    [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "SetProp")]
    internal extern static bool SetProp(IntPtr hwnd, string name, IntPtr value);
    [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "GetProp")]
    internal extern static IntPtr GetProp(IntPtr hwnd, string name);
    [DllImport("user32.dll", CharSet = CharSet.Unicode, EntryPoint = "RemoveProp")]
    internal extern static IntPtr RemoveProp(IntPtr hwnd, string name);
    [DllImport("kernel32.dll", SetLastError = true, EntryPoint = "OpenProcess")]
    internal extern static IntPtr OpenProcess(uint access, bool inheritHandle, uint processId);
    [DllImport("kernel32.dll", EntryPoint = "CloseHandle")]
    internal extern static bool CloseHandle(IntPtr handle);
    /// <summary>
    /// The four times come back as FILETIME values packed into longs, counted in 100-nanosecond
    /// units.
    /// </summary>
    [DllImport("kernel32.dll", EntryPoint = "GetProcessTimes")]
    internal extern static bool GetProcessTimes(IntPtr handle, ref long creation, ref long exit, ref long kernel, ref long user);
    /// <summary>
    /// Reads the shared store on every access, so all callers draw from one generator rather than
    /// each creating their own.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static Random random
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.Rng;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static int runId
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.RandomSeed;
      }
    }
    /// <summary>
    /// Lock object shared through the store; code that serialises tracing should lock this exact
    /// instance.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static object traceGate
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.TraceLock;
      }
    }
    [CompilationArgumentCounts(new int[] { 1, 1, 1, 1, 1 })]
    internal static void trace(IntPtr hwnd, string action, string reason, int hr, string detail)
    {
    }
    /// <summary>
    /// Creates a COM object from a fixed CLSID, queries it through withService for the IPins
    /// interface, and runs action through PinnedViewCall. The object is released whether or not the
    /// call succeeds. Any exception, whether from creation, the interface cast or the service call,
    /// is reported to failed with its HResult, and the method then returns false.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1, 1 })]
    internal static bool withPinnedViewError(IntPtr hwnd, FSharpFunc<int, Unit> failed, FSharpFunc<TaskbarAppId.IPins, FSharpFunc<IntPtr, bool>> action)
    {
      bool result;
      try
      {
        // Activator plus GetTypeFromCLSID instantiates the COM class; the cast to IShellServices
        // below throws InvalidCastException if the object does not expose that interface, and the
        // catch handles that case too.
        object obj = Activator.CreateInstance(Type.GetTypeFromCLSID(new Guid("C2F03A33-21F5-47FA-B4BB-156362A2F239")));
        bool flag;
        try
        {
          flag = TaskbarAppId.withService<bool>((TaskbarAppId.IShellServices)obj, new Guid("B5A399E7-1C87-46B8-88E9-FC5747B171BD"), typeof(TaskbarAppId.IPins).GUID, new TaskbarAppId.PinnedViewCall(hwnd, failed, action, obj));
        }
        finally
        {
          // Released in finally so the runtime callable wrapper's reference is dropped even when
          // withService throws.
          Marshal.ReleaseComObject(obj);
        }
        result = flag;
      }
      catch (Exception err)
      {
        // For a COMException, HResult carries the failing HRESULT itself; for other exception
        // types it is the runtime's own code for that type.
        failed.Invoke(err.HResult);
        result = false;
      }
      return result;
    }
    [CompilationArgumentCounts(new int[] { 1, 1 })]
    internal static bool withPinnedView(IntPtr hwnd, FSharpFunc<TaskbarAppId.IPins, FSharpFunc<IntPtr, bool>> action)
    {
      // FailureIgnorer discards the error code, so callers of this overload see any failure only
      // as a false result.
      return TaskbarAppId.withPinnedViewError(hwnd, TaskbarAppId.FailureIgnorer.Instance, action);
    }
    internal static bool canPin(IntPtr hwnd)
    {
      // Yields true only when PinnedViewQuery returns true; every failure path in
      // withPinnedViewError yields false.
      return TaskbarAppId.withPinnedView(hwnd, TaskbarAppId.PinnedViewQuery.Instance);
    }
    internal static string marker
    {
      [DebuggerNonUserCode]
      get
      {
        return "WindowTabs.TaskbarAppId.Generation";
      }
    }
    internal static uint processOf(IntPtr hwnd)
    {
      // Starts at 0, so the result stays 0 if the call leaves the argument unwritten, as it does
      // for a handle that is no longer a window.
      uint processId = 0U;
      TaskbarAppId.GetWindowThreadProcessId(hwnd, ref processId);
      return processId;
    }
    /// <summary>
    /// Allocates PROPVARIANT-sized unmanaged memory (24 bytes with 8-byte pointers, 16 with
    /// 4-byte), lends it to f, then clears and frees it. Whatever f returns must not refer to the
    /// buffer, because the buffer is gone once this method returns.
    /// </summary>
    internal static a withVariant<a>(FSharpFunc<IntPtr, a> f)
    {
      int size = IntPtr.Size == 8 ? 24 : 16;
      IntPtr buffer = Marshal.AllocCoTaskMem(size);
      try
      {
        // Zeroing makes the variant VT_EMPTY, so PropVariantClear in the finally is harmless even
        // when f never filled it.
        for (int i = 0; i < size; i++)
          Marshal.WriteByte(buffer, i, 0);
        return f.Invoke(buffer);
      }
      finally
      {
        TaskbarAppId.PropVariantClear(buffer);
        Marshal.FreeCoTaskMem(buffer);
      }
    }
    /// <summary>
    /// A null result (outer None) means the read threw; every other value comes from withStore with
    /// IdReader and EmptyStringResult. This lets callers tell a failed read apart from any answer
    /// the store gave.
    /// </summary>
    internal static FSharpOption<FSharpOption<string>> readId(IntPtr hwnd)
    {
      try
      {
        return TaskbarAppId.withStore<FSharpOption<FSharpOption<string>>>(hwnd, TaskbarAppId.IdReader.Instance, TaskbarAppId.EmptyStringResult.Instance);
      }
      catch (Exception)
      {
        return null;
      }
    }
    /// <summary>
    /// Returns an int status, with HResultPassthrough as the fallback handler. Unlike readId,
    /// exceptions thrown by withStore propagate to the caller.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1 })]
    internal static int setId(IntPtr hwnd, FSharpOption<string> id)
    {
      return TaskbarAppId.withStore<int>(hwnd, new TaskbarAppId.IdWriter(id), TaskbarAppId.HResultPassthrough.Instance);
    }
    internal static FSharpList<FSharpList<Tuple<string, string>>> readButtons(bool secondary)
    {
      // Materialised into a list so ButtonQuery is enumerated only once, before any automation
      // work begins.
      FSharpList<IntPtr> hwnds = SeqModule.ToList<IntPtr>(TaskbarAppId.ButtonQuery(secondary));
      CacheRequest cache = new CacheRequest();
      // Mode None caches properties without keeping live element references, so only the two
      // properties added below can be read from the results.
      cache.AutomationElementMode = AutomationElementMode.None;
      cache.Add(AutomationElement.AutomationIdProperty);
      cache.Add(AutomationElement.NameProperty);
      // Restricts the automation search to elements of this class name, so other taskbar children
      // are skipped.
      PropertyCondition classCondition = new PropertyCondition(AutomationElement.ClassNameProperty, (object)"Taskbar.TaskListButtonAutomationPeer");
      // Each inner list holds string pairs that ButtonPropertyReader builds from the cached ID and
      // name properties.
      return SeqModule.ToList<FSharpList<Tuple<string, string>>>(TaskbarAppId.ButtonPropertyReader(hwnds, cache, classCondition));
    }
    /// <summary>
    /// Returns Configuration when the Explorer settings rule out counting. Otherwise it counts
    /// buttons by ID, returns TemporaryFailure when countsById gives None, and also returns
    /// TemporaryFailure on any exception, such as a registry or automation error.
    /// </summary>
    internal static TaskbarAppIdPolicy.CountReading readCounts()
    {
      TaskbarAppIdPolicy.CountReading configuration;
      try
      {
        // Read once because the value is used both in the condition below and in includeSecondary.
        FSharpOption<int> multiMonitor = TaskbarAppId.explorerValue("MMTaskbarEnabled");
        // Configuration is chosen when alwaysCombined rejects TaskbarGlomLevel, or when
        // MMTaskbarEnabled is 1 and MMTaskbarMode is 2. For example, with MMTaskbarEnabled = Some
        // 1 and MMTaskbarMode = Some 2, no buttons are read at all.
        if (!TaskbarAppIdPolicy.alwaysCombined(TaskbarAppId.explorerValue("TaskbarGlomLevel")) || (Operators.op_Equality(multiMonitor, FSharpOption<int>.Some(1)) && Operators.op_Equality(TaskbarAppId.explorerValue("MMTaskbarMode"), FSharpOption<int>.Some(2))))
        {
          configuration = TaskbarAppIdPolicy.CountReading.Configuration;
        }
        else
        {
          // includeSecondary decides from the multi-monitor settings whether readButtons also
          // scans secondary taskbars.
          FSharpOption<FSharpMap<string, int>> counts = TaskbarAppIdPolicy.countsById(true, false, TaskbarAppId.readButtons(TaskbarAppIdPolicy.includeSecondary(multiMonitor, TaskbarAppId.explorerValue("MMTaskbarGlomLevel"))));
          if (counts == null)
            configuration = TaskbarAppIdPolicy.CountReading.TemporaryFailure;
          else
            configuration = TaskbarAppIdPolicy.CountReading.NewCounted(counts.Value);
        }
      }
      catch (Exception)
      {
        configuration = TaskbarAppIdPolicy.CountReading.TemporaryFailure;
      }
      return configuration;
    }
    /// <summary>
    /// Handles in this set count as present on the current desktop, and onCurrentDesktop skips the
    /// probe for them.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpSet<IntPtr> sharedWindows
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.PendingHandles;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.PendingHandles = value;
      }
    }
    /// <summary>
    /// If the probe succeeds (returns 0), its answer is used. If it fails, the result is true only
    /// when desktop probing is unsupported, so a failed probe on a supporting system counts as not
    /// on this desktop.
    /// </summary>
    internal static bool onCurrentDesktop(IntPtr hwnd)
    {
      if (TaskbarAppId.sharedWindows.Contains(hwnd))
        return true;
      bool onDesktop;
      return DesktopProbe.TryIsWindowOnCurrentVirtualDesktop(hwnd, out onDesktop) == 0 ? onDesktop : !DesktopProbe.IsSupported;
    }
    /// <summary>
    /// DPAPI optional entropy: data protected with these bytes can be unprotected only with the
    /// same bytes.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static byte[] entropy
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.AppIdSalt;
      }
    }
    /// <summary>
    /// None stays None; a present value is mapped through ProtectedTextEncoder.
    /// </summary>
    internal static FSharpOption<string> seal(FSharpOption<string> value)
    {
      return OptionModule.Map<string, string>(TaskbarAppId.ProtectedTextEncoder.Instance, value);
    }
    /// <summary>
    /// Gives Some None when the input is None, and Some (Some text) when it decodes. It gives null
    /// (outer None) when the text is not valid Base64 or DPAPI rejects it, for example because of a
    /// different user, different entropy or altered data.
    /// </summary>
    internal static FSharpOption<FSharpOption<string>> unseal(FSharpOption<string> secret)
    {
      if (secret == null)
        return FSharpOption<FSharpOption<string>>.Some((FSharpOption<string>)null);
      string phrase = secret.Value;
      try
      {
        // CurrentUser scope means only the same Windows user account can unprotect what was
        // sealed.
        return FSharpOption<FSharpOption<string>>.Some(FSharpOption<string>.Some(Encoding.UTF8.GetString(ProtectedData.Unprotect(Convert.FromBase64String(phrase), TaskbarAppId.entropy, DataProtectionScope.CurrentUser))));
      }
      catch (Exception)
      {
        return null;
      }
    }
    /// <summary>
    /// The store maps are immutable F# values, so each setter swaps in a new map; readers holding
    /// the old map are unaffected.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpMap<TaskbarAppIdPolicy.SlotKey, TaskbarAppIdPolicy.Slot> slotState
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.SlotsByKey;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.SlotsByKey = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpMap<IntPtr, TaskbarAppIdPolicy.SlotKey> filed
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.KeyByHandle;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.KeyByHandle = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpMap<IntPtr, TaskbarAppId.Held> held
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.HeldByHandle;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.HeldByHandle = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpMap<IntPtr, TaskbarAppId.Unpinning> unpinning
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.UnpinningByHandle;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.UnpinningByHandle = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpMap<IntPtr, Tuple<uint, int, int>> prepareMisses
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.RectByHandle;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.RectByHandle = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpOption<TaskbarAppId.Snapshot> lastProcessed
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.LastSnapshot;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.LastSnapshot = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpMap<IntPtr, TaskbarAppId.Given> given
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.GivenByHandle;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.GivenByHandle = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpMap<IntPtr, TaskbarAppIdPolicy.Written> stuck
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.WrittenByHandle;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.WrittenByHandle = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpSet<IntPtr> offSavePending
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.ClosedHandles;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.ClosedHandles = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpMap<IntPtr, uint> declined
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.ProcessIdByHandle;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.ProcessIdByHandle = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpMap<IntPtr, TaskbarAppId.Retry> retries
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.RetryByHandle;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.RetryByHandle = value;
      }
    }
    /// <summary>
    /// Lock object shared through the store; it is distinct from traceGate.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static object observationGate
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.StateLock;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpSet<IntPtr> monitored
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.SkippedHandles;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.SkippedHandles = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpMap<IntPtr, int> nameChanges
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.AttemptsByHandle;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.AttemptsByHandle = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpMap<IntPtr, int> idReadAt
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.IndexByHandle;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.IndexByHandle = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static int slowIdReadAt
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.StartTick;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.StartTick = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>> retryGroups
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.GroupedHandles;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.GroupedHandles = value;
      }
    }
    /// <summary>
    /// True when at least one retry entry satisfies ActiveRetrySelector; an empty retries map gives
    /// false.
    /// </summary>
    internal static bool retryWaiting()
    {
      return MapModule.Exists<IntPtr, TaskbarAppId.Retry>(TaskbarAppId.ActiveRetrySelector.Instance, TaskbarAppId.retries);
    }
    /// <summary>
    /// True when some retry entry is due according to RetryDueCheck, given the tick value now and
    /// the supplied groups.
    /// </summary>
    [CompilationArgumentCounts(new int[] { 1, 1 })]
    internal static bool retryReady(int now, FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>> groups)
    {
      return MapModule.Exists<IntPtr, TaskbarAppId.Retry>(new TaskbarAppId.RetryDueCheck(now, groups), TaskbarAppId.retries);
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpSet<FSharpSet<IntPtr>> refused
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.HandleGroups;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.HandleGroups = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpMap<TaskbarAppIdPolicy.SlotKey, TaskbarAppId.Check> checks
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.ChecksByKey;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.ChecksByKey = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpMap<TaskbarAppIdPolicy.SlotKey, FSharpList<IntPtr>> lastDesired
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.HandlesByKey;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.HandlesByKey = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static bool waiting
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.IsApplying;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.IsApplying = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static bool replan
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.IsRefreshPending;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.IsRefreshPending = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpOption<int> lastRebuild
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.PendingIndex;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.PendingIndex = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpOption<int> lastSwitch
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.PendingSlot;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.PendingSlot = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static int lastWrite
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.LastWriteTick;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.LastWriteTick = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpSet<IntPtr> observed
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.ActiveHandles;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.ActiveHandles = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpSet<IntPtr> damagedWindows
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.PinnedHandles;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.PinnedHandles = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static bool damagedJournal
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.IsDirty;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.IsDirty = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpOption<Guid> lastCurrent
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.AppIdGuid;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.AppIdGuid = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static bool holding
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.IsLoaded;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.IsLoaded = value;
      }
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static bool wantsPass
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.IsSaving;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.IsSaving = value;
      }
    }
    /// <summary>
    /// Public reader for other threads; Volatile.Read pairs with the Volatile.Write in updateFlags,
    /// so callers see the latest published value.
    /// </summary>
    public static bool isHolding()
    {
      return Volatile.Read(ref EventBindings.TaskbarAppIdStore.IsLoaded);
    }
    /// <summary>
    /// Returns true when the desktop is unknown, equals the shared desktop, or there is no recorded
    /// current desktop. Otherwise the desktop must equal lastCurrent: Some A against Some B gives
    /// false.
    /// </summary>
    internal static bool dueHere(FSharpOption<Guid> desktop)
    {
      if ((desktop != null) && (!Operators.op_Equality(desktop, FSharpOption<Guid>.Some(TaskbarAppIdPolicy.sharedDesktop))) && (TaskbarAppId.lastCurrent != null))
        return Operators.op_Equality(desktop, TaskbarAppId.lastCurrent);
      return true;
    }
    internal static void updateFlags()
    {
      // Captured once, so every expiry check in both expressions compares against the same tick.
      int now = System.Environment.TickCount;
      // IsSaving is set when any work is pending: applying, replan, a waiting retry, any unpinning
      // entry, a held entry passing HeldExistsCheck, or a check or given entry still unexpired at
      // now.
      Volatile.Write(ref EventBindings.TaskbarAppIdStore.IsSaving, TaskbarAppId.waiting || TaskbarAppId.replan || TaskbarAppId.retryWaiting() || !TaskbarAppId.unpinning.IsEmpty || MapModule.Exists<IntPtr, TaskbarAppId.Held>(TaskbarAppId.HeldExistsCheck.Instance, TaskbarAppId.held) || MapModule.Exists<TaskbarAppIdPolicy.SlotKey, TaskbarAppId.Check>(new TaskbarAppId.CheckExpiry(now), TaskbarAppId.checks) || MapModule.Exists<IntPtr, TaskbarAppId.Given>(new TaskbarAppId.GivenExpiry(now), TaskbarAppId.given));
      // IsLoaded uses emptiness rather than expiry for stuck, unpinning, held and checks, and it
      // ignores replan. So once replan alone is set, IsSaving becomes true while IsLoaded stays
      // false.
      Volatile.Write(ref EventBindings.TaskbarAppIdStore.IsLoaded, TaskbarAppId.waiting || TaskbarAppId.retryWaiting() || !TaskbarAppId.stuck.IsEmpty || !TaskbarAppId.unpinning.IsEmpty || !TaskbarAppId.held.IsEmpty || !TaskbarAppId.checks.IsEmpty || MapModule.Exists<IntPtr, TaskbarAppId.Given>(TaskbarAppId.GivenWaitingCheck.Instance, TaskbarAppId.given));
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static string recoveryPath
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.StateFilePath;
      }
    }
    /// <summary>
    /// Maps to the store's IsEnabled field under this name; code that reads or writes it changes
    /// that field.
    /// </summary>
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static bool fileBlocked
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.IsEnabled;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.IsEnabled = value;
      }
    }
    /// <summary>
    /// Concatenates records in a fixed order: held, stuck, unpinning, then given. Map.toList
    /// returns each map's entries sorted by handle, and a handle present in two maps yields two
    /// records.
    /// </summary>
    internal static FSharpList<TaskbarAppIdPolicy.Written> listed()
    {
      return Operators.op_Append<TaskbarAppIdPolicy.Written>(ListModule.Map<Tuple<IntPtr, TaskbarAppId.Held>, TaskbarAppIdPolicy.Written>(TaskbarAppId.AppliedWrittenMapper.Instance, MapModule.ToList<IntPtr, TaskbarAppId.Held>(TaskbarAppId.held)), Operators.op_Append<TaskbarAppIdPolicy.Written>(ListModule.Map<Tuple<IntPtr, TaskbarAppIdPolicy.Written>, TaskbarAppIdPolicy.Written>(TaskbarAppId.StuckToWritten.Instance, MapModule.ToList<IntPtr, TaskbarAppIdPolicy.Written>(TaskbarAppId.stuck)), Operators.op_Append<TaskbarAppIdPolicy.Written>(ListModule.Map<Tuple<IntPtr, TaskbarAppId.Unpinning>, TaskbarAppIdPolicy.Written>(TaskbarAppId.UnpinnedWrittenSelector.Instance, MapModule.ToList<IntPtr, TaskbarAppId.Unpinning>(TaskbarAppId.unpinning)), ListModule.Map<Tuple<IntPtr, TaskbarAppId.Given>, TaskbarAppIdPolicy.Written>(TaskbarAppId.GivenToWritten.Instance, MapModule.ToList<IntPtr, TaskbarAppId.Given>(TaskbarAppId.given)))));
    }
    [CompilationMapping(SourceConstructFlags.Value)]
    internal static FSharpList<TaskbarAppIdPolicy.Written> saved
    {
      get
      {
        return EventBindings.TaskbarAppIdStore.WrittenRecords;
      }
      set
      {
        EventBindings.TaskbarAppIdStore.WrittenRecords = value;
      }
    }
    internal static void saveFile(FSharpList<TaskbarAppIdPolicy.Written> entries)
    {
      // TailOrNull is null only for the empty list, so an empty list removes the recovery file
      // instead of writing an empty one.
      if (entries.TailOrNull == null)
      {
        if (File.Exists(TaskbarAppId.recoveryPath))
          File.Delete(TaskbarAppId.recoveryPath);
      }
      else
      {
        Directory.CreateDirectory(Path.GetDirectoryName(TaskbarAppId.recoveryPath));
        // The content is written to a sibling temp file first, so the recovery path is only ever
        // replaced by a complete file.
        string tmp = TaskbarAppId.recoveryPath + ".tmp";
        // ASCII encoding turns any non-ASCII character produced by format into '?'.
        byte[] bytes = Encoding.ASCII.GetBytes(TaskbarAppIdPolicy.format(entries));
        // FileShare.None keeps other openers out while the bytes are written; Using disposes the
        // stream before the replace or move below.
        Operators.Using<FileStream, Unit>(new FileStream(tmp, FileMode.Create, FileAccess.Write, FileShare.None), new TaskbarAppId.BytesWriter(bytes));
        // File.Replace needs an existing target, and Move needs the target to be absent, hence the
        // branch; a null backup name keeps no copy of the old file.
        if (File.Exists(TaskbarAppId.recoveryPath))
          File.Replace(tmp, TaskbarAppId.recoveryPath, (string)null);
        else
          File.Move(tmp, TaskbarAppId.recoveryPath);
      }
      // Set last, so if any file step throws, saved still holds the previously persisted list.
      TaskbarAppId.saved = entries;
    }
  }
}
