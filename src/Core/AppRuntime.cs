using System;
using System.Collections.Concurrent;

namespace EventBindings
{
  /// <summary>The shared runtime state as some files name it: AppRuntime.X.y reads X.y.</summary>
  internal static class AppRuntime
  {
    internal static class SharedState
    {
      /// <summary>The windows the glass backdrops are shown in.</summary>
      internal static readonly ConcurrentDictionary<IntPtr, byte> backdropWindows = new ConcurrentDictionary<IntPtr, byte>();
    }
    internal static class TaskbarAppIdStore
    {
      internal static ref bool IsSaving => ref global::EventBindings.TaskbarAppIdStore.IsSaving;
    }
    internal static class TaskbarConstants
    {
      internal static Guid PrimaryGuid => global::EventBindings.TaskbarConstants.PrimaryGuid;
      internal static Guid SecondaryGuid => global::EventBindings.TaskbarConstants.SecondaryGuid;
      internal static Guid EmptyGuid => global::EventBindings.TaskbarConstants.EmptyGuid;
    }
  }
}
