using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using C1.Win.Input.Formating;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Validation
{
	/// <summary>
	/// Converts the text typed into an editor to its data type. Each setting is inherited from the owner editor
	/// until it is set here.
	/// </summary>
	[TypeConverter(typeof(GenericExpandableConverter))]
	public class ParseInfo
	{
		private readonly Control _owner;
		private FormatType? _formatType;
		private string _customFormat, _nullText;
		private bool? _emptyAsNull, _trimStart, _trimEnd;

		internal ParseInfo(Control owner)
		{
			_owner = owner;
		}

		private ITypedValueEditor Host
		{
			get { return _owner as ITypedValueEditor; }
		}

		/// <summary>
		/// Gets or sets the parsing method; the standard format types parse the text they format.
		/// </summary>
		[C1Description("ParseInfo.FormatType", "The enumeration value determining the parsing method.")]
		[TypeConverter(typeof(FormatTypeConverter))]
		public FormatType FormatType
		{
			get { return _formatType ?? Host?.FormatType ?? FormatType.DefaultFormat; }
			set { _formatType = value; }
		}

		/// <summary>
		/// Gets or sets the format specifier the text must match when <see cref="FormatType"/> is CustomFormat.
		/// </summary>
		[C1Description("ParseInfo.CustomFormat", "Custom format specifier used if FormatType is CustomFormat.")]
		public string CustomFormat
		{
			get { return _customFormat ?? Host?.CustomFormat ?? string.Empty; }
			set { _customFormat = value ?? string.Empty; }
		}

		/// <summary>
		/// Gets or sets the text that is parsed as DBNull.
		/// </summary>
		[C1Description("ParseInfo.NullText", "The string representing a DbNull value.")]
		public string NullText
		{
			get { return _nullText ?? Host?.NullText ?? string.Empty; }
			set { _nullText = value ?? string.Empty; }
		}

		/// <summary>
		/// Gets or sets whether an empty text is parsed as DBNull.
		/// </summary>
		[C1Description("ParseInfo.EmptyAsNull", "Indicates whether empty strings are interpreted as null values (System.DbNull).")]
		public bool EmptyAsNull
		{
			get { return _emptyAsNull ?? Host?.EmptyAsNull ?? false; }
			set { _emptyAsNull = value; }
		}

		/// <summary>
		/// Gets or sets whether leading spaces are removed before parsing.
		/// </summary>
		[C1Description("ParseInfo.TrimStart", "Indicates whether leading spaces are removed.")]
		public bool TrimStart
		{
			get { return _trimStart ?? Host?.TrimStart ?? false; }
			set { _trimStart = value; }
		}

		/// <summary>
		/// Gets or sets whether trailing spaces are removed before parsing.
		/// </summary>
		[C1Description("ParseInfo.TrimEnd", "Indicates whether trailing spaces are removed.")]
		public bool TrimEnd
		{
			get { return _trimEnd ?? Host?.TrimEnd ?? true; }
			set { _trimEnd = value; }
		}

		/// <summary>
		/// Gets or sets the message of a parsing error.
		/// </summary>
		[C1Description("ParseInfo.ErrorMessage", "Error message shown when the entered string cannot be parsed.")]
		[DefaultValue("")]
		public string ErrorMessage { get; set; } = string.Empty;

		private bool ShouldSerializeFormatType() { return _formatType.HasValue; }
		private bool ShouldSerializeCustomFormat() { return _customFormat != null; }
		private bool ShouldSerializeNullText() { return _nullText != null; }
		private bool ShouldSerializeEmptyAsNull() { return _emptyAsNull.HasValue; }
		private bool ShouldSerializeTrimStart() { return _trimStart.HasValue; }
		private bool ShouldSerializeTrimEnd() { return _trimEnd.HasValue; }

		/// <summary>
		/// Occurs when <see cref="FormatType"/> is UseEvent and a text is to be parsed.
		/// </summary>
		public event EventHandler<ParseEventArgs> Parsing;

		/// <summary>
		/// Occurs after a text was parsed; the handler may change the value or the result.
		/// </summary>
		public event EventHandler<ParseEventArgs> Parsed;

		/// <summary>
		/// Returns every setting to the one inherited from the owner editor.
		/// </summary>
		public void Reset()
		{
			_formatType = null;
			_customFormat = _nullText = null;
			_emptyAsNull = _trimStart = _trimEnd = null;
			ErrorMessage = string.Empty;
		}

		/// <summary>
		/// Gets whether a text stands for DBNull: it is the <see cref="NullText"/>, compared without case.
		/// </summary>
		public bool IsTextDbNull(string text, CultureInfo culture)
		{
			string nullText = NullText;
			return nullText.Length > 0 && string.Compare(Trim(text ?? string.Empty), nullText, true, culture) == 0;
		}

		/// <summary>
		/// Parses a text to a data type.
		/// </summary>
		/// <param name="text">The typed text.</param>
		/// <param name="dataType">The type to convert to.</param>
		/// <param name="value">The parsed value, DBNull when parsing failed.</param>
		/// <param name="errorInfo">Receives the error message when parsing fails and it has none.</param>
		/// <returns>True when the text was parsed.</returns>
		public bool Parse(string text, Type dataType, out object value, ErrorInfo errorInfo)
		{
			var e = new ParseEventArgs(text, dataType, DBNull.Value, errorInfo, this, Host);
			if (FormatType == FormatType.UseEvent)
			{
				Parsing?.Invoke(_owner, e);
			}
			else
			{
				try
				{
					e.Value = ParseValue(Trim(text), dataType, Host?.CultureInfo ?? CultureInfo.CurrentCulture);
				}
				catch (Exception ex) when (ex is FormatException || ex is OverflowException || ex is ArgumentException || ex is NotSupportedException)
				{
					e.Succeeded = false;
				}
			}
			Parsed?.Invoke(_owner, e);
			value = e.Value;
			if (!e.Succeeded && errorInfo != null && string.IsNullOrEmpty(errorInfo.ErrorMessage))
				errorInfo.ErrorMessage = Strings.Errors.ParsingError;
			return e.Succeeded;
		}

		private string Trim(string text)
		{
			if (TrimStart)
				text = text.TrimStart();
			if (TrimEnd)
				text = text.TrimEnd();
			return text;
		}

		private object ParseValue(string text, Type dataType, CultureInfo culture)
		{
			FormatType formatType = FormatType;
			if (dataType == typeof(string) || dataType == typeof(object))
				return text;
			if (formatType == FormatType.NativeFormat)
				culture = CultureInfo.InvariantCulture;
			string[] booleans = FormatInfo.GetBooleanTexts(formatType);
			if (booleans != null && dataType == typeof(bool))
			{
				if (string.Compare(text, booleans[0], true, culture) == 0)
					return true;
				if (string.Compare(text, booleans[1], true, culture) == 0)
					return false;
				throw new FormatException();
			}
			string specifier = FormatInfo.GetSpecifier(formatType, CustomFormat);
			if (dataType == typeof(DateTime))
			{
				return specifier == null ? DateTime.Parse(text, culture)
					: DateTime.ParseExact(text, specifier.Length == 1 ? culture.DateTimeFormat.GetAllDateTimePatterns(specifier[0]) : new[] { specifier }, culture, DateTimeStyles.AllowWhiteSpaces);
			}
			if (TypeExtensions.IsNumericType(dataType))
			{
				if (formatType == FormatType.Hexadecimal)
					return Convert.ChangeType(ulong.Parse(text, NumberStyles.HexNumber, culture), dataType, culture);
				bool percent = formatType == FormatType.Percent;
				if (percent)
					text = text.Replace(culture.NumberFormat.PercentSymbol, string.Empty);
				if (dataType == typeof(double) || dataType == typeof(float))
				{
					double d = double.Parse(text, NumberStyles.Any, culture);
					return Convert.ChangeType(percent ? d / 100 : d, dataType, culture);
				}
				decimal m = decimal.Parse(text, NumberStyles.Any, culture);
				if (percent)
					m /= 100;
				if (m != decimal.Truncate(m) && dataType != typeof(decimal))
					throw new FormatException();
				return Convert.ChangeType(m, dataType, culture);
			}
			return TypeDescriptor.GetConverter(dataType).ConvertFromString(null, culture, text);
		}
	}
}
