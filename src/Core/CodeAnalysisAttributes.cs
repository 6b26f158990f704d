// net48 lacks these two (they came with .NET 5); the F# compiler puts them on its generated
// union and record members. One internal definition each lets the decompiled files compile.
namespace System.Diagnostics.CodeAnalysis
{
  [Flags]
  internal enum DynamicallyAccessedMemberTypes
  {
    PublicFields = 0x10,
    NonPublicFields = 0x20,
    PublicProperties = 0x200,
    NonPublicProperties = 0x400,
    PublicNestedTypes = 0x80,
    NonPublicNestedTypes = 0x100,
  }

  [AttributeUsage(AttributeTargets.Constructor | AttributeTargets.Method | AttributeTargets.Field | AttributeTargets.Property, AllowMultiple = true)]
  internal sealed class DynamicDependencyAttribute : Attribute
  {
    public DynamicDependencyAttribute(DynamicallyAccessedMemberTypes memberTypes, Type type) { }
  }
}
