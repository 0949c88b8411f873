using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Validation
{
	/// <summary>
	/// The rule the parsed value must pass: allowed values and intervals, excluded values, whether DBNull is
	/// allowed, or the Validating event.
	/// </summary>
	[TypeConverter(typeof(GenericExpandableConverter))]
	public class PostValidation
	{
		private readonly Control _owner;
		private Type _dataType = typeof(string);

		internal PostValidation(Control owner)
		{
			_owner = owner;
		}

		/// <summary>
		/// Gets or sets the kind of rule.
		/// </summary>
		[C1Description("PostValidation.Validation", "The kind of rule applied to the typed value.")]
		[DefaultValue(PostValidationTypeEnum.ValuesAndIntervals)]
		public PostValidationTypeEnum Validation { get; set; } = PostValidationTypeEnum.ValuesAndIntervals;

		/// <summary>
		/// Gets or sets whether a null or DBNull value passes.
		/// </summary>
		[C1Description("PostValidation.AllowDbNull", "Indicates whether a DbNull value passes validation.")]
		[DefaultValue(true)]
		public bool AllowDbNull { get; set; } = true;

		/// <summary>
		/// Gets or sets the allowed values. With no values and no intervals every value passes.
		/// </summary>
		[C1Description("PostValidation.Values", "The values that pass validation.")]
		public object[] Values { get; set; } = new object[0];

		/// <summary>
		/// Gets or sets the values that never pass.
		/// </summary>
		[C1Description("PostValidation.ValuesExcluded", "The values excluded from the allowed ones.")]
		public object[] ValuesExcluded { get; set; } = new object[0];

		/// <summary>
		/// Gets the intervals of allowed values.
		/// </summary>
		[C1Description("PostValidation.Intervals", "The intervals of values that pass validation.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ValueIntervalCollection Intervals { get; } = new ValueIntervalCollection();

		/// <summary>
		/// Gets or sets the message of a failed validation.
		/// </summary>
		[C1Description("PostValidation.ErrorMessage", "Error message shown when the value is rejected.")]
		[DefaultValue("")]
		public string ErrorMessage { get; set; } = string.Empty;

		private bool ShouldSerializeValues() { return Values.Length > 0; }
		private bool ShouldSerializeValuesExcluded() { return ValuesExcluded.Length > 0; }
		private bool ShouldSerializeIntervals() { return Intervals.Count > 0; }

		/// <summary>
		/// Occurs when <see cref="Validation"/> is PostValidatingEvent and a value is to be validated.
		/// </summary>
		public event EventHandler<PostValidationEventArgs> Validating;

		/// <summary>
		/// Occurs after a value was validated; the handler may change the result.
		/// </summary>
		public event EventHandler<PostValidationEventArgs> Validated;

		/// <summary>
		/// Returns the rule to its defaults.
		/// </summary>
		public void Reset()
		{
			Validation = PostValidationTypeEnum.ValuesAndIntervals;
			AllowDbNull = true;
			Values = new object[0];
			ValuesExcluded = new object[0];
			Intervals.Clear();
			ErrorMessage = string.Empty;
		}

		private CultureInfo Culture
		{
			get { return (_owner as IInputHost)?.CultureInfo ?? CultureInfo.CurrentCulture; }
		}

		/// <summary>
		/// Converts the values and bounds to the owner's new data type; those that do not convert are dropped.
		/// While the owner initializes, they are kept as they are set.
		/// </summary>
		internal void ApplyDataType(Type dataType, bool initialization)
		{
			if (dataType == _dataType)
				return;
			_dataType = dataType;
			if (initialization)
				return;
			Values = ConvertAll(Values);
			ValuesExcluded = ConvertAll(ValuesExcluded);
			foreach (ValueInterval interval in Intervals)
			{
				interval.LowerValue = ConvertOne(interval.LowerValue);
				interval.UpperValue = ConvertOne(interval.UpperValue);
			}
		}

		private object ConvertOne(object value)
		{
			object c = value == null ? null : ObjectConversions.ConvertTo(value, _dataType, Culture);
			return c is DBNull ? null : c;
		}

		private object[] ConvertAll(object[] values)
		{
			var list = new List<object>();
			foreach (object v in values)
			{
				if (ConvertOne(v) is object c)
					list.Add(c);
			}
			return list.ToArray();
		}

		/// <summary>
		/// Validates a parsed value.
		/// </summary>
		/// <param name="value">The value.</param>
		/// <param name="errorInfo">Receives the error message when the value is rejected and it has none.</param>
		/// <returns>True when the value passes.</returns>
		public bool Validate(object value, ErrorInfo errorInfo)
		{
			var e = new PostValidationEventArgs(value, this, errorInfo);
			string message = null;
			if (Validation == PostValidationTypeEnum.PostValidatingEvent)
				Validating?.Invoke(_owner, e);
			else
				e.Succeeded = Check(value, out message);
			Validated?.Invoke(_owner, e);
			if (!e.Succeeded && errorInfo != null && string.IsNullOrEmpty(errorInfo.ErrorMessage))
				errorInfo.ErrorMessage = message ?? Strings.Errors.PostValidationError;
			return e.Succeeded;
		}

		private bool Check(object value, out string message)
		{
			message = null;
			if (value == null || value is DBNull)
			{
				message = Strings.Errors.DbNullNotAllowed;
				return AllowDbNull;
			}
			foreach (object v in ValuesExcluded)
			{
				if (Compare(value, v) == 0)
				{
					message = Strings.Errors.ForbiddenValue;
					return false;
				}
			}
			if (Values.Length == 0 && Intervals.Count == 0)
				return true;
			foreach (object v in Values)
			{
				if (Compare(value, v) == 0)
					return true;
			}
			foreach (ValueInterval interval in Intervals)
			{
				if (interval.Contains(value, this))
					return true;
			}
			message = Strings.Errors.ValuesIntervalsError;
			return false;
		}

		/// <summary>
		/// Compares a value with a rule value converted to the value's type.
		/// </summary>
		internal int Compare(object value, object ruleValue)
		{
			if (ruleValue == null || ruleValue is DBNull)
				return 1;
			if (ruleValue.GetType() != value.GetType())
				ruleValue = ObjectConversions.ConvertTo(ruleValue, value.GetType(), Culture);
			return value is string s
				? string.Compare(s, ruleValue as string, false, Culture)
				: Comparer.Default.Compare(value, ruleValue);
		}
	}

	/// <summary>
	/// An interval of allowed values; a null bound leaves that side open.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class ValueInterval
	{
		/// <summary>
		/// Creates an interval with its bounds included.
		/// </summary>
		public ValueInterval()
		{
		}

		/// <summary>
		/// Creates an interval between two values.
		/// </summary>
		public ValueInterval(object lowerValue, object upperValue, bool includeBounds)
		{
			LowerValue = lowerValue;
			UpperValue = upperValue;
			IncludeBounds = includeBounds;
		}

		/// <summary>Gets or sets the lower bound, null for none.</summary>
		public object LowerValue { get; set; }

		/// <summary>Gets or sets the upper bound, null for none.</summary>
		public object UpperValue { get; set; }

		/// <summary>Gets or sets whether values equal to a bound are inside.</summary>
		[DefaultValue(true)]
		public bool IncludeBounds { get; set; } = true;

		internal bool Contains(object value, PostValidation owner)
		{
			int min = 1, max = 1;
			if (LowerValue != null && (min = -owner.Compare(value, LowerValue)) > 0
				|| UpperValue != null && (max = owner.Compare(value, UpperValue)) > 0)
				return false;
			return IncludeBounds || min != 0 && max != 0;
		}
	}

	/// <summary>
	/// The intervals of a <see cref="PostValidation"/>.
	/// </summary>
	public class ValueIntervalCollection : Collection<ValueInterval>
	{
	}
}
