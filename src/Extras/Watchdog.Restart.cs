using System;
using System.Diagnostics;
using System.Threading;
using System.Windows.Forms;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public static partial class Watchdog
    {
        /// <summary>How long the new process waits for the one it replaces, unless told otherwise.</summary>
        internal const int parentExitTimeout = 30000;

        /// <summary>What identifies a process beside its id (ids are reused): its start time, in UTC ticks.</summary>
        internal static long processStamp(Process p) => p.StartTime.ToUniversalTime().Ticks;

        /// <summary>
        /// Waits (at most timeout ms, 30 s by default) until the process of the restart request has
        /// ended. A process that is gone, or whose id now names another process, has ended. True
        /// when it has.
        /// </summary>
        internal static bool awaitParentExit(FSharpOption<Tuple<int, long>> request, FSharpOption<int> timeout)
        {
            Process parent;
            try
            {
                parent = Process.GetProcessById(request.Value.Item1);
                if (!RestartRequest.matches(request.Value, Tuple.Create(parent.Id, processStamp(parent)))) return true;
            }
            catch (Exception)
            {
                return true;
            }
            using (parent)
                return parent.WaitForExit(timeout == null ? parentExitTimeout : timeout.Value);
        }

        /// <summary>
        /// The UI thread stopped answering: the tabs are saved if the UI thread still gets to it
        /// within 5 s, a new process is started with --watchdog-restart &lt;pid&gt; &lt;stamp&gt; (it waits
        /// for this one to end), and this process ends.
        /// </summary>
        internal static void trySaveAndRestart()
        {
            using (var saveComplete = new ManualResetEvent(false))
            {
                try
                {
                    if (uiThreadInvoker != null) uiThreadInvoker.Value.asyncInvoke(new SaveTabsOnExit(saveComplete));
                }
                catch (Exception)
                {
                }
                saveComplete.WaitOne(5000);
            }
            Process self = Process.GetCurrentProcess();
            string args = new IntToFormatterClosure(ExtraTopLevelOperators.PrintFormatToString(
                new PrintfFormat<FSharpFunc<int, FSharpFunc<long, string>>, Unit, string, string, Tuple<int, long>>("--watchdog-restart %d %d")))
                .Invoke(self.Id).Invoke(processStamp(self));
            try
            {
                Process.Start(new ProcessStartInfo(Application.ExecutablePath, args) { UseShellExecute = false });
            }
            catch (Exception)
            {
                return;
            }
            ForceExitState.isForceExiting = true;
            self.Kill();
        }
    }
}
