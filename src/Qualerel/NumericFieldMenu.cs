/*
 * Builds and wires the pieces of a context menu for numeric and text-box fields, using F# function
 * values as callbacks. CreateMenuItem makes a localized item, routes its Click event to a unit
 * action and appends the item to the menu. Other classes hold captured state for those actions:
 * pasting accepted clipboard text and committing it, selecting all text, and adding a separated
 * "Reset" entry labelled with modifier text. Adapters turn EventArgs and CancelEventArgs handlers
 * into F# curried callbacks, and MenuDisposer disposes the menu when its event fires.
 */
using System;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Windows.Forms;
using Microsoft.FSharp.Control;
using Microsoft.FSharp.Core;

namespace Qualerel
{
	public static partial class NumericFieldMenu
    {
		/// <summary>
		/// Returns the new item after it is already in the menu, so callers can still change its
		/// Text or other properties afterwards.
		/// </summary>
		internal static ToolStripMenuItem CreateMenuItem(ContextMenuStrip menu, string key, Microsoft.FSharp.Core.FSharpFunc<Microsoft.FSharp.Core.Unit, Microsoft.FSharp.Core.Unit> action)
		{
			ToolStripMenuItem control = new System.Windows.Forms.ToolStripMenuItem(Localization.getString(key));

			// The F# event is built from subscribe and unsubscribe objects bound to this control,
			// and each Click is passed to EventArgsAction, which drops the EventArgs and calls the
			// unit action.
			CommonExtensions.AddToObservable<System.EventArgs>(Microsoft.FSharp.Core.CompilerServices.RuntimeHelpers.CreateEvent<EventHandler, EventArgs>(new NumericFieldMenu.ClickSubscriber(control), new NumericFieldMenu.ClickUnsubscriber(control), NumericFieldMenu.ClickHandlerFactory.Instance), new NumericFieldMenu.EventArgsAction(action));
			int index = menu.Items.Add(control);
			return control;
		}

		/// <summary>
		/// Holds a curried sender-then-args callback so that it can serve as the target of a
		/// standard two-argument event delegate.
		/// </summary>
		[Serializable]
		internal sealed class ClickCallbackTarget
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

			public ClickCallbackTarget(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
			{
				this.callback = callback;
			}

			/// <summary>
			/// InvokeFast applies both arguments in one call instead of building the intermediate
			/// function for the sender alone.
			/// </summary>
			internal void Invoke(object delegateArg0, EventArgs delegateArg1)
			{
				FSharpFunc<object, EventArgs>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
			}
		}

		/// <summary>
		/// Lets a parameterless action serve as an EventArgs handler.
		/// </summary>
		[Serializable]
		internal sealed class EventArgsAction : FSharpFunc<EventArgs, Unit>
		{
			public FSharpFunc<Unit, Unit> action;

			[DebuggerNonUserCode]
			internal EventArgsAction(FSharpFunc<Unit, Unit> action)
			{
				this.action = action;
			}

			/// <summary>
			/// The event arguments are ignored, so the same action runs whatever the click details
			/// are.
			/// </summary>
			public override Unit Invoke(EventArgs _arg3)
			{
				return this.action.Invoke(null);
			}
		}

		[Serializable]
		internal sealed partial class ControlFunc : FSharpFunc<Unit, Unit>
		{
			public Control control;

			[DebuggerNonUserCode]
			internal ControlFunc(Control control)
			{
				this.control = control;
			}
		}

		/// <summary>
		/// Captures the target control, a predicate on clipboard text and the commit step that runs
		/// after the text is placed.
		/// </summary>
		[Serializable]
		internal sealed class AcceptedValueCommit : FSharpFunc<Unit, Unit>
		{
			public Control control;

			public FSharpFunc<string, bool> accepts;

			public FSharpFunc<Unit, Unit> commit;

			[DebuggerNonUserCode]
			internal AcceptedValueCommit(Control control, FSharpFunc<string, bool> accepts, FSharpFunc<Unit, Unit> commit)
			{
				this.control = control;
				this.accepts = accepts;
				this.commit = commit;
			}

			public override Unit Invoke(Unit unitVar0)
			{
				// acceptedClipboardText gives an option, and Option.iter runs ControlTextCommit
				// only when it holds a value, so nothing changes when there is none.
				Microsoft.FSharp.Core.OptionModule.Iterate(new NumericFieldMenu.ControlTextCommit(control, commit), NumericFieldMenu.acceptedClipboardText(accepts, null));
				return null;
			}
		}

		[Serializable]
		internal sealed class ControlTextCommit : FSharpFunc<string, Unit>
		{
			public Control control;

			public FSharpFunc<Unit, Unit> commit;

			[DebuggerNonUserCode]
			internal ControlTextCommit(Control control, FSharpFunc<Unit, Unit> commit)
			{
				this.control = control;
				this.commit = commit;
			}

			/// <summary>
			/// Text is assigned before commit runs, so the commit step sees the pasted value in the
			/// control.
			/// </summary>
			public override Unit Invoke(string value)
			{
				control.Text = value;

				return commit.Invoke(null);
			}
		}

		[Serializable]
		internal sealed class SelectTextAction : FSharpFunc<Unit, Unit>
		{
			public Control control;

			[DebuggerNonUserCode]
			internal SelectTextAction(Control control)
			{
				this.control = control;
			}

