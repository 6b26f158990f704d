/*
 * Holds the mutable record for one slot: a Strip handle, an Invoker and a thread number that are
 * read-only through their properties, plus a SlotState, an OwnedHwnd handle, optional rectangle
 * lists, retry and cleanup bookkeeping and several boolean flags. Each property is a direct
 * pass-through to one backing field, with no validation, locking or change notification. Any rule
 * linking the flags to each other or to State has to be kept by the callers. The backing fields
 * are internal, so code in the same assembly can also write them directly and bypass the
 * properties, including the three that expose only a getter.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Qualerel
{
    [Serializable]
    [global::Microsoft.FSharp.Core.CompilationMapping(global::Microsoft.FSharp.Core.SourceConstructFlags.ObjectType)]
    internal class Slot
    {
        /// <summary>
        /// Exposed only through the read-only Strip property; it stays IntPtr.Zero unless code in
        /// the assembly assigns the field directly, since the class declares no constructor.
        /// </summary>
        internal IntPtr stripHandle = default(IntPtr);

        internal Invoker invokerRef = default(Invoker);

        /// <summary>
        /// Read back through ThreadId; a new Slot reports 0 here until the field is written
        /// directly.
        /// </summary>
        internal int threadNumber = default(int);

        /// <summary>
        /// Because SlotState is a class, the default here is null, not the Making case; State
        /// returns null on a fresh Slot, so a call such as State.IsMaking throws
        /// NullReferenceException until State has been assigned.
        /// </summary>
        internal SlotState stateValue = default(SlotState);

        internal IntPtr ownedHandle = default(IntPtr);

        /// <summary>
        /// Null is how an F# option represents None, so a new slot has no sprite list; Some of an
        /// empty list is a different value from None and a caller can tell them apart.
        /// </summary>
        internal FSharpOption<FSharpList<Rectangle>> spriteList = null;

        internal bool releasedFlag = default(bool);

        /// <summary>
        /// Starts at 0 and is read and written only as a raw long through RetryAfter; this class
        /// never compares it with a clock.
        /// </summary>
        internal long retryTicks = default(long);

        internal bool retryPending = default(bool);

        internal bool cleanupPending = default(bool);

        /// <summary>
        /// No upper bound is enforced; repeated increments past int.MaxValue wrap to a negative
        /// number unless the caller uses a checked context.
        /// </summary>
        internal int failureCount = default(int);

        /// <summary>
        /// Holds whatever disposable the caller assigns, wrapped in an option (null meaning None);
        /// Slot has no Dispose of its own, so replacing or clearing this value does not dispose the
        /// previous object.
        /// </summary>
        internal FSharpOption<IDisposable> cloakGuard = null;

        internal FSharpOption<FSharpList<Rectangle>> regionRects = null;

        /// <summary>
        /// Defaults to Rectangle.Empty, which is X, Y, Width and Height all 0, until Bounds is set.
        /// </summary>
        internal Rectangle boundsRect = default(Rectangle);

        internal bool shownFlag = default(bool);

        internal bool wantedFlag = default(bool);

        internal bool placingFlag = default(bool);

        internal bool againFlag = default(bool);

        internal bool preparingFlag = default(bool);

        /// <summary>
        /// The only field without a wrapping property and the only one with an explicit
        /// initializer; the initial 0 matches the default the DefaultValue attribute declares.
        /// </summary>
        [DefaultValue]
        internal int followQueued = 0;

        [DebuggerNonUserCode]
        internal IntPtr Strip
        {
            get
            {
                return stripHandle;
            }
        }

        [DebuggerNonUserCode]
        internal Invoker Invoker
        {
            get
            {
                return invokerRef;
            }
        }

        [DebuggerNonUserCode]
        internal int ThreadId
        {
            get
            {
                return threadNumber;
            }
        }

        [DebuggerNonUserCode]
        internal SlotState State
        {
            [DebuggerNonUserCode]
            get
            {
                return stateValue;
            }
            [DebuggerNonUserCode]
            set
            {
                stateValue = value;
            }
        }

        [DebuggerNonUserCode]
        internal IntPtr OwnedHwnd
        {
            [DebuggerNonUserCode]
            get
            {
                return ownedHandle;
            }
            [DebuggerNonUserCode]
            set
            {
                ownedHandle = value;
            }
        }

        [DebuggerNonUserCode]
        internal FSharpOption<FSharpList<Rectangle>> Sprites
        {
            [DebuggerNonUserCode]
            get
            {
                return spriteList;
            }
            [DebuggerNonUserCode]
            set
            {
                spriteList = value;
            }
        }

        [DebuggerNonUserCode]
        internal bool Released
        {
            [DebuggerNonUserCode]
            get
            {
                return releasedFlag;
            }
            [DebuggerNonUserCode]
            set
            {
                releasedFlag = value;
            }
        }

        [DebuggerNonUserCode]
        internal long RetryAfter
        {
            [DebuggerNonUserCode]
            get
            {
                return retryTicks;
            }
            [DebuggerNonUserCode]
            set
            {
                retryTicks = value;
            }
        }

        [DebuggerNonUserCode]
        internal bool RetryQueued
        {
            [DebuggerNonUserCode]
            get
            {
                return retryPending;
            }
            [DebuggerNonUserCode]
            set
            {
                retryPending = value;
            }
        }

        [DebuggerNonUserCode]
        internal bool CleanupQueued
        {
            [DebuggerNonUserCode]
            get
            {
                return cleanupPending;
            }
            [DebuggerNonUserCode]
            set
            {
                cleanupPending = value;
            }
        }

        [DebuggerNonUserCode]
        internal int Failures
        {
            [DebuggerNonUserCode]
            get
            {
                return failureCount;
            }
            [DebuggerNonUserCode]
            set
            {
                failureCount = value;
            }
        }

        [DebuggerNonUserCode]
        internal FSharpOption<IDisposable> CloakCheck
        {
            [DebuggerNonUserCode]
            get
            {
                return cloakGuard;
            }
            [DebuggerNonUserCode]
            set
            {
                cloakGuard = value;
            }
        }

        /// <summary>
        /// Separate from Sprites even though both are optional rectangle lists; setting one leaves
        /// the other unchanged.
        /// </summary>
        [DebuggerNonUserCode]
        internal FSharpOption<FSharpList<Rectangle>> Region
        {
            [DebuggerNonUserCode]
            get
            {
                return regionRects;
            }
            [DebuggerNonUserCode]
            set
            {
                regionRects = value;
            }
        }

        [DebuggerNonUserCode]
        internal Rectangle Bounds
        {
            [DebuggerNonUserCode]
            get
            {
                return boundsRect;
            }
            [DebuggerNonUserCode]
            set
            {
                boundsRect = value;
            }
        }

        [DebuggerNonUserCode]
        internal bool Shown
        {
            [DebuggerNonUserCode]
            get
            {
                return shownFlag;
            }
            [DebuggerNonUserCode]
            set
            {
                shownFlag = value;
            }
        }

        [DebuggerNonUserCode]
        internal bool Wanted
        {
            [DebuggerNonUserCode]
            get
            {
                return wantedFlag;
            }
            [DebuggerNonUserCode]
            set
            {
                wantedFlag = value;
            }
        }

        /// <summary>
        /// Placing, Again and Preparing are independent booleans with no coupling here, so all
        /// three can be true at once unless callers prevent it.
        /// </summary>
        [DebuggerNonUserCode]
        internal bool Placing
        {
            [DebuggerNonUserCode]
            get
            {
                return placingFlag;
            }
            [DebuggerNonUserCode]
            set
            {
                placingFlag = value;
            }
        }

        [DebuggerNonUserCode]
        internal bool Again
        {
            [DebuggerNonUserCode]
            get
            {
                return againFlag;
            }
            [DebuggerNonUserCode]
            set
            {
                againFlag = value;
            }
        }

        [DebuggerNonUserCode]
        internal bool Preparing
        {
            [DebuggerNonUserCode]
            get
            {
                return preparingFlag;
            }
            [DebuggerNonUserCode]
            set
            {
                preparingFlag = value;
            }
        }
    }
}
