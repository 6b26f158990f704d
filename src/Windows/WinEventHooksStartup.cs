using System;

namespace EventBindings
{
    /// <summary>The values WinEventHooks starts with: its delivery gate and its hub.</summary>
    internal static class WinEventHooksStartup
    {
        internal static readonly Qualerel.WinEventDeliveryGate gate = new Qualerel.WinEventDeliveryGate();

        internal static readonly Qualerel.WinEventHub hub =
            new Qualerel.WinEventHub(Qualerel.WinEventHooks.SourcePidSelector.Instance, Qualerel.WinEventHooks.RegisterHookFunction.Instance);
    }
}
