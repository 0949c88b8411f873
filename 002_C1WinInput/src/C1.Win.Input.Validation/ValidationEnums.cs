namespace C1.Win.Input.Validation
{
	/// <summary>
	/// The reason why a typed entry was refused.
	/// </summary>
	public enum ErrorReason
	{
		/// <summary>No error.</summary>
		None,
		/// <summary>The text was refused by the PreValidation rules.</summary>
		PreValidationError,
		/// <summary>The text could not be converted to the data type.</summary>
		ParsingError,
		/// <summary>The typed value was refused by the PostValidation rules.</summary>
		PostValidationError,
		/// <summary>The data source refused the value.</summary>
		DataSourceError,
	}

	/// <summary>
	/// What the control does with its value after a validation error.
	/// </summary>
	public enum ErrorAction
	{
		/// <summary>The entered text is kept.</summary>
		None,
		/// <summary>A ValidationException is thrown.</summary>
		ThrowException,
		/// <summary>Only the ValidationError event is raised; the control keeps the focus.</summary>
		RaiseEvent,
		/// <summary>The value is set to ErrorInfo.ValueOnError.</summary>
		SetValueOnError,
		/// <summary>The value is reset to the value before editing.</summary>
		ResetValue,
	}

	/// <summary>
	/// The kind of rule PreValidation applies to the typed text.
	/// </summary>
	public enum PreValidationTypeEnum
	{
		/// <summary>The text must be one of the items of PatternString, separated by ItemSeparator.</summary>
		ExactList,
		/// <summary>The text must match one of the wildcard patterns (* any text, ? any character, # any digit).</summary>
		Wildcards,
		/// <summary>The text must match the regular expression in PatternString.</summary>
		RegularExpression,
		/// <summary>The Validating event decides.</summary>
		PreValidatingEvent,
	}

	/// <summary>
	/// The kind of rule PostValidation applies to the typed value.
	/// </summary>
	public enum PostValidationTypeEnum
	{
		/// <summary>The value must be one of Values or inside one of Intervals, and not one of ValuesExcluded.</summary>
		ValuesAndIntervals,
		/// <summary>The Validating event decides.</summary>
		PostValidatingEvent,
	}
}
