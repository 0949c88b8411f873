/*
 * Reports whether a type is a built-in integer, floating-point or decimal type, judged by its
 * TypeCode.
 */
using System;

internal static class TypeExtensions
{
	/// <summary>
	/// An enum reports its underlying TypeCode, so enum types also count as numeric.
	/// </summary>
	internal static bool IsNumericType(this Type type)
	{
		switch (Type.GetTypeCode(type))
		{
		case TypeCode.SByte:
		case TypeCode.Byte:
		case TypeCode.Int16:
		case TypeCode.UInt16:
		case TypeCode.Int32:
		case TypeCode.UInt32:
		case TypeCode.Int64:
		case TypeCode.UInt64:
		case TypeCode.Single:
		case TypeCode.Double:
		case TypeCode.Decimal:
			return true;
		}
		return false;
	}
}
