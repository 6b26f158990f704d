using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using EventBindings;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using N = Qualerel.TabGlassHostNative;

namespace Qualerel
{
    public static partial class TabGlassHost
    {
        /// <summary>
        /// The host thread: the dispatcher queue, the compositor with its desktop interop and the
        /// host backdrop brush, the optional readers of the conditions, then the message loop until
        /// shutdown; afterwards every backdrop and preview is given back. A start that fails
        /// leaves the reason in startState (the strips then keep their plain colour).
        /// </summary>
        internal static void RunHostThread(Unit unitVar0)
        {
            startState = TabGlassWay.Start.Starting;
            try
            {
                IntPtr queue = IntPtr.Zero;
                N.check("dispatcher-queue", N.CreateDispatcherQueueController(new N.DispatcherQueueOptions { dwSize = 12, threadType = 2, apartmentType = 2 }, ref queue));
                controller = queue;
                compositor = N.withString("Windows.UI.Composition.Compositor", HandleConverter.Instance);
                desktopInterop = N.queryInterface("desktop-interop", compositor, N.IID_ICompositorDesktopInterop);
                IntPtr compositor3 = N.queryInterface("compositor3", compositor, N.IID_ICompositor3), backdrop = IntPtr.Zero;
                try
                {
                    N.check("backdrop-brush", N.method<N.GetObjectCall>(compositor3, N.ICompositor3_CreateHostBackdropBrush).Invoke(compositor3, ref backdrop));
                    brush = N.queryInterface("brush", backdrop, N.IID_ICompositionBrush);
                }
                finally
                {
                    N.release(backdrop);
                    N.release(compositor3);
                }
                startOptional();
                invoker = InvokerService.invoker;
                publishConditions();
                startState = TabGlassWay.Start.Ready;
            }
            catch (Exception e)
            {
                startState = TabGlassWay.Start.NewFailed(reason(e));
                releaseHost();
                notify();
                return;
            }
            notify();
            Application.Run();
            closing = true;
            foreach (IntPtr strip in slots.Keys.ToList()) unmake(strip);
            foreach (FSharpFunc<Unit, Unit> cleanup in previewCleanups.Values.ToList()) cleanup.Invoke(null);
            releaseHost();
        }

        /// <summary>Gives back what the host thread made; the dispatcher queue is shut down, pumping messages until it is or the deadline passes.</summary>
        static void releaseHost()
        {
            foreach (IntPtr p in new[] { brush, desktopInterop, compositor, capabilities, uiSettings, powerManager }) N.release(p);
            brush = desktopInterop = compositor = capabilities = uiSettings = powerManager = IntPtr.Zero;
            if (controller == IntPtr.Zero) return;
            IntPtr action = IntPtr.Zero;
            var info = new FSharpRef<IntPtr>(IntPtr.Zero);
            try
            {
                N.check("shutdown-queue", N.method<N.GetObjectCall>(controller, N.IDispatcherQueueController_ShutdownQueueAsync).Invoke(controller, ref action));
                info.contents = N.queryInterface("async-info", action, N.IID_IAsyncInfo);
                FSharpFunc<Unit, bool> done = new InfoEqualsOneCheck(info);
                var msg = new N.Msg();
                while (!done.Invoke(null) && ShutdownDeadline.remaining() > 0)
                {
                    N.MsgWaitForMultipleObjects(0, IntPtr.Zero, false, (uint)ShutdownDeadline.remaining(), N.QS_ALLINPUT);
                    while (N.PeekMessage(ref msg, IntPtr.Zero, 0, 0, N.PM_REMOVE))
                    {
                        N.TranslateMessage(ref msg);
                        N.DispatchMessage(ref msg);
                    }
                }
            }
            catch (Exception)
            {
            }
            N.release(info.contents);
            N.release(action);
            N.release(controller);
            controller = IntPtr.Zero;
        }

        /// <summary>An optional WinRT object (a reader of the conditions); zero when it cannot be had.</summary>
        internal static IntPtr ActivateOptional(string name, FSharpFunc<Unit, IntPtr> make)
        {
            try
            {
                return make.Invoke(null);
            }
            catch (Exception)
            {
                return IntPtr.Zero;
            }
        }