			/// <summary>
			/// NumericUpDown is not a TextBoxBase, so it is checked on its own and its whole text
			/// is selected by range. Controls of any other type are left unchanged.
			/// </summary>
			public override Unit Invoke(Unit unitVar0)
			{
				NumericUpDown numericUpDown = control as NumericUpDown;

				if (numericUpDown != null)
				{
					numericUpDown.Select(0, numericUpDown.Text.Length);
					return null;
				}

				TextBoxBase textBoxBase = control as TextBoxBase;

				if (textBoxBase != null)
				{
					textBoxBase.SelectAll();
					return null;
				}

				return null;
			}
		}

		[Serializable]
		internal sealed class MenuEntryAdder : FSharpFunc<Tuple<string, FSharpFunc<Unit, Unit>>, Unit>
		{
			public ContextMenuStrip menu;

			[DebuggerNonUserCode]
			internal MenuEntryAdder(ContextMenuStrip menu)
			{
				this.menu = menu;
			}

			/// <summary>
			/// Each call adds a separator and then a Reset item that runs the given action, so
			/// every tuple adds two entries to the menu.
			/// </summary>
			public override Unit Invoke(Tuple<string, FSharpFunc<Unit, Unit>> tupledArg)
			{
				string modifierText = tupledArg.Item1;

				FSharpFunc<Unit, Unit> action = tupledArg.Item2;

				menu.Items.Add(new ToolStripSeparator());

				var resetMenuItem = NumericFieldMenu.CreateMenuItem(menu, "Reset", action);

				FSharpFunc<string, FSharpFunc<string, string>> arg1 = Microsoft.FSharp.Core.PrintfModule.PrintFormatToStringThen<FSharpFunc<string, FSharpFunc<string, string>>>(new Microsoft.FSharp.Core.PrintfFormat<FSharpFunc<string, FSharpFunc<string, string>>, Unit, string, string, Tuple<string, string>>("%s:%s"));

				// This replaces the plain localized label that CreateMenuItem set. For example, if
				// the localized "Reset" is "Reset" and the modifier is "Ctrl", the "%s:%s" format
				// gives "Reset:Ctrl".
				resetMenuItem.Text = FSharpFunc<string, string>.InvokeFast(new NumericFieldMenu.PartialFormatClosure(arg1), Localization.getString("Reset"), modifierText);

				return null;
			}
		}

		/// <summary>
		/// Wraps the one-argument format function that remains after the first string has been
		/// applied.
		/// </summary>
		[Serializable]
		internal sealed class StringFormatterClosure : FSharpFunc<string, string>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, string> Formatter;

			[DebuggerNonUserCode]
			internal StringFormatterClosure(FSharpFunc<string, string> formatter)
			{
				this.Formatter = formatter;
			}

			public override string Invoke(string arg20)
			{
				return Formatter.Invoke(arg20);
			}
		}

		[Serializable]
		internal sealed class PartialFormatClosure : FSharpFunc<string, FSharpFunc<string, string>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, FSharpFunc<string, string>> FormatStep;

			[DebuggerNonUserCode]
			internal PartialFormatClosure(FSharpFunc<string, FSharpFunc<string, string>> formatStep)
			{
				this.FormatStep = formatStep;
			}

			/// <summary>
			/// Applies the first format argument and wraps the result, so the formatter takes its
			/// two strings one at a time.
			/// </summary>
			public override FSharpFunc<string, string> Invoke(string arg10)
			{
				FSharpFunc<string, string> arg20 = this.FormatStep.Invoke(arg10);
				return new NumericFieldMenu.StringFormatterClosure(arg20);
			}
		}

		/// <summary>
		/// Does for CancelEventArgs handlers what ClickCallbackTarget does for EventArgs handlers.
		/// </summary>
		[Serializable]
		internal sealed class CancelEventAdapter
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>> callback;

			public CancelEventAdapter(FSharpFunc<object, FSharpFunc<CancelEventArgs, Unit>> callback)
			{
				this.callback = callback;
			}

			internal void Invoke(object delegateArg0, CancelEventArgs delegateArg1)
			{
				FSharpFunc<object, CancelEventArgs>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
			}
		}

		[Serializable]
		internal sealed partial class MenuOpeningState : FSharpFunc<CancelEventArgs, Unit>
		{
			/// <summary>
			/// Holds the paste predicate, the menu, its paste item and the menu font together, so a
			/// CancelEventArgs handler can reach them.
			/// </summary>
			public FSharpFunc<string, bool> accepts;

			public ContextMenuStrip menu;

			public ToolStripMenuItem paste;

			public System.Drawing.Font menuFont;

			[DebuggerNonUserCode]
			internal MenuOpeningState(FSharpFunc<string, bool> accepts, ContextMenuStrip menu, ToolStripMenuItem paste, System.Drawing.Font menuFont)
			{
				this.accepts = accepts;
				this.menu = menu;
				this.paste = paste;
				this.menuFont = menuFont;
			}
		}

		[Serializable]
		internal sealed class ControlCallbackTarget
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback;

			public ControlCallbackTarget(FSharpFunc<object, FSharpFunc<EventArgs, Unit>> callback)
			{
				this.callback = callback;
			}

			internal void Invoke(object delegateArg0, EventArgs delegateArg1)
			{
				FSharpFunc<object, EventArgs>.InvokeFast<Unit>(this.callback, delegateArg0, delegateArg1);
			}
		}

		[Serializable]
		internal sealed class MenuDisposer : FSharpFunc<EventArgs, Unit>
		{
			public ContextMenuStrip menu;

			[DebuggerNonUserCode]
			internal MenuDisposer(ContextMenuStrip menu)
			{
				this.menu = menu;
			}

			/// <summary>
			/// Disposes the captured menu each time it is invoked, whatever the event arguments
			/// are.
			/// </summary>
			public override Unit Invoke(EventArgs _arg5)
			{
				menu.Dispose();
				return null;
			}
		}
	}
}
