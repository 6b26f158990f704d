using System;
using System.Threading;
using Microsoft.FSharp.Core;

namespace Qualerel
{
    public static partial class VirtualDesktopReader
    {
        /// <summary>
        /// Reads on a thread of its own, one request at a time: the caller hands in a request
        /// (refused while one is in hand), the thread reads it and publishes the result as Latest,
        /// then calls completed on the reading thread. cleanup runs on that thread when it ends.
        /// </summary>
        public partial class Reader<request, reading>
        {
            public Reader(FSharpFunc<request, reading> read, FSharpFunc<Unit, Unit> completed, FSharpFunc<Unit, Unit> cleanup)
            {
                this.read = read;
                this.completed = completed;
                this.cleanup = cleanup;
                gate = new object();
                thread = new Thread(run) { IsBackground = true, Name = "Desktop reader" };
                thread.Start();
            }

            void run()
            {
                try
                {
                    while (true)
                    {
                        FSharpOption<request> next;
                        lock (gate) next = TakePending(this);
                        if (next == null) return;
                        FSharpOption<reading> result;
                        // A failed read publishes nothing; the next request is read afresh.
                        try { result = FSharpOption<reading>.Some(read.Invoke(next.Value)); }
                        catch (Exception) { result = null; }
                        bool published;
                        lock (gate) published = PublishResult(this, result);
                        if (published) completed.Invoke(null);
                    }
                }
                finally
                {
                    cleanup.Invoke(null);
                }
            }

            public FSharpOption<Publication<reading>> Latest
            {
                get { lock (gate) return latest; }
            }

            /// <summary>False when the reader is stopped or still busy with an earlier request.</summary>
            public bool Request(request item)
            {
                lock (gate) return TryEnqueue(this, item);
            }

            public bool IsStopped
            {
                get { lock (gate) return stopped; }
            }

            public void Stop()
            {
                lock (gate) VirtualDesktopReader.Stop(this);
            }
        }
    }
}
