using C1.Chart;
using C1.Win.Chart.Localization;
using System;
using System.ComponentModel;

namespace C1.Chart
{
    /// <summary>
    /// Contains information for base render event.
    /// </summary>
    public class BaseRenderEventArgs : CancelEventArgs 
	{
		/// <summary>
		/// Event data carrying the engine that draws. As a CancelEventArgs, it lets handlers set
		/// Cancel.
		/// </summary>
		private IRenderEngine _engine;
		#region object model
		internal BaseRenderEventArgs(IRenderEngine engine)
		{
			_engine = engine;
		}

		/// <summary>
		///  Gets the rendering engine.
		/// </summary>
		[C1Description("BaseRenderEventArgs.Engine", "Gets the rendering engine.")]
		public IRenderEngine Engine
		{
			get { return _engine; }
		}
		#endregion		
	}
    /// <summary>
    /// Base class for Chart's renderers.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ChartRendererBase
	{
        /// <summary>
        /// Chart instance.
        /// </summary>
        protected IChartBase _chartBase;

        /// <summary>
        /// Gets the legend rectangle.
        /// </summary>
        public _Rect LegendRect
        {
            get { return _legendRect; }
        }
        /// <summary>
        /// The legend rectangle.
        /// </summary>
        protected _Rect _legendRect;
        /// <summary>
        /// The header rectangle.
        /// </summary>
        protected _Rect _headerRect;
        /// <summary>
        /// The footer rectangle.
        /// </summary>
        protected _Rect _footerRect;
        /// <summary>
        /// Gets the header rectangle
        /// </summary>
        public _Rect HeaderRect
        {
            get { return _headerRect; }
        }
        /// <summary>
        /// Gets the footer rectangle
        /// </summary>
        public _Rect FooterRect
        {
            get { return _footerRect; }
        }
        /// <summary>
        /// The legend position.
        /// </summary>
        protected Position _legendPosition;
        // the maximum fraction of the rect size occupied by the legend
        private const double maxFraction = 0.67;
        /// <summary>
        /// Docks legend inside chart rect.
        /// </summary>
        protected _Rect MeasureLegend(IRenderEngine engine, ILegend legend, _Rect rect)
		{
			// width/height on which to dock
			double w = rect.Width;
			double h = rect.Height;
			// The position is chosen from the full rect size, before any space is taken.
			_legendPosition = legend.GetPosition(w, h);

			// get ideal legend size
			_Size sz = legend.GetDesiredSize(engine, w, h);

			// find position/size for legend
			_Point pos = new _Point();
            switch (_legendPosition)
			{
                case Position.Right:
                    // The legend is capped at 67% of the docking side. With width 300 and a
                    // desired 250, the legend gets 201, the plot keeps 99, and the legend starts
                    // at Left + 99.
                    sz.Width = Math.Min(sz.Width, maxFraction * w);
                    w -= sz.Width;
                    sz.Height = Math.Min(sz.Height, rect.Height);
                    pos = new _Point(rect.Left + w, rect.Top + .5 * (h - sz.Height));
                    break;
                case Position.Left:
                    sz.Width = Math.Min(sz.Width, maxFraction * w);
                    w -= sz.Width;
                    sz.Height = Math.Min(sz.Height, rect.Height);
                    pos = new _Point(rect.Left, rect.Top + .5 * (h - sz.Height));
                    // A left legend pushes the plot to the right. Right and bottom legends only
                    // shrink w or h and leave the origin in place.
                    rect.Left += sz.Width;
                    break;
                case Position.Top:
                    // Top and bottom legends clamp only the height. The width stays the desired
                    // width and is centered.
                    sz.Height = Math.Min(sz.Height, maxFraction * h);
                    h -= sz.Height;
                    pos = new _Point(rect.Left + .5 * (w - sz.Width), rect.Top);
                    rect.Top += sz.Height;
                    break;
                case Position.Bottom:
                    sz.Height = Math.Min(sz.Height, maxFraction * h);
                    h -= sz.Height;
                    pos = new _Point(rect.Left + .5 * (w - sz.Width), rect.Top + h);
                    break;
                default: // no legend: it takes no room, nor hit tests
                    // pos stays (0,0), so LegendRect becomes an empty rect at the origin.
                    sz = new _Size(0, 0);
                    break;
			}
			// LegendRect is stored as a side effect. The return value is the plot area left over.
			_legendRect = new _Rect(pos.X, pos.Y, sz.Width, sz.Height);

			// docked!
			rect.Width = w;
			rect.Height = h;
			return rect;
		}

        /// <summary>
        /// Reserves a strip for the header or footer, draws it, and returns the rect left for the
        /// chart. The strip is reset to Empty first, so a null or empty title leaves it Empty and
        /// returns rect unchanged.
        /// </summary>
        protected _Rect DrawTitle(IRenderEngine engine, _Rect rect, string title, bool isFooter)
        {
            // empty title, reset rectangle
            _Size titleRect = new _Size();
            if (isFooter)
                _footerRect = _Rect.Empty;
            else
                _headerRect = _Rect.Empty;

            if (!string.IsNullOrEmpty(title))
            {
                // header/footer style
                _Style aStyle = _chartBase.GetStyle(null);
                _Style tStyle = _chartBase.GetStyle(isFooter ? "Footer" : "Header");
                // no special style provided, use default
                if (tStyle == null)
                    tStyle = aStyle;
                else
                {
                    // text color should be specified by Fill or Stroke, let Stroke override Fill color
                    if (tStyle.Stroke == null)
                        tStyle.Stroke = tStyle.Fill;
                    tStyle = tStyle.Combine(aStyle);
                }

                // header/footer border style (use Fill as border color)
                _Style bStyle = _chartBase.GetStyle(isFooter ? "FooterBorder" : "HeaderBorder");

                // measure text

                engine.SetFont(tStyle.Font);
				titleRect = engine.MeasureString(title);
				int halign = tStyle.HAlign;

				double halveBorderThickness = 0;
				double padding = 2;
				if (bStyle != null)
					halveBorderThickness = bStyle.StrokeThickness;

				// The full stroke thickness plus padding is reserved on each side. Text of 50x12
				// with thickness 2 and padding 2 gives a 58x20 strip.
				double height = titleRect.Height + 2 * halveBorderThickness + 2 * padding;
				double width = titleRect.Width + 2 * halveBorderThickness + 2 * padding;
				// update chart area
				rect.Height -= height;

				// calculate border/text rects
				if (isFooter)
				{
					if (halign == (int)HtmlTextAlignment.Left)
						_footerRect = new _Rect(rect.Left, rect.Bottom, width, height);
					else if (halign == (int)HtmlTextAlignment.Right)
						_footerRect = new _Rect(rect.Left + rect.Width - width, rect.Bottom, width, height);
					else
						_footerRect = new _Rect(rect.Left + .5 * (rect.Width - width), rect.Bottom, width, height);
				}
				else
				{
					if (halign == (int)HtmlTextAlignment.Left)
						_headerRect = new _Rect(rect.Left, rect.Top, width, height);
					else if (halign == (int)HtmlTextAlignment.Right)
						_headerRect = new _Rect(rect.Left + rect.Width - width, rect.Top, width, height);
					else
						_headerRect = new _Rect(rect.Left + .5 * (rect.Width - width), rect.Top, width, height);
				}

				if (isFooter)
				{
					// draw border
					if (bStyle != null)
					{
						engine.SetFill(bStyle.Fill);
						engine.SetStroke(bStyle.Stroke);
						engine.SetStrokePattern(bStyle.StrokePattern);
						engine.SetStrokeThickness(bStyle.StrokeThickness);
						// The stroke is centered on the path, so insetting by half the thickness
						// keeps it inside the strip. With thickness 2, a 58x20 strip is stroked as
						// 56x18 at offset 1.
						engine.DrawRect(_footerRect.Left + .5 * halveBorderThickness,
							_footerRect.Top + .5 * halveBorderThickness,
							_footerRect.Width - halveBorderThickness,
							_footerRect.Height - halveBorderThickness);
					}

					// draw text
					engine.SetFill(tStyle.Stroke);
					_Rect textRect = new _Rect(_footerRect.Left + halveBorderThickness + padding, _footerRect.Top + halveBorderThickness + padding, titleRect.Width, titleRect.Height);
					// Right alignment anchors at textRect.Right and center alignment at its
					// midpoint, matching the alignment passed to RenderText.
					if (halign == (int)HtmlTextAlignment.Left)
						RenderUtils.RenderText(engine, title, new _Point(textRect.Left, textRect.Top), (int)HtmlTextAlignment.Left);
					else if (halign == (int)HtmlTextAlignment.Right)
						RenderUtils.RenderText(engine, title, new _Point(textRect.Right, textRect.Top), (int)HtmlTextAlignment.Right);
					else
						RenderUtils.RenderText(engine, title, new _Point(textRect.Left + .5 * textRect.Width, textRect.Top), (int)HtmlTextAlignment.Center);
				}
				else
				{
					// draw border
					if (bStyle != null)
					{
						engine.SetFill(bStyle.Fill);
						engine.SetStroke(bStyle.Stroke);
						engine.SetStrokePattern(bStyle.StrokePattern);
						engine.SetStrokeThickness(bStyle.StrokeThickness);
						engine.DrawRect(_headerRect.Left + .5 * halveBorderThickness,
							_headerRect.Top + .5 * halveBorderThickness,
							_headerRect.Width - halveBorderThickness,
							_headerRect.Height - halveBorderThickness);
					}

					// draw text
					engine.SetFill(tStyle.Stroke);
					_Rect txtRect = new _Rect(_headerRect.Left + halveBorderThickness + padding, _headerRect.Top + halveBorderThickness + padding, titleRect.Width, titleRect.Height);
					if (halign == (int)HtmlTextAlignment.Left)
						RenderUtils.RenderText(engine, title, new _Point(txtRect.Left, txtRect.Top), (int)HtmlTextAlignment.Left);
					else if (halign == (int)HtmlTextAlignment.Right)
						RenderUtils.RenderText(engine, title, new _Point(txtRect.Right, txtRect.Top), (int)HtmlTextAlignment.Right);
					else
						RenderUtils.RenderText(engine, title, new _Point(txtRect.Left + .5 * txtRect.Width, txtRect.Top), (int)HtmlTextAlignment.Center);
                    // Only the header moves the top edge; the footer was already excluded by the
                    // height reduction.
                    rect.Top += height;
				}
            }
            return rect;
        }

        /// <summary>
        /// Render the chart.
        /// </summary>
        /// <param name="chart">Chart instance.</param>
        /// <param name="engine">Rendering engine.</param>
        /// <param name="x">X coordinate.</param>
        /// <param name="y">Y coordinate.</param>
        /// <param name="w">Width.</param>
        /// <param name="h">Height.</param>
        public virtual void RenderChart(IChartBase chart, IRenderEngine engine, double x, double y, double w, double h)
		{
		}
	}
};
