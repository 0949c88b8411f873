/*
 * Holds the settings of a chart's legend (position, orientation, order, title, item width, text
 * wrapping, scroll bars and four styles) and redraws the owning chart control when any of them
 * changes. Measuring, drawing, hit testing and the legend rectangle are all handled by a renderer
 * that the chart control creates for this legend. As a style provider, it answers names starting
 * with an underscore with the raw style of one part, and other names with legend styles merged
 * with the chart's own style. A vertical scroll bar is created when first needed and reused, added
 * to the chart's child controls while the renderer reports more content than fits, removed
 * otherwise, and also moved by the mouse wheel.
 */
using System;
using System.Collections.Generic;
using C1.Chart;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using C1.Win.Chart.Localization;
using Orientation = C1.Chart.Orientation;

namespace C1.Win.Chart
{
	/// <summary>
	/// Represents a legend control that may be displayed on a chart control
	/// to indicate the meanings of individual series types or colors.
	/// </summary>
	[TypeConverter(typeof(ExpandableObjectConverter))]
	public class Legend : LegendScrollBase, ILegend, IStyleProvider
	{
		/// <summary>
		/// Created by the owning chart in the constructor; every ILegend call and the Rect property
		/// go through it.
		/// </summary>
		private LegendRenderer _renderer;
		private FlexChartBase _ctl;
		private Position _pos = Position.Right;
		private ChartStyle _style = new ChartStyle();
		private ChartStyle _titleStyle = new ChartStyle();
		private ChartStyle _groupHeaderStyle = new ChartStyle();
		private ChartStyle _borderStyle = new ChartStyle();
		private string _title;
		private Orientation _orient;
		private bool _reversed;
		private int _itemMaxWidth;
		private TextWrapping _textWrap;
		private LegendScrollBars _legendScroll;
		private VScrollBar _vsb;
		/// <summary>
		/// Wheel delta not yet used up as whole 120-unit steps; it keeps its sign, so small deltas
		/// add up across events.
		/// </summary>
		private int _deltaSum;

		#region ctor
		internal Legend(FlexChartBase fc)
		{
			_ctl = fc;
			_renderer = fc.CreateLegendRenderer(this);
			// Any property change on the main, title or group header style refreshes the chart
			// control.
			this._style.PropertyChanged += (s, e) =>
			{
				_invalidate();
			};
			this._titleStyle.PropertyChanged += (s, e) =>
			{
				_invalidate();
			};
			this._groupHeaderStyle.PropertyChanged += (s, e) =>
			{
				_invalidate();
			};

			// On tree map controls the legend starts hidden.
			if (_ctl is ITreeMap)
			{
				_pos = Position.None;
			}
		}
		#endregion ctor