        /// <summary>A property read through reader (HRESULT and value); None without the object or when the read fails.</summary>
        internal static FSharpOption<T> readProperty<T>(IntPtr instance, string name, FSharpFunc<IntPtr, Tuple<int, T>> reader)
        {
            if (instance == IntPtr.Zero) return null;
            try
            {
                Tuple<int, T> read = reader.Invoke(instance);
                return read.Item1 >= 0 ? FSharpOption<T>.Some(read.Item2) : null;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// The conditions now: transparency effects (UISettings, on when unknown), high contrast,
        /// battery saver, the energy saver status, a remote session, and what the compositor says
        /// of effects; with their description.
        /// </summary>
        internal static Tuple<TabGlassWay.Conditions, string> readConditions()
        {
            var power = new N.SystemPowerStatus();
            bool saver = N.GetSystemPowerStatus(ref power) && (power.SystemStatusFlag & 1) != 0;
            var c = new TabGlassWay.Conditions(OptionModule.DefaultValue(true, readBoolean(uiSettings, N.IUISettings4_get_AdvancedEffectsEnabled, "advanced-effects")),
                SystemInformation.HighContrast, saver, readProperty(powerManager, "energy-saver", IntPairReader.Instance),
                N.GetSystemMetrics(N.SM_REMOTESESSION) != 0,
                readBoolean(capabilities, N.ICompositionCapabilities_AreEffectsSupported, "effects-supported"),
                readBoolean(capabilities, N.ICompositionCapabilities_AreEffectsFast, "effects-fast"));
            return Tuple.Create(c, TabGlassWay.describe(c));
        }

        /// <summary>Adds one glass sprite with the backdrop brush on top of the composition's children (host thread).</summary>
        internal static void addSprite(Composition c)
        {
            IntPtr sprite = IntPtr.Zero;
            N.check("sprite", N.method<N.GetObjectCall>(compositor, N.ICompositor_CreateSpriteVisual).Invoke(compositor, ref sprite));
            IntPtr visual = IntPtr.Zero;
            try
            {
                N.putObject("sprite-brush", sprite, N.ISpriteVisual_put_Brush, brush);
                visual = N.queryInterface("sprite-visual", sprite, N.IID_IVisual);
                N.putObject("insert", c.children, N.IVisualCollection_InsertAtTop, visual);
            }
            catch (Exception)
            {
                N.release(visual);
                N.release(sprite);
                throw;
            }
            c.spriteVisuals.Add(Tuple.Create(visual, sprite));
        }

        /// <summary>The window region of h becomes the union of rects; the reason when it can not.</summary>
        internal static FSharpOption<string> setRegion(IntPtr h, FSharpList<Rectangle> rects)
        {
            FSharpOption<string> refused = TabGlassWay.maskRefused(rects.Length, MaxRects);
            if (refused != null) return refused;
            IntPtr region = N.CreateRectRgn(0, 0, 0, 0);
            foreach (Rectangle r in rects)
            {
                IntPtr part = N.CreateRectRgn(r.Left, r.Top, r.Right, r.Bottom);
                int kind = N.CombineRgn(region, region, part, N.RGN_OR);
                N.DeleteObject(part);
                if (kind == N.ERROR_RGN)
                {
                    N.DeleteObject(region);
                    return FSharpOption<string>.Some("region-combine");
                }
            }
            if (N.SetWindowRgn(h, region, true) == 0)
            {
                N.DeleteObject(region);
                return FSharpOption<string>.Some("region-set");
            }
            return null;
        }

        /// <summary>Makes a strip's backdrop on the host thread: its window, target and root; then the strip's thread places it.</summary>
        internal static void make(Slot slot)
        {
            if (slot.releasedFlag || closing) return;
            var window = new NativeWindow();
            window.CreateHandle(new CreateParams { Style = unchecked((int)0x80000000), ExStyle = 0x08000000 | 0x80 | 0x00200000 });
            var c = new Composition(window);
            compositions[c.hostWindow] = c;
            TabGlassBackdrops.register(c.hostWindow);
            try
            {
                int on = 1;
                N.DwmSetWindowAttribute(c.hostWindow, N.DWMWA_USE_HOSTBACKDROPBRUSH, ref on, 4);
                N.check("target", N.method<N.CreateDesktopWindowTargetCall>(desktopInterop, N.ICompositorDesktopInterop_CreateDesktopWindowTarget).Invoke(desktopInterop, c.hostWindow, 0, ref c.target));
                N.check("root", N.method<N.GetObjectCall>(compositor, N.ICompositor_CreateContainerVisual).Invoke(compositor, ref c.root));
                putRoot(c.target, c.root);
                N.check("children", N.method<N.GetObjectCall>(c.root, N.IContainerVisual_get_Children).Invoke(c.root, ref c.children));
                if (!MarkSlotMade(slot, c, null))
                {
                    destroy(c);
                    return;
                }
                slot.preparingFlag = false;
                slot.invokerRef.tryAsyncInvoke(new SlotHolder(slot));
            }
            catch (Exception e)
            {
                destroy(c);
                slot.preparingFlag = false;
                MarkSlotFailed(slot, e, null);
                slot.invokerRef.tryAsyncInvoke(new SlotFailureAction(slot, reason(e)));
            }
        }

        /// <summary>The target shows the root visual (container) as its root.</summary>
        static void putRoot(IntPtr target, IntPtr container)
        {
            IntPtr visual = N.queryInterface("root-visual", container, N.IID_IVisual), t = IntPtr.Zero;
            try
            {
                t = N.queryInterface("target", target, N.IID_ICompositionTarget);
                N.putObject("put-root", t, N.ICompositionTarget_put_Root, visual);
            }
            finally
            {
                N.release(t);
                N.release(visual);
            }
        }

        /// <summary>Gives back a backdrop's composition objects and destroys its window (host thread).</summary>
        static void destroy(Composition c)
        {
            compositions.Remove(c.hostWindow);
            foreach (Tuple<IntPtr, IntPtr> sp in c.spriteVisuals)
            {
                ReleaseVisual(sp.Item1, null);
                ReleaseSprite(sp.Item2, null);
            }
            c.spriteVisuals.Clear();
            ReleasePointer(c.children, null);
            ReleasePointer(c.root, null);
            if (c.target != IntPtr.Zero) ClosePointer(c.target, null);
            ReleasePointer(c.target, null);
            TabGlassBackdrops.unregister(c.hostWindow);
            c.window.DestroyHandle();
        }

        /// <summary>Drops a strip's slot and its backdrop (host thread).</summary>
        internal static void unmake(IntPtr strip)
        {
            Slot slot;
            if (!slots.TryRemove(strip, out slot)) return;
            slot.releasedFlag = true;
            Composition c;
            if (compositions.TryGetValue(slot.ownedHandle, out c)) destroy(c);
        }

        /// <summary>The glass sprites take the rectangles the strip last asked for (host thread).</summary>
        internal static void takeSprites(Slot slot)
        {
            FSharpOption<FSharpList<Rectangle>> rects = TakePendingRects(slot, null);
            Composition c;
            if (rects == null || !compositions.TryGetValue(slot.ownedHandle, out c)) return;
            try
            {
                cut(c, rects.Value);
            }
            catch (Exception e)
            {
                MarkSlotFailed(slot, e, null);
            }
        }

        /// <summary>
        /// Runs work on the backdrop window in the host thread and waits for it (at most 1 s). None
        /// when it could not be posted or did not finish in time (the slot then breaks).
        /// </summary>
        static FSharpOption<bool> onHost(Slot slot, FSharpFunc<IntPtr, bool> work)
        {
            var completed = new ManualResetEvent(false);
            var result = new FSharpRef<FSharpOption<bool>>(null);
            var cancelled = new FSharpRef<bool>(false);
            object gate = new object();
            if (!post(new CompletionWaiter(slot, work, gate, completed, result, cancelled))) return null;
            completed.WaitOne(1000);
            lock (gate)
            {
                FSharpOption<bool> read = ReadWaitResult(result, cancelled, null);
                if (read == null) MarkHostCallTimeout(slot, null);
                return read;
            }
        }

        /// <summary>Takes a slot's backdrop off the screen; true when it was hidden now.</summary>
        internal static bool hideSlot(string why, Slot slot)
        {
            bool wasShown = slot.shownFlag;
            slot.shownFlag = false;
            slot.boundsRect = Rectangle.Empty;
            return IsSlotMade(slot, null) && wasShown && OptionModule.DefaultValue(false, onHost(slot, HandlePredicate.Instance));
        }

        /// <summary>
        /// One placing of a strip's backdrop: the strip's rectangle, directly below the strip, in
        /// its layer (topmost or not), glass over the whole strip. The reason when the strip or the
        /// backdrop is not where it should be.
        /// </summary>
        internal static FSharpOption<string> placeOnce(string at, Slot slot)
        {
            IntPtr strip = slot.stripHandle;
            if (!IsSlotMade(slot, null)) return FSharpOption<string>.Some("backdrop-missing");
            if (!N.IsWindowVisible(strip) || cloaked(strip))
            {
                hideSlot(at, slot);
                return FSharpOption<string>.Some("strip-hidden");
            }
            var r = new N.WinRect();
            if (!N.GetWindowRect(strip, ref r)) return FSharpOption<string>.Some("strip-gone");
            Rectangle bounds = Rectangle.FromLTRB(r.left, r.top, r.right, r.bottom);
            bool moved = bounds != slot.boundsRect, below = N.GetWindow(strip, N.GW_HWNDNEXT) == slot.ownedHandle;
            if (topmost(strip) != topmost(slot.ownedHandle)) below = false;
            if (!TabGlassWay.placeNeeded(below, moved, slot.shownFlag)) return null;
            slot.placingFlag = true;
            try
            {
                if (moved)
                {
                    FSharpList<Rectangle> rects = FSharpList<Rectangle>.Cons(new Rectangle(Point.Empty, bounds.Size), FSharpList<Rectangle>.Empty);
                    var error = new FSharpRef<FSharpOption<string>>(null);
                    if (!OptionModule.DefaultValue(false, onHost(slot, new RegionSetter(rects, error)))) return error.contents ?? FSharpOption<string>.Some("region-failed");
                    slot.regionRects = FSharpOption<FSharpList<Rectangle>>.Some(rects);
                    if (StorePendingRects(rects, slot, null)) post(new TakeSpritesAction(slot));
                }
                if (!OptionModule.DefaultValue(false, onHost(slot, new WindowPositioner(slot, strip, bounds, below, moved)))) return FSharpOption<string>.Some("layer-mismatch");
                slot.shownFlag = true;
                slot.boundsRect = bounds;
                return OptionModule.DefaultValue(false, onHost(slot, new StripBounds(strip, bounds))) ? null : FSharpOption<string>.Some("not-below-strip");
            }
            finally
            {
                slot.placingFlag = false;
            }
        }

        /// <summary>
        /// A strip moved, showed or came forward (on the strip's thread): its backdrop is made if
        /// it has none and placed below it. While the compositor can not be used, or the strip is
        /// gone, it has none (the strip keeps its plain colour).
        /// </summary>
        internal static void followAt(string at, IntPtr strip)
        {
            if (closing) return;
            Slot slot;
            if (!N.IsWindow(strip))
            {
                if (slots.TryGetValue(strip, out slot))
                {
                    slot.releasedFlag = true;
                    OptionModule.Iterate(DisposableCloser.Instance, slot.cloakGuard);
                    if (!post(new UnmakeAction(strip))) slots.TryRemove(strip, out slot);
                }
                return;
            }
            if (unavailable() != null)
            {
                hide(strip);
                return;
            }
            slot = slots.GetOrAdd(strip, h => new Slot { stripHandle = h, invokerRef = InvokerService.invoker, threadNumber = Thread.CurrentThread.ManagedThreadId, stateValue = SlotState.Making });
            slot.wantedFlag = true;
            if (TryAdvanceRetry(slot, null) && slot.stateValue is SlotState.Broken) slot.stateValue = SlotState.Making;
            if (!IsSlotMade(slot, null))
            {
                if (slot.stateValue.IsMaking && !slot.preparingFlag && !IsSlotWaiting(slot, null))
                {
                    slot.preparingFlag = true;
                    if (!post(new MakeAction(slot)))
                    {
                        slot.preparingFlag = false;
                        MarkHostNotReady(slot, null);
                    }
                }
                return;
            }
            FSharpOption<string> why = place(at, slot);
            if (why != null && TabGlassWay.transientFailure(why.Value)) ScheduleTransientRetry(slot, why.Value, null);
        }

        /// <summary>A strip's cloak changed: a cloaked strip's backdrop goes at once (it comes back with the follow after the notice).</summary>
        internal static void cloakChanged(IntPtr strip)
        {
            Slot s;
            if (slots.TryGetValue(strip, out s) && cloaked(strip)) hideSlot("strip-cloaked", s);
        }

        internal sealed partial class HandleIdentity
        {
            /// <summary>The compositor's capabilities for the current view, from the class's statics.</summary>
            public override IntPtr Invoke(IntPtr className)
            {
                Guid iid = N.IID_ICompositionCapabilitiesStatics;
                IntPtr statics = IntPtr.Zero, result = IntPtr.Zero;
                N.check("capabilities-statics", N.RoGetActivationFactory(className, ref iid, ref statics));
                try { N.check("capabilities", N.method<N.GetObjectCall>(statics, N.ICompositionCapabilitiesStatics_GetForCurrentView).Invoke(statics, ref result)); }
                finally { N.release(statics); }
                return result;
            }
        }

        internal sealed partial class UiSettingsHandle
        {
            /// <summary>A UISettings object, as IUISettings4.</summary>
            public override IntPtr Invoke(IntPtr className) => activateAs(className, N.IID_IUISettings4, "ui-settings");
        }

        internal sealed partial class PowerManagerHandle
        {
            /// <summary>The PowerManager statics.</summary>
            public override IntPtr Invoke(IntPtr className)
            {
                Guid iid = N.IID_IPowerManagerStatics;
                IntPtr statics = IntPtr.Zero;
                N.check("power-manager", N.RoGetActivationFactory(className, ref iid, ref statics));
                return statics;
            }
        }

        internal sealed partial class HandleConverter
        {
            /// <summary>A Compositor, as ICompositor.</summary>
            public override IntPtr Invoke(IntPtr className) => activateAs(className, N.IID_ICompositor, "compositor");
        }

        /// <summary>An instance of the WinRT class, as interface iid.</summary>
        static IntPtr activateAs(IntPtr className, Guid iid, string step)
        {
            IntPtr instance = IntPtr.Zero;
            N.check(step, N.RoActivateInstance(className, ref instance));
            try { return N.queryInterface(step, instance, iid); }
            finally { N.release(instance); }
        }

        internal sealed partial class ThreadFactory
        {
            /// <summary>Starts the host thread (a background STA thread).</summary>
            public override Thread Invoke(Unit unitVar0)
            {
                var thread = new Thread(StartupInvoker.Invoke) { IsBackground = true, Name = "Glass host" };
                thread.SetApartmentState(ApartmentState.STA);
                thread.Start();
                return thread;
            }
        }

        internal sealed partial class SlotFailureAction
        {
            /// <summary>On the strip's thread: the backdrop could not be made; its listeners hear of it.</summary>
            public override Unit Invoke(Unit unitVar0)
            {
                hideSlot(why, slot);
                foreach (FSharpFunc<IntPtr, Unit> listener in GetStripListeners(slot, null)) listener.Invoke(slot.stripHandle);
                return null;
            }
        }

        internal sealed partial class SlotHolder
        {
            /// <summary>On the strip's thread: the backdrop was made; it is placed, and the listeners hear of it.</summary>
            public override Unit Invoke(Unit unitVar0)
            {
                followAt("made", slot.stripHandle);
                foreach (FSharpFunc<IntPtr, Unit> listener in GetStripListeners(slot, null)) listener.Invoke(slot.stripHandle);
                return null;
            }
        }

        internal sealed partial class CompletionWaiter
        {
            /// <summary>On the host thread: the work on the slot's backdrop window, its result handed to the waiter.</summary>
            public override Unit Invoke(Unit unitVar0)
            {
                bool ok;
                try
                {
                    ok = !slot.releasedFlag && work.Invoke(slot.ownedHandle);
                }
                catch (Exception)
                {
                    lock (gate) CompleteWaitAsFalse(completed, result, cancelled, null);
                    return null;
                }
                lock (gate) CompleteWaitWithResult(completed, ok, result, cancelled, null);
                return null;
            }
        }

        internal sealed partial class HandlePredicate
        {
            /// <summary>Hides the window without moving it or changing its order.</summary>
            public override bool Invoke(IntPtr h) => N.SetWindowPos(h, IntPtr.Zero, 0, 0, 0, 0, TabGlassWay.hideFlags);
        }

        internal sealed partial class StripBounds
        {
            /// <summary>Whether h lies directly below the strip, with the strip's bounds.</summary>
            public override bool Invoke(IntPtr h)
            {
                var r = new N.WinRect();
                return N.GetWindow(strip, N.GW_HWNDNEXT) == h && N.GetWindowRect(h, ref r) && Rectangle.FromLTRB(r.left, r.top, r.right, r.bottom) == bounds;
            }
        }

        internal sealed partial class PostBackCallback
        {
            /// <summary>After a cloak notice settled: the backdrop follows the strip again if it is still wanted.</summary>
            public override Unit Invoke(Unit unitVar0)
            {
                slot.cloakGuard = null;
                if (slot.wantedFlag && !slot.releasedFlag) followAt("cloak", strip);
                return null;
            }
        }

        public partial class PreviewSurface
        {
            /// <summary>A glass surface for the window hwnd (the snap preview in glass mode), made on its first render.</summary>
            public PreviewSurface(IntPtr hwnd)
            {
                this.hwnd = hwnd;
                gate = new object();
                key = new object();
                sprites = new List<Tuple<IntPtr, IntPtr>>();
                wanted = Tuple.Create(System.Drawing.Size.Empty, 0u);
            }

            /// <summary>
            /// On the host thread: the surface at the size and tint last asked for (ARGB), made on
            /// first use (glass sprite with a tint sprite over it). A failure ends the surface.
            /// </summary>
            internal void render()
            {
                FSharpOption<Tuple<System.Drawing.Size, uint>> want = TakePreviewWanted(this, null);
                if (want == null) return;
                lock (gate)
                {
                    try
                    {
                        if (status == 0)
                        {
                            N.check("preview-target", N.method<N.CreateDesktopWindowTargetCall>(desktopInterop, N.ICompositorDesktopInterop_CreateDesktopWindowTarget).Invoke(desktopInterop, hwnd, 0, ref target));
                            N.check("preview-root", N.method<N.GetObjectCall>(compositor, N.ICompositor_CreateContainerVisual).Invoke(compositor, ref root));
                            putRoot(target, root);
                            N.check("preview-children", N.method<N.GetObjectCall>(root, N.IContainerVisual_get_Children).Invoke(root, ref children));
                            backdrop = sprite(brush);
                            tint = sprite(IntPtr.Zero);
                            previewCleanups[key] = new PreviewCleanupAction { @this = this };
                            status = 1;
                        }
                        foreach (Tuple<IntPtr, IntPtr> sp in sprites)
                            N.checkQuiet("preview-size", N.method<N.PutVector2Call>(sp.Item1, N.IVisual_put_Size).Invoke(sp.Item1, new N.Vector2(want.Value.Item1.Width, want.Value.Item1.Height)));
                        uint argb = want.Value.Item2;
                        if (tintColor == null || tintColor.Value != argb)
                        {
                            IntPtr colorBrush = IntPtr.Zero, brush = IntPtr.Zero;
                            uint color = (argb >> 24) | ((argb >> 16) & 0xFF) << 8 | ((argb >> 8) & 0xFF) << 16 | (argb & 0xFF) << 24;
                            N.check("preview-tint", N.method<N.CreateWithColorCall>(compositor, N.ICompositor_CreateColorBrushWithColor).Invoke(compositor, color, ref colorBrush));
                            try { brush = N.queryInterface("preview-tint-brush", colorBrush, N.IID_ICompositionBrush); N.putObject("preview-tint-brush", tint, N.ISpriteVisual_put_Brush, brush); }
                            finally { N.release(brush); N.release(colorBrush); }
                            tintColor = FSharpOption<uint>.Some(argb);
                        }
                    }
                    catch (Exception)
                    {
                        cleanup();
                        status = -1;
                    }
                }
            }

            /// <summary>A sprite with the brush (none: zero) on top of the children; its ISpriteVisual.</summary>
            IntPtr sprite(IntPtr withBrush)
            {
                IntPtr s = IntPtr.Zero;
                N.check("preview-sprite", N.method<N.GetObjectCall>(compositor, N.ICompositor_CreateSpriteVisual).Invoke(compositor, ref s));
                IntPtr visual = N.queryInterface("preview-visual", s, N.IID_IVisual);
                sprites.Add(Tuple.Create(visual, s));
                if (withBrush != IntPtr.Zero) N.putObject("preview-brush", s, N.ISpriteVisual_put_Brush, withBrush);
                N.putObject("preview-insert", children, N.IVisualCollection_InsertAtTop, visual);
                return s;
            }

            /// <summary>On the host thread: gives back every composition object of the surface.</summary>
            internal void cleanup()
            {
                lock (gate)
                {
                    previewCleanups.Remove(key);
                    foreach (Tuple<IntPtr, IntPtr> sp in sprites)
                    {
                        ReleaseVisual(sp.Item1, null);
                        ReleaseSprite(sp.Item2, null);
                    }
                    sprites.Clear();
                    ReleasePointer(children, null);
                    ReleasePointer(root, null);
                    if (target != IntPtr.Zero) ClosePointer(target, null);
                    ReleasePointer(target, null);
                    children = root = target = backdrop = tint = IntPtr.Zero;
                    tintColor = null;
                }
            }

            /// <summary>The surface ends: its objects are given back on the host thread (once).</summary>
            public void Dispose()
            {
                if (DisposeSurface(this, null)) post(new SurfaceCleanupAction(this));
            }
        }

        internal sealed partial class ListenerKey
        {
            public void Dispose() => RemoveStripListener(owner, key, null);
        }
    }
}
