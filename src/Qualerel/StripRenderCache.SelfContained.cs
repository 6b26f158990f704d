/*
 * Holds at most one rendered Img, keyed by a list of name/value pairs. Get returns the held image
 * when the key matches; otherwise it renders a new one, stores it, then disposes the old one.
 * Clear, also run by Dispose, drops and disposes the held image.
 */
using System;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Collections;

namespace Qualerel{
  [Serializable]
  public class StripRenderCache : IDisposable{
    internal FSharpOption<Tuple<FSharpList<Tuple<string, object>>, Img>> cached;

    public Tuple<Img, bool> Get(FSharpList<Tuple<string, object>> key,
        FSharpFunc<Unit, Img> render)
    {
      var a = cached;
      FSharpOption<Tuple<FSharpList<Tuple<string, object>>, Img>> last;
      // Keys match by F# structural equality, so separately built lists with equal pairs count as
      // a hit.
      if (a != null && a.Value.Item1.Equals((object)key, LanguagePrimitives.GenericEqualityComparer)) {
        var img = a.Value.Item2;
        return new Tuple<Img, bool>(img, false);
      }
      else
        last = a;
      // If render throws, the old entry stays cached and undisposed.
      var img2 = render.Invoke(null);
      cached = FSharpOption<Tuple<FSharpList<Tuple<string, object>>, Img>>.Some(
          new Tuple<FSharpList<Tuple<string, object>>, Img>(key, img2));
      OptionModule.Iterate(FuncConvert.ToFSharpFunc<Tuple<FSharpList<Tuple<string, object>>, Img>>(v => v.Item2.Dispose()), last);
      return new Tuple<Img, bool>(img2, true);
    }

    public void Clear(){
      var a = cached;
      // The field is emptied before disposal, so the disposed image is never returned again.
      cached = null;
      OptionModule.Iterate(FuncConvert.ToFSharpFunc<Tuple<FSharpList<Tuple<string, object>>, Img>>(v => v.Item2.Dispose()), a);
    }

    void IDisposable.Dispose() { Clear(); }
  }
}
