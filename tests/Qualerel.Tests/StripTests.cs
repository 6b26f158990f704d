using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using EventBindings;
using Qualerel;
using Xunit;
using Edge = Qualerel.TabEdges.Edge;

/// <summary>The strip of a group of three stand-in windows (titles One, Two, Three), on the tests' UI thread.</summary>
public class StripTests : WithProgramServices, IDisposable
{
    /// <summary>
    /// Shared by every instance: each constructor atomically adds 0x10 three times, so instances
    /// get distinct handles (the first gets 0x10A10, 0x10A20, 0x10A30). Extra windows in single
    /// tests use offsets 0x100 and 0x200 above the current value.
    /// </summary>
    static int next = 0x10A00;
    readonly IntPtr[] hs;
    readonly TabStripDecorator d;

    public StripTests()
    {
        hs = Enumerable.Range(0, 3).Select(i => new IntPtr(Interlocked.Add(ref next, 0x10))).ToArray();
        string[] titles = { "One", "Two", "Three" };
        // All three windows open at the same rectangle, left 200, top 200, 900 by 500. The strip
        // tests below rely on that top edge at y 200 and left edge at x 200.
        File.AppendAllText(Path.Combine(DesktopStandInTests.Dir, "control"), string.Concat(hs.Select((h, i) =>
            $"open\t0x{h.ToInt64():x}\t6200\t6201\t200,200,900,500\t-\t-\tv\t0\tEdit\t/usr/bin/edit\t-\t{titles[i]}\n")));
        Assert.True(SpinWait.SpinUntil(() => hs.All(WindowApi.GetWindowsInZOrder().Contains), 5000));
        // The group and its decorator must be created on the UI thread; the decorator is looked up
        // by the group's own handle.
        d = TestUi.OnUi(() =>
        {
            var g = (GroupInfo)new Desktop(new TestProgram()).createGroup();
            foreach (var h in hs) g.addWindow(h);
            return TabStripDecorator.decorators[g.hwnd];
        });
        // The strip appears on its own schedule, so each test starts only once it is visible with
        // all three tabs.
        Assert.True(SpinWait.SpinUntil(() => TestUi.OnUi(() => d.ts.Visible && d.ts.tabs.Count == 3), 5000));
    }

    void IDisposable.Dispose()
    {
        File.AppendAllText(Path.Combine(DesktopStandInTests.Dir, "control"), string.Concat(hs.Select(h => $"close\t0x{h.ToInt64():x}\n")));
        Dispose();
    }

    /// <summary>The (tab, part) pairs hit along the middle of the top strip, left to right.</summary>
    List<Tuple<Tab, TabPart>> HitsAlong() => TestUi.OnUi(() =>
    {
        // Read on the UI thread, because the strip's bounds and hit-testing belong to it.
        var b = d.ts.Bounds;
        // Walks every x across the strip at its vertical middle and drops misses (null options).
        // Adjacent pixels on the same part repeat the same pair, so the list holds duplicates,
        // ordered left to right.
        return Enumerable.Range(b.Left, b.Width).Select(x => d.ts.tryHit(new Pt(x, b.Top + b.Height / 2))).Where(h => h != null).Select(h => h.Value).ToList();
    });

    /// <summary>Runs the item of hwnd's tab menu, in the popup with that title, whose text starts with prefix.</summary>
    void Click(IntPtr hwnd, string popUp, string prefix) => TestUi.OnUi(() =>
        d.contextMenu(hwnd).OfType<ContextMenuItem.CmiPopUp>().Single(p => p.item.text == Localization.getString(popUp)).item.items
            .OfType<ContextMenuItem.CmiRegular>().Single(i => i.item.text.StartsWith(prefix)).item.click.Invoke(null));

    [Fact]
    public void EachTabAndItsCloseButtonAreHitAndClosingToTheRightClosesTheTabsAfterIt()
    {
        // Close buttons are turned on for all tabs and the strip refreshed, so that each tab has a
        // TabClose part to hit.
        TestUi.OnUi(() => { GlobalServices.Services.get<ISettings>().setValue(Tuple.Create("tabCloseButton", (object)"all")); d.ts.refresh(); });
        var hits = HitsAlong();
        foreach (var h in hs)
        {
            Assert.Contains(hits, p => p.Item1.item == h && p.Item2.Equals(TabPart.TabBackground));
            Assert.Contains(hits, p => p.Item1.item == h && p.Item2.Equals(TabPart.TabClose));
        }
        // The first hit is the tab laid out leftmost; the other two windows are the ones "to the
        // right" of it.
        IntPtr leftmost = hits.First().Item1.item;
        var right = hs.Where(h => h != leftmost).ToList();
        // The menu text is formatted with 2, the number of tabs after the leftmost one.
        Click(leftmost, "CloseTabMenu", string.Format(Localization.getString("CloseTabsToTheRightFormat"), 2));
        // Closing is asynchronous, so the test waits until neither window handle is valid any
        // more.
        Assert.True(SpinWait.SpinUntil(() => right.All(h => !NativeWindowApi.IsWindow(h)), 5000));
        Assert.True(NativeWindowApi.IsWindow(leftmost));
    }

