using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Formating
{
	/// <summary>
	/// Formats a value to the text a control shows for display or for editing. Each setting is inherited from
	/// the owner control until it is set here.
	/// </summary>
	[TypeConverter(typeof(GenericExpandableConverter))]
	public class FormatInfo
	{
		private readonly Control _owner;
		private readonly FormatTarget _target;
		private FormatType? _formatType;
		private string _customFormat, _nullText;
		private bool? _trimStart, _trimEnd;

		internal FormatInfo(Control owner, FormatTarget target)
		{
			_owner = owner;
			_target = target;
		}

		private ILabelHost Host
		{
			get { return _owner as ILabelHost; }
		}

		/// <summary>
		/// Gets or sets the formatting method.
		/// </summary>
		[C1Description("FormatInfo.FormatType", "The enumeration value determining the formatting method.")]
		[TypeConverter(typeof(FormatTypeConverter))]
		public FormatType FormatType
		{
			get { return _formatType ?? Host?.FormatType ?? FormatType.DefaultFormat; }
			set { _formatType = value; Host?.Update(); }
		}

		/// <summary>
		/// Gets or sets the format specifier used when <see cref="FormatType"/> is CustomFormat.
		/// </summary>
		[C1Description("FormatInfo.CustomFormat", "Custom format specifier used if FormatType is CustomFormat.")]
		public string CustomFormat
		{
			get { return _customFormat ?? Host?.CustomFormat ?? string.Empty; }
			set { _customFormat = value ?? string.Empty; Host?.Update(); }
		}

		/// <summary>
		/// Gets or sets the text shown for a null or DBNull value.
		/// </summary>
		[C1Description("FormatInfo.NullText", "The string representing a DbNull value.")]
		public string NullText
		{
			get { return _nullText ?? Host?.NullText ?? string.Empty; }
			set { _nullText = value ?? string.Empty; Host?.Update(); }
		}

		/// <summary>
		/// Gets or sets whether leading spaces are removed from the formatted text.
		/// </summary>
		[C1Description("FormatInfo.TrimStart", "Indicates whether leading spaces are removed.")]
		public bool TrimStart
		{
			get { return _trimStart ?? Host?.TrimStart ?? false; }
			set { _trimStart = value; Host?.Update(); }
		}

		/// <summary>
		/// Gets or sets whether trailing spaces are removed from the formatted text.
		/// </summary>
		[C1Description("FormatInfo.TrimEnd", "Indicates whether trailing spaces are removed.")]
		public bool TrimEnd
		{
			get { return _trimEnd ?? Host?.TrimEnd ?? true; }
			set { _trimEnd = value; Host?.Update(); }
		}

		private bool ShouldSerializeFormatType() { return _formatType.HasValue; }
		private bool ShouldSerializeCustomFormat() { return _customFormat != null; }
		private bool ShouldSerializeNullText() { return _nullText != null; }
		private bool ShouldSerializeTrimStart() { return _trimStart.HasValue; }
		private bool ShouldSerializeTrimEnd() { return _trimEnd.HasValue; }

		/// <summary>
		/// Occurs when <see cref="FormatType"/> is UseEvent and a value is to be formatted.
		/// </summary>
		public event EventHandler<FormatEventArgs> Formatting;

		/// <summary>
		/// Occurs when a value cannot be formatted; the handler may set the text to show.
		/// </summary>
		public event EventHandler<FormatErrorEventArgs> FormatError;

		/// <summary>
		/// Returns every setting to the one inherited from the owner control.
		/// </summary>
		public void Reset()
		{
			_formatType = null;
			_customFormat = _nullText = null;
			_trimStart = _trimEnd = null;
			Host?.Update();
		}

		/// <summary>
		/// Formats a value with the current settings.
		/// </summary>
		/// <param name="value">The value; null and DBNull give <see cref="NullText"/>.</param>
		/// <returns>The formatted text.</returns>
		public string Format(object value)
		{
			if (value == null || value is DBNull)
				return NullText;

			string text;
			CultureInfo culture = Host?.CultureInfo ?? CultureInfo.CurrentCulture;
			if (FormatType == FormatType.UseEvent)
			{
				var e = new FormatEventArgs(value, _target, Convert.ToString(value, culture), this);
				Formatting?.Invoke(_owner, e);
				if (!e.Succeeded)
					return OnFormatError(value, e.Text, e.ErrorMessage);
				text = e.Text;
			}
			else
			{
				try
				{
					text = FormatValue(value, FormatType, CustomFormat, culture);
				}
				catch (FormatException ex)
				{
					return OnFormatError(value, Strings.MiscStrings.StrIncorrectFormat, ex.Message);
				}
			}
			if (TrimStart)
				text = text.TrimStart();
			if (TrimEnd)
				text = text.TrimEnd();
			return text;
		}

		private string OnFormatError(object value, string text, string message)
		{
			if (string.IsNullOrEmpty(message))
				message = string.Format(Strings.Errors.ErrFormattingError, value);
			var e = new FormatErrorEventArgs(value, _target, text, this, message);
			FormatError?.Invoke(_owner, e);
			return e.Text;
		}

		/// <summary>
		/// The standard .NET format specifier of a format type, or null when it has none.
		/// </summary>
		internal static string GetSpecifier(FormatType formatType, string customFormat)
		{
			switch (formatType)
			{
				case FormatType.CustomFormat: return customFormat.Length > 0 ? customFormat : null;
				case FormatType.GeneralNumber: return "G";
				case FormatType.Currency: return "C";
				case FormatType.FixedPoint: return "F";
				case FormatType.StandardNumber: return "N";
				case FormatType.Percent: return "P";
				case FormatType.Scientific: return "E";
				case FormatType.Integer: return "D";
				case FormatType.Hexadecimal: return "X";
				case FormatType.GeneralDate: return "G";
				case FormatType.LongDate: return "D";
				case FormatType.ShortDate: return "d";
				case FormatType.LongTime: return "T";
				case FormatType.ShortTime: return "t";
				default: return null;
			}
		}

		/// <summary>
		/// The two texts of a boolean format type (true text, false text), or null for the other types.
		/// </summary>
		internal static string[] GetBooleanTexts(FormatType formatType)
		{
			switch (formatType)
			{
				case FormatType.YesNo: return new[] { Strings.MiscStrings.StrFormatYesNo_Yes, Strings.MiscStrings.StrFormatYesNo_No };
				case FormatType.OnOff: return new[] { Strings.MiscStrings.StrFormatOnOff_On, Strings.MiscStrings.StrFormatOnOff_Off };
				case FormatType.TrueFalse: return new[] { bool.TrueString, bool.FalseString };
				default: return null;
			}
		}

		private static string FormatValue(object value, FormatType formatType, string customFormat, CultureInfo culture)
		{
			if (formatType == FormatType.NativeFormat)
				return Convert.ToString(value, CultureInfo.InvariantCulture);
			string[] booleans = GetBooleanTexts(formatType);
			if (booleans != null && value is bool b)
				return b ? booleans[0] : booleans[1];
			string specifier = GetSpecifier(formatType, customFormat);
			if (specifier != null && value is IFormattable formattable)
				return formattable.ToString(specifier, culture);
			return TypeDescriptor.GetConverter(value.GetType()).ConvertToString(null, culture, value);
		}
	}
}
