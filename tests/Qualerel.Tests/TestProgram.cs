using System;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Qualerel;

/// <summary>The program as the code under test reaches it: no groups of its own, the tab appearance presets.</summary>
internal sealed class TestProgram : IProgram
{
    public void desktopPass() { }
    public FSharpOption<IGroup> groupOfWindow(IntPtr hwnd) => null;
    public FSharpList<IGroup> joinableGroups => FSharpList<IGroup>.Empty;
    public void setWindowAlignment(IntPtr hwnd, FSharpOption<TabAlign> alignment) { }
    public void setWindowAlignmentEdge(IntPtr hwnd, TabEdges.Edge edge) { }
    public FSharpOption<TabEdges.Edge> getWindowAlignmentEdge(IntPtr hwnd) => null;
    public void setWindowPinned(IntPtr hwnd, bool pinned) { }
    public void suspendTabMonitoring() { }
    public void resumeTabMonitoring() { }
    public void saveTabGroupsBeforeExit() { }
    public bool isDisabled => false;
    public bool isShuttingDown => false;
    public TabAppearanceInfo defaultTabAppearanceInfo => Program.Appearances.standard;
    public TabAppearanceInfo lightMonoTabAppearanceInfo => Program.Appearances.lightMono;
    public TabAppearanceInfo darkModeTabAppearanceInfo => Program.Appearances.darkMode;
    public TabAppearanceInfo darkModeBlueTabAppearanceInfo => Program.Appearances.darkModeBlue;
    public TabAppearanceInfo darkMonoTabAppearanceInfo => Program.Appearances.darkMono;
    public TabAppearanceInfo darkMono2TabAppearanceInfo => Program.Appearances.darkMono2;
    public TabAppearanceInfo darkMono3TabAppearanceInfo => Program.Appearances.darkMono3;
    public TabAppearanceInfo nightHorizonTabAppearanceInfo => Program.Appearances.nightHorizon;
    public TabAppearanceInfo darkRedFrameTabAppearanceInfo => Program.Appearances.darkRedFrame;
}
