using System;
using System.ComponentModel;
using System.Globalization;

namespace C1.Win.Input
{
	/// <summary>
	/// Expands an options object in the property grid and shows its type's short name instead of a value.
	/// </summary>
	internal class GenericExpandableConverter : ExpandableObjectConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType != typeof(string) && base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value != null)
				return value.GetType().Name;
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// Edits a value whose type is given by the DataType property of the edited object: the text typed in the
	/// property grid is converted to that type, and an empty text stands for DBNull.
	/// </summary>
	internal class MultitypeValueConverter : TypeConverter
	{
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string text)
			{
				Type type = context?.Instance == null ? null : TypeDescriptor.GetProperties(context.Instance)["DataType"]?.GetValue(context.Instance) as Type;
				if (type == null || type == typeof(string) || type == typeof(object))
					return text;
				if (text.Length == 0)
					return DBNull.Value;
				return TypeDescriptor.GetConverter(type).ConvertFromString(context, culture ?? CultureInfo.CurrentCulture, text);
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value != null)
				return value is DBNull ? string.Empty : TypeDescriptor.GetConverter(value.GetType()).ConvertToString(context, culture ?? CultureInfo.CurrentCulture, value);
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}

namespace C1.Win.Input
{
	/// <summary>
	/// Lists in the property grid the format types that apply to the DataType of the edited object:
	/// the general ones, and the number, date or boolean ones that match the type.
	/// </summary>
	internal class FormatTypeConverter : EnumConverter
	{
		public FormatTypeConverter()
			: base(typeof(FormatType))
		{
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			Type type = context?.Instance == null ? null : TypeDescriptor.GetProperties(context.Instance)["DataType"]?.GetValue(context.Instance) as Type;
			var list = new System.Collections.ArrayList();
			foreach (FormatType ft in Enum.GetValues(typeof(FormatType)))
			{
				bool number = ft >= FormatType.GeneralNumber && ft <= FormatType.Hexadecimal;
				bool date = ft >= FormatType.GeneralDate && ft <= FormatType.ShortTime;
				bool boolean = ft >= FormatType.YesNo;
				if (type == null || !(number || date || boolean)
					|| number && TypeExtensions.IsNumericType(type) && (ft != FormatType.Integer && ft != FormatType.Hexadecimal || type != typeof(float) && type != typeof(double) && type != typeof(decimal))
					|| date && type == typeof(DateTime)
					|| boolean && type == typeof(bool))
					list.Add(ft);
			}
			return new StandardValuesCollection(list);
		}
	}
}

namespace C1.Win.Input
{
	/// <summary>
	/// Edits a DataType property in the property grid: lists the common value types and converts a type name
	/// (full or short, such as "System.Int32" or "Int32") to its type.
	/// </summary>
	internal class DataTypeConverter : TypeConverter
	{
		private static readonly Type[] _types =
		{
			typeof(string), typeof(bool), typeof(byte), typeof(sbyte), typeof(short), typeof(ushort), typeof(int), typeof(uint),
			typeof(long), typeof(ulong), typeof(float), typeof(double), typeof(decimal), typeof(DateTime), typeof(TimeSpan),
			typeof(char), typeof(Guid), typeof(object),
		};

		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
		{
			return sourceType == typeof(string) || base.CanConvertFrom(context, sourceType);
		}

		public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
		{
			if (value is string name)
			{
				name = name.Trim();
				foreach (Type type in _types)
				{
					if (type.FullName == name || type.Name == name)
						return type;
				}
				return Type.GetType(name, false, true) ?? throw new FormatException(name);
			}
			return base.ConvertFrom(context, culture, value);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == typeof(string) && value is Type type)
				return type.FullName;
			return base.ConvertTo(context, culture, value, destinationType);
		}

		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			return new StandardValuesCollection(_types);
		}
	}
}
