using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Util.Licensing;
using C1.Win.Input.Base;
using C1.Win.Input.Localization;
using C1.Win.Input.Styles;
using C1.Win.Input.UIAutomation;
using C1.Win.Themes;

namespace C1.Win.Input
{
	/// <summary>
	/// Represents a numeric editor: a text box for a number with up/down buttons that spin the value
	/// by <see cref="Increment"/> within <see cref="Minimum"/> and <see cref="Maximum"/>.
	/// </summary>
	[C1Description("C1NumericEdit", "Represents a numeric editor with up/down buttons.")]
	[ToolboxItem(true)]
	[ToolboxBitmap(typeof(C1NumericEdit), "C1NumericEdit.png")]
	public class C1NumericEdit : C1TextBoxBase, IInputEditor, ElementOwner
	{
		private readonly NumericEditor _view;
		private decimal _increment = 1;
		private decimal _minimum = decimal.MinValue;
		private decimal _maximum = decimal.MaxValue;

		/// <summary>
		/// Initializes a new instance of the <see cref="C1NumericEdit"/> class.
		/// </summary>
		public C1NumericEdit() : base(new NumericEditStylesSource())
		{
			ProviderInfo.Validate(typeof(C1NumericEdit), this);
			_view = new NumericEditor();
			Template(_view);
			DataType = typeof(decimal);
			ApplyStyle();
		}

		/// <summary>
		/// Gets or sets the C1NumericEdit styles.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1NumericEdit.Styles", "The C1NumericEdit styles.")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public NumericEditStyles Styles
		{
			get { return ThemeProvider.CurrentTheme as NumericEditStyles; }
			set
			{
				if (ThemeProvider.CurrentTheme != value)
					ThemeProvider.CurrentTheme.Copy(value);
			}
		}

		/// <summary>
		/// Gets or sets the amount the up/down buttons and keys add to or take from the value.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("C1NumericEdit.Increment", "The amount the up/down buttons add to or take from the value.")]
		[DefaultValue(typeof(decimal), "1")]
		public decimal Increment
		{
			get { return _increment; }
			set
			{
				if (value < 0)
					throw new ArgumentOutOfRangeException(nameof(Increment));
				_increment = value;
			}
		}

		/// <summary>
		/// Gets or sets the smallest value spinning reaches.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("C1NumericEdit.Minimum", "The smallest value spinning reaches.")]
		public decimal Minimum
		{
			get { return _minimum; }
			set
			{
				_minimum = value;
				if (_maximum < value)
					_maximum = value;
			}
		}

		/// <summary>
		/// Gets or sets the largest value spinning reaches.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("C1NumericEdit.Maximum", "The largest value spinning reaches.")]
		public decimal Maximum
		{
			get { return _maximum; }
			set
			{
				_maximum = value;
				if (_minimum > value)
					_minimum = value;
			}
		}

		/// <summary>
		/// Gets the element tree of the editor (the text box and its buttons).
		/// </summary>
		internal Element Views => _view.GetElement();

		/// <summary>
		/// Adds <see cref="Increment"/> times <paramref name="delta"/> to the value, kept within <see cref="Minimum"/> and <see cref="Maximum"/>.
		/// </summary>
		/// <param name="delta">1 to spin up, -1 to spin down.</param>
		private void Spin(int delta)
		{
			if (ReadOnly)
				return;
			TryGetNumber(Value, out decimal current);
			decimal next;
			try { next = current + delta * _increment; }
			catch (OverflowException) { next = delta > 0 ? _maximum : _minimum; }
			SetNumber(next);
		}

		// the value as a number; false (and 0) when it is empty or not a number
		private static bool TryGetNumber(object value, out decimal number)
		{
			number = 0;
			if (value == null || value == DBNull.Value)
				return false;
			try
			{
				number = Convert.ToDecimal(value);
				return true;
			}
			catch (Exception e) when (e is FormatException || e is InvalidCastException || e is OverflowException)
			{
				return false;
			}
		}

		// sets the value, brought within the limits, in the data type
		private void SetNumber(decimal number)
		{
			number = Math.Min(_maximum, Math.Max(_minimum, number));
			Value = Convert.ChangeType(number, DataType ?? typeof(decimal));
		}

		/// <summary>
		/// A typed number outside <see cref="Minimum"/> and <see cref="Maximum"/> is brought within them.
		/// </summary>
		protected override void OnValueChanged(EventArgs e)
		{
			if (TryGetNumber(Value, out decimal number) && (number < _minimum || number > _maximum))
			{
				SetNumber(number);
				return;
			}
			base.OnValueChanged(e);
		}

		/// <inheritdoc />
		protected override void OnUpDownButtonClick(UpDownButtonClickEventArgs e)
		{
			base.OnUpDownButtonClick(e);
			if (!e.Handled)
			{
				Spin(e.Delta);
				e.Handled = true;
			}
		}

		/// <inheritdoc />
		protected override void OnMouseWheel(MouseEventArgs e)
		{
			base.OnMouseWheel(e);
			if (e is HandledMouseEventArgs args && args.Handled)
				return;
			if (e.Delta != 0 && Focused)
			{
				Spin(e.Delta > 0 ? 1 : -1);
				if (e is HandledMouseEventArgs h)
					h.Handled = true;
			}
		}

		BaseStyle IInputEditor.GetStyles()
		{
			return Styles;
		}

		/// <inheritdoc />
		protected override UiaControl CreateUiaControl()
		{
			return new NumericEditProvider(this);
		}
	}
}