		#region Public Properties
		/// <summary>
		/// Gets or sets the legend position.
		/// </summary>
		[C1Description("Legend.Position", "Gets or sets the legend position.")]
		public Position Position
		{
			get { return _pos; }
			set
			{
				// Comparing first means assigning the current value again does not redraw; the
				// other setters follow the same rule.
				if (this._pos != value)
				{
					_pos = value;
					_invalidate();
				}
			}
		}
		/// <summary>
		/// Gets the legend style.
		/// </summary>
		[C1Description("Legend.Style", "Gets the legend style.")]
		public ChartStyle Style
		{
			get { return this._style; }
		}
		/// <summary>
		/// Gets the legend group header style.
		/// </summary>
		[C1Description("Legend.GroupHeaderStyle", "Gets the legend group header style.")]
		public ChartStyle GroupHeaderStyle
		{
			get
			{
				return this._groupHeaderStyle;
			}
		}
		/// <summary>
		/// Gets the legend title style.
		/// </summary>
		[C1Description("Legend.TitleStyle", "Gets the legend title style.")]
		public ChartStyle TitleStyle
		{
			get { return this._titleStyle; }
		}
		/// <summary>
		/// Gets the legend border style.
		/// </summary>
		public ChartStyle BorderStyle
		{
			get { return this._borderStyle; }
		}
		/// <summary>
		/// Gets or sets the legend title.
		/// </summary>
		[C1Description("Legend.Title", "Gets or sets the legend title.")]
		public string Title
		{
			get { return this._title; }
			set
			{
				if (_title != value)
				{
					_title = value;
					_invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets the legend orientation.
		/// </summary>
		[C1Description("Legend.Orientation", "Gets or sets the legend orientation.")]
		public Orientation Orientation
		{
			get
			{
				return _orient;
			}

			set
			{
				if (_orient != value)
				{
					_orient = value;
					_invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets the legend reversed order.
		/// </summary>
		[C1Description("Legend.Reversed", "Gets or sets the legend reversed order.")]
		public bool Reversed
		{
			get
			{
				return _reversed;
			}
			set
			{
				if (_reversed != value)
				{
					_reversed = value;
					_invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets the max width of legend item. 
		/// If there is no enough space for the whole legend item, the rest will be hidden.
		/// </summary>
		[C1Description("Legend.ItemMaxWidth", "Gets or sets the max width of legend item.")]
		public int ItemMaxWidth
		{
			get
			{
				return _itemMaxWidth;
			}
			set
			{
				if (_itemMaxWidth != value)
				{
					_itemMaxWidth = value;
					_invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets legend text wrap mode.
		/// </summary>
		[C1Description("Legend.TextWrapping", "Gets or sets legend text wrap mode.")]
		public TextWrapping TextWrapping
		{
			get
			{
				return _textWrap;
			}
			set
			{
				if (_textWrap != value)
				{
					_textWrap = value;
					_invalidate();
				}
			}
		}
		/// <summary>
		/// Gets or sets which scroll bars should appear in legend.
		/// </summary>
		[C1Description("Legend.ScrollBars", "Gets or sets which scroll bars should appear in legend.")]
		public LegendScrollBars ScrollBars
		{
			get
			{
				return this._legendScroll;
			}
			set
			{
				if (this._legendScroll != value)
				{
					this._legendScroll = value;
					_invalidate();
				}
			}
		}
		#endregion Public Properties

		#region ILegend
		Position ILegend.GetPosition(double width, double height)
		{
			return _renderer.GetPosition(width, height);
		}

		_Size ILegend.GetDesiredSize(IRenderEngine engine, double availableWidth, double availableHeight)
		{
			return _renderer.GetDesiredSize(engine, availableWidth, availableHeight);
		}

		void ILegend.Render(IRenderEngine engine, Position pos, _Rect chartRect)
		{
			_renderer.Render(engine, pos, chartRect);
		}
		int ILegend.HitTest(double x, double y)
		{
			return _renderer.HitTest(new _Point(x, y));
		}
		#endregion

		#region IStyleProvider
		_Style IStyleProvider.GetStyle(string name)
		{
			_Style s = null;
			// Underscore names return one part's style unmerged: "_Title", "_GroupHeader", or "_"
			// for the legend itself; any other underscore name gives null.
			if (name != null && name.StartsWith("_"))
			{
				if (name == "_Title")
				{
					s = TitleStyle.ToStyle();
				}
				else if (name == "_GroupHeader")
				{
					s = GroupHeaderStyle.ToStyle();
				}
				else if (name == "_")
				{
					s = Style.ToStyle();
				}
			}
			else
			{
				// Other names, including null, start from the legend's font, fill, stroke and
				// stroke width, merged with the chart's default style. "Title" and "GroupHeader"
				// put their own style ahead of these two, while "Border" returns the border style
				// alone.
				s = new _Style()
				{
					Font = Style.Font,
					Fill = Style.Fill,
					Stroke = Style.Stroke,
					StrokeThickness = Style.StrokeWidth
				};
				var s2 = ((IStyleProvider)_ctl).GetStyle(null);
				if (name == "Title")
				{
					return TitleStyle.ToStyle().Combine(s).Combine(s2);
				}
				else if (name == "GroupHeader")
				{
					return GroupHeaderStyle.ToStyle().Combine(s).Combine(s2);
				}
				else if (name == "Border")
				{
					return BorderStyle.ToStyle();
				}
				return s.Combine(s2);
			}
			return s;
		}

		void IStyleProvider.SetStyle(_Style style, string name)
		{
			// Only underscore names are written; other names are ignored, and a null style copies
			// an empty _Style into the part.
			if (name != null && name.StartsWith("_"))
			{
				if (style == null)
				{
					style = new _Style();
				}
				if (name == "_Title")
				{
					this.TitleStyle.FromStyle(style);
				}
				else if (name == "_GroupHeader")
				{
					this.GroupHeaderStyle.FromStyle(style);
				}
				else if (name == "_")
				{
					this.Style.FromStyle(style);
				}
			}
		}
		#endregion

		#region internal methods
		internal _Rect Rect
		{
			get
			{
				return _renderer.Rect;
			}
		}

		/// <summary>
		/// The renderer passes the content range and the visible extent. With min 0, max 300 and
		/// largeChange 200 the bar is shown; with max 150 it is removed.
		/// </summary>
		void LegendScrollBase.Scroll(_Rect boundary, int min, int max, int largeChange)
		{
			if (max > largeChange)
			{
				if (_vsb == null)
				{
					_vsb = new VScrollBar();
					_vsb.ValueChanged += (s, e) =>
					{
						// The bar stays alive after removal, so value changes redraw only while it
						// is attached to the chart.
						if (this._ctl.Controls.Contains(_vsb))
						{
							_invalidate();
						}
					};
				}
				if (!this._ctl.Controls.Contains(_vsb))
				{
					this._ctl.Controls.Add(_vsb);
				}
				_vsb.Minimum = min;
				_vsb.Maximum = max;
				_vsb.LargeChange = largeChange;
				// The boundary's double coordinates are cut down to whole pixels.
				_vsb.Location = new Point((int)boundary.Left, (int)boundary.Top);
				_vsb.Size = new Size((int)boundary.Width, (int)boundary.Height);
			}
			else
			{
				Divest();
			}
		}
		/// <summary>
		/// Removes the bar from the chart and sets its value back to 0, so it starts at the top
		/// when shown again; the bar object is kept for reuse.
		/// </summary>
		void Divest()
		{
			if (this._vsb != null)
			{
				if (_ctl.Controls.Contains(_vsb))
				{
					_ctl.Controls.Remove(_vsb);
				}
				_vsb.Value = 0;
			}
		}

		void LegendScrollBase.Divest()
		{
			Divest();
		}
		/// <summary>
		/// Reads 0 before any bar exists; writes are ignored then.
		/// </summary>
		int LegendScrollBase.ScrollValue
		{
			get
			{
				if (this._vsb == null)
				{
					return 0;
				}
				return this._vsb.Value;
			}
			set
			{
				if (this._vsb != null)
				{
					this._vsb.Value = value;
				}
			}
		}

		_Size LegendScrollBase.ScrollBarSize
		{
			get
			{
				// System widths of a vertical bar and heights of a horizontal one.
				return new _Size(SystemInformation.VerticalScrollBarWidth, SystemInformation.HorizontalScrollBarHeight);
			}
		}

		/// <summary>
		/// Works only while the bar is attached. Each full 120 of delta moves by one SmallChange:
		/// deltas of 60 and 60 make one step up; a delta of -240 makes two steps down.
		/// </summary>
		internal void HandleMouseWheel(MouseEventArgs e)
		{
			var vsb = this._vsb;
			if (vsb != null && _ctl.Controls.Contains(vsb))
			{
				this._deltaSum += e.Delta;
				while (Math.Abs(this._deltaSum) >= 120)
				{
					if (this._deltaSum > 0)
					{
						this._deltaSum -= 120;
						// Upward steps stop at Minimum.
						vsb.Value = Math.Max(vsb.Minimum, vsb.Value - vsb.SmallChange);
					}
					else
					{
						this._deltaSum += 120;
						// Downward steps stop at Maximum - LargeChange + 1, the highest value with
						// the visible extent still inside the range.
						vsb.Value = Math.Min(vsb.Maximum - vsb.LargeChange + 1, vsb.Value + vsb.SmallChange);
					}
				}
			}
		}

		/// <summary>
		/// Control.Refresh redraws the whole chart at once, not just the legend.
		/// </summary>
		void _invalidate()
		{
			_ctl.Refresh();
		}

		#endregion internal methods

	}
}
