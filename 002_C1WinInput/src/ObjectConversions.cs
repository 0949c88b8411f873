/*
 * Extension helpers that convert, inspect and do arithmetic on values typed only as object.
 * ConvertTo passes every conversion through a culture-specific string: the source type's
 * TypeConverter renders the value and the target type's converter parses it back.
 * GetColumnOrPropertyValue reads a named field from a DataRow, a DataRowView or any object's
 * component properties, and Add and Subtract unbox both operands to a given numeric type.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Globalization;
using C1.Win.Input.Localization;

internal static class ObjectConversions
{
	internal static object ConvertTo(this object obj, Type type, CultureInfo culture)
	{
		// Null has no runtime type to pick a converter from, so it is rejected.
		if (obj == null)
		{
			throw new NotSupportedException(Strings.ExceptionMessages.TryToConvertNull);
		}
		if (obj.GetType().Equals(type))
		{
			return obj;
		}
		TypeConverter converter = TypeDescriptor.GetConverter(obj.GetType());
		if (converter == null)
		{
			throw new NotSupportedException(string.Format(CultureInfo.CurrentCulture, Strings.ExceptionMessages.NoTypeConverter, new object[]
			{
				obj.GetType()
			}));
		}
		// Every later branch works from this text; for example int 5 becomes "5", which a double
		// converter later parses to 5.0.
		string text = converter.ConvertToString(null, culture, obj);
		
		if (type.Equals(typeof(string)))
		{
			return text;
		}
		if (type.Equals(typeof(Uri)))
		{
			return new Uri(text);
		}
		if (type.Equals(typeof(Guid)))
		{
			return new Guid(text);
		}
		// Booleans become 1 or 0 for short, int and long, because "True" would not parse as a
		// number.
		if ((type.Equals(typeof(short)) || type.Equals(typeof(int)) || type.Equals(typeof(long))) && obj.GetType().Equals(typeof(bool)))
		{
			return Convert.ChangeType(((bool)obj) ? 1 : 0, type, culture);
		}
		bool boolValue;
		// Strings holding a boolean, such as "False", also give 0 or 1; other strings fall through
		// to normal parsing.
		if ((type.Equals(typeof(short)) || type.Equals(typeof(int)) || type.Equals(typeof(long))) && obj.GetType().Equals(typeof(string)) && bool.TryParse((string)obj, out boolValue))
		{
			return Convert.ChangeType(boolValue ? 1 : 0, type, culture);
		}
		converter = TypeDescriptor.GetConverter(type);
		if (converter == null)
		{
			throw new NotSupportedException(string.Format(CultureInfo.CurrentCulture, Strings.ExceptionMessages.NoTypeConverter, new object[]
			{
				type
			}));
		}
		// If parsing throws, the exception is swallowed and DBNull.Value is returned, so callers
		// must test for DBNull rather than null or an exception.
		object result = DBNull.Value;
		try
		{
			result = converter.ConvertFromString(null, culture, text);
		}
		catch
		{
		}
		return result;
	}

	/// <summary>
	/// Returns true at the first property that is not hidden from designer serialization and
	/// differs from its default; an object with no properties gives false.
	/// </summary>
	internal static bool HasSerializableValues(this object obj)
	{
		PropertyDescriptorCollection properties = TypeDescriptor.GetProperties(obj);
		foreach (object property in properties)
		{
			PropertyDescriptor propertyDescriptor = (PropertyDescriptor)property;
			if (propertyDescriptor.SerializationVisibility != DesignerSerializationVisibility.Hidden && propertyDescriptor.ShouldSerializeValue(obj))
			{
				return true;
			}
		}
		return false;
	}

	internal static object GetColumnOrPropertyValue(this object obj, string propertyPath)
	{
		if (string.IsNullOrEmpty(propertyPath))
		{
			return obj;
		}
		// Columns are checked before properties, so a matching column name wins.
		DataRow dataRow = obj as DataRow;
		if (dataRow != null && dataRow.Table.Columns.Contains(propertyPath))
		{
			return dataRow[propertyPath];
		}
		DataRowView dataRowView = obj as DataRowView;
		if (dataRowView != null && dataRowView.DataView.Table.Columns.Contains(propertyPath))
		{
			return dataRowView[propertyPath];
		}
		PropertyDescriptor propertyDescriptor = TypeDescriptor.GetProperties(obj)[propertyPath];
		if (propertyDescriptor != null)
		{
			return propertyDescriptor.GetValue(obj);
		}
		// An unknown path yields the object itself, not null.
		return obj;
	}

	/// <summary>
	/// Both operands must be boxed as exactly this type or the unboxing cast throws; a type outside
	/// the ten listed gives null. Byte, short and ushort are added as int and cast back.
	/// </summary>
	internal static object Add(this object value, Type type, object addValue)
	{
		object result = null;
		if (type == typeof(byte))
		{
			result = (byte)((byte)value + (byte)addValue);
		}
		else if (type == typeof(decimal))
		{
			result = (decimal)value + (decimal)addValue;
		}
		else if (type == typeof(double))
		{
			result = (double)value + (double)addValue;
		}
		else if (type == typeof(short))
		{
			result = (short)((short)value + (short)addValue);
		}
		else if (type == typeof(int))
		{
			result = (int)value + (int)addValue;
		}
		else if (type == typeof(long))
		{
			result = (long)value + (long)addValue;
		}
		else if (type == typeof(ushort))
		{
			result = (ushort)((ushort)value + (ushort)addValue);
		}
		else if (type == typeof(uint))
		{
			result = (uint)value + (uint)addValue;
		}
		else if (type == typeof(ulong))
		{
			result = (ulong)value + (ulong)addValue;
		}
		else if (type == typeof(float))
		{
			result = (float)value + (float)addValue;
		}
		return result;
	}

	/// <summary>
	/// Follows the same unboxing rule, null result and narrowing casts as Add.
	/// </summary>
	internal static object Subtract(this object value, Type type, object subtractValue)
	{
		object result = null;
		if (type == typeof(byte))
		{
			result = (byte)((byte)value - (byte)subtractValue);
		}
		else if (type == typeof(decimal))
		{
			result = (decimal)value - (decimal)subtractValue;
		}
		else if (type == typeof(double))
		{
			result = (double)value - (double)subtractValue;
		}
		else if (type == typeof(short))
		{
			result = (short)((short)value - (short)subtractValue);
		}
		else if (type == typeof(int))
		{
			result = (int)value - (int)subtractValue;
		}
		else if (type == typeof(long))
		{
			result = (long)value - (long)subtractValue;
		}
		else if (type == typeof(ushort))
		{
			result = (ushort)((ushort)value - (ushort)subtractValue);
		}
		else if (type == typeof(uint))
		{
			result = (uint)value - (uint)subtractValue;
		}
		else if (type == typeof(ulong))
		{
			result = (ulong)value - (ulong)subtractValue;
		}
		else if (type == typeof(float))
		{
			result = (float)value - (float)subtractValue;
		}
		return result;
	}
}
