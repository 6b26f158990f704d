/*
 * Thread timing hooks that record nothing: time runs the work once and returns its result.
 */
using Microsoft.FSharp.Core;
namespace Qualerel
{
  public static class HookThreadTiming
  {
    public static void registerCurrentThread()
    {
    }
    public static T time<T>(string _name, FSharpFunc<Unit, T> work) => work.Invoke(null);
  }
}
