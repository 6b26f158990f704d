using System;
using System.Drawing;
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Qualerel;

public static partial class Program
{
    /// <summary>
    /// A closed tab that can be opened again: nei its name, nej its title, nek its program, nel
    /// pinned, nem / nen / neo its fill, underline and border colours, nep its own alignment, neq
    /// the group it was in, ner its index there, nes the window that stood for the group, net
    /// when it was closed, neu whether it came from the saved session, nev whether its window may
    /// still be on the taskbar, new its window's rectangle, nex its group's desktop, ney the index
    /// of the saved group it was restored from, nez when its window was last seen, nfa the
    /// identities of its group's tabs, nfb its index in its saved group.
    /// </summary>
    [Serializable]
    [CompilationMapping(SourceConstructFlags.RecordType)]
    public sealed class ClosedTabInfo
    {
        public string nei { get; }
        public string nej { get; }
        public FSharpOption<string> nek { get; }
        public bool nel { get; }
        public FSharpOption<Color> nem { get; }
        public FSharpOption<Color> nen { get; }
        public FSharpOption<Color> neo { get; }
        public FSharpOption<TabAlign> nep { get; }
        public GroupRef neq { get; }
        public int ner { get; }
        public IntPtr nes { get; }
        public DateTime net { get; }
        public bool neu { get; }
        public bool nev { get; }
        public FSharpOption<Tuple<int, int, int, int>> @new { get; }
        public FSharpOption<Guid> nex { get; }
        public FSharpOption<int> ney { get; }
        public FSharpOption<DateTime> nez { get; }
        public FSharpList<string> nfa { get; }
        public int nfb { get; }

        public ClosedTabInfo(string nei, string nej, FSharpOption<string> nek, bool nel, FSharpOption<Color> nem, FSharpOption<Color> nen, FSharpOption<Color> neo,
            FSharpOption<TabAlign> nep, GroupRef neq, int ner, IntPtr nes, DateTime net, bool neu, bool nev, FSharpOption<Tuple<int, int, int, int>> @new,
            FSharpOption<Guid> nex, FSharpOption<int> ney, FSharpOption<DateTime> nez, FSharpList<string> nfa, int nfb)
        {
            this.nei = nei; this.nej = nej; this.nek = nek; this.nel = nel; this.nem = nem; this.nen = nen; this.neo = neo; this.nep = nep;
            this.neq = neq; this.ner = ner; this.nes = nes; this.net = net; this.neu = neu; this.nev = nev; this.@new = @new;
            this.nex = nex; this.ney = ney; this.nez = nez; this.nfa = nfa; this.nfb = nfb;
        }
    }
}