    [Fact]
    public void ARenameIsShownAndAnEmptyNameGivesBackTheWindowTitle()
    {
        // A Tab built from the window's handle compares equal to the strip's own tab for that
        // window.
        var tab = Tab.NewTab(hs[0]);
        TestUi.OnUi(() => TabStripHelpers.RenameTab(d, tab.item, d.ts.tabText(tab), "Mail"));
        Assert.Equal("Mail", d.ts.tabText(tab));
        TestUi.OnUi(() => TabStripHelpers.RenameTab(d, tab.item, "Mail", ""));
        // After an empty rename, the shown text must equal the tab's own info text, the window
        // title, not the old name.
        Assert.Equal(d.ts.tabInfo(tab).text, d.ts.tabText(tab));
        Assert.NotEqual("Mail", d.ts.tabText(tab));
    }

    /// <summary>The first commit's menu labels name a renamed tab by its name; its rename box opens over it.</summary>
    [Fact]
    public void ARenamedTabsMenuLabelsShowItsNameAndItsRenameBoxOpensOverIt()
    {
        // The last hit is the rightmost tab, whichever window it belongs to.
        var tab = HitsAlong().Last().Item1;
        TestUi.OnUi(() => TabStripHelpers.RenameTab(d, tab.item, d.ts.tabText(tab), "Mail"));
        var titles = TestUi.OnUi(() => d.contextMenu(tab.item).OfType<ContextMenuItem.CmiPopUp>().Select(p => p.item.text).ToList());
        // The detach popup's label is its format with {0} replaced by the new name.
        Assert.Contains(Localization.getString("TabDetachThisFormat").Replace("{0}", "Mail"), titles);
        int left = TestUi.OnUi(() =>
        {
            d.beginRename(tab.item);
            // The most recently opened form is taken as the rename box. It is closed before its
            // Left is returned, since only its position is needed.
            var box = System.Windows.Forms.Application.OpenForms.Cast<System.Windows.Forms.Form>().Last();
            box.Close();
            return box.Left;
        });
        // One pixel inside the box's left edge, at the strip's middle height, must still hit the
        // renamed tab.
        Assert.Equal(tab, TestUi.OnUi(() => d.ts.tryHit(new Pt(left + 1, d.ts.Bounds.Top + d.ts.Bounds.Height / 2)).Value.Item1));
    }

    [Fact]
    public void AMaximizedGroupsStripStandsOnTheMaximizedWindowsTopAndGoesBackWhenRestored()
    {
        // The top window's handle in the hex form the control file uses.
        string control = Path.Combine(DesktopStandInTests.Dir, "control"), top = $"0x{TestUi.OnUi(() => d.group.topWindow).ToInt64():x}";
        File.AppendAllText(control, $"maximize\t{top}\n");
        // Once maximized, the strip moves to the top of the screen.
        Assert.True(SpinWait.SpinUntil(() => TestUi.OnUi(() => d.ts.Bounds.Top) == 0, 5000));
        File.AppendAllText(control, $"restore\t{top}\n");
        // Once restored, the strip's bottom is back on the window's top edge at y 200.
        Assert.True(SpinWait.SpinUntil(() => TestUi.OnUi(() => d.ts.Bounds.Bottom) == 200, 5000));
    }

    [Fact]
    public void ATabMovedToTheLeftEdgeIsLaidOutInAStripLeftOfTheWindow()
    {
        var tab = Tab.NewTab(hs[1]);
        Click(tab.item, "TabDirectionMenu", Localization.getString("MoveEdgeLeft"));
        Assert.Equal(Edge.Left, d.ts.edgeOf(tab));
        // The left edge has its own strip window, separate from the top strip.
        var left = TestUi.OnUi(() => System.Windows.Forms.Control.FromHandle(d.ts.hwndOf(Edge.Left)));
        Assert.True(SpinWait.SpinUntil(() => TestUi.OnUi(() => left.Visible), 5000));
        var bounds = TestUi.OnUi(() => left.Bounds);
        // The left strip must lie wholly left of the window's x 200 and no higher than its top at
        // y 200.
        Assert.True(bounds.Right <= 200 && bounds.Top >= 200, bounds.ToString());
        var hit = TestUi.OnUi(() => d.ts.tryHit(new Pt(bounds.Left + bounds.Width / 2, bounds.Top + bounds.Height / 2)));
        Assert.Equal(tab, hit.Value.Item1);
        // The moved tab must be gone from the top strip.
        Assert.DoesNotContain(HitsAlong(), p => p.Item1.Equals(tab));
    }

