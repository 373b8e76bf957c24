// Stand-in for Boo's RuntimeServices (Boo.Lang.Runtime): the helpers compiled Boo code calls for
// equality, unboxing, string concatenation and conversions.
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;

namespace Boo.Lang.Runtime
{
    /// <summary>
    /// Converts and compares values with the invariant culture. Equality checks reference identity
    /// first, then lets a non-null side's own Equals judge null, then compares numbers of different
    /// types as doubles. Enums never count as numbers there. Coercion returns a value already of
    /// the type, then tries a primitive conversion, an enum, a public op_Implicit or op_Explicit,
    /// and otherwise throws InvalidCastException.
    /// </summary>
    public static class RuntimeServices
    {
        /// <summary>Boo's ==: the objects' own Equals (so a destroyed UnityEngine.Object equals
        /// null), and numbers of different types compared by value.</summary>
        public static bool EqualityOperator(object lhs, object rhs)
        {
            if (ReferenceEquals(lhs, rhs)) return true;
            if (lhs == null) return rhs.Equals(null);
            if (rhs == null) return lhs.Equals(null);
            if (IsNumber(lhs) && IsNumber(rhs))
                return Convert.ToDouble(lhs, CultureInfo.InvariantCulture) == Convert.ToDouble(rhs, CultureInfo.InvariantCulture);
            return lhs.Equals(rhs);
        }

        public static int UnboxInt32(object value) { return Convert.ToInt32(value, CultureInfo.InvariantCulture); }

        public static float UnboxSingle(object value) { return Convert.ToSingle(value, CultureInfo.InvariantCulture); }

        public static bool UnboxBoolean(object value) { return Convert.ToBoolean(value, CultureInfo.InvariantCulture); }

        public static string op_Addition(string lhs, string rhs) { return lhs + rhs; }

        public static string op_Addition(string lhs, int rhs) { return lhs + rhs.ToString(CultureInfo.InvariantCulture); }

        /// <summary>The value as toType: itself when it already is one, a numeric conversion, or
        /// a user-defined implicit/explicit conversion.</summary>
        public static object Coerce(object value, Type toType)
        {
            if (value == null || toType.IsInstanceOfType(value)) return value;
            if (value is IConvertible && (toType.IsPrimitive || toType == typeof(decimal)))
                return Convert.ChangeType(value, toType, CultureInfo.InvariantCulture);
            if (toType.IsEnum && IsNumber(value))
                return Enum.ToObject(toType, value);
            MethodInfo conversion = toType.GetMethods(BindingFlags.Public | BindingFlags.Static)
                .Concat(value.GetType().GetMethods(BindingFlags.Public | BindingFlags.Static))
                .FirstOrDefault(m => (m.Name == "op_Implicit" || m.Name == "op_Explicit") && m.ReturnType == toType
                    && m.GetParameters()[0].ParameterType.IsInstanceOfType(value));
            if (conversion != null) return conversion.Invoke(null, new[] { value });
            throw new InvalidCastException("Cannot convert " + value.GetType() + " to " + toType + ".");
        }

        private static bool IsNumber(object o)
        {
            if (o.GetType().IsEnum) return false;
            switch (Type.GetTypeCode(o.GetType()))
            {
                case TypeCode.SByte: case TypeCode.Byte: case TypeCode.Int16: case TypeCode.UInt16:
                case TypeCode.Int32: case TypeCode.UInt32: case TypeCode.Int64: case TypeCode.UInt64:
                case TypeCode.Single: case TypeCode.Double: case TypeCode.Decimal:
                    return true;
                default:
                    return false;
            }
        }
    }
}
