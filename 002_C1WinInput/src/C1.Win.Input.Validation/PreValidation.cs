using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Validation
{
	/// <summary>
	/// The rule the typed text must pass before it is parsed: an exact list, wildcard patterns,
	/// a regular expression, or the Validating event.
	/// </summary>
	[TypeConverter(typeof(GenericExpandableConverter))]
	public class PreValidation
	{
		private readonly Control _owner;

		internal PreValidation(Control owner)
		{
			_owner = owner;
		}

		/// <summary>
		/// Gets or sets the kind of rule.
		/// </summary>
		[C1Description("PreValidation.Validation", "The kind of rule applied to the typed text.")]
		[DefaultValue(PreValidationTypeEnum.ExactList)]
		public PreValidationTypeEnum Validation { get; set; } = PreValidationTypeEnum.ExactList;

		/// <summary>
		/// Gets or sets the list items or wildcard patterns, separated by <see cref="ItemSeparator"/>, or the regular
		/// expression. An empty pattern accepts every text.
		/// </summary>
		[C1Description("PreValidation.PatternString", "The items, patterns or regular expression the text must match.")]
		[DefaultValue("")]
		public string PatternString { get; set; } = string.Empty;

		/// <summary>
		/// Gets or sets the separator of the items in <see cref="PatternString"/>.
		/// </summary>
		[C1Description("PreValidation.ItemSeparator", "The separator of the items in PatternString.")]
		[DefaultValue("|")]
		public string ItemSeparator
		{
			get { return _itemSeparator; }
			set
			{
				if (string.IsNullOrEmpty(value))
					throw new ArgumentException(Strings.ExceptionMessages.EmptyItemSeparator);
				_itemSeparator = value;
			}
		}
		private string _itemSeparator = "|";

		/// <summary>
		/// Gets or sets whether the text is compared case-sensitively.
		/// </summary>
		[C1Description("C1TextBox.CaseSensitive", "Indicates whether string comparisons are case-sensitive.")]
		[DefaultValue(false)]
		public bool CaseSensitive { get; set; }

		/// <summary>
		/// Gets or sets the message of a failed validation.
		/// </summary>
		[C1Description("PreValidation.ErrorMessage", "Error message shown when the text is rejected.")]
		[DefaultValue("")]
		public string ErrorMessage { get; set; } = string.Empty;

		/// <summary>
		/// Occurs when <see cref="Validation"/> is PreValidatingEvent and a text is to be validated.
		/// </summary>
		public event EventHandler<PreValidationEventArgs> Validating;

		/// <summary>
		/// Occurs after a text was validated; the handler may change the result.
		/// </summary>
		public event EventHandler<PreValidationEventArgs> Validated;

		/// <summary>
		/// Returns the rule to its defaults.
		/// </summary>
		public void Reset()
		{
			Validation = PreValidationTypeEnum.ExactList;
			PatternString = ErrorMessage = string.Empty;
			_itemSeparator = "|";
			CaseSensitive = false;
		}

		/// <summary>
		/// Validates a typed text.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="errorInfo">Receives the error message when the text is rejected and it has none.</param>
		/// <returns>True when the text passes.</returns>
		public bool Validate(string text, ErrorInfo errorInfo)
		{
			var e = new PreValidationEventArgs(text, this, errorInfo);
			string message = null;
			if (Validation == PreValidationTypeEnum.PreValidatingEvent)
				Validating?.Invoke(_owner, e);
			else if (PatternString.Length > 0)
				e.Succeeded = Matches(text ?? string.Empty, out message);
			Validated?.Invoke(_owner, e);
			if (!e.Succeeded && errorInfo != null && string.IsNullOrEmpty(errorInfo.ErrorMessage))
				errorInfo.ErrorMessage = message ?? Strings.Errors.PreValidationError;
			return e.Succeeded;
		}

		private bool Matches(string text, out string message)
		{
			RegexOptions options = CaseSensitive ? RegexOptions.None : RegexOptions.IgnoreCase | RegexOptions.CultureInvariant;
			if (Validation == PreValidationTypeEnum.RegularExpression)
			{
				message = Strings.Errors.RegularExpressionError;
				return Regex.IsMatch(text, "^(?:" + PatternString + ")$", options);
			}
			bool wildcards = Validation == PreValidationTypeEnum.Wildcards;
			message = wildcards ? Strings.Errors.WildcardError : Strings.Errors.ExactListError;
			foreach (string item in PatternString.Split(new[] { _itemSeparator }, StringSplitOptions.None))
			{
				if (!wildcards)
				{
					if (string.Equals(text, item, CaseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase))
						return true;
				}
				else if (Regex.IsMatch(text, "^" + Regex.Escape(item).Replace(@"\*", ".*").Replace(@"\?", ".").Replace(@"\#", @"\d") + "$", options))
					return true;
			}
			return false;
		}
	}
}