    /// <summary>
    /// Detached with Snap Left (the tab menu's Detach > Position), a tab's window fills the left
    /// half of the work area below its strip's room; with its group's tab room off, all of it.
    /// </summary>
    [Fact]
    public void SnapLeftLeavesRoomForTheStripUnlessTheGroupTakesNoRoom()
    {
        Func<IntPtr, Rect> snapLeft = h => TestUi.OnUi(() =>
        {
            // Detaches just the one window, placed by the snap-left placer, and reads the bounds
            // it ends up with.
            d.detachTabsCommon(Microsoft.FSharp.Collections.FSharpList<IntPtr>.Cons(h, Microsoft.FSharp.Collections.FSharpList<IntPtr>.Empty),
                new TabStripHelpers.SnapPlacer { @this = d, snapDirection = "snapleft" });
            return new Window(h).bounds;
        });
        GlobalServices.Services.register<IDesktop>(new Desktop(new TestProgram()));
        Rect room = snapLeft(hs[0]);
        // With margin mode "none", the second detach takes no room for the strip.
        d.group.snapTabMarginMode = "none";
        Rect none = snapLeft(hs[1]);
        var work = TabStripDecorator.screenOf(none).mon.workRect;
        // Without room, the window is exactly the left half of the work area: half its width and
        // its full height.
        Assert.Equal(new Rect(work.pos, new Sz(work.size.w / 2, work.size.h)), none);
        // With room, the top sits lower by the band height less one; a 30-pixel band puts it 29
        // pixels lower.
        Assert.Equal(none.pos.y + d.ts.topBandHeight.Value - 1, room.pos.y);
        // Both windows end at the same bottom, so the roomed one is shorter by that same amount.
        Assert.Equal(none.pos.y + none.size.h, room.pos.y + room.size.h);
    }

    /// <summary>Force kill on a tab whose process has already gone leaves the program and the group as they were.</summary>
    [Fact]
    public void ForceKillOfAProcessThatIsGoneChangesNothing()
    {
        // The window is opened with process id 99999999, which the test treats as a process that
        // has already gone.
        File.AppendAllText(Path.Combine(DesktopStandInTests.Dir, "control"), $"open\t0x{next + 0x100:x}\t99999999\t6201\t200,200,900,500\t-\t-\tv\t0\tEdit\t/usr/bin/edit\t-\tGone\n");
        var gone = new IntPtr(next + 0x100);
        Assert.True(SpinWait.SpinUntil(() => WindowApi.GetWindowsInZOrder().Contains(gone), 5000));
        TestUi.OnUi(() => d.group.addWindow(gone, false, null, null, null, null));
        Click(gone, "SystemMenu", Localization.getString("SystemKillProcess"));
        // The kill attempt must leave the tab in the group's order.
        Assert.Contains(gone, d.group.tabOrder);
        // Closed here because Dispose only closes the three constructor windows.
        File.AppendAllText(Path.Combine(DesktopStandInTests.Dir, "control"), $"close\t0x{gone.ToInt64():x}\n");
    }

