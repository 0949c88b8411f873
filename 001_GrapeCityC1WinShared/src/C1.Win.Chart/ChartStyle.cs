/*
 * Holds the appearance of one chart element: stroke and fill brushes, stroke width, font, vertical
 * text and a dash or line pattern. Each setter raises PropertyChanged when the stored value
 * changes, which lets an owner redraw. ToStyle turns the settings into the engine's _Style, and
 * FromStyle reads one back. Most designer-visible values pair with an internal default that the
 * ShouldSerialize and Reset methods compare against. An optional ignore list hides named
 * properties from the designer and stops FromStyle from overwriting Font.
 */
using C1.Chart;
using C1.Win.Chart.Localization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;

namespace C1.Win.Chart
{
	/// <summary>
	/// Defines appearance of chart elements.
	/// </summary>
	[TypeConverter(typeof(ChartStyleConverter))]
	public class ChartStyle : INotifyPropertyChanged, IStylePropertyFilter
	{
		private float _strokeWidth = 1f;
		private bool _verticalText = false;
		private LinePatternEnum _linePattern = LinePatternEnum.Solid;
		/// <summary>
		/// Instance defaults start from the internal static values below. They can be changed per
		/// instance through the internal Default properties, so each owner decides what counts as
		/// unchanged for serialization.
		/// </summary>
		private Color _defaultStroke = EmptyStrokeColor;
		private Color _defaultFill = EmptyFillColor;
		private Brush _stroke, _fill;
		private System.Drawing.Font _font = null;
		private bool _defaultVerticalText = DefaultVerticalTextValue;
		private float[] _strokeDashPattern = null;
		private float _defaultStrokeWidth = DefaultStrokeWidthValue;
		private System.Drawing.Font _defaultFont = DefaultFontValue;
		/// <summary>
		/// Property names to hide, where null means nothing is hidden.
		/// IStylePropertyFilter.ShouldSerialize reads it, and FromStyle checks it for "Font".
		/// </summary>
		private string[] _ignore;

		/// <summary>
		/// Shared starting defaults that are copied into each instance when it is built, so
		/// changing one affects only instances created afterwards.
		/// </summary>
		internal static Color EmptyStrokeColor = Color.Empty;
		internal static Color EmptyFillColor = Color.Empty;
		internal static float DefaultStrokeWidthValue = 1f;
		internal static bool DefaultVerticalTextValue = false;
		internal static System.Drawing.Font DefaultFontValue = null;

		/// <summary>
		/// Initializes a new instance of the <see cref="ChartStyle" /> class.
		/// </summary>
		public ChartStyle()
		{
		}

		/// <summary>
		/// Used for styles that hide some properties. For example, a list containing "Font" hides
		/// Font in the designer and keeps FromStyle from replacing it.
		/// </summary>
		internal ChartStyle(string[] ignore)
		{
			_ignore = ignore;
		}

		#region Properties
		/// <summary>
		/// Gets or sets the stroke brush of element.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
        [C1Description("ChartStyle.Stroke", "Gets or sets the stroke brush of element.")]
        public Brush Stroke
		{
			get { return _stroke; }
			set 
			{
				if (_stroke != value)
				{
					_stroke = value;
					OnPropertyChanged("Stroke");
				}
			}
		}

		/// <summary>
		/// Gets or sets the stroke color.
		/// </summary>
        [C1Description("ChartStyle.StrokeColor", "Gets or sets the stroke color.")]
        public Color StrokeColor
		{
			get
			{
				// Only a SolidBrush has a single color, so any other brush, or none, reads as
				// Color.Empty even when a stroke is set.
				var brush = _stroke as SolidBrush;
				if (brush != null)
				{
					return brush.Color;
				}
				return Color.Empty;
			}
			set
			{
				// Color.Empty clears the brush. Any other color builds a new SolidBrush, so the
				// reference check in Stroke always sees a change and PropertyChanged fires even
				// when the color is the same.
				Stroke = (value != Color.Empty) ? new SolidBrush(value) : null;
			}
		}

		internal Color DefaultStrokeColor
		{
			get { return _defaultStroke; }
			set { _defaultStroke = value; }
		}

