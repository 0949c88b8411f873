/*
 * Lets the designer show and write a custom placeholder: designer code gets a call to the
 * constructor taking the character, the optional flag, the lookup characters, case-sensitivity and
 * the excluding flag, and the property grid shows just the character.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using System.Globalization;

namespace C1.Win.Input.Validation
{
	/// <summary>
	/// Shows a <see cref="CustomPlaceholder"/> in the property grid by its character and writes it in designer code
	/// through its full constructor.
	/// </summary>
	internal class CustomPlaceholderConverter : ExpandableObjectConverter
	{
		public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
		{
			// Claiming InstanceDescriptor lets code serialization ask ConvertTo for one.
			return destinationType == typeof(InstanceDescriptor) || base.CanConvertTo(context, destinationType);
		}

		public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
		{
			if (value is CustomPlaceholder p)
			{
				if (destinationType == typeof(InstanceDescriptor))
				{
					var ctor = typeof(CustomPlaceholder).GetConstructor(new Type[] { typeof(char), typeof(bool), typeof(string), typeof(bool), typeof(bool) });
					return new InstanceDescriptor(ctor, new object[] { p.Placeholder, p.Optional, p.LookupChars, p.CaseSensitive, p.Excluding });
				}
				// A '\0' placeholder shows the localized empty-placeholder name instead of a null
				// character.
				if (destinationType == typeof(string))
					return p.Placeholder == '\0' ? Localization.Strings.MiscStrings.StrEmptyPlaceholderName : p.Placeholder.ToString();
			}
			return base.ConvertTo(context, culture, value, destinationType);
		}
	}
}
