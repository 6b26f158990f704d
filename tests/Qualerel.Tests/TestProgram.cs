/*
 * Supplies the program-side services the tests run against. TestProgram answers IProgram with no
 * groups, None for lookups, no-op setters and the appearance presets from Program.Appearances.
 * WithProgramServices points XDG_CONFIG_HOME at a new temp folder per instance and registers a
 * fresh SettingsStore and TestProgram; Dispose then restores the variable and deletes the folder.
 * TestUi starts one background STA thread with a message loop the first time it is used, and runs
 * calls on it synchronously through Control.Invoke.
 */
using System;
using System.IO;
using System.Threading;
using System.Windows.Forms;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Qualerel;

/// <summary>The program as the code under test reaches it: no groups of its own, the tab appearance presets.</summary>
internal sealed class TestProgram : IProgram
{
    public void desktopPass() { }
    /// <summary>
    /// A null FSharpOption is F#'s None here, as in the other option results.
    /// </summary>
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

/// <summary>A test class with the program's services and a settings file of its own per test ($XDG_CONFIG_HOME under Mono).</summary>
public abstract class WithProgramServices : IDisposable
{
    /// <summary>
    /// xUnit builds a new instance for each test, so each test gets its own folder.
    /// </summary>
    readonly string home = Path.Combine(Path.GetTempPath(), "qualerel-" + Guid.NewGuid().ToString("N"));
    readonly string before = Environment.GetEnvironmentVariable("XDG_CONFIG_HOME");

    protected WithProgramServices()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", home);
        GlobalServices.Services.register<ISettings>(new SettingsStore());
        GlobalServices.Services.register<IProgram>(new TestProgram());
    }

    public void Dispose()
    {
        Environment.SetEnvironmentVariable("XDG_CONFIG_HOME", before);
        // The folder exists only if something created it during the test.
        if (Directory.Exists(home)) Directory.Delete(home, true);
    }
}

/// <summary>A UI thread of the tests (a message loop), on which groups run as on the program's UI thread.</summary>
internal static class TestUi
{
    static readonly Control ui = Start();

    static Control Start()
    {
        var ready = new ManualResetEventSlim();
        Control c = null;
        Exception failed = null;
        var t = new Thread(() =>
        {
            // Reading Handle creates the window on this thread, which is what makes Invoke run
            // calls here.
            try { c = new Control(); var h = c.Handle; } catch (Exception e) { failed = e; }
            // The event is set even on failure, so Start never waits forever.
            ready.Set();
            // Application.Run with no form runs the message loop for as long as the thread lives;
            // IsBackground lets the process exit anyway.
            if (failed == null) Application.Run();
        }) { IsBackground = true };
        t.SetApartmentState(ApartmentState.STA);
        t.Start();
        ready.Wait();
        // Thrown inside the static initializer, this surfaces as a TypeInitializationException on
        // every use of TestUi.
        if (failed != null) throw failed;
        return c;
    }

    /// <summary>
    /// Invoke blocks until f has run on the UI thread, then hands back its result or rethrows its
    /// exception.
    /// </summary>
    internal static T OnUi<T>(Func<T> f) => (T)ui.Invoke(f);
    internal static void OnUi(Action f) => ui.Invoke(f);
}
