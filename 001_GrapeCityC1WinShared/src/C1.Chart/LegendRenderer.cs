/*
 * Measures, lays out, draws and hit-tests a chart legend, including an optional title, a border,
 * named item groups and a vertical scroll bar. The host calls the first GetDesiredSize overload
 * before Render, because that call builds groupDataList, fills heights with the measured row
 * heights and sets needScroll, and Render reads all three. Render then draws each group through
 * the per-group Render overload, which records item rectangles in _areas for HitTest. Render also
 * counts rows in current, npage and totalHeight, which RenderScrollBar and GetScrollPosition use
 * to size and position the scroll bar. Item count, name, image, style and chart type come from the
 * series, or, with no series, from pie or tree map legend labels.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Data;
using System.Reflection;

namespace C1.Chart
{
	/// <summary>
	/// Legend render helper class
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class LegendRenderer
	{
		#region ** Private members
		private ILegend _legend;
		private IChartBase _chart;
		/// <summary>
		/// Number of header and item rows that fit inside rc's height during the last Render;
		/// RenderScrollBar derives largeChange from it.
		/// </summary>
		private int npage;
		/// <summary>
		/// Running index of the header or item row being laid out in vertical orientation; rows
		/// with an index below the scroll position are skipped.
		/// </summary>
		private int current;
		/// <summary>
		/// Cumulative pixel height of the rows counted so far in the current Render, compared
		/// against rc.Height to count npage.
		/// </summary>
		private int totalHeight;
		/// <summary>
		/// Content rectangle of the last Render, inside the border and below the title; used for
		/// scrolling limits and bottom clipping.
		/// </summary>
		private _Rect rc;
		/// <summary>
		/// Rows per scroll page minus one, set by RenderScrollBar and read by the next
		/// GetScrollPosition call.
		/// </summary>
		private int largeChange;

		private const double LEGEND_ITEM_WIDTH = 10;
		private const double LEGEND_ITEM_HEIGHT = 10;
		private const double LEGEND_ITEM_MARGIN = 4;

		/// <summary>
		/// Hit-test rectangles of the items placed during the last Render, paired with the series
		/// index or, for pie and tree map labels, the item index.
		/// </summary>
		private List<RectInfo> _areas = new List<RectInfo>();

		/// <summary>
		/// Per-row heights collected during measuring (group headers plus items in vertical
		/// orientation), walked backwards by GetScrollPosition.
		/// </summary>
		private List<int> heights = new List<int>();

		private class RectInfo
		{
			public _Rect Rect { get; set; }
			public int Index { get; set; }
		}

		/// <summary>
		/// Set by the most recent per-group GetDesiredSize call when vertical scrolling is enabled
		/// and the content is taller than the available height.
		/// </summary>
		private bool needScroll;

		/// <summary>
		/// One legend group: its header text, its measured size and the series that contribute at
		/// least one item to it. Gap is the spacing placed between groups.
		/// </summary>
		private class GroupData
		{
			public string Name;
			public _Size Size;
			public IList<ISeries> ChartSeries;
			public const double Gap = 10;

			public GroupData(string name)
			{
				Name = name;
				Size = new _Size(0, 0);
				ChartSeries = new List<ISeries>();
			}
		}


		private List<GroupData> groupDataList;
		#endregion ** Private members

		#region ** ctor
		/// <summary>
		/// Create LegendRernder class instance with the given chart and legend.
		/// </summary>
		/// <param name="chart"> for which to create the LegendRenderer class instance </param>
		/// <param name="legend"> for which to create the LegendRenderer class instance </param>
		public LegendRenderer(IChartBase chart, ILegend legend)
		{
			_chart = chart;
			_legend = legend;
		}

		private LegendScrollBars ScrollBars
		{
			// Legends that are not LegendScrollBase never scroll, so the scroll-bar logic sees
			// None for them.
			get => (_legend as LegendScrollBase)?.ScrollBars ?? LegendScrollBars.None;
		}

		private _Size ScrollBarSize
		{
			get => (_legend as LegendScrollBase)?.ScrollBarSize ?? new _Size(12, 12);
		}
		#endregion ** ctor

		internal _Rect Rect { get { return rc; } }

		#region ** public methods

		/// <summary>
		/// Calculate the desired (i.e. minimal) size of the legend.
		/// </summary>
		/// <param name="engine">rendering engine.</param> 
		/// <param name="w">available width</param>
		/// <param name="h">available height</param>
		/// <returns>The size.</returns>
		public _Size GetDesiredSize(IRenderEngine engine, double w, double h)
		{
			// The chart series list is null when the chart is not an IChart, e.g. pie or tree map
			// charts, whose items come from legend labels instead.
			IList<ISeries> chartSeries = (this.Chart == null) ? null : this.Chart.Series;
			groupDataList = null;

			_Size ds = new _Size(0, 0);
			heights.Clear();

			// title size
			_Size titleSize = new _Size();
			string title = _legend.Title;
			if (!string.IsNullOrEmpty(title))
			{
				_Style tfmt = ((IStyleProvider)_legend).GetStyle("Title");
				engine.SetFont(tfmt.Font);
				titleSize = engine.MeasureString(title);
				// The title row gets 30% extra height; Render consumes the same 1.3 factor so the
				// measured and drawn layouts agree.
				titleSize.Height *= 1.3;
			}

			// Collects one GroupData per distinct group name among the items that have a name or
			// an image, belonging to series shown in the plot or in the legend only.
			if (chartSeries != null && chartSeries.Count > 0) //has ChartSeries
			{

				groupDataList = new List<GroupData>();
				GroupData gd = null;
				for (int n = 0; n < chartSeries.Count; ++n)
				{// chartSeries.Count > 0
					if (chartSeries[n].Visibility == SeriesVisibility.Visible ||
						chartSeries[n].Visibility == SeriesVisibility.Legend)
					{
						int nItems = GetItemsCount(chartSeries[n]);
						_Size sz;
						for (int i = 0; i < nItems; ++i)
						{
							if (!(string.IsNullOrEmpty(GetItemName(chartSeries[n], i))
								&& GetItemImageSource(chartSeries[n], i, out sz) == null))
							{
								string groupName = chartSeries[n].GetLegendItemGroup(i);

								gd = groupDataList.FirstOrDefault(gp => gp.Name == groupName);
								if (gd == null)
								{
									gd = new GroupData(groupName);
									// The unnamed group is placed first so ungrouped items lead
									// the legend.
									if (string.IsNullOrEmpty(groupName))
									{
										groupDataList.Insert(0, gd);
									}
									else
									{
										groupDataList.Add(gd);
									}
								}
								if (!gd.ChartSeries.Contains(chartSeries[n]))
								{
									gd.ChartSeries.Add(chartSeries[n]);
								}
							}
						}
					}
				}

				// A single unnamed group is the same as no grouping, so the plain ungrouped layout
				// is used instead.
				if (groupDataList.Count == 1 && string.IsNullOrEmpty(gd.Name))
				{
					groupDataList = null;
				}

				if (groupDataList != null && groupDataList.Count >= 1)
				{
					ds = new _Size(0, 0);
					var position = this.GetPosition(w, h);
					// Vertical positions stack groups top to bottom, others side by side. Each
					// group shrinks the space left for the next group. Example: vertical groups 40
					// and 30 high, 80 and 60 wide give 40+10+30+10-10 = 80 high and 80 wide.
					var vertical = (position == Position.Left | position == Position.Right);
					foreach (GroupData g in groupDataList)
					{
						g.Size = GetDesiredSize(engine, w, h, g.ChartSeries, g.Name);
						if (vertical)
						{
							h -= g.Size.Height;
							ds.Height += g.Size.Height + GroupData.Gap;
							ds.Width = Math.Max(ds.Width, g.Size.Width);
						}
						else
						{
							w -= g.Size.Width;
							ds.Width += g.Size.Width + GroupData.Gap;
							ds.Height = Math.Max(ds.Height, g.Size.Height);
						}
					}

					// Removes the Gap added after the last group, so gaps sit only between groups.
					if (vertical)
					{
						ds.Height -= GroupData.Gap;
					}
					else
					{
						ds.Width -= GroupData.Gap;
					}
				}
			}

			// A zero width means nothing was grouped or the groups measured empty, so every series
			// is measured together as one block.
			if (ds.Width == 0)//no group
				ds = GetDesiredSize(engine, w, h, chartSeries, null);

			ds.Height += titleSize.Height;
			ds.Width = Math.Max(ds.Width, titleSize.Width);
			// needScroll is left by the last per-group measurement, so room is added here for the
			// scroll bar on the right.
			if (needScroll)
				ds.Width += ScrollBarSize.Width;

			var border = ((IStyleProvider)_legend).GetStyle("Border");
			// The border is drawn inside the legend rectangle, so its thickness is added on both
			// sides.
			if (border != null && border.Stroke != null && border.StrokeThickness > 0)
			{
				ds.Width += 2 * border.StrokeThickness;
				ds.Height += 2 * border.StrokeThickness;
			}

			return ds;
		}


		/// <summary>
		/// Calculate the desired (i.e. minimal) size of the legend, with no group info.
		/// </summary>
		/// <param name="engine">rendering engine.</param> 
		/// <param name="w">available width</param>
		/// <param name="h">available height</param>
		/// <param name="chartSeries">chartSeries</param>
		/// <param name="groupName">group name</param>
		/// <returns>The size.</returns>
		public _Size GetDesiredSize(IRenderEngine engine, double w, double h, IList<ISeries> chartSeries, string groupName)
		{
			_Style tfmt = ((IStyleProvider)_legend).GetStyle(null);

			var position = this.GetPosition(w, h);
			var vertical = (position == Position.Left | position == Position.Right);

			// When several groups sit side by side, the unnamed group gets a blank header so its
			// items line up with the rows of the named groups.
			if (string.IsNullOrEmpty(groupName) && groupDataList != null && groupDataList.Count > 1 && !vertical)
				groupName = " ";

			//group size
			_Size sizeOfGroup = new _Size();
			if (!string.IsNullOrEmpty(groupName))
			{
				_Style fmt = ((IStyleProvider)_legend).GetStyle("GroupHeader");
				engine.SetFont(fmt.Font);
				sizeOfGroup = engine.MeasureString(groupName);
				// Header heights use a 1.1 factor, matching the header advance in Render.
				sizeOfGroup.Height *= 1.1;

				// Add heights for title size.
				if (heights.Count > 0)
				{
					heights.Add((int)(sizeOfGroup.Height + GroupData.Gap));
				}
				else
				{
					heights.Add((int)sizeOfGroup.Height);
				}
			}

			//item size
			_Size sz = new _Size();
			// With no series list, the loop runs once with a null series so pie or tree map labels
			// are measured.
			int nSer = (chartSeries == null) ? 1 : chartSeries.Count;
			double lineWidth = 0.0, lineHeight = 0.0;
			var orientation = _legend.Orientation;
			// Auto orientation follows the resolved position: Left or Right stacks items
			// vertically.
			var orientationVertical = (orientation == Orientation.Vertical || (orientation == Orientation.Auto && (position == Position.Left | position == Position.Right)));

			for (int n = 0; n < nSer; ++n)
			{
				var cs = (chartSeries != null) ? chartSeries[n] : null;
				int nItems = GetItemsCount(cs);

				for (int i = 0; i < nItems; ++i)
				{
					var visibility = GetItemVisibility(cs);
					var name = GetItemName(cs, i);
					var g = GetItemGroupName(cs, i);
					_Size size;
					object img = GetItemImageSource(cs, i, out size);
					// Items with no group of their own join the unnamed or blank-header group, so
					// they match the group being measured.
					if (string.IsNullOrEmpty(g) && (string.IsNullOrEmpty(groupName) || groupName == " "))
						g = groupName;

					// Skips items with neither text nor image, items of another group, and series
					// hidden from the legend.
					if (string.IsNullOrEmpty(name) && img == null) continue;
					if (String.Compare(g, groupName, StringComparison.CurrentCulture) != 0) continue;
					if (visibility == SeriesVisibility.Hidden || visibility == SeriesVisibility.Plot) continue;
					engine.SetFont(tfmt.Font);
					_Size szItem = MeasureLegendItem(engine, name, size);

					// In vertical orientation lineWidth holds the height of the current column and
					// lineHeight its widest item. A new column starts when the next item would
					// pass h, unless vertical scroll bars let the column keep growing.
					if (orientationVertical)
					{
						if (ScrollBars != LegendScrollBars.Vertical && lineWidth + szItem.Height > h)
						{
							sz.Width += lineHeight;
							lineHeight = 0;
							if (sz.Height < lineWidth) sz.Height = lineWidth;
							lineWidth = 0;

							lineWidth += szItem.Height;
						}
						else
							lineWidth += szItem.Height;
						// Only vertical orientation records item row heights, since only vertical
						// layouts scroll.
						heights.Add((int)szItem.Height);

						if (lineHeight < szItem.Width)
							lineHeight = szItem.Width;
					}
					else
					{
						// In horizontal orientation lineHeight holds the width of the current row
						// and lineWidth its tallest item. Example: w = 100 with three items 40
						// wide and 20 high gives rows of 80 and 40, so the size is 80 by 40.
						if (lineHeight + szItem.Width > w)
						{
							sz.Height += lineWidth;
							lineWidth = 0;
							if (sz.Width < lineHeight) sz.Width = lineHeight;
							lineHeight = 0;

							lineHeight += szItem.Width;
						}
						else
							lineHeight += szItem.Width;

						if (lineWidth < szItem.Height)
							lineWidth = szItem.Height;
					}
				}
			}

			// Folds the last, still open column or row into the total.
			if (orientationVertical)
			{
				if (sz.Height < lineWidth) sz.Height = lineWidth;
				sz.Width += lineHeight;
			}
			else
			{
				if (sz.Width < lineHeight) sz.Width = lineHeight;
				sz.Height += lineWidth;
			}

			sz.Height += sizeOfGroup.Height;
			sz.Width = Math.Max(sz.Width, sizeOfGroup.Width);

			// Scrolling is only needed for vertical item layouts with vertical scroll bars that do
			// not fit the available height.
			this.needScroll = ScrollBars == LegendScrollBars.Vertical && orientationVertical && sz.Height > h;
			return sz;
		}

		/// <summary>
		/// Render the legend.
		/// </summary>
		/// <param name="engine">rendering engine.</param>
		/// <param name="pos">legend position.</param>
		/// <param name="rect">Rectenagle to use as bounds</param>
		public void Render(IRenderEngine engine, Position pos, _Rect rect)
		{
			_areas.Clear();
			// With no position nothing is drawn, and any shown scroll bar is removed.
			if (pos == Position.None)
			{
				RenderScrollBar(false);
				return;
			}

			var border = ((IStyleProvider)_legend).GetStyle("Border");
			if (border != null)
			{
				if (border.Fill != null || border.Stroke != null)
				{
					// The rectangle is inset by half the stroke so the whole stroke falls inside
					// the bounds, then the content area is shrunk by the full thickness on every
					// side.
					double th = border.StrokeThickness;
					border.SetStroke(engine);
					engine.SetFill(border.Fill);
					engine.DrawRect(rect.Left + th * 0.5, rect.Top + th * 0.5,
						rect.Width - th, rect.Height - th);
					if (th > 0)
					{
						rect.Left += th;
						rect.Width -= 2 * th;
						rect.Top += th;
						rect.Height -= 2 * th;
					}
				}
			}

			engine.SetClipRect(rect);

			// Title
			string title = _legend.Title;
			if (!string.IsNullOrEmpty(title))
			{
				_Style tfmt = ((IStyleProvider)_legend).GetStyle("Title");
				engine.SetFont(tfmt.Font);
				engine.SetFill(tfmt.Stroke);
				_Size titleSize = engine.MeasureString(title);
				// The title is centered horizontally and drawn 0.2 of its height below the top
				// edge, inside the 1.3 × height band that is then removed from the rectangle.
				RenderUtils.RenderText(engine, title, new _Point(rect.Left + 0.5 * rect.Width, rect.Top + 0.2 * titleSize.Height), XAlign.Center, YAlign.Top);
				titleSize.Height *= 1.3;
				rect.Top += titleSize.Height;
				rect.Height -= titleSize.Height;
			}

			IList<ISeries> chartSeries = (this.Chart == null) ? null : this.Chart.Series;
			if (chartSeries == null)
				GetItemsCount(null);
			else
				chartSeries.Count.ToString();

			// rc keeps the area left for items; the scroll bar and the row fitting tests below
			// measure against it.
			rc = new _Rect(rect.Left, rect.Top, rect.Width, rect.Height);
			// Row counters restart on every Render, so npage and current describe only this pass.
			this.current = this.npage = this.totalHeight = 0;

			var vertical = (pos == Position.Left | pos == Position.Right);

			// Groups reuse the list built by the last GetDesiredSize call and are laid out with
			// their measured sizes.
			if (groupDataList != null && groupDataList.Count > 0)
			{
				foreach (GroupData g in groupDataList)
				{
					_Rect rc = new _Rect(rect.Left, rect.Top, g.Size.Width, g.Size.Height);
					// In vertical positions each group spans the full legend width.
					if (vertical)
						rc.Width = this.rc.Width;

					_Point x = Render(engine, pos, rc, g.ChartSeries, g.Name);

					if (vertical)
					{
						// When scrolling, skipped rows do not advance the returned point, so the
						// next group starts where this one actually ended. The 10-pixel margin is
						// added only if something was drawn, and it is counted in totalHeight.
						if (needScroll)
						{
							if (x.Y > this.rc.Top)
								x.Y += 10; // add margin
							rect.Top = x.Y;
							this.totalHeight += 10;
						}
						else
							rect.Top += rc.Height + GroupData.Gap;
					}
					else
					{
						rect.Left += rc.Width + GroupData.Gap;
					}
				}

				// The scroll bar is set up after all rows are counted, because it needs the final
				// npage and current.
				RenderScrollBar(needScroll);
				ResetClip(engine);
				return;
			}

			Render(engine, pos, rect, chartSeries, null);
			RenderScrollBar(needScroll);
			ResetClip(engine);
		}

		private void ResetClip(IRenderEngine engine)
		{
			// Errors from clearing the clip are ignored so that a failed reset does not stop
			// rendering.
			try
			{
				engine.SetClipRect(null);
			}
			catch { }
		}

		private void RenderScrollBar(bool show)
		{
			var legend = _legend as LegendScrollBase;
			if (legend == null) return;
			// Example: npage 3 gives largeChange 2. npage 0 gives -1, which hides the scroll bar.
			largeChange = this.npage - 1;
			if (show && largeChange >= 0)
			{
				var scrollBarSize = ScrollBarSize;
				double width = scrollBarSize.Width;
				// The scroll bar sits along the right edge of the content rectangle, at the scroll
				// bar width and full content height.
				legend.Scroll(new _Rect(rc.Right - width, rc.Top, width, rc.Height), 0, current, largeChange);
			}
			else
			{
				largeChange = 0;
				legend.Divest();
			}
		}

		// Calculate scroll position so the whole item is shown inside the visible area.
		private int GetScrollPosition()
		{
			// Set initial position.
			int pos = _legend is LegendScrollBase && _legend.Orientation != Orientation.Horizontal ? ((LegendScrollBase)_legend).ScrollValue : 0;

			// Adjust position to keep items in the visbile area.
			if (pos > heights.Count - largeChange + 1)
			{
				int count = 0;
				pos = heights.Count - 1;
				for (; pos >= 0; pos--)
				{
					count += heights[pos];
					if (count >= this.rc.Height)
					{
						pos += 2;
						break;
					}
				}
			}

			return pos;
		}

		/// <summary>
		/// Render the legend, with no group info
		/// </summary>
		/// <param name="engine">rendering engine.</param>
		/// <param name="pos">legend position.</param>
		/// <param name="rect">Rectenagle to use as bounds</param>
		/// <param name="chartSeries">chartSeries</param>
		/// <param name="groupName">group</param>
		/// <returns>last render point</returns>
		public _Point Render(IRenderEngine engine, Position pos, _Rect rect, IList<ISeries> chartSeries, string groupName)
		{
			// Returns the point after the last placed item, which the caller uses to place the
			// next group when scrolling.
			_Style tfmt = ((IStyleProvider)_legend).GetStyle(null);

			// the return render point
			_Point point = new _Point(rect.Left, rect.Top);

			var vertical = (pos == Position.Left | pos == Position.Right);

			if (string.IsNullOrEmpty(groupName) && groupDataList != null && groupDataList.Count > 1 && !vertical)
				groupName = " ";

			// Calculate position.
			int th = GetScrollPosition();

			//group name
			if (!string.IsNullOrEmpty(groupName))
			{
				_Style fmt = ((IStyleProvider)_legend).GetStyle("GroupHeader");
				engine.SetFont(fmt.Font);
				var brush = fmt.Stroke;

				// A group whose series are all legend-only gets a half-transparent header.
				if (chartSeries.FirstOrDefault(cs => cs.Visibility == SeriesVisibility.Visible) == null)
				{
					engine.SetFill(engine.SetOpacity(brush, 0.5));
				}
				else
					engine.SetFill(brush);
				_Size sizeOfGroup = engine.MeasureString(groupName);

				// Rows before the scroll position are counted but not drawn and do not advance the
				// point.
				if (this.current >= th)
				{
					RenderUtils.RenderText(engine, groupName, new _Point(rect.Left + 0.5 * rect.Width, rect.Top), XAlign.Center, YAlign.Top);
					point.Y += sizeOfGroup.Height * 1.1;
				}
				this.totalHeight += (int)(sizeOfGroup.Height * 1.1);
				if (this.totalHeight <= this.rc.Height)
				{
					this.npage++;
				}
				current++;
			}

			int nSer = (chartSeries == null) ? 1 : chartSeries.Count;
			_Point pt = point.Clone();

			double lineWidth = 0.0, lineHeight = 0.0;
			var orientation = _legend.Orientation;
			var orientationVertical = (orientation == Orientation.Vertical || (orientation == Orientation.Auto && (pos == Position.Left | pos == Position.Right)));

			// Reversal flips the series order. Pie and tree map items come from a single null
			// series, so their item order is flipped instead.
			bool isRev = _chart.Legend.Reversed; // legend reverse order for FunnelChart
			bool isReverseAsPie = isRev && (this.PieChart != null || this.TreeMap != null); // PieLegend has different order when reverse, need special treatment.

			for (int n = isRev ? nSer - 1 : 0; isRev ? 0 <= n : n < nSer; n = isRev ? n - 1 : n + 1)
			{
				var cs = (chartSeries != null) ? chartSeries[n] : null;
				int nItems = GetItemsCount(cs);
				var visibility = GetItemVisibility(cs);

				for (int i = 0; i < nItems; ++i)
				{
					// ic is the real item index used for every lookup, so reversed items keep
					// their own names, images and styles.
					int ic = isReverseAsPie ? nItems - i - 1 : i; //reverse order when legend reversed
					var name = GetItemName(cs, ic);
					var g = GetItemGroupName(cs, ic);
					_Size size;
					object img = GetItemImageSource(cs, ic, out size);
					if (string.IsNullOrEmpty(g) && (string.IsNullOrEmpty(groupName) || groupName == " "))
						g = groupName;

					if (string.IsNullOrEmpty(name) && img == null) continue;
					if (String.Compare(g, groupName, StringComparison.CurrentCulture) != 0) continue;
					if (visibility == SeriesVisibility.Hidden || visibility == SeriesVisibility.Plot) continue;
					engine.SetFont(tfmt.Font);
					_Size szItem = MeasureLegendItem(engine, name, size);

					if (orientationVertical)
					{
						// Wraps to a new column or row once an item would pass the group rectangle
						// by more than one pixel; the 1-pixel tolerance absorbs rounding. Vertical
						// scroll bars disable column wrapping so items keep stacking down.
						if (ScrollBars != LegendScrollBars.Vertical && point.Y + szItem.Height - (pt.Y + rect.Height) > 1)
						{
							//overhead
							point.Y = pt.Y;
							point.X += lineHeight;
							lineHeight = 0;
						}
					}
					else
					{
						if (point.X + szItem.Width - (pt.X + rect.Width) > 1)
						{
							//overhead
							point.X = pt.X;
							point.Y += lineWidth;
							lineWidth = 0;
						}
					}

					_Rect itemRect = new _Rect(point.X, point.Y, szItem.Width, szItem.Height);
					bool isAddRect = true;
					// Only vertical orientation takes part in scrolling: skipped rows step point.Y
					// back so the shared advance below cancels out, and they are left out of
					// _areas so they cannot be hit.
					if (visibility == SeriesVisibility.Legend || visibility == SeriesVisibility.Visible)
					{
						if (orientationVertical)
						{
							if (current >= th)
							{
								// Rows below the content rectangle, with 1 pixel of tolerance, are
								// not drawn.
								if (itemRect.Bottom <= this.rc.Bottom + 1)
									DrawLegendItem(engine, cs, ic, itemRect);
							}
							else
							{
								isAddRect = false;
								point.Y -= szItem.Height;
							}

							this.totalHeight += (int)szItem.Height;
							// npage counts only rows whose cumulative height still fits in
							// rc.Height.
							if (this.totalHeight <= this.rc.Height)
							{
								this.npage++;
							}
							current++;
						}
						else
							DrawLegendItem(engine, cs, ic, itemRect);
					}

					if (isAddRect)
						_areas.Add(new RectInfo { Rect = itemRect, Index = (cs == null) ? ic : this.Chart.Series.IndexOf(cs) });

					if (orientationVertical)
					{
						point.Y += szItem.Height;

						if (lineHeight < szItem.Width)
							lineHeight = szItem.Width;
					}
					else
					{
						point.X += szItem.Width;

						if (lineWidth < szItem.Height)
							lineWidth = szItem.Height;
					}
				}

				// Clears the fill after each series so the next series starts from no fill.
				engine.SetFill(null);
			}

			return point;
		}


		/// <summary>
		/// Get legend position.
		/// </summary>
		/// <param name="w">legend width.</param>
		/// <param name="h">legend height.</param>
		/// <returns></returns>
		public Position GetPosition(double w, double h)
		{
			if (_legend.Position == Position.Auto)
			{
				// Auto places the legend on the right when the space is at least as wide as it is
				// tall, otherwise at the bottom.
				return (w >= h) ? Position.Right : Position.Bottom;
			}
			return _legend.Position;
		}


		/// <summary>
		/// Hit test on legend area.
		/// </summary>
		/// <param name="pt">hit point.</param>
		/// <returns>item index. -1 means no item</returns>
		public int HitTest(_Point pt)
		{
			// Returns the first recorded rectangle containing the point; results reflect the last
			// Render only.
			var areas = _areas;
			for (int i = 0; i < _areas.Count; i++)
			{
				var ri = areas[i];
				if (ri != null)
				{
					if (ri.Rect.Contains(pt.X, pt.Y))
					{
						return ri.Index;
					}
				}
			}
			return -1;
		}
		#endregion ** public methods


		#region ** private helpers
		/// <summary>
		/// Get IChart interface of the series's chart.
		/// </summary>
		protected IChart Chart
		{
			get { return _chart as IChart; }
		}

		private IPieChart PieChart
		{
			get { return _chart as IPieChart; }
		}

		private ITreeMap TreeMap
		{
			get { return _chart as ITreeMap; }
		}

		// If there is no data, FunnelChart's type will be undetermined.
		// also, first series' type maybe None, so need ignore None.
		private bool IsFunnelChart
		{
			get
			{
				// The first series decides the type when it is Funnel. A null series type falls
				// back to the chart type.
				if (this.Chart.Series.Count == 0)
				{
					return this.Chart.ChartType == ChartType.Funnel;
				}
				var funnelType = this.Chart.Series[0].ChartType;
				if (funnelType != ChartType.Funnel)
				{
					return funnelType == null && this.Chart.ChartType == ChartType.Funnel;
				}
				return true;
			}
		}

		private int GetItemsCount(ISeries ser)
		{
			if (ser != null)
			{
				// A funnel chart shows one legend item per X item, or else per value of the
				// series' first value set, or else a single item.
				if (IsFunnelChart)
				{
					var xItems = this.Chart.GetXItems();
					if (xItems != null)
					{
						return xItems.Count;
					}

					var values = ser.GetValues(0);
					if (values != null)
						return values.Length;
					return 1;
				}
				else
					return ser.GetLegendItemLength();
			}

			// Without a series, the count is the number of pie or tree map labels, and 0 when
			// there are none.
			if (this.PieChart != null)
			{
				string[] names = this.PieChart.GetLegendLabels();
				if (names == null)
					return 0;
				return names.Length;
			}
			else if (this.TreeMap != null)
			{
				string[] names = this.TreeMap.GetLegendLabels();
				if (names == null)
					return 0;
				return names.Length;

			}

			return 0;
		}

		private string GetItemName(ISeries ser, int i)
		{
			if (ser != null)
			{
				if (IsFunnelChart)
				{
					var xItems = this.Chart.GetXItems();
					if (xItems != null)
					{
						return xItems[i].ToString();
					}
					// Without chart X items, the item name is read from the bound X value of the
					// series item.
					return GetXItemNameForFunnelChart(ser, ref i);
				}
				else
					return ser.GetLegendItemName(i);
			}
			else if (this.PieChart != null)
			{
				return this.PieChart.GetLegendLabels()[i];
			}
			else if (this.TreeMap != null)
			{
				return this.TreeMap.GetLegendLabels()[i];
			}
			return null;
		}

		private string GetItemGroupName(ISeries ser, int i)
		{
			if (ser != null)
				return ser.GetLegendItemGroup(i);
			return null;
		}

		private object GetItemImageSource(ISeries ser, int i, out _Size size)
		{
			// Starts from the default 10 × 10 swatch size, which the series may replace through
			// the ref argument together with an image.
			size = new _Size(LEGEND_ITEM_WIDTH, LEGEND_ITEM_HEIGHT);
			if (ser != null)
			{
				return ser.GetLegendItemImageSource(i, ref size);
			}

			return null;
		}

		/// <summary>
		/// Get the chart type of the ser.
		/// </summary>
		/// <param name="ser">Series to get the chart type</param>
		/// <returns>type of the chart</returns>
		protected virtual ChartType GetItemChartType(ISeries ser)
		{
			IChart chart = this.Chart;
			if (chart != null)
			{
				var type = ser.ChartType ?? chart.ChartType;
				// Symbol chart types with zero symbol size are drawn as a plain line in the
				// legend.
				if (ser.SymbolSize == 0 && (type == ChartType.LineSymbols || type == ChartType.SplineSymbols || type == ChartType.StepSymbols))
				{
					type = ChartType.Line;
				}
				return type;
			}

			return ChartType.Column;
		}

		private _Style GetItemStyle(ISeries ser, int i)
		{
			_Style style = null;
			IChart chart = this.Chart;
			if (chart != null)
			{
				// Funnel items take their colors from the chart palette by item index, since they
				// all share one series style.
				if (this.IsFunnelChart)
				{
					style = ser.GetStyle(null);
					if (style != null && style.Fill == null && this.Chart != null)
					{
						style.Fill = this.Chart.GetColor(i);
					}
					i = 0;
				}
				else
				{
					style = ser.GetLegendItemStyle(i);
				}

				// Applying selection style
				if (chart.SelectionMode == ChartSelectionMode.Series && !(ser is IWaterfall) && ser == chart.SelectedSeries)
				{
					_Style selectedStyle = _chart.GetStyle("Selected");
					if (selectedStyle != null)
						style = selectedStyle.Combine(style);
				}

			}
			else
			{
				IPieChart pie = _chart as IPieChart;
				if (pie != null)
				{
					int selIndex = pie.SelectedIndex;
					// For tree charts the selected item is mapped to its root index, since the
					// legend lists root items.
					ITreeChart treeChart = pie as ITreeChart;
					if (treeChart != null)
					{
						TreeItem treeItem = treeChart.GetItem(selIndex);
						selIndex = (treeItem == null) ? -1 : treeItem.RootIndex;
					}

					// With point selection, the pie item at the selected index uses the Selected
					// style in place of its own.
					if (pie.SelectionMode == ChartSelectionMode.Point && i == selIndex)
					{
						_Style selectedStyle = _chart.GetStyle("Selected");
						if (selectedStyle != null)
							style = selectedStyle;
					}
				}
			}

			if (style == null)
				style = new _Style { StrokeThickness = 1 };

			if (style.Fill == null)
			{
				if (chart != null)
				{
					int n = chart.Series.IndexOf(ser);
					style.Fill = chart.GetColor(n);
				}
				else
				{
					style.Fill = this._chart.GetColor(i);
				}

				// Legend Item color is getting opaque when using custom palette
				if (style.Stroke == null)
				{
					style.Stroke = style.Fill;
				}
				var provider = _chart as IMetricProvider;
				// The fill is set to 0.7 opacity unless the chart reports a nonzero CustomPalette
				// metric.
				if (provider == null || provider.GetMetric("CustomPalette") == 0)
				{
					style.Fill = RenderUtils.SetOpacity(style.Fill, 0.7);
				}

			}
			return style;
		}

		private SeriesVisibility GetItemVisibility(ISeries ser)
		{
			if (ser != null)
				return ser.Visibility;
			return SeriesVisibility.Visible;
		}

		private SymbolMarker GetItemMarker(ISeries series)
		{
			if (series != null)
			{
				return series.SymbolMarker;
			}
			else
			{
				return SymbolMarker.Box;
			}
		}

		private _Size MeasureLegendItem(IRenderEngine engine, string name)
		{
			_Size sz = new _Size(LEGEND_ITEM_WIDTH, LEGEND_ITEM_HEIGHT);
			return MeasureLegendItem(engine, name, sz);
		}

		private _Size MeasureLegendItem(IRenderEngine engine, string name, _Size sz)
		{
			if (!string.IsNullOrEmpty(name))
			{
				_Size szItem;
				// Text is measured in full when wrapping is off or no maximum width is set.
				// Truncate caps the width at ItemMaxWidth, and other modes wrap within
				// ItemMaxWidth.
				if (this._legend.TextWrapping == TextWrapping.None || this._legend.ItemMaxWidth == 0)
					szItem = engine.MeasureString(name);
				else
					if (this._legend.TextWrapping == TextWrapping.Truncate)
				{
					szItem = engine.MeasureString(name);
					szItem.Width = Math.Min(szItem.Width, this._legend.ItemMaxWidth);
				}
				else
					szItem = engine.MeasureString(name, new _Size(this._legend.ItemMaxWidth, double.PositiveInfinity));

				sz.Width += szItem.Width;
				if (sz.Height < szItem.Height) sz.Height = szItem.Height;
			}

			// Adds three margins: before the swatch, between the swatch and the text, and after
			// the text. The height gets 0.8 × 10 of padding. Example: a 10 × 10 swatch with 50 ×
			// 14 text gives 72 × 22.
			sz.Width += 3.0 * LEGEND_ITEM_MARGIN;
			sz.Height += 0.8 * LEGEND_ITEM_HEIGHT;
			return sz;
		}

		private void DrawLegendItem(IRenderEngine engine, ISeries ser, int i, _Rect rect)
		{
			ChartType type = GetItemChartType(ser);
			// Series that report a chart type per item override the series type for that item.
			if (ser is IItemChartType)
			{
				type = ((IItemChartType)ser).GetChartType(i);
			}
			engine.SetStrokeThickness(1);

			double x0 = LEGEND_ITEM_MARGIN;
			_Style pen = ((IStyleProvider)_legend).GetStyle(null);
			_Style style = GetItemStyle(ser, i);
			object fill = style.Fill;
			object color = style.Stroke;
			object fontcolor = pen.Stroke;
			// Legend-only series are drawn at half opacity for the swatch, its outline and the
			// text.
			if (GetItemVisibility(ser) == SeriesVisibility.Legend)
			{
				fill = engine.SetOpacity(fill, 0.5);
				color = engine.SetOpacity(color, 0.5);
				fontcolor = engine.SetOpacity(fontcolor, 0.5);
			}

			engine.SetFill(fill);
			engine.SetStroke(color);
			engine.SetStrokeThickness(1);

			// Set stroke pattern
			engine.SetStrokePattern(style.StrokePattern);

			_Size szImg;
			object img = GetItemImageSource(ser, i, out szImg);
			double cy = rect.Top + 0.5 * rect.Height;
			double szWidth = szImg.Width;
			double szHeight = szImg.Height;
			if (img != null)
			{
				// An image replaces the chart-type swatch, centered vertically at the left margin.
				engine.DrawImage(img, rect.Left + x0, cy - 0.5 * szHeight, szWidth, szHeight);
			}
			else
			{
				switch (type)
				{
					case ChartType.Area:
					case ChartType.SplineArea:
					case ChartType.StepArea:
						engine.DrawRect(rect.Left + x0, cy - 0.5 * szHeight, szWidth, szHeight);
						break;
					case ChartType.Column:
					case ChartType.Bar:
					case ChartType.Funnel:
					case ChartType.Histogram:
					case ChartType.RangedHistogram:
						engine.DrawRect(rect.Left + x0, cy - 0.5 * szHeight, szWidth, szHeight);
						break;
					case ChartType.Scatter:
					case ChartType.Bubble:
						{
							// The symbol radius is the smaller of 0.6 × swatch width and 0.6 ×
							// swatch height, 6 for the default 10 × 10.
							double rd = 0.6 * szWidth;
							double rx = 0.6 * szHeight;
							SymbolMarker marker = GetItemMarker(ser);
							ClearFill(engine, marker);
							RenderUtils.DrawSymbol(engine, rect.Left + 0.5 * szWidth + x0, cy, Math.Min(rd, rx), marker);
						}
						break;
					case ChartType.Line:
					case ChartType.Spline:
					case ChartType.Step:
						// Line thickness is capped at the 10-pixel swatch width so thick series
						// lines stay inside the item.
						engine.SetStrokeThickness(style.StrokeThickness < LEGEND_ITEM_WIDTH ? style.StrokeThickness : LEGEND_ITEM_WIDTH);
						engine.DrawLine(rect.Left + x0, cy, rect.Left + szWidth + x0, cy);
						break;
					case ChartType.LineSymbols:
					case ChartType.SplineSymbols:
					case ChartType.StepSymbols:
						{
							double rd = 0.6 * szWidth;
							double rx = 0.6 * szHeight;
							SymbolMarker marker = GetItemMarker(ser);
							ClearFill(engine, marker);
							RenderUtils.DrawSymbol(engine, rect.Left + 0.5 * szWidth + x0, cy, Math.Min(rd, rx), marker);
							engine.SetStrokeThickness(style.StrokeThickness < LEGEND_ITEM_WIDTH ? style.StrokeThickness : LEGEND_ITEM_WIDTH);
							engine.DrawLine(rect.Left + x0, cy, rect.Left + szWidth + x0, cy);
						}
						break;
					case ChartType.Candlestick:
						engine.DrawRect(rect.Left + x0, cy - 0.5 * szHeight, szWidth, szHeight);
						break;
					case ChartType.HighLowOpenClose:
						engine.SetStrokeThickness(style.StrokeThickness < LEGEND_ITEM_WIDTH ? style.StrokeThickness : LEGEND_ITEM_WIDTH);
						engine.DrawLine(rect.Left + x0, cy, rect.Left + szWidth + x0, cy);
						break;
				}
			}
			string name = GetItemName(ser, i);
			if (!string.IsNullOrEmpty(name))
			{
				engine.SetFill(fontcolor);
				// Unwrapped text is centered vertically just after the swatch. Wrapped or
				// truncated text goes in a box ItemMaxWidth wide. Truncate limits that box to the
				// height of one line of "0".
				if (this._legend.TextWrapping == TextWrapping.None || this._legend.ItemMaxWidth == 0)
					RenderUtils.RenderText(engine, name, new _Point(rect.Left + szWidth + 2 * x0, cy), XAlign.Left, YAlign.Center);
				else
				{
					_Size szImg0 = this.MeasureLegendItem(engine, "0", szImg);
					var valueRect = new _Rect(rect.Left + szWidth + 2 * x0, rect.Top + 0.5 * szImg0.Height, this._legend.ItemMaxWidth, rect.Height);
					if (this._legend.TextWrapping == TextWrapping.Truncate)
						valueRect.Height = engine.MeasureString("0").Height;
					RenderUtils.RenderText(engine, name, valueRect, XAlign.Left, YAlign.Center, null, null, null, this._legend.TextWrapping);
				}
			}

		}

		private void ClearFill(IRenderEngine engine, SymbolMarker marker)
		{
			// Hollow markers only stroke
			if (marker == SymbolMarker.Circle
				|| marker == SymbolMarker.OpenTri
				|| marker == SymbolMarker.OpenInvertedTri
				|| marker == SymbolMarker.Square
				|| marker == SymbolMarker.OpenDiamond)
			{
				engine.SetFill(null);
			}
		}

		private string GetXItemNameForFunnelChart(ISeries series, ref int i)
		{
			object item = series.GetItem(i);

			object xValue = null;
			DataRowView rowView = item as DataRowView;
			if (rowView != null)
			{
				try
				{
					xValue = rowView[series.BindingX];
				}
				catch
				{
					xValue = null;
				}
			}
			else if (item != null)
			{
				PropertyInfo pi = item.GetType().GetProperty(series.BindingX);
				if (pi != null)
				{
					xValue = pi.GetValue(item, null);
				}
			}

			if (xValue != null)
				return xValue.ToString();
			// Falls back to the series name when no X value is found.
			return series.Name;
		}
		#endregion ** private helpers
	}
}
