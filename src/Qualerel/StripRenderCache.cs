/*
 * Single-entry image cache: Get returns the stored image when its key list is structurally equal
 * to the requested key, otherwise renders, replaces the entry and hands the old one to an eviction
 * callback; Clear and Dispose drop the entry.
 */
using Microsoft.FSharp.Collections;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Core.CompilerServices;
using System;
using EventBindings;

namespace Qualerel {
  [CompilationMapping(SourceConstructFlags.ObjectType)]
  [Serializable]
  public class StripRenderCache : IDisposable {
    internal FSharpOption<Tuple<FSharpList<Tuple<string, object>>, Img>> cached;

    public Tuple<Img, bool> Get(FSharpList<Tuple<string, object>> key, FSharpFunc<Unit, Img> render) {
      FSharpOption<Tuple<FSharpList<Tuple<string, object>>, Img>> matchValue;
      FSharpOption<Tuple<FSharpList<Tuple<string, object>>, Img>> tupledArg = cached;
      if (tupledArg != null) {
        Tuple<FSharpList<Tuple<string, object>>, Img> entry = tupledArg.Value;
        // Keys compare element by element with F#'s generic equality, so a hit returns false and
        // never calls render.
        if (entry.Item1.Equals(key, LanguagePrimitives.GenericEqualityComparer)) {
          Img cachedImg = entry.Item2;
          return new Tuple<Img, bool>(cachedImg, false);
        }
        matchValue = tupledArg;
      }
      else {
        matchValue = tupledArg;
      }
      // The new entry is stored before the old one, kept in matchValue, goes to StripCacheEvicted;
      // the returned true marks a fresh render.
      Img img = render.Invoke((Unit)null);
      this.cached = FSharpOption<Tuple<FSharpList<Tuple<string, object>>, Img>>.Some(
          new Tuple<FSharpList<Tuple<string, object>>, Img>(key, img));
      OptionModule.Iterate<Tuple<FSharpList<Tuple<string, object>>, Img>>(
          ControlEventBindings2.StripCacheEvicted.Instance, matchValue);
      return new Tuple<Img, bool>(img, true);
    }
    public void Clear() {
      FSharpOption<Tuple<FSharpList<Tuple<string, object>>, Img>> old = this.cached;
      this.cached = null;
      OptionModule.Iterate<Tuple<FSharpList<Tuple<string, object>>, Img>>(
          ControlEventBindings2.StripCacheCleared.Instance, old);
    }
    void IDisposable.Dispose() {
      Clear();
    }
  }
}
