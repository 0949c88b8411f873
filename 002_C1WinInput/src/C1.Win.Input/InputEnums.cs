using System;

namespace C1.Win.Input
{
	/// <summary>
	/// Specifies how a value is formatted to text and how text is parsed back.
	/// </summary>
	public enum FormatType
	{
		/// <summary>The value's own ToString with the control's culture; parsing with the data type's converter.</summary>
		DefaultFormat,
		/// <summary>The value is shown and parsed as the data type's native string, without culture.</summary>
		NativeFormat,
		/// <summary>The format specifier in CustomFormat is used.</summary>
		CustomFormat,
		/// <summary>The Formatting and Parsing events do the work.</summary>
		UseEvent,
		/// <summary>Standard "G" number format.</summary>
		GeneralNumber,
		/// <summary>Standard "C" currency format.</summary>
		Currency,
		/// <summary>Standard "F" fixed-point format.</summary>
		FixedPoint,
		/// <summary>Standard "N" number format with group separators.</summary>
		StandardNumber,
		/// <summary>Standard "P" percent format.</summary>
		Percent,
		/// <summary>Standard "E" scientific format.</summary>
		Scientific,
		/// <summary>Standard "D" integer format.</summary>
		Integer,
		/// <summary>Standard "X" hexadecimal format.</summary>
		Hexadecimal,
		/// <summary>Standard "G" date and time format.</summary>
		GeneralDate,
		/// <summary>Standard "D" long date format.</summary>
		LongDate,
		/// <summary>Standard "d" short date format.</summary>
		ShortDate,
		/// <summary>Standard "T" long time format.</summary>
		LongTime,
		/// <summary>Standard "t" short time format.</summary>
		ShortTime,
		/// <summary>Boolean values as Yes/No.</summary>
		YesNo,
		/// <summary>Boolean values as True/False.</summary>
		TrueFalse,
		/// <summary>Boolean values as On/Off.</summary>
		OnOff,
	}

	/// <summary>
	/// Specifies whether a format applies to the display or to the editing of a value.
	/// </summary>
	public enum FormatTarget
	{
		/// <summary>The format used while the control does not have input focus.</summary>
		ForDisplay,
		/// <summary>The format used while the control is being edited.</summary>
		ForEdit,
	}

	/// <summary>
	/// Specifies the unit of the MaxLength property.
	/// </summary>
	public enum LengthUnit
	{
		/// <summary>MaxLength counts characters.</summary>
		Char,
		/// <summary>MaxLength counts bytes: a full-width character counts two.</summary>
		Byte,
	}

	/// <summary>
	/// Specifies the selection when the control receives input focus.
	/// </summary>
	public enum InitialSelection
	{
		/// <summary>The default of the control.</summary>
		Default,
		/// <summary>All text is selected.</summary>
		SelectAll,
		/// <summary>The caret is at the start of the text.</summary>
		CaretAtStart,
		/// <summary>The caret is at the end of the text.</summary>
		CaretAtEnd,
	}

	/// <summary>
	/// Specifies which of the Left and Right keys moves the focus out of the control at the text's edge.
	/// </summary>
	public enum ExitOnLeftRightKey
	{
		/// <summary>Neither key leaves the control.</summary>
		None,
		/// <summary>Left at the start of the text moves to the previous control.</summary>
		Left,
		/// <summary>Right at the end of the text moves to the next control.</summary>
		Right,
		/// <summary>Both keys leave the control.</summary>
		Both,
	}

	/// <summary>
	/// Restricts the data types an editor accepts.
	/// </summary>
	public enum TypeRestriction
	{
		/// <summary>Any data type.</summary>
		AnyType,
	}

	/// <summary>
	/// Specifies the kinds of characters that can be typed, and whether typed characters are converted to them.
	/// </summary>
	[Flags]
	public enum CharCategories
	{
		/// <summary>No restriction.</summary>
		None = 0,
		/// <summary>Letters.</summary>
		Letter = 0x1,
		/// <summary>Digits.</summary>
		Number = 0x2,
		/// <summary>Symbols and punctuation.</summary>
		Symbol = 0x4,
		/// <summary>Upper-case letters.</summary>
		UpperCase = 0x8,
		/// <summary>Lower-case letters.</summary>
		LowerCase = 0x10,
		/// <summary>Hiragana.</summary>
		Hiragana = 0x20,
		/// <summary>Katakana.</summary>
		Katakana = 0x40,
		/// <summary>Big (not small) kana.</summary>
		BigKana = 0x80,
		/// <summary>Half-width characters.</summary>
		SingleByte = 0x100,
		/// <summary>Full-width characters.</summary>
		DoubleByte = 0x200,
		/// <summary>Typed characters are converted to the allowed case, kana and width before they are filtered.</summary>
		AutoConvert = 0x400,
	}

	/// <summary>
	/// Specifies how the GMT offset of a date is adjusted for the daylight saving time.
	/// </summary>
	public enum DaylightTimeAdjustment
	{
		/// <summary>No adjustment.</summary>
		None,
		/// <summary>The offset is advanced by the daylight delta inside the daylight saving period.</summary>
		AdvanceGMTOffsetForTheDaylightSavingTime,
		/// <summary>The offset is set back by the daylight delta outside the daylight saving period.</summary>
		SetGMTOffsetBackForTheStandardTime,
	}
}
