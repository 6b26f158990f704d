/*
 * Holds process-wide static fields for reflection and F# quotation work: F# function values over
 * Type and FSharpExpr, MethodInfo and RuntimeMethodHandle values, System.Type values, Type arrays,
 * Type pairs, Type-to-Type dictionaries and one mutable int. Every field except that int is static
 * readonly, so it can be assigned only while the class initializes, and DebuggerBrowsable(Never)
 * keeps each field out of debugger variable windows.
 */
using System;
using System.Diagnostics;
using Microsoft.FSharp.Core;
using Microsoft.FSharp.Quotations;
using System.Collections.Generic;
using System.Reflection;
using System.Linq.Expressions;

namespace App.Quotations
{
	/// <summary>
	/// Static and internal, so it has no instances and its fields are reachable only from this
	/// assembly or its friend assemblies.
	/// </summary>
	internal static class ReflectionCache
	{
		/// <summary>
		/// An F# function value; callers run it through its Invoke method with a Type and get a
		/// bool back.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpFunc<Type, bool> TypeTest;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly MethodInfo ConvertMethod;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly MethodInfo InvokeMethod;

		/// <summary>
		/// Readonly covers only the array reference, so any code that can see this field can still
		/// replace its elements.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Tuple<Type, Type>[] TypePairs;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Type UnitType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Type Int32Type;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Type StringType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Type DoubleType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Type ObjectType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Type ByteType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Type CharType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Type Int64Type;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Type BooleanType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Type DecimalType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Type SingleType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Type GuidType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Type DateTimeType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Type TupleType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Type FunctionType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Type ExpressionType;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Type[] GenericArgTypes;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Type[] ParameterTypes;

		/// <summary>
		/// Indexer lookups throw KeyNotFoundException for a missing Type key, so TryGetValue probes
		/// these maps without an exception; readonly does not stop entries being added or removed.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Dictionary<Type, Type> ConversionMap;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Dictionary<Type, Type> MethodMap;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Dictionary<Type, Type> ComparerMap;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly Dictionary<Type, Type> EqualityMap;

		/// <summary>
		/// Like TypeTest, an F# function value, here taking a quotation expression node and
		/// returning a bool.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly FSharpFunc<FSharpExpr, bool> ExpressionPredicate;

		/// <summary>
		/// RuntimeMethodHandle is a struct, so this field holds a value rather than a reference;
		/// MethodBase.GetMethodFromHandle turns a handle back into a method object.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly RuntimeMethodHandle MethodHandleCache;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly MethodInfo GetterMethod;

		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static readonly MethodInfo SetterMethod;

		/// <summary>
		/// The only field without readonly, so code in the assembly can change it after
		/// initialization, and every caller shares the one value.
		/// </summary>
		[DebuggerBrowsable(DebuggerBrowsableState.Never)]
		internal static int CallCount;
	}
}
