using System;
using System.Threading;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    /// <summary>What the desktop and its groups may ask of the program about all groups.</summary>
    public interface IDesktopNotification
    {
        /// <summary>Reads where the grouped and waiting windows stand among the virtual desktops.</summary>
        void desktopPass();
        FSharpOption<IGroup> groupOfWindow(IntPtr hwnd);
        /// <summary>The groups a tab may be moved to: those shown on the current desktop.</summary>
        FSharpList<IGroup> joinableGroups { get; }
    }

    /// <summary>The running program, as the strips, menus and settings screens reach it.</summary>
    public interface IProgram : IDesktopNotification
    {
        /// <summary>Records a tab's own alignment (None: it follows its edge's default), kept for the session.</summary>
        void setWindowAlignment(IntPtr hwnd, FSharpOption<TabAlign> alignment);
        void setWindowAlignmentEdge(IntPtr hwnd, TabEdges.Edge edge);
        FSharpOption<TabEdges.Edge> getWindowAlignmentEdge(IntPtr hwnd);
        void setWindowPinned(IntPtr hwnd, bool pinned);
        /// <summary>Stops new windows from getting tabs until resumeTabMonitoring.</summary>
        void suspendTabMonitoring();
        void resumeTabMonitoring();
        void saveTabGroupsBeforeExit();
        bool isDisabled { get; }
        bool isShuttingDown { get; }
        TabAppearanceInfo defaultTabAppearanceInfo { get; }
        TabAppearanceInfo lightMonoTabAppearanceInfo { get; }
        TabAppearanceInfo darkModeTabAppearanceInfo { get; }
        TabAppearanceInfo darkModeBlueTabAppearanceInfo { get; }
        TabAppearanceInfo darkMonoTabAppearanceInfo { get; }
        TabAppearanceInfo darkMono2TabAppearanceInfo { get; }
        TabAppearanceInfo darkMono3TabAppearanceInfo { get; }
        TabAppearanceInfo nightHorizonTabAppearanceInfo { get; }
        TabAppearanceInfo darkRedFrameTabAppearanceInfo { get; }
    }

    /// <summary>A part of the program started once, after the services exist.</summary>
    public interface IPlugin
    {
        void init();
    }

    /// <summary>Where a closed tab goes back to.</summary>
    public static class RestorePosition
    {
        /// <summary>The desktop of the tab's group; an empty id names no desktop.</summary>
        public static FSharpOption<Guid> desktop(FSharpOption<Guid> desktop) =>
            desktop != null && desktop.Value != Guid.Empty ? desktop : null;
    }
}

namespace EventBindings
{
    /// <summary>The watchdog's state, shared between the UI thread and the watchdog thread.</summary>
    public static class MenuEventBindings
    {
        /// <summary>Set by the UI thread each time it answers a ping.</summary>
        public static readonly AutoResetEvent pingResponse = new AutoResetEvent(false);
        public static volatile bool stopRequested;
        /// <summary>The UI thread's invoker, which the watchdog pings through.</summary>
        public static FSharpOption<Qualerel.Invoker> uiThreadInvoker;
        public static FSharpOption<Thread> watchdogThread;
    }
}
