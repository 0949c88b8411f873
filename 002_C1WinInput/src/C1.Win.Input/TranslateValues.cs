using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using C1.Win.Input.Localization;

namespace C1.Win.Input
{
    /// <summary>
    /// Translates between the bound Value of a <see cref="C1CheckBox"/> and its check states: the value that stands
    /// for Checked, for Unchecked and for Indeterminate.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public class TranslateValues
    {
        private object _checked = true, _unchecked = false, _indeterminate = DBNull.Value;

        /// <summary>Occurs when one of the values changes.</summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>Gets or sets the value that stands for the checked state.</summary>
        [C1Description("TranslateValues.Checked", "The value that stands for the checked state.")]
        public object Checked { get => _checked; set => Set(ref _checked, value, "Checked"); }

        /// <summary>Gets or sets the value that stands for the unchecked state.</summary>
        [C1Description("TranslateValues.Unchecked", "The value that stands for the unchecked state.")]
        public object Unchecked { get => _unchecked; set => Set(ref _unchecked, value, "Unchecked"); }

        /// <summary>Gets or sets the value that stands for the indeterminate state.</summary>
        [C1Description("TranslateValues.Indeterminate", "The value that stands for the indeterminate state.")]
        public object Indeterminate { get => _indeterminate; set => Set(ref _indeterminate, value, "Indeterminate"); }

        /// <summary>Returns the value of a check state, converted to <paramref name="dataType"/> where it can be.</summary>
        public object ToValue(CheckState state, Type dataType)
        {
            object value = state == CheckState.Checked ? _checked : state == CheckState.Unchecked ? _unchecked : _indeterminate;
            return Convert(value, dataType);
        }

        /// <summary>Returns the check state of a value; a value that matches none is indeterminate in a three-state box, else unchecked.</summary>
        public CheckState ToCheckState(object value, bool threeState)
        {
            if (Matches(value, _checked))
                return CheckState.Checked;
            if (Matches(value, _unchecked))
                return CheckState.Unchecked;
            return threeState ? CheckState.Indeterminate : CheckState.Unchecked;
        }

        private static bool Matches(object value, object stateValue)
        {
            if (value == null || value is DBNull)
                return stateValue == null || stateValue is DBNull;
            if (stateValue == null || stateValue is DBNull)
                return false;
            return Equals(value, Convert(stateValue, value.GetType()));
        }

        private static object Convert(object value, Type type)
        {
            if (value == null || value is DBNull || type == null || type == typeof(object) || type.IsInstanceOfType(value))
                return value;
            try
            {
                return System.Convert.ChangeType(value, type, CultureInfo.InvariantCulture);
            }
            catch (Exception e) when (e is InvalidCastException || e is FormatException || e is OverflowException)
            {
                return value;
            }
        }

        private void Set(ref object field, object value, string name)
        {
            if (!Equals(field, value))
            {
                field = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
            }
        }
    }
}
