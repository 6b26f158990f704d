/*
 * Holds shared F# and .NET reflection handles: type references, method infos, predicates over
 * types and quotation expressions, and type-to-type dictionaries. All members are internal static
 * fields that callers read without an instance, and every field except CacheVersion is readonly.
 */
using System;

namespace QuotationCache {
internal static class FSharpReflectionCache {
  /// <summary>
  /// An F# function value from Type to bool, which C# code calls through Invoke.
  /// </summary>
  internal static readonly Microsoft.FSharp.Core.FSharpFunc<global::System.Type, bool> IsRecordTypePredicate;

  internal static readonly global::System.Reflection.MethodInfo MakeRecordMethod;

  internal static readonly global::System.Reflection.MethodInfo GetRecordFieldsMethod;

  /// <summary>
  /// Each tuple pairs two types, read through Item1 and Item2.
  /// </summary>
  internal static readonly global::System.Tuple<global::System.Type, global::System.Type>[] UnionCaseTypePairs;

  internal static readonly global::System.Type FunctionType;

  internal static readonly global::System.Type TupleType;

  internal static readonly global::System.Type ListType;

  internal static readonly global::System.Type OptionType;

  internal static readonly global::System.Type UnitType;

  internal static readonly global::System.Type ResultType;

  internal static readonly global::System.Type ExceptionType;

  internal static readonly global::System.Type ByteArrayType;

  internal static readonly global::System.Type CharArrayType;

  internal static readonly global::System.Type StringArrayType;

  internal static readonly global::System.Type DecimalType;

  internal static readonly global::System.Type GuidType;

  internal static readonly global::System.Type DateTimeType;

  internal static readonly global::System.Type TimeSpanType;

  internal static readonly global::System.Type EnumBaseType;

  internal static readonly global::System.Type DelegateBaseType;

  internal static readonly global::System.Type[] SupportedTypes;

  internal static readonly global::System.Type[] ExcludedTypes;

  /// <summary>
  /// Readonly fixes only the dictionary reference, so entries can still be added or removed.
  /// </summary>
  internal static readonly global::System.Collections.Generic.Dictionary<global::System.Type, global::System.Type> ListElementTypeMap;

  internal static readonly global::System.Collections.Generic.Dictionary<global::System.Type, global::System.Type> OptionElementTypeMap;

  internal static readonly global::System.Collections.Generic.Dictionary<global::System.Type, global::System.Type> UnionTypeCache;

  internal static readonly global::System.Collections.Generic.Dictionary<global::System.Type, global::System.Type> RecordTypeCache;

  /// <summary>
  /// Same shape as IsRecordTypePredicate, but it tests an F# quotation expression instead of a
  /// type.
  /// </summary>
  internal static readonly global::Microsoft.FSharp.Core.FSharpFunc<global::Microsoft.FSharp.Quotations.FSharpExpr, bool> IsQuotationConstantPredicate;

  /// <summary>
  /// A handle rather than a MethodInfo; MethodBase.GetMethodFromHandle turns it back into a method.
  /// </summary>
  internal static readonly global::System.RuntimeMethodHandle CachedMethodHandle;

  internal static readonly global::System.Reflection.MethodInfo CreateUnionMethod;

  internal static readonly global::System.Reflection.MethodInfo CreateExceptionMethod;

  /// <summary>
  /// The only writable field: it starts at zero, and any code in the assembly may change it.
  /// </summary>
  internal static int CacheVersion;
}
}