		/// <summary>
		/// Follows the designer's ShouldSerialize/Reset naming pattern: the color is written out
		/// only when it differs from this instance's default, and Reset restores that default
		/// through the setter, which raises PropertyChanged.
		/// </summary>
		protected internal bool ShouldSerializeStrokeColor()
		{
			return !object.Equals(this.StrokeColor, DefaultStrokeColor);
		}

		protected internal void ResetStrokeColor()
		{
			this.StrokeColor = DefaultStrokeColor;
		}

		/// <summary>
		/// Gets or sets the fill brush of element.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
        [C1Description("ChartStyle.Fill", "Gets or sets the fill brush of element.")]
        public Brush Fill
		{
			get { return _fill; }
			set 
			{
				if (_fill != value)
				{
					_fill = value;
					OnPropertyChanged("Fill");
				}
			}
		}

		/// <summary>
		/// Gets or sets the fill color.
		/// </summary>
        [C1Description("ChartStyle.FillColor", "Gets or sets the fill color.")]
        public Color FillColor
		{
			get
			{
				// Same rule as StrokeColor: a fill that is not a SolidBrush reads as Color.Empty.
				var brush = _fill as SolidBrush;
				if (brush != null)
				{
					return brush.Color;
				}
				return Color.Empty;
			}
			set
			{
				if (value == Color.Empty)
				{
					this.Fill = null;
				}
				else
				{
					this.Fill = new SolidBrush(value);
				}
			}
		}

		internal Color DefaultFillColor
		{
			get { return _defaultFill; }
			set { _defaultFill = value; }
		}
		protected internal bool ShouldSerializeFillColor()
		{
			return !Object.Equals(this.FillColor, DefaultFillColor);
		}

		protected internal void ResetFillColor()
		{
			this.FillColor = DefaultFillColor;
		}

		/// <summary>
		/// Gets or sets the stroke width.
		/// </summary>
        [C1Description("ChartStyle.StrokeWidth", "Gets or sets the stroke width.")]
        public float StrokeWidth
		{
			get { return _strokeWidth; }
			set
			{
				if (_strokeWidth != value)
				{
					_strokeWidth = value;
					OnPropertyChanged("StrokeWidth");
				}
			}
		}

		internal float DefaultStrokeWidth
		{
			get { return _defaultStrokeWidth; }
			set { _defaultStrokeWidth = value; }
		}

		protected internal bool ShouldSerializeStrokeWidth()
		{
			return !object.Equals(this.StrokeWidth, DefaultStrokeWidth);
		}

