/*
 * Holds a window group's tabs and their per-tab state (titles, names, edges, alignments, pins,
 * colours, flashing, dimming, selection, z-order) under one lock, and turns that state into tab
 * strips on screen. Every change ends in refresh, which moves to the UI thread and lays out one
 * Band per edge that has tabs. It then places, shows or hides the form itself for the top edge and
 * one lazily made EdgeWindow for each other edge. Painting and mouse input on every window come
 * back here with their edge, so hit tests, hover, press, scrolling and drags all read the bands
 * from the last refresh. Clicks, menus, closes and pin toggles go to the decorator, which must be
 * set before anything shows, and a press dragged past the system drag size raises dragRequested.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using EventBindings;
using Edge = Qualerel.TabEdges.Edge;

namespace Qualerel
{
    public partial class Window
    {
        /// <summary>
        /// Posting returns at once; the close runs later, when the window's own thread handles the
        /// queued message.
        /// </summary>
        [DllImport("user32.dll")] static extern bool PostMessage(IntPtr hwnd, int msg, IntPtr wParam, IntPtr lParam);
        /// <summary>Asks the window to close (WM_CLOSE), as its close button does.</summary>
        public void close() => PostMessage(hwnd, 0x0010, IntPtr.Zero, IntPtr.Zero);
    }

    /// <summary>
    /// The window that shows a group's tabs. It is the top edge's strip; the tabs on the other
    /// edges are shown by one more window per edge (edgeHwnds). The group tells it its tabs and
    /// their state; the strip places itself on the group's top window as the group's cells change,
    /// draws the tabs, and hands clicks and menus to its decorator.
    /// </summary>
    public sealed class TabStrip : Win32.Forms.AppForm
    {
        /// <summary>
        /// The group whose cells (visibility, desktop hiding, maximized, fullscreen, frame bounds)
        /// decide in refresh and layout whether and where the strips show.
        /// </summary>
        public readonly WindowGroup group;
        /// <summary>
        /// Receives tab clicks, menus, closes and pin toggles; while it is null, refresh shows
        /// nothing.
        /// </summary>
        internal TabStripDecorator decorator;
        /// <summary>
        /// Guards the tab state below, which setters may change from any thread; refresh itself
        /// runs on the UI thread.
        /// </summary>
        readonly object gate = new object();
        /// <summary>
        /// Replaced by addTab and removeTab rather than changed in place, so the tabs getter can
        /// hand it out as it is.
        /// </summary>
        Set2<Tab> tabSet = new Set2<Tab>(new Tab[0]);
        /// <summary>
        /// The visual order; addTab appends a tab once and removeTab filters it out, so it holds
        /// the same tabs as tabSet.
        /// </summary>
        FSharpList<Tab> order = FSharpList<Tab>.Empty;
        /// <summary>
        /// Titles and icons as the group set them; tabInfo lays a name from names over them.
        /// </summary>
        readonly Dictionary<Tab, TabInfo> infos = new Dictionary<Tab, TabInfo>();
        readonly Dictionary<Tab, string> names = new Dictionary<Tab, string>();
        readonly Dictionary<Tab, Edge> edges = new Dictionary<Tab, Edge>();
        readonly Dictionary<Tab, TabAlign> aligns = new Dictionary<Tab, TabAlign>();
        readonly HashSet<Tab> pinned = new HashSet<Tab>();
        /// <summary>
        /// Keyed by the tab and the colour type's Tag, so a tab holds at most one colour per type.
        /// </summary>
        readonly Dictionary<Tuple<Tab, int>, Color> colors = new Dictionary<Tuple<Tab, int>, Color>();
        readonly HashSet<Tab> flashing = new HashSet<Tab>();
        FSharpSet<Tab> dimmed = SetModule.Empty<Tab>();
        Set2<Tab> selected = new Set2<Tab>(new Tab[0]);
        /// <summary>
        /// Its head is the tab on top: drawn last, hit first, and marked as on top in its sprite.
        /// </summary>
        List2<Tab> zorderValue = new List2<Tab>(null);
        FSharpOption<Tab> foregroundValue;
        FSharpOption<uint> noticeTick;
        /// <summary>
        /// The tab and part under the pointer, and the one pressed; spriteOf hands each tab its own
        /// part so it draws that state, and pressed also drives drag detection.
        /// </summary>
        FSharpOption<Tuple<Tab, TabPart>> hover, pressed;
        /// <summary>
        /// The same tab and part on another edge's window counts as a new hover, so the edge is
        /// kept beside it.
        /// </summary>
        Edge hoverEdge = Edge.Top;
        /// <summary>
        /// Row scroll offsets of side edges laid out in rows; placeRows clamps each one on every
        /// layout and stores it back.
        /// </summary>
        readonly Dictionary<Edge, int> scrolls = new Dictionary<Edge, int>();
        /// <summary>
        /// Made only as edges first get tabs; the top edge never has an entry, since the form
        /// itself shows it.
        /// </summary>
        readonly Dictionary<Edge, EdgeWindow> edgeWindows = new Dictionary<Edge, EdgeWindow>();
        /// <summary>
        /// The layout from the last refresh, swapped whole; painting, hit tests, sliding and
        /// scrolling all read it.
        /// </summary>
        Dictionary<Edge, Band> bands = new Dictionary<Edge, Band>();
        /// <summary>
        /// The reason named for the current change; withContentSource restores the previous one
        /// afterwards, prepareDesktopSwitch leaves its own in place.
        /// </summary>
        string contentSource = "";
        /// <summary>
        /// Where the last press landed, in the pressed window's coordinates, for the drag threshold
        /// in mouseMove.
        /// </summary>
        Point pressAt;

        /// <summary>The tabs a drag is moving, in order; they are laid out last on their edge.</summary>
        public FSharpList<Tab> dragGroup { get; set; } = FSharpList<Tab>.Empty;
        /// <summary>Set while tabs dragged from elsewhere hover over the strip.</summary>
        public bool isReceiving { get; set; }
        /// <summary>Raised when a tab is dragged (pressed and moved beyond the drag size): the tab and the screen point.</summary>
        public readonly FSharpEvent<Tuple<Tab, Pt>> dragRequested = new FSharpEvent<Tuple<Tab, Pt>>();

        /// <summary>
        /// Sets up a borderless, double-buffered window outside the taskbar, and ties redraws to
        /// the group's and the edge settings' changes.
        /// </summary>
        public TabStrip(WindowGroup group)
        {
            this.group = group;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            StartPosition = FormStartPosition.Manual;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
            BackColor = Gap;
            // Pixels painted with Gap become see-through, so only the tab shapes show over what
            // lies beneath.
            TransparencyKey = Gap;
            // Reading Handle makes the window now, so hwnd and BeginInvoke in refresh work before
            // the strip is first shown.
            var h = Handle;
            // Each tick scrolls the edge that dragScrollAt chose by one step in scrollDir, as long
            // as that edge still has a band in rows.
            scrollTimer.Tick += (s, e) => { if (bands.TryGetValue(scrollEdge, out var b) && b.across != null) scrollBy(scrollEdge, b, scrollDir); };
            // Any change of the group's cell (and of the edge settings below) relays out and
            // redraws the strip.
            group.Cell.changed.AddHandler(new FSharpHandler<Unit>((s, e) => refresh()));
            TabEdgeSettings.changed.Publish.AddHandler(new FSharpHandler<Unit>((s, e) => refresh()));
        }

        /// <summary>The colour left see-through between and around the tabs.</summary>
        static readonly Color Gap = Color.FromArgb(1, 2, 3);
        /// <summary>
        /// Showing the strip does not take the focus from the window it sits on.
        /// </summary>
        protected override bool ShowWithoutActivation => true;
        protected override CreateParams CreateParams
        {
            get { var p = base.CreateParams; p.ExStyle |= 0x80 | 0x08000000; return p; } // WS_EX_TOOLWINDOW | WS_EX_NOACTIVATE
        }

        /// <summary>The strip's window; a disposed strip (the program ending) gives the handle it had.</summary>
        public IntPtr hwnd => IsDisposed ? lastHandle : Handle;
        /// <summary>
        /// Recorded on each handle creation so hwnd can still answer after disposal.
        /// </summary>
        IntPtr lastHandle;
        protected override void OnHandleCreated(EventArgs e) { base.OnHandleCreated(e); lastHandle = Handle; }
        /// <summary>
        /// Only the edge windows made so far; windowOf makes them when an edge first has tabs.
        /// </summary>
        public FSharpList<IntPtr> edgeHwnds => ListModule.OfSeq(edgeWindows.Values.Select(w => w.Handle));

        // ---- the tabs and their state, as the group sets them ----

        public Set2<Tab> tabs { get { lock (gate) return tabSet; } }
        /// <summary>
        /// F# lists never change, so the wrapped order cannot be altered through what is returned.
        /// </summary>
        public List2<Tab> visualOrder { get { lock (gate) return new List2<Tab>(FSharpOption<IEnumerable<Tab>>.Some(order)); } }

        /// <summary>
        /// A tab already present is ignored; a new one goes to the end of the visual order. Refresh
        /// runs after the lock is released, so layout and window work do not hold gate.
        /// </summary>
        public void addTab(Tab tab)
        {
            lock (gate)
            {
                if (tabSet.Contains(tab)) return;
                tabSet = tabSet.Add(tab);
                order = ListModule.Append(order, FSharpList<Tab>.Cons(tab, FSharpList<Tab>.Empty));
            }
            refresh();
        }

        /// <summary>
        /// Drops the tab from the order and from every per-tab table, including each colour type's
        /// entry, so the same tab added again starts without them; an unknown tab is a no-op.
        /// </summary>
        public void removeTab(Tab tab)
        {
            lock (gate)
            {
                if (!tabSet.Contains(tab)) return;
                tabSet = tabSet.Remove(tab);
                order = ListModule.Filter(FuncConvert.FromFunc<Tab, bool>(t => !t.Equals(tab)), order);
                infos.Remove(tab); names.Remove(tab); edges.Remove(tab); aligns.Remove(tab); pinned.Remove(tab); flashing.Remove(tab);
                // The matching keys are copied first, because removing entries while enumerating
                // the dictionary's keys throws.
                foreach (var k in colors.Keys.Where(k => k.Item1.Equals(tab)).ToList()) colors.Remove(k);
            }
            refresh();
        }

        /// <summary>The new order of the strip's tabs; tabs it leaves out keep their places after it.</summary>
        public void setVisualOrder(FSharpList<Tab> tabsInOrder)
        {
            lock (gate)
            {
                // Duplicates and unknown tabs are dropped, then the rest of the old order follows.
                // Example: order [A,B,C,D] and tabsInOrder [C,A,C,X] with X unknown give known
                // [C,A] and order [C,A,B,D].
                var known = ListModule.Filter(FuncConvert.FromFunc<Tab, bool>(t => tabSet.Contains(t)), ListModule.Distinct(tabsInOrder));
                order = ListModule.Append(known, ListModule.Filter(FuncConvert.FromFunc<Tab, bool>(t => !ListModule.Contains(t, known)), order));
            }
            refresh();
        }

        /// <summary>What the tab shows: its name, when it has one, else its window's title; and its icons.</summary>
        public TabInfo tabInfo(Tab tab) { lock (gate) { var i = titleInfo(tab); return names.TryGetValue(tab, out var n) ? new TabInfo(n, i.smallIcon, i.bigIcon) : i; } }
        /// <summary>The window's title and icons, as the group last set them.</summary>
        public TabInfo titleInfo(Tab tab) { lock (gate) return infos.TryGetValue(tab, out var i) ? i : new TabInfo("", null, null); }
        /// <summary>
        /// The lock covers only the store; refresh follows outside it, as in every setter here.
        /// </summary>
        public void setTabInfo(Tab tab, TabInfo info) { lock (gate) infos[tab] = info; refresh(); }
        public string tabText(Tab tab) => tabInfo(tab).text;
        /// <summary>
        /// A null option (None) removes the name, so the tab shows its window's title again.
        /// </summary>
        public void setTabName(Tab tab, FSharpOption<string> name)
        {
            lock (gate) { if (name == null) names.Remove(tab); else names[tab] = name.Value; }
            refresh();
        }

        /// <summary>
        /// Pinned tabs take the pinned width when laid out along a strip.
        /// </summary>
        public bool isPinned(Tab tab) { lock (gate) return pinned.Contains(tab); }
        public void pinTab(Tab tab) { lock (gate) pinned.Add(tab); refresh(); }
        public void unpinTab(Tab tab) { lock (gate) pinned.Remove(tab); refresh(); }

        /// <summary>
        /// None when the tab has no alignment of its own, so getTabAlign falls back to the edge's
        /// default.
        /// </summary>
        public FSharpOption<TabAlign> explicitTabAlignThreadSafe(Tab tab) { lock (gate) return aligns.TryGetValue(tab, out var a) ? FSharpOption<TabAlign>.Some(a) : null; }
        /// <summary>The tab's own alignment, else its edge's default one.</summary>
        public TabAlign getTabAlign(Tab tab) =>
            explicitTabAlignThreadSafe(tab)?.Value ?? (layoutOf(edgeOf(tab)).defaultAlign.Tag == TabEdges.Align.Tags.AlignEnd ? TabAlign.Right : TabAlign.Left);
        /// <summary>
        /// Stored per tab and cleared again by removeTab or clearTabAlign.
        /// </summary>
        public void setTabAlign(Tab tab, TabAlign align) { lock (gate) aligns[tab] = align; refresh(); }
        public void clearTabAlign(Tab tab) { lock (gate) aligns.Remove(tab); refresh(); }

        /// <summary>The edges tabs may sit on: all four.</summary>
        public TabEdges.Allowed allowedEdges => new TabEdges.Allowed(TabEdges.priority);

        /// <summary>
        /// A tab with no stored edge counts as on the top edge, and the result passes through
        /// TabEdges.fallback with the allowed edges.
        /// </summary>
        public Edge edgeOf(Tab tab) { lock (gate) return TabEdges.fallback(allowedEdges, edges.TryGetValue(tab, out var e) ? e : Edge.Top); }
        public void setTabEdge(Tab tab, Edge edge) { lock (gate) edges[tab] = edge; refresh(); }
        /// <summary>
        /// Moves all the tabs with a single refresh instead of one per tab.
        /// </summary>
        public void setTabsEdge(FSharpList<Tab> moving, Edge edge)
        {
            lock (gate) foreach (var t in moving) edges[t] = edge;
            refresh();
        }
        /// <summary>The tabs on the edge, in their order.</summary>
        public List2<Tab> bandOf(Edge edge) =>
            new List2<Tab>(FSharpOption<IEnumerable<Tab>>.Some(ListModule.Map(FuncConvert.FromFunc<TabEdges.Placed<Tab>, Tab>(p => p.id), TabEdges.band(edge, placed()))));

        /// <summary>Keeps a dragged block of tabs together: they move behind the first one in the visual order.</summary>
        public void prepareEdgeDragBlock(FSharpList<Tab> block)
        {
            // An empty block leaves the order as it is.
            if (block.IsEmpty) return;
            lock (gate)
            {
                // The other members of the block are taken out and the whole block goes where its
                // head stands. Example: order [A,B,C,D,E] and block [D,B] give rest [A,C,D,E],
                // then [A,C,D,B,E].
                var rest = ListModule.Filter(FuncConvert.FromFunc<Tab, bool>(t => !ListModule.Contains(t, block) || t.Equals(block.Head)), order);
                order = ListModule.Collect(FuncConvert.FromFunc<Tab, FSharpList<Tab>>(t => t.Equals(block.Head) ? block : FSharpList<Tab>.Cons(t, FSharpList<Tab>.Empty)), rest);
            }
            refresh();
        }

        /// <summary>While a drag holds the point over a side strip's scroll button, its rows scroll.</summary>
        public void dragScrollAt(Pt screenPt)
        {
            // Only bands in rows with scroll buttons count; the point's height in the band picks
            // the step: above the view scrolls up, at or past its end scrolls down. Example:
            // viewStart 16 and viewLength 200 give -1 at y 10, +1 at y 216, and none at y 100.
            foreach (var kv in bands)
            {
                var b = kv.Value;
                if (b.across == null || b.across.button <= 0 || !b.bounds.Contains(screenPt.x, screenPt.y)) continue;
                int y = screenPt.y - b.bounds.Y;
                int dir = y < b.across.viewStart ? -1 : y >= b.across.viewStart + b.across.viewLength ? 1 : 0;
                // The point is inside a band's visible rows, so the loop ends and scrolling stops
                // below.
                if (dir == 0) break;
                scrollEdge = kv.Key;
                scrollDir = dir;
                scrollTimer.Start();
                return;
            }
            // Reached when the point is over no band with buttons or inside the visible rows.
            stopDragScroll();
        }
        public void stopDragScroll() { scrollTimer.Stop(); scrollDir = 0; }
        /// <summary>
        /// While a drag holds the point over a scroll button, one step runs every 150 ms.
        /// </summary>
        readonly Timer scrollTimer = new Timer { Interval = 150 };
        Edge scrollEdge = Edge.Top;
        int scrollDir;

        /// <summary>
        /// None when no colour of that type is set for the tab.
        /// </summary>
        public FSharpOption<Color> getTabColor(Tab tab, TabColorType type) { lock (gate) return colors.TryGetValue(Tuple.Create(tab, type.Tag), out var c) ? FSharpOption<Color>.Some(c) : null; }
        public void setTabColor(Tab tab, TabColorType type, FSharpOption<Color> color)
        {
            // A null option (None) removes the colour, so the tab draws with the appearance's own.
            lock (gate) { var k = Tuple.Create(tab, type.Tag); if (color == null) colors.Remove(k); else colors[k] = color.Value; }
            refresh();
        }
        public void flashTab(Tab tab, bool on) { lock (gate) { if (on) flashing.Add(tab); else flashing.Remove(tab); } refresh(); }
        /// <summary>
        /// The whole set is replaced, not merged with the previous one.
        /// </summary>
        public void setDimmed(FSharpSet<Tab> tabsDimmed) { lock (gate) dimmed = tabsDimmed; refresh(); }
        public void setSelected(Set2<Tab> tabsSelected) { lock (gate) selected = tabsSelected; refresh(); }
        public Set2<Tab> selectedTabs { get { lock (gate) return selected; } }

        /// <summary>
        /// Setting it relays out at once, since it decides which tab draws on top.
        /// </summary>
        public List2<Tab> zorder { get { lock (gate) return zorderValue; } set { lock (gate) zorderValue = value; refresh(); } }
        public FSharpOption<Tab> foreground { get { lock (gate) return foregroundValue; } set { lock (gate) foregroundValue = value; refresh(); } }
        /// <summary>The desktop notice the group's strip view carries: a change redraws the strip.</summary>
        public FSharpOption<uint> desktopNoticeTick { get => noticeTick; set { noticeTick = value; refresh(); } }

        /// <summary>Runs f with source named as the reason the strip's content changes, then redraws.</summary>
        public T withContentSource<T>(string source, FSharpFunc<Unit, T> f)
        {
            // The previous source is restored in finally, so nested calls give back the outer
            // reason and a throwing f still leads to a redraw.
            string before = contentSource;
            contentSource = source;
            try { return f.Invoke(null); }
            finally { contentSource = before; refresh(); }
        }

        /// <summary>
        /// Shows the strip as it will be once a switch to another desktop is done: front on top,
        /// the tabs in zorder order and stack's tabs (the windows the switch brings) first.
        /// </summary>
        public void prepareDesktopSwitch(Tab front, List2<Tab> zorderAfter, FSharpList<Tab> stack, FSharpOption<string> reason)
        {
            // Sets the state for the switch without drawing; presentDesktopSwitch draws it.
            lock (gate)
            {
                // Example: zorderAfter [A,B,C,D], front C and stack [D,C] give rest [A,B], and the
                // new z-order [C,D,A,B] with C in front.
                var rest = ListModule.Filter(FuncConvert.FromFunc<Tab, bool>(t => !t.Equals(front) && !ListModule.Contains(t, stack)), zorderAfter.listValue);
                zorderValue = new List2<Tab>(FSharpOption<IEnumerable<Tab>>.Some(FSharpList<Tab>.Cons(front, ListModule.Append(ListModule.Filter(FuncConvert.FromFunc<Tab, bool>(t => !t.Equals(front)), stack), rest))));
                foregroundValue = FSharpOption<Tab>.Some(front);
                contentSource = reason == null ? "desktop-switch" : reason.Value;
            }
        }

        /// <summary>Draws what prepareDesktopSwitch set, at once.</summary>
        public void presentDesktopSwitch()
        {
            // Update paints the invalidated top window at once instead of waiting for its queued
            // paint, and the loop does the same for each edge window.
            refresh();
            Update();
            foreach (var w in edgeWindows.Values) w.Update();
        }

        // ---- appearance and layout ----

        static ISettings settings => GlobalServices.Services.get<ISettings>();
        /// <summary>
        /// The edge's layout from the stored settings, with TabEdges.newEdgeLayout of the edge as
        /// the base.
        /// </summary>
        static TabEdges.EdgeLayout layoutOf(Edge edge) =>
            TabEdgeSettings.layoutOf(TabEdgeSettings.valuesOf(settings.root, edge), TabEdges.newEdgeLayout(edge));

        /// <summary>The tab appearance at that scale: the default one, with the top edge's settings.</summary>
        public TabAppearanceInfo appearanceAt(double scale) => Dpi.scaleAppearance(scale, withValues(GlobalServices.Services.get<IProgram>().defaultTabAppearanceInfo, Edge.Top));

        /// <summary>The appearance a with the edge's sizes and shape from the settings, and the colours of the theme in use.</summary>
        internal static TabAppearanceInfo withValues(TabAppearanceInfo a, Edge edge)
        {
            // Each size with a stored value for the edge replaces the appearance's, the colours
            // come from withStoredColors, and the shape from edgeShape; margin, indent, padding,
            // icon and font sizes stay as they were.
            var v = TabEdgeSettings.valuesOf(settings.root, edge);
            a = ColorThemes.withStoredColors(settings.root, a);
            // The stored value when set, else the appearance's default.
            int I(FSharpOption<int> o, int d) => o == null ? d : o.Value;
            return new TabAppearanceInfo(I(v.tabHeightValue, a.tabHeight), a.tabMargin, I(v.tabPinnedTabWidthValue, a.tabPinnedTabWidth),
                v.tabPinnedTabWidthIconValue == null ? a.tabPinnedTabWidthIcon : v.tabPinnedTabWidthIconValue.Value, I(v.tabOverlapValue, a.tabOverlap),
                I(v.tabMaxWidthValue, a.tabMaxWidth), a.tabIndent, a.tabTextPadding, a.tabIconSize, a.tabFontSize,
                a.textNormal, a.textSelected, a.textHover, a.textTop, a.textCustom, a.fillNormal, a.fillSelected, a.fillHover, a.fillTop, a.fillFlash, a.borderNormal, a.borderSelected, a.borderHover, a.borderTop, a.borderCustom,
                TabEdgeSettings.edgeShape(edge, v, a.tabShape));
        }

        /// <summary>
        /// The window's DPI over 96: 96 gives 1.0 and 144 gives 1.5; Math.Max keeps it above zero
        /// when GetDpiForWindow returns 0.
        /// </summary>
        double scale => Math.Max(1, NativeWindowApi.GetDpiForWindow(Handle)) / 96.0;

        /// <summary>
        /// The close and pin button settings, each passed through normalize; a missing setting
        /// passes null.
        /// </summary>
        Tuple<string, string> buttonModes => Tuple.Create(TabButtonPolicy.normalize(settings.getValue("tabCloseButton")?.ToString()), TabButtonPolicy.normalize(settings.getValue("tabPinButton")?.ToString()));

        /// <summary>
        /// Every tab in visual order with its edge, its alignment (Right becomes AlignEnd, anything
        /// else AlignStart) and its pin. Monitor locks are reentrant, so the nested locks in edgeOf
        /// and getTabAlign do not block this thread.
        /// </summary>
        FSharpList<TabEdges.Placed<Tab>> placed()
        {
            lock (gate)
                return ListModule.Map(FuncConvert.FromFunc<Tab, TabEdges.Placed<Tab>>(t =>
                    new TabEdges.Placed<Tab>(t, edgeOf(t), getTabAlign(t).IsRight ? TabEdges.Align.AlignEnd : TabEdges.Align.AlignStart, pinned.Contains(t))), order);
        }

        /// <summary>
        /// Gathers what a sprite needs to draw the tab: its text and small icon, its three optional
        /// colours, and whether it is dimmed or flashing.
        /// </summary>
        TabDisplayInfo displayInfo(Tab t)
        {
            lock (gate)
            {
                var info = tabInfo(t);
                return new TabDisplayInfo(tabText(t), info.smallIcon, getTabColor(t, TabColorType.Fill), getTabColor(t, TabColorType.Underline), getTabColor(t, TabColorType.Border),
                    dimmed.Contains(t), flashing.Contains(t));
            }
        }

        /// <summary>
        /// Gives the part only when the hover or press is on this tab; any other tab draws with
        /// none.
        /// </summary>
        FSharpOption<TabPart> partOf(FSharpOption<Tuple<Tab, TabPart>> at, Tab t) =>
            at != null && at.Value.Item1.Equals(t) ? FSharpOption<TabPart>.Some(at.Value.Item2) : null;

        /// <summary>One edge's strip: where its window goes, and its tabs with their rectangles in the window.</summary>
        sealed class Band
        {
            /// <summary>
            /// inside: the band lies within the frame; rows: a side edge laid out in rows by
            /// placeRows; vertical: a side edge with turned tabs, drawn on a rotated canvas.
            /// </summary>
            public Edge edge; public Rectangle bounds; public bool inside, rows, vertical;
            /// <summary>A side edge's spec, as the snap room reads it.</summary>
            public TabEdgeLayout.EdgeSpec spec;
            /// <summary>
            /// Set only for bands in rows: their viewport, scroll, row count and scroll-button
            /// size.
            /// </summary>
            public AcrossLayout across;
            /// <summary>The lengths the tabs are laid out with along the strip.</summary>
            public TabEdges.StripLengths lengths;
            /// <summary>
            /// Each tab with its rectangle in the band's own coordinates (before turning, when
            /// vertical) and its sprite.
            /// </summary>
            public readonly List<Tuple<Tab, Rectangle, AcrossTabSprite<Tab>>> tabs = new List<Tuple<Tab, Rectangle, AcrossTabSprite<Tab>>>();
        }

        /// <summary>Places the strip's windows on the group's top window and redraws them.</summary>
        public void refresh()
        {
            // Nothing is shown before the decorator, made right after the group, takes the strip's clicks.
            if (IsDisposed || decorator == null) return;
            // A call from another thread is queued on the UI thread, which lets the state setters
            // run on any thread.
            if (InvokeRequired) { BeginInvoke(new Action(refresh)); return; }
            var newBands = new Dictionary<Edge, Band>();
            // A hidden or desktop-hidden group, or one with no tabs, leaves newBands empty, so
            // every window is hidden below.
            bool shown = group.isVisibleCell.value && !group.desktopHiddenCell.value && tabs.Count > 0;
            if (shown)
                foreach (var edge in TabEdges.priority)
                {
                    var band = layout(edge);
                    if (band != null) newBands[edge] = band;
                }
            // Swapped in only after every edge is laid out, so painting and hit tests never see a
            // half-built layout.
            bands = newBands;
            foreach (var edge in TabEdges.priority)
            {
                // The top edge uses the form itself; another edge gets a window only once it has a
                // band, so an edge that never had tabs has nothing to hide.
                Form w = edge.Tag == Edge.Tags.Top ? this : windowOf(edge, newBands.ContainsKey(edge));
                if (w == null) continue;
                if (newBands.TryGetValue(edge, out var b))
                {
                    // Set only when changed, so a refresh with the same layout does not move the
                    // window.
                    if (w.Bounds != b.bounds) w.Bounds = b.bounds;
                    if (!w.Visible) w.Show();
                    w.Invalidate();
                    TabGlassHost.follow(w.Handle);
                }
                else if (w.Visible) { w.Hide(); TabGlassHost.hide(w.Handle); }
            }
        }

        /// <summary>The height of the top edge's band, when tabs stand there (the room a snapped window leaves above it).</summary>
        internal FSharpOption<int> topBandHeight => bands.TryGetValue(Edge.Top, out var b) ? FSharpOption<int>.Some(b.bounds.Height) : null;

        /// <summary>The side edges' specs, whose outside bands need room beside a snapped window.</summary>
        internal FSharpList<TabEdgeLayout.EdgeSpec> edgeSpecs => ListModule.OfSeq(bands.Values.Where(b => b.spec != null).Select(b => b.spec));

        /// <summary>
        /// With create false, an edge that has no window yet gives null.
        /// </summary>
        EdgeWindow windowOf(Edge edge, bool create)
        {
            if (!edgeWindows.TryGetValue(edge, out var w) && create)
                edgeWindows[edge] = w = new EdgeWindow(this, edge);
            return w;
        }

        /// <summary>
        /// Returns null for an edge with no tabs, so refresh leaves it out of the bands.
        /// </summary>
        Band layout(Edge edge)
        {
            var mine = ListModule.Filter(FuncConvert.FromFunc<TabEdges.Placed<Tab>, bool>(p => p.edge.Equals(edge)), placed());
            if (mine.IsEmpty) return null;
            double s = scale;
            var a = Dpi.scaleAppearance(s, withValues(GlobalServices.Services.get<IProgram>().defaultTabAppearanceInfo, edge));
            var values = layoutOf(edge);
            // The maximized frame when there is one, else the placement bounds; width and height
            // are kept at least 1.
            var frame = group.maximizedFrameBounds?.Value ?? group.placementBounds;
            int fx = frame.pos.x, fy = frame.pos.y, fw = Math.Max(frame.size.w, 1), fh = Math.Max(frame.size.h, 1);
            var band = new Band { edge = edge };
            bool horizontalText = values.Label != null && values.Label.Value.Tag == TabEdges.SideText.Tags.Horizontal;
            if (TabEdges.runsHorizontally(edge))
            {
                bool top = edge.Tag == Edge.Tags.Top;
                // Inside when the edge is set to always inside, when the group is maximized or
                // fullscreen, or, for the top edge, when the point tabHeight above the frame's
                // middle lies on no screen (a frame at the top of its monitor).
                band.inside = values.direction.Tag == TabEdges.Direction.Tags.AlwaysInside || group.isMaximizedExport.value || group.isFullscreenExport.value
                    || (top && !Screen.AllScreens.Any(m => m.Bounds.Contains(fx + fw / 2, fy - a.tabHeight)));
                int h = a.tabHeight + a.tabMargin;
                // Example: fy 100, fh 600 and h 34 put an outside top band at 66, an inside one at
                // 100, an inside bottom band at 666 and an outside one at 700.
                int y = top ? (band.inside ? fy : fy - h) : (band.inside ? fy + fh - h : fy + fh);
                var d = band.inside ? values.insideDistance : values.outsideDistance;
                var r = TabEdgeLayout.inset(edge, d.Item1, d.Item2, fx, y, fw, h);
                band.bounds = new Rectangle(r.Item1, r.Item2, r.Item3, r.Item4);
                // Tabs open below for an outside top band and for an inside bottom band, and above
                // otherwise.
                placeAlong(band, mine, a, band.bounds.Width, band.bounds.Height, top != band.inside);
            }
            else
            {
                // Only box shapes get padding between rows.
                int bandGap = TabShape.isBox(a.tabShape) ? TabEdgeLayout.rowPadding(FuncConvert.FromFunc<int, int>(v => Dpi.px(s, v))) : 0;
                var margins = TabShape.sideMargins(a.tabMargin, bandGap);
                var rows = TabEdgeLayout.rowsWithMargins(FuncConvert.FromFunc<int, int>(v => Dpi.px(s, v)), a.tabHeight, a.tabOverlap, margins.Item1, margins.Item2);
                // Sideways text runs across the band, so it is as thick as the widest tab; turned
                // text needs only a tab's height.
                int thickness = horizontalText ? a.tabMaxWidth : a.tabHeight;
                var spec = new TabEdgeLayout.EdgeSpec(edge, values.direction, horizontalText, thickness,
                    horizontalText ? TabEdgeLayout.iconOnlyRow(FuncConvert.FromFunc<int, int>(v => Dpi.px(s, v)), rows) : a.tabHeight,
                    values.outsideDistance, values.insideDistance, 0);
                var monitors = ListModule.OfSeq(Screen.AllScreens.Select(m => Tuple.Create(m.Bounds.X, m.Bounds.Y, m.Bounds.Width, m.Bounds.Height)));
                // TabEdgeLayout.place decides the side band's rectangle and whether it sits
                // inside, given the monitors.
                var place = TabEdgeLayout.place(spec, fx, fy, fw, fh, monitors, FSharpList<Tuple<int, int, int, int>>.Empty);
                band.inside = place.inside;
                band.spec = spec;
                band.bounds = new Rectangle(place.rect.Item1, place.rect.Item2, place.rect.Item3, place.rect.Item4);
                // Sideways text gives rows; otherwise the tabs are laid out along the band as on
                // the top edge and drawn turned, opening below when the band is outside.
                if (horizontalText) placeRows(band, mine, a, rows, s, bandGap);
                else { band.vertical = true; placeAlong(band, mine, a, band.bounds.Height, band.bounds.Width, !band.inside); }
            }
            return band;
        }

        /// <summary>Tabs side by side along a strip of that length (rotated for a side edge with vertical text).</summary>
        void placeAlong(Band band, FSharpList<TabEdges.Placed<Tab>> mine, TabAppearanceInfo a, int length, int height, bool openBelow)
        {
            // count is at least 1, since layout returns early when the edge has no tabs.
            int count = mine.Length, overlap = a.tabOverlap;
            int pinnedWidth = a.tabPinnedTabWidthIcon ? TabEdgeLayout.iconOnlyWidth(TabEdgeLayout.rowPadding(FuncConvert.FromFunc<int, int>(v => Dpi.px(scale, v))), a.tabIconSize) : a.tabPinnedTabWidth;
            int pinnedCount = mine.Count(p => p.pinned);
            // n tabs overlapping each next one take the sum of their widths less (n - 1) overlaps.
            int free = length + (count - 1) * overlap - pinnedCount * pinnedWidth;
            // Example: length 800, 5 tabs with overlap 10 and one pinned tab 40 wide give free 800
            // + 40 - 40 = 800 and width 200, capped at tabMaxWidth. All tabs pinned skips the
            // division and uses tabMaxWidth.
            int width = Math.Max(1, Math.Min(a.tabMaxWidth, count == pinnedCount ? a.tabMaxWidth : free / (count - pinnedCount)));
            var strip = TabEdges.stripTabsOf(band.edge, mine);
            band.lengths = new TabEdges.StripLengths(length, overlap, pinnedWidth, width);
            // The start of each tab along the strip, from the lengths and the tabs in strip order.
            var starts = TabEdges.tabStartsAt(band.lengths, strip);
            foreach (var st in starts)
            {
                bool isPin = isPinned(st.Item1);
                int w = isPin ? pinnedWidth : width;
                // The icon is kept 2 pixels shorter than the tab and at most the appearance's icon
                // size.
                var sprite = spriteOf(st.Item1, a, new PixelSize(w, height), false, 0, Math.Min(a.tabIconSize, height - 2));
                band.tabs.Add(Tuple.Create(st.Item1, new Rectangle(st.Item2, 0, w, height), sprite));
            }
            // Stored per edge for paintBand, which draws after layout.
            tabOpenBelow[band.edge] = openBelow;
        }
        /// <summary>
        /// Written by each layout of an along band and read in paintBand for that edge.
        /// </summary>
        readonly Dictionary<Edge, bool> tabOpenBelow = new Dictionary<Edge, bool>();

        /// <summary>Tabs one above the other (AcrossLayout), scrolled when they do not fit.</summary>
        void placeRows(Band band, FSharpList<TabEdges.Placed<Tab>> mine, TabAppearanceInfo a, TabEdgeLayout.Rows rows, double s, int bandGap)
        {
            band.rows = true;
            var tabsOnEdge = ListModule.Map(FuncConvert.FromFunc<TabEdges.Placed<Tab>, Tab>(p => p.id), TabEdges.band(band.edge, mine));
            int count = tabsOnEdge.Length, length = band.bounds.Height, button = Dpi.px(s, 16);
            // view.Item1 is where the visible rows start and view.Item2 their length, leaving room
            // for the scroll buttons at 16 pixels scaled.
            var view = TabEdgeLayout.viewport(rows, count, length, button);
            // The stored offset is clamped to the current row count and view, so fewer tabs cannot
            // leave it past the end; it is written back.
            int scroll = TabEdgeLayout.clampScroll(rows, count, view.Item2, scrolls.TryGetValue(band.edge, out var sc) ? sc : 0);
            scrolls[band.edge] = scroll;
            band.lengths = new TabEdges.StripLengths(TabEdgeLayout.layoutLength(rows, count, view.Item2), rows.overlapValue, rows.lengthValue, rows.lengthValue);
            // True for an outside band on the left edge or an inside band on the right edge.
            bool standsOnRight = (band.edge.Tag == Edge.Tags.Left) != band.inside;
            var placedRows = new List<Tuple<Tab, int, int, AcrossTabSprite<Tab>>>();
            int i = 0;
            foreach (var t in tabsOnEdge)
            {
                var sprite = spriteOf(t, a, new PixelSize(band.bounds.Width, rows.lengthValue), standsOnRight, bandGap, rows.iconValue);
                // Example: viewStart 16, pitch 30 and scroll 45 put the third row (i 2) at 16 + 60
                // - 45 = 31.
                int y = view.Item1 + i++ * rows.pitch - scroll;
                placedRows.Add(Tuple.Create(t, y, 0, sprite));
                band.tabs.Add(Tuple.Create(t, new Rectangle(0, y, band.bounds.Width, rows.lengthValue), sprite));
            }
            var hidden = TabEdgeLayout.hiddenRows(rows, count, view.Item2, scroll);
            // Keeps everything hit tests, scrolling and slide need: the rows, the view, the
            // scroll, the button, the placed rows and the hidden row counts.
            band.across = new AcrossLayout(rows, view.Item1, view.Item2, scroll, view.Item1, count, band.bounds.Width, length,
                TabEdgeLayout.layoutLength(rows, count, view.Item2), ListModule.OfSeq(placedRows), hidden.Item1, hidden.Item2);
        }

        /// <summary>
        /// The sprite is built from the current state: on top when it heads the z-order, selected,
        /// button modes, display info, pin, side, hover and pressed parts, and scale; the icon side
        /// is at least 1.
        /// </summary>
        AcrossTabSprite<Tab> spriteOf(Tab t, TabAppearanceInfo a, PixelSize size, bool standsOnRight, int band, int iconSide) =>
            new AcrossTabSprite<Tab>(t, zorder.tryHead != null && zorder.tryHead.Value.Equals(t), selectedTabs.Contains(t), buttonModes, a, displayInfo(t), size,
                isPinned(t), standsOnRight, band, Math.Max(1, iconSide), partOf(hover, t), partOf(pressed, t), scale);

        // ---- drawing ----

        protected override void OnPaint(PaintEventArgs e) => paintBand(Edge.Top, e.Graphics);

        /// <summary>
        /// An edge without a band draws nothing. A vertical band is drawn as a horizontal strip on
        /// a canvas with width and height swapped, then turned into place.
        /// </summary>
        internal void paintBand(Edge edge, Graphics g)
        {
            if (!bands.TryGetValue(edge, out var band)) return;
            Bitmap canvas = band.vertical ? new Bitmap(Math.Max(1, band.bounds.Height), Math.Max(1, band.bounds.Width)) : null;
            var target = canvas == null ? g : Graphics.FromImage(canvas);
            // Gap clears to see-through, so only the tabs show.
            target.Clear(Gap);
            var top = zorder.tryHead;
            // The tab on top is drawn last, over the neighbours it overlaps.
            foreach (var p in band.tabs.OrderBy(p => top != null && p.Item1.Equals(top.Value) ? 1 : 0))
                using (var img = band.rows ? p.Item3.render : renderAlong(p.Item3, tabOpenBelow[edge]))
                    target.DrawImageUnscaled(img.bitmap, p.Item2.Location);
            // A band with scroll buttons gets an up triangle inside the top button and a down
            // triangle inside the bottom one, in the first tab's text colour.
            if (band.across != null && band.across.button > 0)
                using (var b = new SolidBrush(p0(band).textColor))
                {
                    int w = band.bounds.Width, bt = band.across.button;
                    target.FillPolygon(b, new[] { new Point(w / 2, 2), new Point(w / 2 - bt / 3, bt - 3), new Point(w / 2 + bt / 3, bt - 3) });
                    int y = band.bounds.Height - bt;
                    target.FillPolygon(b, new[] { new Point(w / 2, y + bt - 2), new Point(w / 2 - bt / 3, y + 3), new Point(w / 2 + bt / 3, y + 3) });
                }
            if (canvas != null)
            {
                target.Dispose();
                // The left edge turns 270 degrees and the right 90, so the strip's start lies at
                // the bottom on the left and at the top on the right; hitIn and slide undo the
                // same turn.
                canvas.RotateFlip(edge.Tag == Edge.Tags.Left ? RotateFlipType.Rotate270FlipNone : RotateFlipType.Rotate90FlipNone);
                g.DrawImageUnscaled(canvas, 0, 0);
                canvas.Dispose();
            }
        }

        /// <summary>
        /// A band always has at least one tab, since layout returns null for an empty edge.
        /// </summary>
        static AcrossTabSprite<Tab> p0(Band band) => band.tabs[0].Item3;

        /// <summary>A tab of a strip running along its edge: the shape opens downwards or upwards, toward the window.</summary>
        static Img renderAlong(AcrossTabSprite<Tab> s, bool openBelow)
        {
            // The outline's two height arguments swap with openBelow, so the shape opens toward
            // the window; the overlap passed is at least 1.
            var path = new GraphicsPath();
            float h = s.size.height;
            TabShape.addToPath(path, TabShape.outline(s.appearance.tabShape, s.size.width, openBelow ? h : -1, openBelow ? 0 : h - 1, Math.Max(1, s.appearance.tabOverlap)));
            var img = s.paint(path);
            // The children are drawn in reverse list order over the painted tab.
            foreach (var child in ListModule.Reverse(s.children))
                img.graphics.DrawImageUnscaled(Sprite.render(child.Item2).image, new Point(child.Item1.x, child.Item1.y));
            return img;
        }

        // ---- hit testing and the mouse ----

        /// <summary>The tab and its part under a screen point, on any of the strip's windows.</summary>
        public FSharpOption<Tuple<Tab, TabPart>> tryHit(Pt screenPt)
        {
            // The first band holding the point answers, with the point made local to it; a point
            // on no band gives none.
            foreach (var b in bands.Values)
                if (b.bounds.Contains(screenPt.x, screenPt.y))
                    return hitIn(b, new Point(screenPt.x - b.bounds.X, screenPt.y - b.bounds.Y));
            return null;
        }

        FSharpOption<Tuple<Tab, TabPart>> hitIn(Band band, Point local)
        {
            // Rows hand the hit to the AcrossLayout, which knows the scroll and the buttons.
            if (band.rows) return band.across.partAt(new PixelPoint(local.X, local.Y));
            // Undoes the turn from paintBand. Example: a left band 400 high maps local (10, 50) to
            // (349, 10).
            if (band.vertical)
                local = band.edge.Tag == Edge.Tags.Left ? new Point(band.bounds.Height - 1 - local.Y, local.X) : new Point(local.Y, band.bounds.Width - 1 - local.X);
            var top = zorder.tryHead;
            // The top tab is tested first, so it wins where it overlaps a neighbour, matching the
            // drawing order.
            foreach (var p in band.tabs.OrderBy(p => top != null && p.Item1.Equals(top.Value) ? 0 : 1))
                if (p.Item2.Contains(local))
                    return FSharpOption<Tuple<Tab, TabPart>>.Some(Tuple.Create(p.Item1, p.Item3.partAt(new PixelPoint(local.X - p.Item2.X, local.Y - p.Item2.Y))));
            return null;
        }

        /// <summary>The edge whose window h is; none for a strip that has closed (a drag may still hover it).</summary>
        public FSharpOption<Edge> edgeOfHwnd(IntPtr h)
        {
            // A disposed strip answers none, as the summary says.
            if (IsDisposed) return null;
            if (h == Handle) return FSharpOption<Edge>.Some(Edge.Top);
            foreach (var kv in edgeWindows) if (kv.Value.Handle == h) return FSharpOption<Edge>.Some(kv.Key);
            return null;
        }

        /// <summary>
        /// A drag at the screen point over moving's edge puts moving (with pivot the dragged tab)
        /// where the point is along it: the visual order and their alignment become the dropped ones.
        /// </summary>
        public void slide(FSharpList<Tab> moving, Tab pivot, Pt screenPt)
        {
            // Without lengths (no band for the pivot's edge yet) the strip is only refreshed.
            var edge = edgeOf(pivot);
            if (!bands.TryGetValue(edge, out var b) || b.lengths == null) { refresh(); return; }
            int x = screenPt.x - b.bounds.X, y = screenPt.y - b.bounds.Y;
            // The drop's position along the strip: in rows the height plus the scroll past the
            // view's start, on the left edge the turned length counted from the bottom, on the
            // right the height, and elsewhere the width.
            int at = b.rows ? y - b.across.viewStart + b.across.scroll
                : b.vertical ? (edge.Tag == Edge.Tags.Left ? b.bounds.Height - 1 - y : y) : x;
            var dropped = TabEdges.dropOnStripAt(b.lengths, edge, moving, pivot, at, placed());
            lock (gate)
                foreach (var p in dropped)
                    if (ListModule.Contains(p.id, moving)) aligns[p.id] = p.align.Tag == TabEdges.Align.Tags.AlignEnd ? TabAlign.Right : TabAlign.Left;
            // setVisualOrder takes the dropped order and refreshes.
            setVisualOrder(ListModule.Map(FuncConvert.FromFunc<TabEdges.Placed<Tab>, Tab>(p => p.id), dropped));
        }

        /// <summary>
        /// Asking for a side edge makes its window when it has none.
        /// </summary>
        public IntPtr hwndOf(Edge edge) => edge.Tag == Edge.Tags.Top ? Handle : windowOf(edge, true).Handle;

        /// <summary>
        /// The form's own input is the top edge's; EdgeWindow forwards its own edge's input the
        /// same way.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs e) => mouseMove(Edge.Top, e);
        protected override void OnMouseDown(MouseEventArgs e) => mouseDown(Edge.Top, e);
        protected override void OnMouseUp(MouseEventArgs e) => mouseUp(Edge.Top, e);
        protected override void OnMouseLeave(EventArgs e) => mouseLeave();
        protected override void OnMouseWheel(MouseEventArgs e) => mouseWheel(Edge.Top, e);

        /// <summary>
        /// An edge with no band gives no hit.
        /// </summary>
        FSharpOption<Tuple<Tab, TabPart>> hitAt(Edge edge, Point local) => bands.TryGetValue(edge, out var b) ? hitIn(b, local) : null;

        /// <summary>
        /// A drag starts only when the left button holds a press on a tab's background and the
        /// pointer moves past the system drag size on either axis. Example: with a 4 by 4 drag
        /// size, a press at (100, 10) dragged to (105, 10) starts one.
        /// </summary>
        internal void mouseMove(Edge edge, MouseEventArgs e)
        {
            var hit = hitAt(edge, e.Location);
            if (pressed != null && e.Button == MouseButtons.Left && pressed.Value.Item2.Equals(TabPart.TabBackground)
                && (Math.Abs(e.X - pressAt.X) > SystemInformation.DragSize.Width || Math.Abs(e.Y - pressAt.Y) > SystemInformation.DragSize.Height))
            {
                var tab = pressed.Value.Item1;
                // Clearing pressed keeps the later mouseUp from acting as a click on the tab.
                pressed = null;
                TabHover.leave();
                var p = Cursor.Position;
                // The drag gets the cursor's screen position, not the window's local point.
                dragRequested.Trigger(Tuple.Create(tab, new Pt(p.X, p.Y)));
                return;
            }
            // Options and tuples compare by value, so a move within the same part of the same tab
            // changes nothing.
            if (!Equals(hit, hover) || !hoverEdge.Equals(edge))
            {
                // The tooltip and preview follow the tab under the pointer (not its parts).
                if (hit == null) TabHover.leave();
                else if (hover == null || !hoverEdge.Equals(edge) || !hit.Value.Item1.Equals(hover.Value.Item1))
                    TabHover.enter(hit.Value.Item1.item, tabText(hit.Value.Item1), tabScreenBounds(bands[edge], hit.Value.Item1), edge);
                // Refreshed so the old and new hovered parts redraw.
                hover = hit; hoverEdge = edge; refresh();
            }
        }

        /// <summary>The tab's rectangle on screen; the whole strip where its tabs are turned or in rows.</summary>
        public Rectangle tabScreenBounds(Tab tab) => tabScreenBounds(bands[edgeOf(tab)], tab);
        /// <summary>
        /// Falls back to the whole band when the tab is in rows, turned, or not in the band.
        /// </summary>
        static Rectangle tabScreenBounds(Band b, Tab tab)
        {
            var p = b.rows || b.vertical ? null : b.tabs.FirstOrDefault(t => t.Item1.Equals(tab));
            return p == null ? b.bounds : new Rectangle(b.bounds.X + p.Item2.X, b.bounds.Y + p.Item2.Y, p.Item2.Width, p.Item2.Height);
        }

        /// <summary>
        /// Refreshes only when something was hovered, so leaving an empty strip redraws nothing.
        /// </summary>
        internal void mouseLeave() { TabHover.leave(); if (hover != null) { hover = null; refresh(); } }

        /// <summary>
        /// A press on no tab only scrolls, and only on a band with scroll buttons: above the view
        /// one row up, past its end one row down, in between nothing.
        /// </summary>
        internal void mouseDown(Edge edge, MouseEventArgs e)
        {
            TabHover.leave();
            var hit = hitAt(edge, e.Location);
            if (hit == null)
            {
                if (bands.TryGetValue(edge, out var b) && b.across != null && b.across.button > 0)
                    scrollBy(edge, b, e.Y < b.across.viewStart ? -1 : e.Y >= b.across.viewStart + b.across.viewLength ? 1 : 0);
                return;
            }
            pressAt = e.Location;
            pressed = hit;
            // A left press selects at once, with Ctrl and Shift passed on; a press on close or pin
            // waits for release over the same part.
            if (e.Button == MouseButtons.Left && !hit.Value.Item2.Equals(TabPart.TabClose) && !hit.Value.Item2.Equals(TabPart.TabPin))
                decorator?.tabClick(hit.Value.Item1, (ModifierKeys & Keys.Control) != 0, (ModifierKeys & Keys.Shift) != 0);
            refresh();
        }

        /// <summary>
        /// The press always ends and redraws, but acts only when released over the tab that was
        /// pressed.
        /// </summary>
        internal void mouseUp(Edge edge, MouseEventArgs e)
        {
            var hit = hitAt(edge, e.Location);
            var down = pressed;
            pressed = null;
            refresh();
            if (hit == null || down == null || !hit.Value.Item1.Equals(down.Value.Item1)) return;
            var screen = Cursor.Position;
            // Right and middle buttons act on any part of the tab; the left button needs the same
            // part as the press, and only close and pin act on release.
            if (e.Button == MouseButtons.Right) decorator?.tabMenu(hit.Value.Item1, new Pt(screen.X, screen.Y));
            else if (e.Button == MouseButtons.Middle) decorator?.closeTab(hit.Value.Item1);
            else if (e.Button == MouseButtons.Left && hit.Value.Item2.Equals(down.Value.Item2))
            {
                if (hit.Value.Item2.Equals(TabPart.TabClose)) decorator?.closeTab(hit.Value.Item1);
                else if (hit.Value.Item2.Equals(TabPart.TabPin)) decorator?.togglePin(hit.Value.Item1);
            }
        }

        /// <summary>
        /// Only bands in rows scroll; wheelScroll turns the wheel delta into the new offset, which
        /// the next layout clamps.
        /// </summary>
        internal void mouseWheel(Edge edge, MouseEventArgs e)
        {
            if (!bands.TryGetValue(edge, out var b) || b.across == null) return;
            scrolls[edge] = TabEdgeLayout.wheelScroll(b.across.rows, b.across.count, b.across.viewLength, b.across.scroll, e.Delta);
            refresh();
        }

        /// <summary>
        /// A step of 0 does nothing; any positive step scrolls down one step and any negative one
        /// up.
        /// </summary>
        void scrollBy(Edge edge, Band b, int rowsDown)
        {
            if (rowsDown == 0) return;
            scrolls[edge] = TabEdgeLayout.rowScroll(b.across.rows, b.across.count, b.across.viewLength, b.across.scroll, rowsDown > 0);
            refresh();
        }

        /// <summary>
        /// The timer and the edge windows go with the strip, since they are separate forms it made,
        /// not child controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing) { scrollTimer.Dispose(); foreach (var w in edgeWindows.Values) w.Dispose(); }
            base.Dispose(disposing);
        }

        /// <summary>The window of one of the other edges' strips.</summary>
        sealed class EdgeWindow : Win32.Forms.AppForm
        {
            /// <summary>
            /// Styled like the strip's own window; its painting and input go back to the strip with
            /// its edge.
            /// </summary>
            readonly TabStrip strip; readonly Edge edge;
            internal EdgeWindow(TabStrip strip, Edge edge)
            {
                this.strip = strip; this.edge = edge;
                FormBorderStyle = FormBorderStyle.None;
                ShowInTaskbar = false;
                StartPosition = FormStartPosition.Manual;
                SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint, true);
                BackColor = Gap;
                TransparencyKey = Gap;
            }
            protected override bool ShowWithoutActivation => true;
            protected override CreateParams CreateParams { get { var p = base.CreateParams; p.ExStyle |= 0x80 | 0x08000000; return p; } }
            protected override void OnPaint(PaintEventArgs e) => strip.paintBand(edge, e.Graphics);
            protected override void OnMouseMove(MouseEventArgs e) => strip.mouseMove(edge, e);
            protected override void OnMouseDown(MouseEventArgs e) => strip.mouseDown(edge, e);
            protected override void OnMouseUp(MouseEventArgs e) => strip.mouseUp(edge, e);
            protected override void OnMouseLeave(EventArgs e) => strip.mouseLeave();
            protected override void OnMouseWheel(MouseEventArgs e) => strip.mouseWheel(edge, e);
        }
    }
}
