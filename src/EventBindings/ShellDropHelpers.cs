/*
 * Handles files dropped onto a tab strip. It hit-tests a screen point to a tab, maps the tab to
 * its window handle and reports a drop effect for windows backed by a shell folder. It can also
 * raise the target window, and finally copies or moves the dropped files into that folder. Each
 * step is a small function object that keeps the values it needs in public fields, so callers can
 * chain them through option and list helpers. The transfer itself is built as deferred copy and
 * move actions over one file list, run at once from the key state or offered in a right-click
 * menu.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Numerics;
using System.Security;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Shell32;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Qualerel;
using System.Runtime.CompilerServices;

namespace EventBindings
{
	internal static class ShellDropHelpers
	{
		/// <summary>
		/// Returns a deferred action: nothing runs until it is invoked, and each invocation applies
		/// op to every file again.
		/// </summary>
		internal static FSharpFunc<Unit, Unit> CreateFileOperation(List2<string> files, FSharpFunc<string, Unit> op)
		{
			return new FileListOperation(files, op);
		}

		[Serializable]
		internal sealed class TabHitTester : FSharpFunc<Pt, FSharpOption<Tuple<Tab, TabPart>>>
		{
			public TabStrip Strip;

			[DebuggerNonUserCode]
			internal TabHitTester(TabStrip strip)
			{
				this.Strip = strip;
			}

			/// <summary>
			/// Delegates to the strip's own hit test, so a point outside every tab yields None.
			/// </summary>
			public override FSharpOption<Tuple<Tab, TabPart>> Invoke(Pt pt)
			{
				TabStrip strip = this.Strip;
				return strip.tryHit(pt);
			}
		}

		[Serializable]
		internal sealed class TabWindowSelector : FSharpFunc<Tuple<Tab, TabPart>, IntPtr>
		{
			[DebuggerNonUserCode]
			internal TabWindowSelector()
			{
			}

			public override IntPtr Invoke(Tuple<Tab, TabPart> tupledArg)
			{
				Tab tab = tupledArg.Item1;
				return tab.item;
			}

			internal static readonly TabWindowSelector Instance = new TabWindowSelector();
		}

		[Serializable]
		internal sealed class ShellFolderDropEffect : FSharpFunc<IntPtr, int>
		{
			public int grfKeyState;

			[DebuggerNonUserCode]
			internal ShellFolderDropEffect(int grfKeyState)
			{
				this.grfKeyState = grfKeyState;
			}

			/// <summary>
			/// Returns 0 when hwnd has no shell folder. Otherwise it returns 1 if bit 8 of the key
			/// state is set, the same bit that picks copy in ShellFolderDropHandler, and 2 if not.
			/// </summary>
			public override int Invoke(IntPtr hwnd)
			{
				if (Shell.getShellFolder(hwnd) != null)
				{
					if (BaseExtensions.hasFlag(this.grfKeyState, 8))
					{
						return 1;
					}

					return 2;
				}

				return 0;
			}
		}

		[Serializable]
		internal sealed class ForegroundWindowAction : FSharpFunc<IntPtr, Unit>
		{
			public OleDropTarget Target;

			[DebuggerNonUserCode]
			internal ForegroundWindowAction(OleDropTarget target)
			{
				this.Target = target;
			}

			public override Unit Invoke(IntPtr hwnd)
			{
				// Resolves the application Window for the raw handle, then restores or activates
				// it before raising it in z-order.
				Window window = this.Target.os.windowFromHwnd.Invoke(hwnd);
				window.setForegroundOrRestore(false);
				window.bringToTop();
				return null;
			}
		}

		[Serializable]
		internal sealed class ShowDropMenuAction : FSharpFunc<Tuple<Tab, TabPart>, Unit>
		{
			public OleDropTarget Target;

			public DataObjectWrapper pDataObj;

			public int grfKeyState;

			public Pt ptScreen;

			[DebuggerNonUserCode]
			internal ShowDropMenuAction(OleDropTarget target, DataObjectWrapper pDataObj, int grfKeyState, Pt ptScreen)
			{
				this.Target = target;
				this.pDataObj = pDataObj;
				this.grfKeyState = grfKeyState;
				this.ptScreen = ptScreen;
			}

			public override Unit Invoke(Tuple<Tab, TabPart> tupledArg)
			{
				Tab tab = tupledArg.Item1;
				IntPtr item = tab.item;
				FSharpOption<ShellFolder> folder = Shell.getShellFolder(item);
				// Tabs whose window has no shell folder ignore the drop, because Iterate runs the
				// handler only on Some.
				OptionModule.Iterate<ShellFolder>(new ShellFolderDropHandler(this.Target, this.pDataObj, this.grfKeyState, this.ptScreen), Shell.getShellFolder(item));
				return null;
			}
		}

		[Serializable]
		internal sealed class ShellFolderDropHandler : FSharpFunc<ShellFolder, Unit>
		{
			public OleDropTarget Target;

			public DataObjectWrapper pDataObj;

			public int grfKeyState;

			public Pt ptScreen;

			[DebuggerNonUserCode]
			internal ShellFolderDropHandler(OleDropTarget target, DataObjectWrapper pDataObj, int grfKeyState, Pt ptScreen)
			{
				this.Target = target;
				this.pDataObj = pDataObj;
				this.grfKeyState = grfKeyState;
				this.ptScreen = ptScreen;
			}

			public override Unit Invoke(ShellFolder shellFolder)
			{
				// Files are read from the data object once here, so the copy action, the move
				// action and any later menu choice all work on the same list.
				List2<string> files = new List2<string>(FSharpOption<IEnumerable<string>>.Some(FileDropHelper.QueryFiles(this.pDataObj)));
				FSharpFunc<Unit, Unit> copyToShellFolder = ShellDropHelpers.CreateFileOperation(files, new CopyFileAction(shellFolder));
				FSharpFunc<Unit, Unit> moveToShellFolder = ShellDropHelpers.CreateFileOperation(files, new MoveFileAction(shellFolder));
				// With the right button held, nothing is transferred yet. The menu runs copy or
				// move only when that item is picked, and Cancel runs NoOpAction.
				if (this.Target.rButtonDown.value)
				{
					bool darkMode;
					try
					{
						JObject root = GlobalServices.Services.get<ISettings>().root;
						FSharpOption<bool> enabled = JObjectHelper.bool_(root, "EnableDarkMode");
						darkMode = enabled != null && enabled.Value;
					}
					catch (Exception)
					{
						darkMode = false;
					}
					// The menu is scaled by the DPI at the drop point divided by the base DPI.
					// Items appear in list order: Copy, Move, a separator, Cancel.
					Win32Menu.show(this.Target.window.hwnd, this.ptScreen, DpiHelper.GetDpiForPoint(this.ptScreen.x, this.ptScreen.y) / Dpi.BaseDpi, new List2<ContextMenuItem>(FSharpOption<IEnumerable<ContextMenuItem>>.Some(FSharpList<ContextMenuItem>.Cons(ContextMenuItem.NewCmiRegular(new CmiRegular("Copy", null, copyToShellFolder, new List2<int>(null))), FSharpList<ContextMenuItem>.Cons(ContextMenuItem.NewCmiRegular(new CmiRegular("Move", null, moveToShellFolder, new List2<int>(null))), FSharpList<ContextMenuItem>.Cons(ContextMenuItem.CmiSeparator, FSharpList<ContextMenuItem>.Cons(ContextMenuItem.NewCmiRegular(new CmiRegular("Cancel", null, ShellDropHelpers.NoOpAction.Instance, new List2<int>(null))), FSharpList<ContextMenuItem>.Empty)))))), darkMode);
					return null;
				}
				// For a non-right-button drop, bit 8 of the key state copies the files; otherwise
				// they are moved.
				if (BaseExtensions.hasFlag(this.grfKeyState, 8))
				{
					return copyToShellFolder.Invoke(null);
				}
				return moveToShellFolder.Invoke(null);
			}
		}

		[Serializable]
		internal sealed class FileListOperation : FSharpFunc<Unit, Unit>
		{
			public List2<string> files;

			public FSharpFunc<string, Unit> Operation;

			[DebuggerNonUserCode]
			internal FileListOperation(List2<string> files, FSharpFunc<string, Unit> op)
			{
				this.files = files;
				this.Operation = op;
			}

			public override Unit Invoke(Unit unitVar0)
			{
				// Files are processed in list order, and an exception thrown by the operation
				// stops the remaining files.
				ListModule.Iterate<string>(new FileOperationAdapter(this.Operation), this.files.listValue);
				return null;
			}
		}

		[Serializable]
		internal sealed class FileOperationAdapter : FSharpFunc<string, Unit>
		{
			public FSharpFunc<string, Unit> Operation;

			[DebuggerNonUserCode]
			internal FileOperationAdapter(FSharpFunc<string, Unit> op)
			{
				this.Operation = op;
			}

			public override Unit Invoke(string @file)
			{
				FSharpFunc<string, Unit> op = this.Operation;
				return op.Invoke(@file);
			}
		}

		[Serializable]
		internal sealed class CopyFileAction : FSharpFunc<string, Unit>
		{
			public ShellFolder shellFolder;

			[DebuggerNonUserCode]
			internal CopyFileAction(ShellFolder shellFolder)
			{
				this.shellFolder = shellFolder;
			}

			public override Unit Invoke(string @file)
			{
				// Passes null as the options argument of the shell copy; MoveFileAction below does
				// the same with MoveHere.
				this.shellFolder.CopyHere(@file, null);
				return null;
			}
		}

		[Serializable]
		internal sealed class MoveFileAction : FSharpFunc<string, Unit>
		{
			public ShellFolder shellFolder;

			[DebuggerNonUserCode]
			internal MoveFileAction(ShellFolder shellFolder)
			{
				this.shellFolder = shellFolder;
			}

			public override Unit Invoke(string @file)
			{
				this.shellFolder.MoveHere(@file, null);
				return null;
			}
		}

		[Serializable]
		internal sealed class NoOpAction : FSharpFunc<Unit, Unit>
		{
			[DebuggerNonUserCode]
			internal NoOpAction()
			{
			}

			public override Unit Invoke(Unit unitVar0)
			{
				return null;
			}

			/// <summary>
			/// Shared instance used as the action of the Cancel menu item.
			/// </summary>
			internal static readonly NoOpAction Instance = new NoOpAction();
		}
	}
}
