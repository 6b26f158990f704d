/*
 * Backs F#'s ? and ?<- operators: the target object is wrapped as Some in a new Dynamic, and the
 * member name and value are forwarded to dynamicGet or dynamicSet.
 */
using Microsoft.FSharp.Core;
using System.Reflection;
namespace Qualerel
{
  [AutoOpen]
  public static class DynamicModule
  {
    public static MethodBase asMethodBase<T>(T method) where T : MethodBase => (MethodBase) method;
    /// <summary>
    /// An object that already is a Dynamic is used as is rather than wrapped again.
    /// </summary>
    public static TResult op_Dynamic<TResult>(object o, string name) => (o as Dynamic ?? new Dynamic(FSharpOption<object>.Some(o))).dynamicGet<TResult>(name);
    public static void op_DynamicAssignment<TValue>(object o, string name, TValue value) => (o as Dynamic ?? new Dynamic(FSharpOption<object>.Some(o))).dynamicSet<TValue>(name, value);
  }
  [AutoOpen]
  public static class DynamicHelpers
  {
    public static MethodBase asMethodBase<T>(T method) where T : MethodBase => (MethodBase) method;
  }
}
