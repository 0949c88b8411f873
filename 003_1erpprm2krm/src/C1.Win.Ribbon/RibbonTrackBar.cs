/*
 * RibbonTrackBar is a ribbon item for picking an integer in a range, with '+' and '-' buttons and
 * tick marks, and nearly all of its state lives in a shared-item object that the item creates at
 * setup. Property setters validate input and keep Minimum ≤ Value ≤ Maximum before storing. Load
 * and Save move that state to and from XML attributes. The events pass their handlers to the
 * shared item, and internal Fire* methods invoke them with the track bar as sender. The converters
 * below map between pattern strings and integer codes for numeric format properties shown in a
 * property grid.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Util.Localization;
using C1.Win.Ribbon.Localization;

namespace C1.Win.Ribbon {
	/// <summary>
	/// Represents user-sizable widget positioned on a Tab.
	/// </summary>
	/// <seelaso cref="RibbonItem" />
	/// <seelaso cref="RibbonItemContainer" />
	/// <seelaso cref="RibbonGroup.Items" />
	public class RibbonTrackBar : RibbonItem   {
		#region Static section

		public RibbonTrackBar() {
		}
		#endregion
		#region Internal

		/// <summary>
		/// Creates <see cref="XRibbonElement"/> of particular type for this <see cref="RibbonItem"/>.
		/// </summary>
		internal override void CreateXRibbonElement() {
			// The element is stored in XRibbonElement, which ElementView casts back to
			// TrackBarElement.
			this.XRibbonElement = new TrackBarElement(this);
		}

		internal override void CreateSharedItem() {
			// ElementView reads XRibbonElement, so the element passed here is the one from
			// CreateXRibbonElement; if this ran first, null would be passed.
			this.SharedItem = new CancelKeyTips(ElementView);
		}

		internal override RibbonItemTypeCode GetItemTypeCode() {
			return RibbonItemTypeCode.TrackBar;
		}
		#endregion
		#region Serialization
		#region ISupportDeserialization Members

		/// <summary>
		/// Loads the <see cref="RibbonTrackBar"/> data from the XML node.
		/// </summary>
		/// <param name="node">Node representing the <see cref="RibbonTrackBar"/>.</param>
		/// <param name="rc">Serializer object</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Load(XmlNode node, ISupportDeserialization rc) {
			// Range, value and timing are read after the common item data. Minimum and Maximum are
			// set before Value so that Value is checked against the loaded range. Example:
			// minimum=10, maximum=50, value=30 sets Minimum 10 (Value 0 is raised to 10 and
			// ValueChanged fires), then Maximum 50, then Value 30. So ValueChanged can fire during
			// Load.
			LoadImpl(node);

			Minimum = XmlUtil.Read(node, "minimum", 0);
			Maximum = XmlUtil.Read(node, "maximum", 100);
			Value = XmlUtil.Read(node, "value", 0);
			ButtonPressDelay = XmlUtil.Read(node, "buttonPressDelay", 500);
			ButtonPressInterval = XmlUtil.Read(node, "buttonPressInterval", 150);
			StepFrequency = XmlUtil.Read(node, "stepFrequency", 5);
			TickFrequency = XmlUtil.Read(node, "tickFrequency", 25);
			Width = XmlUtil.Read(node, "width", 120);
			// An optional "smallChange" attribute, when present and non-empty, overrides the
			// stepFrequency read above. int.Parse throws FormatException on non-integer text, and
			// the StepFrequency setter throws on zero or less. Save never writes this attribute.
			string smallChange = XmlUtil.Read(node, "smallChange", string.Empty);
			if (smallChange.Length > 0) {
				StepFrequency = int.Parse(smallChange);
			}
		}
		/// <summary>
		/// Writes the <see cref="RibbonTrackBar"/> data to the specified XML writer.
		/// </summary>
		/// <param name="writer">The XmlWriter object.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Save(XmlWriter writer) {
			writer.WriteStartElement("trackBar");

			SaveImpl(writer);

			// Each Write passes the same default that Load falls back on for that attribute, so a
			// saved node reloads to the same values.
			XmlUtil.Write(writer, "minimum", Minimum, 0);
			XmlUtil.Write(writer, "maximum", Maximum, 100);
			XmlUtil.Write(writer, "value", Value, 0);
			XmlUtil.Write(writer, "buttonPressDelay", ButtonPressDelay, 500);
			XmlUtil.Write(writer, "buttonPressInterval", ButtonPressInterval, 150);
			XmlUtil.Write(writer, "stepFrequency", StepFrequency, 5);
			XmlUtil.Write(writer, "tickFrequency", TickFrequency, 25);
			XmlUtil.Write(writer, "width", Width, 120);

			writer.WriteEndElement();
		}
		#endregion
		#endregion

		#region Public

		#region Behavior 

		/// <summary>
		/// Gets or sets a value indicating if this RibbonItem can be shown in drop down part of the More button when ribbon is simplified.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonItem.ShowInMore", "Gets or sets a value indicating if this RibbonItem can be shown in drop down part of the More button when ribbon is simplified.")]
		[DefaultValue(true)]
		public bool ShowInMore {
			// Like every property below, this keeps no field of its own; the value lives only in
			// the shared item.
			get { return XTrackBarSharedItem.ShowInMore; }
			set { XTrackBarSharedItem.ShowInMore = value; }
		}


		/// <summary>
		/// The minimum value of the track bar range.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTrackBar.Minimum", "The minimum value of the track bar range.")]
		[DefaultValue(0)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public int Minimum {
			get { return XTrackBarSharedItem.Minimum; }
			// Equal values are ignored. A larger Minimum pushes Maximum up first and then Value,
			// so Value's range check passes. Example: Min 0, Max 100, Value 20, then Minimum = 150
			// gives Maximum 150 and Value 150, and ValueChanged fires.
			set {
				if (Minimum != value) {
					XTrackBarSharedItem.Minimum = value;
					if (Maximum < value) {
						Maximum = value;
					}
					if (Value < value) {
						Value = value;
					}
				}
			}
		}

		/// <summary>
		/// The maximum value of the track bar range.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTrackBar.Maximum", "The maximum value of the track bar range.")]
		[DefaultValue(100)]
		[RefreshProperties(RefreshProperties.Repaint)]
		public int Maximum {
			get { return XTrackBarSharedItem.Maximum; }
			// This mirrors Minimum: a smaller Maximum pulls Minimum down first and then Value.
			// Example: Min 0, Max 100, Value 80, then Maximum = -10 gives Minimum -10 and Value
			// -10.
			set {
				if (Maximum != value) {
					XTrackBarSharedItem.Maximum = value;
					if (Minimum > value) {
						Minimum = value;
					}
					if (Value > value) {
						Value = value;
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets the current value of the RibbonTrackBar.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTrackBar.Value", "Gets or sets the current value of the RibbonTrackBar.")]
		[DefaultValue(0)]
		public int Value {
			get { return XTrackBarSharedItem.Value; }
			// Setting the current value does nothing and raises no event. A value out of range
			// throws through UiHelper before anything is stored. ValueChanged fires only after the
			// new value is in the shared item.
			set {
				if (Value != value) {
					if (value < Minimum) {
						UiHelper.ThrowMustBeGreaterOrEqual("RibbonTrackBar.Value", value, Minimum);
					}
					if (value > Maximum) {
						UiHelper.ThrowMustBeLessOrEqual("RibbonTrackBar.Value", value, Maximum);
					}
					XTrackBarSharedItem.Value = value;
					FireValueChanged();
				}
			}
		}

		/// <summary>
		/// Specifies the delta between thumb positions on the RibbonTrackBar.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTrackBar.StepFrequency", "Specifies the delta between thumb positions on the RibbonTrackBar.")]
		[DefaultValue(5)]
		public int StepFrequency {
			get { 
				return XTrackBarSharedItem.StepFrequency; 
			}
			set {
				if (StepFrequency != value) {
					// Zero and negative steps are rejected; TickFrequency below accepts 0.
					if (value <= 0) {
						UiHelper.ThrowValueMustBePositive("RibbonTrackBar.StepFrequency");
					}
					XTrackBarSharedItem.StepFrequency = value;
				}
			}
		}

		/// <summary>
		/// Specifies the delta between ticks drawn on the RibbonTrackBar.
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("RibbonTrackBar.TickFrequency", "Specifies the delta between ticks drawn on the RibbonTrackBar.")]
		[DefaultValue(25)]
		public int TickFrequency {
			get { 
				return XTrackBarSharedItem.TickFrequency; 
			}
			set {
				if (TickFrequency != value) {
					// Only negative values are rejected, so 0 is a legal tick frequency.
					if (value < 0) {
						UiHelper.ThrowMustBeGreaterOrEqual("RibbonTrackBar.TickFrequency", value, 0);
					}
					XTrackBarSharedItem.TickFrequency = value;
				}
			}
		}

		/// <summary>
		/// The interval before the '+' and '-' buttons start firing click events, in milliseconds.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTrackBar.ButtonPressDelay", "The interval before the '+' and '-' buttons start firing click events, in milliseconds.")]
		[DefaultValue(500)]
		public int ButtonPressDelay {
			get { return XTrackBarSharedItem.ButtonPressDelay; }
			// These two timing properties are stored unchecked; any int, including negatives, is
			// passed to the shared item.
			set { XTrackBarSharedItem.ButtonPressDelay = value; }
		}

		/// <summary>
		/// The interval between clicks when the '+' or '-' buttons are kept pressed, in milliseconds.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTrackBar.ButtonPressInterval", "The interval between clicks when the '+' or '-' buttons are kept pressed, in milliseconds.")]
		[DefaultValue(150)]
		public int ButtonPressInterval {
			get { return XTrackBarSharedItem.ButtonPressInterval; }
			set { XTrackBarSharedItem.ButtonPressInterval = value; }
		}
		#endregion

		#region Layout 

		/// <summary>
		/// The width of the RibbonTrackBar.
		/// </summary>
		[C1Category("Layout")]
		[C1Description("RibbonTrackBar.Width", "The width of the RibbonTrackBar.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DefaultValue(120)]
		[System.ComponentModel.Localizable(true)]			
		public int Width {
			get { 
				return XTrackBarSharedItem.Width; 
			}
			set {
				if (Width != value) {
					// Width must be at least 1. Load reads it with a default of 120.
					if (value <= 0) {
						UiHelper.ThrowValueMustBePositive("RibbonTrackBar.Width");
					}
					XTrackBarSharedItem.Width = value;
				}
			}
		}


		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override SupportedGroupSizing SupportedGroupSizing {
			// The getter always reports Any, and the setter drops every assignment, so this
			// property cannot be changed.
			get { return SupportedGroupSizing.Any; }
			set { }
		}

		#endregion

		#region Action 

		/// <summary>
		/// Fires when the user clicks the Minus button.
		/// </summary>
		[C1Category("Action")]
		[C1Description("RibbonTrackBar.MinusClick", "Fires when the user clicks the Minus button.")]
		public event CancelEventHandler MinusClick {
			// Handlers are held by the shared item. Removal skips the call when no shared item
			// exists; adding does not check.
			add { XTrackBarSharedItem.MinusClick += value; }
			remove {
				if (XTrackBarSharedItem != null) {
					XTrackBarSharedItem.MinusClick -= value;
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="MinusClick" /> event.
		/// </summary>
		/// <param name="e">A System.ComponentModel.CancelEventArgs that contains the event data.</param>
		protected virtual void OnMinusClick(CancelEventArgs e) {
			// The delegate comes from the shared item rather than a field of this class, and it is
			// invoked with this track bar as sender.
			CancelEventHandler dlg = XTrackBarSharedItem.GetMinusClickHandler();
			if (dlg != null) {
				dlg(this, e);
			}
		}

		/// <summary>
		/// This returns true only when a handler set Cancel. On a disposed item no handler runs and
		/// it returns false.
		/// </summary>
		internal bool FireMinusClick() {
			if (this.IsDisposed) {
				return false;
			}
			CancelEventArgs args = new CancelEventArgs();
			OnMinusClick(args);
			return args.Cancel;
		}

		/// <summary>
		/// Fires when the user clicks the Plus button.
		/// </summary>
		[C1Category("Action")]
		[C1Description("RibbonTrackBar.PlusClick", "Fires when the user clicks the Plus button.")]
		public event CancelEventHandler PlusClick {
			add { XTrackBarSharedItem.PlusClick += value; }
			remove {
				if (XTrackBarSharedItem != null) {
					XTrackBarSharedItem.PlusClick -= value;
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="PlusClick" /> event.
		/// </summary>
		/// <param name="e">A System.ComponentModel.CancelEventArgs that contains the event data.</param>
		protected virtual void OnPlusClick(CancelEventArgs e) {
			// This works like OnMinusClick, using the shared item's PlusClick delegate.
			CancelEventHandler dlg = XTrackBarSharedItem.GetPlusClickHandler();
			if (dlg != null) {
				dlg(this, e);
			}
		}

		/// <summary>
		/// This returns the Cancel flag the handlers left. A disposed item returns false without
		/// invoking them.
		/// </summary>
		internal bool FirePlusClick() {
			if (this.IsDisposed) {
				return false;
			}
			CancelEventArgs args = new CancelEventArgs();
			OnPlusClick(args);
			return args.Cancel;
		}

		/// <summary>
		/// Fires when the Value property changes.
		/// </summary>
		[C1Category("Action")]
		[C1Description("RibbonTrackBar.ValueChanged", "Fires when the Value property changes.")]
		public event EventHandler ValueChanged {
			add { XTrackBarSharedItem.ValueChanged += value; }
			remove {
				if (XTrackBarSharedItem != null) {
					XTrackBarSharedItem.ValueChanged -= value;
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="ValueChanged" /> event.
		/// </summary>
		/// <param name="e">A System.EventArgs that contains the event data.</param>
		protected virtual void OnValueChanged(EventArgs e) {
			EventHandler dlg = XTrackBarSharedItem.GetValueChangedHandler();
			if (dlg != null) {
				dlg(this, e);
			}
		}

		/// <summary>
		/// Public ValueChanged handlers run first, then the ribbon-level ValueChanged notification
		/// through PerformRibbonEvent. Neither runs on a disposed item.
		/// </summary>
		internal void FireValueChanged() {
			if (this.IsDisposed) {
				return;
			}
			OnValueChanged(EventArgs.Empty);
			PerformRibbonEvent(RibbonEventType.ValueChanged);
		}
		#endregion

		#region Mouse 

		/// <summary>
		/// Fires when the mouse pointer is over the RibbonTrackBar and the left mouse button is released.
		/// </summary>
		[C1Category("Mouse")]
		[C1Description("RibbonTrackBar.MouseUp", "Fires when the mouse pointer is over the RibbonTrackBar and the left mouse button is released.")]
		public event MouseEventHandler MouseUp {
			add { XTrackBarSharedItem.MouseUp += value; }
			remove {
				if (XTrackBarSharedItem != null) {
					XTrackBarSharedItem.MouseUp -= value;
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="MouseUp" /> event.
		/// </summary>
		/// <param name="e">A System.Windows.Forms.MouseEventArgs that contains the event data.</param>
		protected virtual void OnMouseUp(MouseEventArgs e) {
			MouseEventHandler dlg = XTrackBarSharedItem.GetMouseUpHandler();
			if (dlg != null)
				dlg(this, e);
		}

		/// <summary>
		/// This passes the caller's MouseEventArgs through unchanged. It does nothing on a disposed
		/// item.
		/// </summary>
		internal void FireMouseUp(MouseEventArgs e) {
			if (this.IsDisposed) {
				return;
			}
			OnMouseUp(e);
		}
		#endregion

		#region Behavior
		/// <summary>
		/// Fires when either a mouse or keyboard action moves the thumb.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("RibbonTrackBar.Scroll", "Fires when either a mouse or keyboard action moves the thumb.")]
		public event EventHandler Scroll {
			add { XTrackBarSharedItem.Scroll += value; }
			remove {
				if (XTrackBarSharedItem != null) {
					XTrackBarSharedItem.Scroll -= value;
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="Scroll" /> event.
		/// </summary>
		/// <param name="e">A System.EventArgs that contains the event data.</param>
		protected virtual void OnScroll(EventArgs e) {
			EventHandler dlg = XTrackBarSharedItem.GetScrollHandler();
			if (dlg != null) {
				dlg(this, e);
			}
		}

		/// <summary>
		/// This raises Scroll with EventArgs.Empty and does nothing once the item is disposed.
		/// </summary>
		internal void FireScroll() {
			if (this.IsDisposed) {
				return;
			}
			OnScroll(EventArgs.Empty);
		}
		#endregion

		#endregion
		#region Non-Public
		#region Extended Properties

		/// <summary>
		/// This is a cast of the element created in CreateXRibbonElement.
		/// </summary>
		internal TrackBarElement ElementView {
			get { return (TrackBarElement)XRibbonElement; }
		}

		/// <summary>
		/// This is a cast of the object created in CreateSharedItem. Every property and event of
		/// RibbonTrackBar reads and writes through it.
		/// </summary>
		private CancelKeyTips XTrackBarSharedItem {
			get { return (CancelKeyTips)SharedItem; }
		}
		#endregion
		#endregion
	}

	#region UITypeConverters
	/// <summary>
	/// This converter makes an object expandable in a property grid, with a read-only summary text.
	/// </summary>
	internal class GenericExpandableConverter : ExpandableObjectConverter {
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType) {
			// Strings are refused, so the summary text cannot be typed back into an object.
			if (sourceType == typeof(string))
				return false;
			return base.CanConvertFrom(context, sourceType);
		}

		/// <include file='.\doc\allUITypeConverters.doc.xml' path='docs/allUITypeConverters[@name="allUITypeConverters"]/overloads[@name="overloads"]/*' />
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null) {
				throw new ArgumentNullException("destinationType");
			}

			// The summary is the type name after its last dot. Example: "C1.Win.Ribbon.Foo"
			// becomes "Foo". A name with no dot is returned whole.
			if (destinationType.Equals(typeof(string)) && value != null) {
				string s = value.GetType().ToString();
				int ls = s.LastIndexOf('.');
				if (ls != -1)
					return s.Substring(ls + 1);
				return s;
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}
	}

	/// <summary>
	/// This base converter shows an int property as one of the pattern strings its subclass returns
	/// from GetPatterns. The code is the index in that array, and -1 means the default text.
	/// </summary>
	internal abstract class NumericPatternConverter : TypeConverter {
		internal abstract string[] GetPatterns(ITypeDescriptorContext context);

		/// <summary>
		/// This is a case-insensitive ordinal search that returns the first matching index, or -1
		/// when no pattern matches, including for an empty array.
		/// </summary>
		private static int StringToCode(string patternText, string[] patterns) {
			int patternCode = -1;
			for (int i = 0; i < patterns.Length; i++) {
				if (string.Compare(patterns[i], patternText, StringComparison.OrdinalIgnoreCase) == 0) {
					patternCode = i;
					break;
				}
			}
			return patternCode;
		}

		/// <summary>
		/// Codes outside the array map to RibbonConst.PaDefaultText; this is how -1 is shown.
		/// </summary>
		private static string CodeToString(int patternCode, string[] patterns) {
			if (patternCode < 0 || patternCode >= patterns.Length) {
				return RibbonConst.PaDefaultText;
			}
			return patterns[patternCode];
		}
		
		/// <include file='.\doc\allUITypeConverters.txt' path='docs/NumericPatternConverter.CanConvertFrom/*'/>
		public override bool CanConvertFrom(ITypeDescriptorContext context, Type type) {
			if (type.Equals(typeof(string))) {
				return true;
			}
			return base.CanConvertFrom(context, type);
		}

		/// <include file='.\doc\allUITypeConverters.txt' path='docs/NumericPatternConverter.ConvertFrom/*'/>
		public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value) {
			// Without a context no instance is available to choose patterns, so conversion falls
			// back to the base TypeConverter.
			if (context != null && value is string) {
				return StringToCode((string)value, GetPatterns(context));
			}
			return base.ConvertFrom(context, culture, value);
		}

		/// <include file='.\doc\allUITypeConverters.doc.xml' path='docs/allUITypeConverters[@name="allUITypeConverters"]/overloads[2]/*' />
		public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
		{
			if (destinationType == null)
			{
				throw new ArgumentNullException("destinationType");
			}

			// Only int values with a context are mapped; anything else goes to the base
			// conversion.
			if (destinationType == typeof(string) && context != null && value is int) {
				return CodeToString((int)value, GetPatterns(context));
			}

			return base.ConvertTo(context, culture, value, destinationType);
		}

		/// <include file='.\doc\allUITypeConverters.txt' path='docs/NumericPatternConverter.GetStandardValuesSupported/*'/>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context) {
			return true;
		}

		/// <include file='.\doc\allUITypeConverters.txt' path='docs/NumericPatternConverter.GetStandardValuesExclusive/*'/>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context) {
			return true;
		}

		/// <include file='.\doc\allUITypeConverters.txt' path='docs/NumericPatternConverter.GetStandardValues/*'/>
		public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context) {
			// The list is -1 followed by every index. Example: four patterns give {-1, 0, 1, 2,
			// 3}, and an empty array gives {-1}. Since GetStandardValuesExclusive returns true,
			// only these codes are offered.
			if (context != null) {
				string[] patterns = GetPatterns(context);
				int[] values = new int[patterns.Length + 1];
				values[0] = -1;
				for (int i = 0; i < patterns.Length; i++) {
					values[i + 1] = i;
				}
				return new StandardValuesCollection(values);
			}
			return base.GetStandardValues(context);
		}
	}
	
	/// <summary>
	/// Patterns here depend on the StandardFormat of the RibbonNumericBox being edited.
	/// </summary>
	internal class PositivePatternConverter : NumericPatternConverter {
		private static string[] _emptyPatterns;
		private static string[] _currencyPatterns;
		private static string[] _percentPatterns;
		/// <summary>
		/// The arrays are shared by all instances, and the position of each entry is its code.
		/// Example: "$n" is currency code 0 and "n%" is percent code 1.
		/// </summary>
		static PositivePatternConverter() {
			_emptyPatterns = new string[0];
			_currencyPatterns = new string[] { "$n", "n$", "$ n", "n $" };
			_percentPatterns = new string[] { "n %", "n%", "%n", "% n" };
		}

		internal override string[] GetPatterns(ITypeDescriptorContext context) {
			// context.Instance must be a RibbonNumericBox; any other instance makes this cast
			// throw InvalidCastException.
			RibbonNumberFormat sf = ((RibbonNumericBox)context.Instance).StandardFormat;
			if (sf == RibbonNumberFormat.Currency)
				return _currencyPatterns;
			if (sf == RibbonNumberFormat.Percent)
				return _percentPatterns;
			// Number and any other format have no positive patterns here, so only the default code
			// -1 is offered.
			return _emptyPatterns;
		}
	}

	/// <include file='.\doc\NegativePatternConverter.doc.xml' path='docs/NegativePatternConverter/class[@name="NegativePatternConverter"]/*' />
	internal class NegativePatternConverter : NumericPatternConverter {
		private static string[] _emptyPatterns;
		private static string[] _currencyPatterns;
		private static string[] _numberPatterns;
		private static string[] _percentPatterns;
		
		/// <include file='.\doc\NegativePatternConverter.doc.xml' path='docs/NegativePatternConverter/NegativePatternConverter.Static/*'/>
		static NegativePatternConverter() {
			// As with the positive converter, each array index is the stored code. Currency has 16
			// entries, Number 5 and Percent 12. Example: "-n" is number code 1.
			_emptyPatterns = new string[0];
			_currencyPatterns = new string[] { "($n)", "-$n", "$-n", "$n-",
												 "(n$)", "-n$", "n-$", "n$-",
												 "-n $", "-$ n", "n $-", "$ n-",
												 "$ -n", "n- $", "($ n)", "(n $)"};
			_numberPatterns = new string[] {"(n)", "-n", "- n", "n-", "n -"};
			_percentPatterns = new string[] {"-n %", "-n%", "-%n", "%-n", "%n-",
											   "n-%", "n%-", "-% n", "n %-", "% n-",
											   "% -n", "n- %"};
		}

		internal override string[] GetPatterns(ITypeDescriptorContext context) {
			// Unlike the positive converter, Number has its own list here. Formats not tested fall
			// back to the empty array, so only -1 is offered.
			RibbonNumberFormat sf = ((RibbonNumericBox)context.Instance).StandardFormat;
			if (sf == RibbonNumberFormat.Currency)
				return _currencyPatterns;
			if (sf == RibbonNumberFormat.Number)
				return _numberPatterns;
			if (sf == RibbonNumberFormat.Percent)
				return _percentPatterns;
			return _emptyPatterns;
		}
	}
	#endregion
}
