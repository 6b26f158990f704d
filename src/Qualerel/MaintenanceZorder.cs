/*
 * Caches the handles returned by WindowApi.GetWindowsInZOrder for 150 ms of stopwatch time, so
 * calls made within that span reuse a single enumeration.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    internal static class MaintenanceZorder
    {
        internal static readonly object gate = new object();
        internal static readonly Stopwatch clock = Stopwatch.StartNew();
        internal static long lifetimeMs { [System.Diagnostics.DebuggerNonUserCodeAttribute] get { return 150; } }

        // Some((milliseconds, hwnds)) once a snapshot has been taken.
        internal static FSharpOption<System.Tuple<long, System.IntPtr[]>> cached;

        internal static System.IntPtr[] WindowsInZOrder(Unit unitVar0)
        {
            var now = clock.ElapsedMilliseconds;
            // Read once into a local so that the age check and the returned array come from the
            // same snapshot, even if another call replaces cached meanwhile.
            var snapshot = cached;
            if (snapshot != null)
            {
                var existing = snapshot;
                // For example, a snapshot taken at 1000 ms is reused up to 1149 ms and replaced at
                // 1150 ms.
                if (now - existing.Value.Item1 < lifetimeMs)
                {
                    var hits = existing.Value.Item2;
                    return hits;
                }
            }
            var fresh = WindowApi.GetWindowsInZOrder();
            // Later calls within the lifetime return this same array instance.
            cached = FSharpOption<System.Tuple<long, System.IntPtr[]>>.Some(new System.Tuple<long, System.IntPtr[]>(now, fresh));
            return fresh;
        }
    }
}
