using System;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.FSharp.Core;
using EventBindings;

namespace Qualerel
{
    /// <summary>The data of a drag from another program (files from a file manager).</summary>
    public sealed class DataObjectWrapper
    {
        public readonly IDataObject data;
        public DataObjectWrapper(IDataObject data) { this.data = data; }
    }

    public static class FileDropHelper
    {
        /// <summary>The paths of the files and folders dragged; none when the data holds no files.</summary>
        public static IEnumerable<string> QueryFiles(DataObjectWrapper data) =>
            data.data.GetDataPresent(DataFormats.FileDrop) ? (string[])data.data.GetData(DataFormats.FileDrop) : new string[0];
    }

    /// <summary>
    /// Files dragged onto a tab of one of the strip's windows: the tab's window comes forward, and
    /// the drop copies (Ctrl) or moves them into the folder it shows; dropped with the right
    /// button, a menu offers Copy, Move and Cancel.
    /// </summary>
    public sealed class OleDropTarget
    {
        public readonly WindowSystem os;
        public readonly Window window;
        /// <summary>The right button was down as the drag came in (the drop itself reports no button).</summary>
        public readonly Cell<bool> rButtonDown = new Cell<bool>(false);
        readonly TabStrip strip;
        IntPtr hovered;

        public OleDropTarget(WindowSystem os, TabStrip strip, Form form)
        {
            this.os = os;
            this.strip = strip;
            window = os.windowFromHwnd.Invoke(form.Handle);
            form.AllowDrop = true;
            form.DragEnter += (sender, e) => { rButtonDown.set((e.KeyState & 2) != 0); hovered = IntPtr.Zero; over(e); };
            form.DragOver += (sender, e) => over(e);
            form.DragDrop += (sender, e) =>
            {
                Pt pt = new Pt(e.X, e.Y);
                OptionModule.Iterate(new ShellDropHelpers.ShowDropMenuAction(this, new DataObjectWrapper(e.Data), e.KeyState, pt), new ShellDropHelpers.TabHitTester(strip).Invoke(pt));
            };
        }

        /// <summary>The effect the tab under the pointer allows; a tab newly under it brings its window forward.</summary>
        void over(DragEventArgs e)
        {
            FSharpOption<IntPtr> hwnd = OptionModule.Map(ShellDropHelpers.TabWindowSelector.Instance, new ShellDropHelpers.TabHitTester(strip).Invoke(new Pt(e.X, e.Y)));
            e.Effect = hwnd == null || !e.Data.GetDataPresent(DataFormats.FileDrop) ? DragDropEffects.None : (DragDropEffects)new ShellDropHelpers.ShellFolderDropEffect(e.KeyState).Invoke(hwnd.Value);
            if (hwnd != null && hwnd.Value != hovered) new ShellDropHelpers.ForegroundWindowAction(this).Invoke(hwnd.Value);
            hovered = hwnd == null ? IntPtr.Zero : hwnd.Value;
        }
    }
}
