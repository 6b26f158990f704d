/*
 * Holds the field-by-field equality for Retry, plus small F# function objects that the taskbar
 * app-id logic passes to map, filter and list helpers over entries keyed by window handle or slot
 * key. The predicates decide which Retry, Check and Given entries are due or waiting. They defer
 * the desktop tests to nested thunks, which run only if needsSettledObservation or
 * verificationHere invokes them. The mappers turn Held, Given, Unpinning and stuck entries into
 * Written records, stamping a phase where the code sets one. The remaining pieces are a three-case
 * Rebuilt result, tab add/delete actions that keep the HRESULT in a shared ref, a write-and-flush
 * helper and window filters.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;
using System.Runtime.CompilerServices;
using System.IO;
using System.Threading;

namespace Qualerel
{
	public static partial class TaskbarAppId
	{
		internal sealed partial class Retry : IEquatable<Retry>, IStructuralEquatable, IComparable<Retry>, IComparable, IStructuralComparable
		{
			/// <summary>
			/// Compares fields in a fixed order: State, AppId, Attempts, NextDue, Groups, IsActive,
			/// IsVerified, Identity. The first mismatch returns false. Two null references count as
			/// equal, and null against an instance is unequal. The option and set fields go through
			/// F# generic equality, so they are compared by structure rather than by reference.
			/// </summary>
			public bool Equals(Retry obj)
			{
				if (this == null)
				{
					return obj == null;
				}
				if (obj == null)
				{
					return false;
				}
				if (State.Equals(obj.State))
				{
					if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<string>>(AppId, obj.AppId))
					{
						if (Attempts == obj.Attempts)
						{
							if (NextDue == obj.NextDue)
							{
								if (LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpSet<Tuple<IntPtr, FSharpSet<IntPtr>>>>(Groups, obj.Groups))
								{
									if (IsActive == obj.IsActive)
									{
										if (IsVerified == obj.IsVerified)
										{
											return LanguagePrimitives.HashCompare.GenericEqualityERIntrinsic<FSharpOption<Tuple<Guid, int>>>(Identity, obj.Identity);
										}
										return false;
									}
									return false;
								}
								return false;
							}
							return false;
						}
						return false;
					}
					return false;
				}
				return false;
			}
			/// <summary>
			/// Anything that is not a Retry, including null, yields false before the typed
			/// comparison runs.
			/// </summary>
			public sealed override bool Equals(object obj)
			{
				Retry retry = obj as Retry;
				if (retry != null)
				{
					return Equals(retry);
				}
				return false;
			}
		}
		/// <summary>
		/// Keeps a (handle, retry) pair only when the retry is active; the handle is ignored. It
		/// captures nothing, so one shared Instance serves every call.
		/// </summary>
		[Serializable]
		internal sealed class ActiveRetrySelector : OptimizedClosures.FSharpFunc<IntPtr, Retry, bool>
		{
			[DebuggerNonUserCode]
			internal ActiveRetrySelector()
			{
			}
			public override bool Invoke(IntPtr _arg1, Retry r)
			{
				return r.IsActive;
			}
			internal static readonly ActiveRetrySelector Instance = new ActiveRetrySelector();
		}
		/// <summary>
		/// Carries the current tick and a snapshot of the window groups. Only active retries can be
		/// due; inactive ones return false at once.
		/// </summary>
		[Serializable]
		internal sealed class RetryDueCheck : OptimizedClosures.FSharpFunc<IntPtr, Retry, bool>
		{
			public int now;
			public FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>> groups;
			[DebuggerNonUserCode]
			internal RetryDueCheck(int now, FSharpList<Tuple<IntPtr, FSharpList<IntPtr>>> groups)
			{
				this.now = now;
				this.groups = groups;
			}
			public override bool Invoke(IntPtr hwnd, Retry r)
			{
				if (r.IsActive)
				{
					int now = this.now;
					int num = r.NextDue;
					int num2 = r.Attempts;
					// Recomputes this window's group membership from the captured snapshot on
					// every call, so a retry can fire because its groups changed even before
					// NextDue.
					FSharpSet<Tuple<IntPtr, FSharpSet<IntPtr>>> right = TaskbarAppIdPolicy.retryMembership(hwnd, groups);
					FSharpSet<Tuple<IntPtr, FSharpSet<IntPtr>>> lastMembership = r.Groups;
					// The equality result is negated, so the last argument to retryDue is true
					// when membership differs from what the retry last recorded. For example, if
					// the window left a group, retryDue receives true for that flag.
					return TaskbarAppIdPolicy.retryDue(now, num, num2, !LanguagePrimitives.HashCompare.GenericEqualityIntrinsic<FSharpSet<Tuple<IntPtr, FSharpSet<IntPtr>>>>(right, lastMembership));
				}
				return false;
			}
		}
		/// <summary>
		/// Selects held entries whose policy entry is pinned; the handle key is ignored.
		/// </summary>
		[Serializable]
		internal sealed class HeldExistsCheck : OptimizedClosures.FSharpFunc<IntPtr, Held, bool>
		{
			[DebuggerNonUserCode]
			internal HeldExistsCheck()
			{
			}
			public override bool Invoke(IntPtr _arg1, Held h)
			{
				return h.PolicyEntry.isPinned;
			}
			internal static readonly HeldExistsCheck Instance = new HeldExistsCheck();
		}
		/// <summary>
		/// Tests each check by its slot key. It hands needsSettledObservation the captured now, the
		/// check's index and a thunk, so the desktop verification is built lazily instead of being
		/// computed up front.
		/// </summary>
		[Serializable]
		internal sealed class CheckExpiry : OptimizedClosures.FSharpFunc<TaskbarAppIdPolicy.SlotKey, Check, bool>
		{
			public int now;
			[DebuggerNonUserCode]
			internal CheckExpiry(int now)
			{
				this.now = now;
			}
			public override bool Invoke(TaskbarAppIdPolicy.SlotKey key, Check c)
			{
				return TaskbarAppIdPolicy.needsSettledObservation(now, c.index, new VerificationHereThunk(key, c));
			}
		}
		/// <summary>
		/// Runs verificationHere with lastCurrent, the slot's desktopId and a further thunk that
		/// tests the check's members. Each layer stays unevaluated until the callee invokes it.
		/// </summary>
		[Serializable]
		internal sealed class VerificationHereThunk : FSharpFunc<Unit, bool>
		{
			public TaskbarAppIdPolicy.SlotKey key;
			public Check c;
			[DebuggerNonUserCode]
			internal VerificationHereThunk(TaskbarAppIdPolicy.SlotKey key, Check c)
			{
				this.key = key;
				this.c = c;
			}
			public override bool Invoke(Unit unitVar0)
			{
				return TaskbarAppIdPolicy.verificationHere(lastCurrent, key.desktopId, new AllOnCurrentDesktop(c));
			}
		}
		/// <summary>
		/// True only when every member window of the check passes the current-desktop test. An
		/// empty memberList gives true, because ListModule.ForAll holds vacuously on an empty list.
		/// </summary>
		[Serializable]
		internal sealed class AllOnCurrentDesktop : FSharpFunc<Unit, bool>
		{
			public Check c;
			[DebuggerNonUserCode]
			internal AllOnCurrentDesktop(Check c)
			{
				this.c = c;
			}
			public override bool Invoke(Unit unitVar0)
			{
				return ListModule.ForAll(CurrentDesktopTest.Instance, c.memberList);
			}
		}
		/// <summary>
		/// Adapts onCurrentDesktop to an F# function so ListModule.ForAll can take it; it is
		/// stateless, hence the single Instance.
		/// </summary>
		[Serializable]
		internal sealed class CurrentDesktopTest : FSharpFunc<IntPtr, bool>
		{
			[DebuggerNonUserCode]
			internal CurrentDesktopTest()
			{
			}
			public override bool Invoke(IntPtr hwnd)
			{
				return onCurrentDesktop(hwnd);
			}
			internal static readonly CurrentDesktopTest Instance = new CurrentDesktopTest();
		}
		/// <summary>
		/// Paused entries are never picked. A confirmed, unpaused entry is picked at once without
		/// any time check. Otherwise the choice rests on needsSettledObservation with the entry's
		/// At value and a lazy desktop test.
		/// </summary>
		[Serializable]
		internal sealed class GivenExpiry : OptimizedClosures.FSharpFunc<IntPtr, Given, bool>
		{
			public int now;
			[DebuggerNonUserCode]
			internal GivenExpiry(int now)
			{
				this.now = now;
			}
			public override bool Invoke(IntPtr h, Given g)
			{
				if (!g.Paused)
				{
					if (g.Confirmed)
					{
						return true;
					}
					return TaskbarAppIdPolicy.needsSettledObservation(now, g.At, new DueHereThunk(h, g));
				}
				return false;
			}
		}
		/// <summary>
		/// Fails when dueHere rejects the entry's desktop. When it passes, a non-null lastCurrent
		/// is enough; only when lastCurrent is null does the window's own current-desktop test
		/// decide.
		/// </summary>
		[Serializable]
		internal sealed class DueHereThunk : FSharpFunc<Unit, bool>
		{
			public IntPtr h;
			public Given g;
			[DebuggerNonUserCode]
			internal DueHereThunk(IntPtr h, Given g)
			{
				this.h = h;
				this.g = g;
			}
			public override bool Invoke(Unit unitVar0)
			{
				if (dueHere(g.Desktop))
				{
					if (lastCurrent != null)
					{
						return true;
					}
					return onCurrentDesktop(h);
				}
				return false;
			}
		}
		/// <summary>
		/// Counts a given entry as waiting whenever it is not paused, whether or not it is
		/// confirmed.
		/// </summary>
		[Serializable]
		internal sealed class GivenWaitingCheck : OptimizedClosures.FSharpFunc<IntPtr, Given, bool>
		{
			[DebuggerNonUserCode]
			internal GivenWaitingCheck()
			{
			}
			public override bool Invoke(IntPtr _arg2, Given g)
			{
				return !g.Paused;
			}
			internal static readonly GivenWaitingCheck Instance = new GivenWaitingCheck();
		}
		/// <summary>
		/// Produces a copy of the held policy entry with its phase forced to Applied; the handle
		/// half of the pair is unused.
		/// </summary>
		[Serializable]
		internal sealed class AppliedWrittenMapper : FSharpFunc<Tuple<IntPtr, Held>, TaskbarAppIdPolicy.Written>
		{
			[DebuggerNonUserCode]
			internal AppliedWrittenMapper()
			{
			}
			public override TaskbarAppIdPolicy.Written Invoke(Tuple<IntPtr, Held> tupledArg)
			{
				IntPtr item = tupledArg.Item1;
				Held held = tupledArg.Item2;
				TaskbarAppIdPolicy.Written lastPolicy = held.PolicyEntry;
				// A new Written is built with every other field passed through in constructor
				// order, so the stored entry itself is left unchanged.
				return new TaskbarAppIdPolicy.Written(lastPolicy.windowHandle, lastPolicy.processId, lastPolicy.startedAt, TaskbarAppIdPolicy.Phase.Applied, lastPolicy.secretText, lastPolicy.appId, lastPolicy.previousAppId, lastPolicy.cookieValue, lastPolicy.isPinned);
			}
			internal static readonly AppliedWrittenMapper Instance = new AppliedWrittenMapper();
		}
		/// <summary>
		/// Drops the handle and returns the stuck entry as it is, phase included.
		/// </summary>
		[Serializable]
		internal sealed class StuckToWritten : FSharpFunc<Tuple<IntPtr, TaskbarAppIdPolicy.Written>, TaskbarAppIdPolicy.Written>
		{
			[DebuggerNonUserCode]
			internal StuckToWritten()
			{
			}
			public override TaskbarAppIdPolicy.Written Invoke(Tuple<IntPtr, TaskbarAppIdPolicy.Written> tupledArg)
			{
				return tupledArg.Item2;
			}
			internal static readonly StuckToWritten Instance = new StuckToWritten();
		}
		/// <summary>
		/// Returns the unpinning's stored policy entry unchanged, keeping whatever phase it already
		/// had.
		/// </summary>
		[Serializable]
		internal sealed class UnpinnedWrittenSelector : FSharpFunc<Tuple<IntPtr, Unpinning>, TaskbarAppIdPolicy.Written>
		{
			[DebuggerNonUserCode]
			internal UnpinnedWrittenSelector()
			{
			}
			public override TaskbarAppIdPolicy.Written Invoke(Tuple<IntPtr, Unpinning> tupledArg)
			{
				IntPtr item = tupledArg.Item1;
				Unpinning unpinning = tupledArg.Item2;
				return unpinning.policyEntry;
			}
			internal static readonly UnpinnedWrittenSelector Instance = new UnpinnedWrittenSelector();
		}
		/// <summary>
		/// Like the held mapper, but stamps Phase.Returned on a fresh copy of the given entry's
		/// policy record.
		/// </summary>
		[Serializable]
		internal sealed class GivenToWritten : FSharpFunc<Tuple<IntPtr, Given>, TaskbarAppIdPolicy.Written>
		{
			[DebuggerNonUserCode]
			internal GivenToWritten()
			{
			}
			public override TaskbarAppIdPolicy.Written Invoke(Tuple<IntPtr, Given> tupledArg)
			{
				IntPtr item = tupledArg.Item1;
				Given given = tupledArg.Item2;
				TaskbarAppIdPolicy.Written lastProjection = given.PolicyEntry;
				return new TaskbarAppIdPolicy.Written(lastProjection.windowHandle, lastProjection.processId, lastProjection.startedAt, TaskbarAppIdPolicy.Phase.Returned, lastProjection.secretText, lastProjection.appId, lastProjection.previousAppId, lastProjection.cookieValue, lastProjection.isPinned);
			}
			internal static readonly GivenToWritten Instance = new GivenToWritten();
		}
		/// <summary>
		/// Writes the whole captured buffer to the stream in one call, from offset 0 for its full
		/// length.
		/// </summary>
		[Serializable]
		internal sealed class BytesWriter : FSharpFunc<FileStream, Unit>
		{
			public byte[] bytes;
			[DebuggerNonUserCode]
			internal BytesWriter(byte[] bytes)
			{
				this.bytes = bytes;
			}
			public override Unit Invoke(FileStream output)
			{
				((Stream)output).Write(bytes, 0, bytes.Length);
				// Flush(true) also asks the OS to write its buffers to storage, so the bytes reach
				// the disk before the caller goes on (for example, before closing or renaming the
				// file).
				output.Flush(true);
				return null;
			}
		}
		/// <summary>
		/// Forwards its single string argument to the wrapped function and returns that result
		/// unchanged.
		/// </summary>
		[Serializable]
		internal sealed class StringFuncWrapper : FSharpFunc<string, string>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, string> clo2;
			[DebuggerNonUserCode]
			internal StringFuncWrapper(FSharpFunc<string, string> clo2)
			{
				this.clo2 = clo2;
			}
			public override string Invoke(string arg20)
			{
				return clo2.Invoke(arg20);
			}
		}
		/// <summary>
		/// Applies the wrapped curried function to the first string and wraps the resulting
		/// one-argument function, so supplying two strings in turn yields the final string.
		/// </summary>
		[Serializable]
		internal sealed class BackupNameFormatter : FSharpFunc<string, FSharpFunc<string, string>>
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			public FSharpFunc<string, FSharpFunc<string, string>> clo1;
			[DebuggerNonUserCode]
			internal BackupNameFormatter(FSharpFunc<string, FSharpFunc<string, string>> clo1)
			{
				this.clo1 = clo1;
			}
			public override FSharpFunc<string, string> Invoke(string arg10)
			{
				FSharpFunc<string, string> fSharpFunc = clo1.Invoke(arg10);
				return new StringFuncWrapper(fSharpFunc);
			}
		}
		/// <summary>
		/// Three-case outcome with no payload. Each case is one shared instance, so the tag alone
		/// decides equality, ordering and hashing: Done is 0, Failed is 1 and Away is 2.
		/// </summary>
		[Serializable]
		[StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
		[CompilationMapping(SourceConstructFlags.SumType | SourceConstructFlags.NonPublicRepresentation)]
		[DebuggerDisplay("{__DebugDisplay(),nq}")]
		internal sealed class Rebuilt : IEquatable<Rebuilt>, IStructuralEquatable, IComparable<Rebuilt>, IComparable, IStructuralComparable
		{
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal readonly int _tag;
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly Rebuilt _unique_Done = new Rebuilt(0);
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly Rebuilt _unique_Failed = new Rebuilt(1);
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			internal static readonly Rebuilt _unique_Away = new Rebuilt(2);
			[DebuggerNonUserCode]
			[DynamicDependency(DynamicallyAccessedMemberTypes.PublicFields | DynamicallyAccessedMemberTypes.NonPublicFields | DynamicallyAccessedMemberTypes.PublicNestedTypes | DynamicallyAccessedMemberTypes.NonPublicNestedTypes | DynamicallyAccessedMemberTypes.PublicProperties | DynamicallyAccessedMemberTypes.NonPublicProperties, typeof(Rebuilt))]
			internal Rebuilt(int _tag)
			{
				this._tag = _tag;
			}
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[DebuggerNonUserCode]
			internal static Rebuilt Done
			{
				[DebuggerNonUserCode]
				[CompilationMapping(SourceConstructFlags.UnionCase, 0)]
				get
				{
					return _unique_Done;
				}
			}
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[DebuggerNonUserCode]
			internal bool IsDone
			{
				[DebuggerNonUserCode]
				get
				{
					return Tag == 0;
				}
			}
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[DebuggerNonUserCode]
			internal static Rebuilt Failed
			{
				[DebuggerNonUserCode]
				[CompilationMapping(SourceConstructFlags.UnionCase, 1)]
				get
				{
					return _unique_Failed;
				}
			}
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[DebuggerNonUserCode]
			internal bool IsFailed
			{
				[DebuggerNonUserCode]
				get
				{
					return Tag == 1;
				}
			}
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[DebuggerNonUserCode]
			internal static Rebuilt Away
			{
				[CompilationMapping(SourceConstructFlags.UnionCase, 2)]
				[DebuggerNonUserCode]
				get
				{
					return _unique_Away;
				}
			}
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[DebuggerNonUserCode]
			internal bool IsAway
			{
				[DebuggerNonUserCode]
				get
				{
					return Tag == 2;
				}
			}
			[DebuggerBrowsable(DebuggerBrowsableState.Never)]
			[DebuggerNonUserCode]
			internal int Tag
			{
				[DebuggerNonUserCode]
				get
				{
					return _tag;
				}
			}
			[SpecialName]
			[DebuggerNonUserCode]
			internal object __DebugDisplay()
			{
				return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Rebuilt, string>>(new PrintfFormat<FSharpFunc<Rebuilt, string>, Unit, string, string, string>("%+0.8A")).Invoke(this);
			}
			public override string ToString()
			{
				return ExtraTopLevelOperators.PrintFormatToString<FSharpFunc<Rebuilt, string>>(new PrintfFormat<FSharpFunc<Rebuilt, string>, Unit, string, string, Rebuilt>("%+A")).Invoke(this);
			}
			/// <summary>
			/// Orders by tag, so Done &lt; Failed &lt; Away, and null sorts before any instance.
			/// For example, Done against Away returns 0 − 2 = −2; callers should rely only on the
			/// sign.
			/// </summary>
			public int CompareTo(Rebuilt obj)
			{
				if (this == null)
				{
					if (obj == null)
					{
						return 0;
					}
					return -1;
				}
				if (obj == null)
				{
					return 1;
				}
				int num = _tag;
				int num2 = obj._tag;
				if (num == num2)
				{
					return 0;
				}
				return num - num2;
			}
			public int CompareTo(object obj)
			{
				return CompareTo((Rebuilt)obj);
			}
			/// <summary>
			/// Same tag ordering as the typed overload; the comparer is ignored. A non-Rebuilt
			/// argument makes the cast throw.
			/// </summary>
			public int CompareTo(object obj, IComparer comp)
			{
				Rebuilt rebuilt = (Rebuilt)obj;
				if (this == null)
				{
					if ((Rebuilt)obj == null)
					{
						return 0;
					}
					return -1;
				}
				if ((Rebuilt)obj == null)
				{
					return 1;
				}
				int num = _tag;
				int num2 = rebuilt._tag;
				if (num == num2)
				{
					return 0;
				}
				return num - num2;
			}
			/// <summary>
			/// The hash is the tag itself (0, 1 or 2); the comparer plays no part.
			/// </summary>
			public int GetHashCode(IEqualityComparer comp)
			{
				if (this == null)
				{
					return 0;
				}
				return _tag;
			}
			public sealed override int GetHashCode()
			{
				return GetHashCode(LanguagePrimitives.GenericEqualityComparer);
			}
			/// <summary>
			/// Equal exactly when both tags match; the comparer is unused.
			/// </summary>
			internal bool Equals(Rebuilt obj, IEqualityComparer comp)
			{
				if (this == null)
				{
					return obj == null;
				}
				if (obj == null)
				{
					return false;
				}
				int num = _tag;
				int num2 = obj._tag;
				return num == num2;
			}
			public bool Equals(object obj, IEqualityComparer comp)
			{
				Rebuilt rebuilt = obj as Rebuilt;
				if (rebuilt != null)
				{
					Rebuilt other = rebuilt;
					return Equals(other, comp);
				}
				return false;
			}
			public bool Equals(Rebuilt obj)
			{
				if (this == null)
				{
					return obj == null;
				}
				if (obj == null)
				{
					return false;
				}
				int num = _tag;
				int num2 = obj._tag;
				return num == num2;
			}
			public sealed override bool Equals(object obj)
			{
				Rebuilt rebuilt = obj as Rebuilt;
				if (rebuilt != null)
				{
					return Equals(rebuilt);
				}
				return false;
			}
			internal static class Tags
			{
				public const int Done = 0;
				public const int Failed = 1;
				public const int Away = 2;
			}
		}
		/// <summary>
		/// Calls DeleteTab and stores the raw HRESULT in the shared ref, so the caller can read the
		/// exact code afterwards. Non-negative values, which include both S_OK and S_FALSE, count
		/// as success.
		/// </summary>
		[Serializable]
		internal sealed class DeleteTabAction : FSharpFunc<Unit, bool>
		{
			public IntPtr hwnd;
			public ITaskbarList bar;
			public FSharpRef<int> deleted;
			[DebuggerNonUserCode]
			internal DeleteTabAction(IntPtr hwnd, ITaskbarList bar, FSharpRef<int> deleted)
			{
				this.hwnd = hwnd;
				this.bar = bar;
				this.deleted = deleted;
			}
			public override bool Invoke(Unit unitVar0)
			{
				deleted.contents = bar.DeleteTab(hwnd);
				return deleted.contents >= 0;
			}
		}
		/// <summary>
		/// Mirror of the delete action for AddTab. The HRESULT is kept in its own ref, and any
		/// non-negative code reports true.
		/// </summary>
		[Serializable]
		internal sealed class AddTabAction : FSharpFunc<Unit, bool>
		{
			public IntPtr hwnd;
			public ITaskbarList bar;
			public FSharpRef<int> added;
			[DebuggerNonUserCode]
			internal AddTabAction(IntPtr hwnd, ITaskbarList bar, FSharpRef<int> added)
			{
				this.hwnd = hwnd;
				this.bar = bar;
				this.added = added;
			}
			public override bool Invoke(Unit unitVar0)
			{
				added.contents = bar.AddTab(hwnd);
				return added.contents >= 0;
			}
		}
		/// <summary>
		/// A constant-false thunk for places that need an FSharpFunc&lt;Unit, bool&gt;.
		/// </summary>
		[Serializable]
		internal sealed class AlwaysFalse : FSharpFunc<Unit, bool>
		{
			[DebuggerNonUserCode]
			internal AlwaysFalse()
			{
			}
			public override bool Invoke(Unit unitVar0)
			{
				return false;
			}
			internal static readonly AlwaysFalse Instance = new AlwaysFalse();
		}
		[Serializable]
		internal sealed partial class HwndIntPredicate : FSharpFunc<int, bool>
		{
			public IntPtr hwnd;
			[DebuggerNonUserCode]
			internal HwndIntPredicate(IntPtr hwnd)
			{
				this.hwnd = hwnd;
			}
			/// <summary>
			/// Builds a fresh WindowTickPredicate for the captured handle on each call and returns
			/// its verdict for the given tick.
			/// </summary>
			public override bool Invoke(int tick)
			{
				return new WindowTickPredicate(hwnd).Invoke(tick);
			}
		}
		[Serializable]
		internal sealed partial class WindowMatchPredicate : FSharpFunc<TaskbarAppIdPolicy.Written, bool>
		{
			public IntPtr hwnd;
			[DebuggerNonUserCode]
			internal WindowMatchPredicate(IntPtr hwnd)
			{
				this.hwnd = hwnd;
			}
			/// <summary>
			/// Matches a Written entry when its recorded windowHandle equals the captured handle
			/// converted with ToInt64.
			/// </summary>
			public override bool Invoke(TaskbarAppIdPolicy.Written entry)
			{
				return entry.windowHandle == hwnd.ToInt64();
			}
		}
		/// <summary>
		/// Same pinned test as HeldExistsCheck, but takes a bare Held for helpers that pass no key.
		/// </summary>
		[Serializable]
		internal sealed class HeldTarFlagSelector : FSharpFunc<Held, bool>
		{
			[DebuggerNonUserCode]
			internal HeldTarFlagSelector()
			{
			}
			public override bool Invoke(Held h)
			{
				return h.PolicyEntry.isPinned;
			}
			internal static readonly HeldTarFlagSelector Instance = new HeldTarFlagSelector();
		}
		/// <summary>
		/// The &amp;&amp; runs IsManageableWindow (with the cancellation token) first;
		/// MatchesIdentity with the nested identity option and process id runs only for windows
		/// that pass it.
		/// </summary>
		[Serializable]
		internal sealed class ActiveMemberFilter : FSharpFunc<IntPtr, bool>
		{
			public CancellationToken token;
			public FSharpOption<FSharpOption<string>> identity;
			public uint pid;
			[DebuggerNonUserCode]
			internal ActiveMemberFilter(CancellationToken token, FSharpOption<FSharpOption<string>> identity, uint pid)
			{
				this.token = token;
				this.identity = identity;
				this.pid = pid;
			}
			public override bool Invoke(IntPtr hwnd)
			{
				if (IsManageableWindow(token, hwnd))
				{
					return MatchesIdentity(identity, pid, hwnd);
				}
				return false;
			}
		}
	}
}
