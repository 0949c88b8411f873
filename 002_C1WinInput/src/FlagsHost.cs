/// <summary>
/// An object with [Flags] enum properties edited through <see cref="C1.Win.Input.FlagsConverter"/>: it keeps,
/// per property, the owner of the per-flag sub-properties (made by FlagsConverter.NewUpdateValidator).
/// </summary>
internal interface FlagsHost
{
	/// <summary>
	/// Returns the validator that owns the per-flag sub-properties of propertyName.
	/// </summary>
	IUpdateValidator GetValidationRuleChangeHandler(string propertyName);
}

/// <summary>
/// Tells whether a new value of a flags property is a real change, and not the echo of a change
/// made through one of its flag sub-properties.
/// </summary>
internal interface IUpdateValidator
{
	/// <summary>
	/// Lets the flags property ignore a value that only echoes a change made through one of its
	/// sub-properties.
	/// </summary>
	bool ValueChanged(object sender, object value);
}

/// <summary>
/// Where a flag value shows in the property grid (column 1 of a FlagsConverter value table).
/// </summary>
internal enum FlagKind
{
	/// <summary>Hidden.</summary>
	None,
	/// <summary>As a true/false sub-property and in the drop-down list.</summary>
	Visible,
	/// <summary>Only as a true/false sub-property.</summary>
	Read,
	/// <summary>Only in the drop-down list.</summary>
	Edit,
}

/// <summary>
/// The part a flag value plays (optional column 4 of a FlagsConverter value table).
/// </summary>
internal enum ItemRole
{
	/// <summary>An ordinary flag.</summary>
	Default,
	/// <summary>The "no flag" value whose sub-property, when cleared, sets the Fallback value.</summary>
	Toggle,
	/// <summary>The value set when the Toggle sub-property is cleared.</summary>
	Fallback,
}