		protected internal void ResetStrokeWidth()
		{
			this.StrokeWidth = DefaultStrokeWidth;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text should be rendered vertically.
		/// </summary>
		[C1Description("ChartStyle.VerticalText", "Gets or sets a value indicating whether the text should be rendered vertically.")]
        public bool VerticalText
		{
			get { return _verticalText; }
			set
			{
				if (_verticalText != value)
				{
					_verticalText = value;
					OnPropertyChanged("VerticalText");
				}
			}
		}

		internal bool DefaultVerticalText
		{
			get { return _defaultVerticalText; }
			set { _defaultVerticalText = value; }
		}

		protected internal bool ShouldSerializeVerticalText()
		{
			return !object.Equals(this.VerticalText, DefaultVerticalText);
		}

		protected internal void ResetVerticalText()
		{
			this.VerticalText = DefaultVerticalText;
		}

		/// <summary>
		/// Gets or sets the stroke dash pattern.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(null)]
        [C1Description("ChartStyle.StrokeDashPattern", "Gets or sets the stroke dash pattern.")]
        public float[] StrokeDashPattern
		{
			get { return _strokeDashPattern; }
			set
			{
				if (_strokeDashPattern != value)
				{
					_strokeDashPattern = value;
					OnPropertyChanged("StrokeDashPattern");
				}
			}
		}

		/// <summary>
		/// Gets or sets the Line Pattern.
		/// </summary>
		[Browsable(false)]
		[DefaultValue(LinePatternEnum.Solid)]
        [C1Description("ChartStyle.LinePattern", "Gets or sets the Line Pattern.")]
        public LinePatternEnum LinePattern
		{
			get { return _linePattern; }
			set
			{
				if (_linePattern != value)
				{
					_linePattern = value;
					OnPropertyChanged("LinePatternEnum");
				}
			}
		}

		/// <summary>
		/// Gets or sets the font of the chart element.
		/// </summary>
        [C1Description("ChartStyle.Font", "Gets or sets the font of the chart element.")]
        public System.Drawing.Font Font
		{
			get { return _font; }
			set
			{
				if (_font != value)
				{
					_font = value;
					OnPropertyChanged("Font");
				}
			}
		}
		
		internal System.Drawing.Font DefaultFont
		{
			get { return _defaultFont; }
			set { _defaultFont = value; }
		}

		protected internal bool ShouldSerializeFont()
		{
			// The default font is null unless an owner sets one, so any assigned font then counts
			// as changed and is serialized.
			return !object.Equals(this.Font, this.DefaultFont);
		}

		protected internal void ResetFont()
		{
			this.Font = this.DefaultFont;
		}
		#endregion
		
		#region Bind
		/// <summary>
		/// Fires when property value has changed.
		/// </summary>
        [C1Description("ChartStyle.PropertyChanged", "Fires when property value has changed.")]
        public event PropertyChangedEventHandler PropertyChanged;

		#endregion

		#region ToStyle
		/// <summary>
		/// Converts <see cref="ChartStyle"/> to <see cref="C1.Chart._Style"/>
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public C1.Chart._Style ToStyle() 
		{
			C1.Chart._Style result = new C1.Chart._Style();
			result.Fill = Fill;
			result.Font = Font;
			result.Stroke = Stroke;
			result.StrokeThickness = StrokeWidth;
			result.VerticalText = VerticalText;
			// An explicit dash pattern takes precedence over LinePattern, and its float entries
			// are widened to double. Without one, the pattern comes from LinePattern.
			if (StrokeDashPattern != null)
			{
				result.StrokePattern = StrokeDashPattern.Select(i => (double)i).ToArray();
			}
			else
			{
				result.StrokePattern = GetStrokePattern();
			}


			return result;
		}

		internal double[] GetStrokePattern()
        {
            // Solid and any other unlisted value return null, meaning no pattern is set. None
            // returns an empty array, which is a separate value from null and is passed on as is.
            // A new array is built on each call, so callers may change it.
            switch (this._linePattern)
			{
				case LinePatternEnum.Dash:
					return new double[] { 2, 2 };
				case LinePatternEnum.DashDot:
					return new double[] { 2, 2, 1, 2 };
				case LinePatternEnum.DashDotDot:
					return new double[] { 2, 2, 1, 2, 1, 2 };
				case LinePatternEnum.Dot:
					return new double[] { 1, 2 };
				case LinePatternEnum.None:
					return new double[0];
				default:
					return null;
			}
		}
		/// <summary>
		/// Populates the <see cref="ChartStyle"/> with values from <paramref name="style"/>.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void FromStyle(C1.Chart._Style style) {
			// Only an int ARGB value becomes a solid brush. Any other stroke or fill in the
			// source, including null, clears the brush here, and each new brush raises
			// PropertyChanged.
			Stroke = style.Stroke is int ? new SolidBrush(Color.FromArgb((int)style.Stroke)) : null;
			Fill = style.Fill is int ? new SolidBrush(Color.FromArgb((int)style.Fill)) : null;
			// The cast truncates, so a thickness of 2.7 becomes width 2. VerticalText,
			// StrokeDashPattern and LinePattern are not read from the source and keep their
			// current values.
			StrokeWidth = (int)style.StrokeThickness;
			// Font is copied unless the ignore list names it. A source font that is not a
			// System.Drawing.Font, or is null, sets Font to null.
			if (this._ignore == null || this._ignore.Length == 0 || this._ignore.FirstOrDefault(p => p == "Font") == null)
			{
				Font = style.Font as System.Drawing.Font;
			}
		}
		#endregion

		#region OnPropertyChanged
		private void OnPropertyChanged(string propname)
		{
			if (PropertyChanged != null)
			{
				PropertyChanged(this, new PropertyChangedEventArgs(propname));
			}
		}
		#endregion

		bool IStylePropertyFilter.ShouldSerialize(string propertyName)
		{
			// Returns true for every name when there is no ignore list. ChartStyleConverter uses
			// this to drop the listed properties from the designer grid.
			return this._ignore == null || !this._ignore.Contains(propertyName);
		}
    }
}
