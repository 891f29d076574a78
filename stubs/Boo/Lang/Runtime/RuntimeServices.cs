// Stand-in for Boo.Lang.Runtime.RuntimeServices, the old UnityScript/Boo runtime's helpers that
// compiled UnityScript code calls for == between untyped values and for unboxing numbers.
using System;

namespace Boo.Lang.Runtime
{
	public static class RuntimeServices
	{
		public static bool EqualityOperator(object lhs, object rhs)
		{
			if (lhs is UnityEngine.Object || rhs is UnityEngine.Object)
				return (lhs == null || lhs is UnityEngine.Object) && (rhs == null || rhs is UnityEngine.Object)
					&& (UnityEngine.Object)lhs == (UnityEngine.Object)rhs;
			if (lhs == null || rhs == null) return lhs == rhs;
			if (IsNumber(lhs) && IsNumber(rhs))
				return Convert.ToDecimal(lhs) == Convert.ToDecimal(rhs);
			return lhs.Equals(rhs);
		}

		public static float UnboxSingle(object value) => Convert.ToSingle(value);

		static bool IsNumber(object o)
		{
			switch (Type.GetTypeCode(o.GetType()))
			{
				case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
				case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
				case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
					return true;
			}
			return false;
		}
	}
}