    /// <summary>
    /// A file dropped (no key held) on the tab of a folder window (Explorer's class, its title the
    /// folder) is moved into that folder.
    /// </summary>
    [Fact]
    public void AFileDroppedOnAFolderWindowsTabMovesIntoItsFolder()
    {
        // The dropped file sits beside the folder, named the folder's path plus ".txt", so moving
        // it is visible as a change of directory.
        string folder = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "drop-" + Guid.NewGuid().ToString("N"))).FullName, file = folder + ".txt";
        File.WriteAllText(file, "x");
        var explorer = new IntPtr(next + 0x200);
        // Explorer's window class, with the folder's full path as the title.
        File.AppendAllText(Path.Combine(DesktopStandInTests.Dir, "control"), $"open\t0x{explorer.ToInt64():x}\t6300\t6301\t200,200,900,500\t-\t-\tv\t0\tCabinetWClass\t/explorer\t-\t{folder}\n");
        Assert.True(SpinWait.SpinUntil(() => WindowApi.GetWindowsInZOrder().Contains(explorer), 5000));
        TestUi.OnUi(() => d.group.addWindow(explorer, false, null, null, null, null));
        // The drop can only be aimed once the new tab is laid out on the strip.
        Assert.True(SpinWait.SpinUntil(() => HitsAlong().Any(h => h.Item1.item == explorer), 5000));
        TestUi.OnUi(() =>
        {
            var tab = d.ts.tabScreenBounds(Tab.NewTab(explorer));
            // Key state 0 means no modifier key is held. The point is the tab's centre in screen
            // coordinates, with Move as the effect.
            var drop = new System.Windows.Forms.DragEventArgs(new System.Windows.Forms.DataObject(System.Windows.Forms.DataFormats.FileDrop, new[] { file }), 0,
                tab.X + tab.Width / 2, tab.Y + tab.Height / 2, System.Windows.Forms.DragDropEffects.All, System.Windows.Forms.DragDropEffects.Move);
            // OnDragDrop is protected, so it is invoked through reflection to run the strip's drop
            // handling without a real drag.
            typeof(System.Windows.Forms.Control).GetMethod("OnDragDrop", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).Invoke(d.ts, new object[] { drop });
        });
        File.AppendAllText(Path.Combine(DesktopStandInTests.Dir, "control"), $"close\t0x{explorer.ToInt64():x}\n");
        // Passes only if the file now exists in the folder and no longer at its old path.
        Assert.True(File.Exists(Path.Combine(folder, Path.GetFileName(file))) && !File.Exists(file));
        Directory.Delete(folder, true);
    }

    /// <summary>The pointer resting on a tab shows a tooltip with the tab's text just below the tab.</summary>
    [Fact]
    public void ThePointerRestingOnATabShowsItsTextInATooltipBelowIt()
    {
        var tab = HitsAlong().First().Item1;
        var bounds = TestUi.OnUi(() => d.ts.tabScreenBounds(tab));
        // Moves the real pointer to the tab's centre.
        ExtrasTests.xdotool($"mousemove {bounds.X + bounds.Width / 2} {bounds.Y + bounds.Height / 2}");
        Func<TabTooltipForm> shown = () => TestUi.OnUi(() => System.Windows.Forms.Application.OpenForms.OfType<TabTooltipForm>().FirstOrDefault(f => f.Visible));
        Assert.True(SpinWait.SpinUntil(() => shown() != null, 5000));
        Assert.Equal(d.ts.tabText(tab), TestUi.OnUi(() => shown().Controls[0].Text));
        // The tooltip's top-left corner sits at the tab's left edge, two pixels below its bottom.
        Assert.Equal(new System.Drawing.Point(bounds.Left, bounds.Bottom + 2), TestUi.OnUi(() => shown().Location));
        // Moving the pointer away to 0,0 must hide the tooltip again.
        ExtrasTests.xdotool("mousemove 0 0");
        Assert.True(SpinWait.SpinUntil(() => shown() == null, 5000));
    }

    /// <summary>With composition off (the stand-in's DWM), the glass host fails to start and the shown strip gets no backdrop: it keeps its plain fill.</summary>
    [Fact]
    public void WithCompositionOffTheShownStripGetsNoGlassBackdrop()
    {
        // Waits for the glass host's start to end in failure.
        Assert.True(SpinWait.SpinUntil(() => TabGlassHost.startState.IsFailed, 5000));
        // No glass slot may be held for the strip's handle.
        Assert.False(TabGlassHost.slots.ContainsKey(TestUi.OnUi(() => d.ts.hwnd)));
        Assert.Empty(TabGlassBackdrops.windows);
    }

    /// <summary>Pin buttons painted at many sizes: the fonts that fill the font cache again and again do not pile up.</summary>
    [Fact]
    public void PinButtonsPaintedAtManySizesKeepTheRetiredFontsBounded()
    {
        // Renders 3 × fontCacheLimit distinct sizes, starting at side 2; with a limit of 8 that is
        // 24 sizes, from 2 to 25.
        for (int side = 2; side < 2 + 3 * Dpi.fontCacheLimit; side++)
            Sprite.render(new PinButtonSprite(false, false, new PixelSize(side, side), 1.0));
        // Even after three times as many sizes as the cache holds, the retired fonts never exceed
        // the limit.
        Assert.InRange(Dpi.retiredFonts.Value.Count, 0, Dpi.fontCacheLimit);
    }
}
