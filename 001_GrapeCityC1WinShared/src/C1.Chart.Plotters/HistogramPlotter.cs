/*
 * Draws histogram and ranged-histogram series as bars, with an optional frequency polygon and
 * normal curve, and registers a hit area for each drawn bar, polygon vertex and the polygon line.
 * AdjustLimits computes the data rectangle and stores the axis origin in _origin, which PlotSeries
 * later uses as the bar base, so AdjustLimits has to run first. GetValues either reads values
 * straight from the series or, for a plain series with no chart type, bins its Y values and
 * records the computed bin width in dictBinWidths. PlotSeries reads that width when the series
 * reports NaN. Bars are built in data units, converted through the axes and clipped, and rotated
 * charts swap the axes' roles.
 */
namespace C1.Chart.Plotters {
  using System;
  using System.Collections.Generic;
  using System.ComponentModel;
  using System.Linq;

  /// <exclude/>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class HistogramPlotter : BasePlotter {
    const double DEFAULT_WIDTH = 1;
    private double _origin;
    /// <summary>
    /// Bin widths computed by GetValues for series that give none of their own, keyed by series;
    /// filled as a side effect of GetValues and read back in PlotSeries.
    /// </summary>
    Dictionary<ISeries, double> dictBinWidths = new Dictionary<ISeries, double>();

    public HistogramPlotter(IChart chart, DataInfo info) : base(chart, info) {
    }
    public override void Clear() {
      base.Clear();
    }
    public override _Rect AdjustLimits(_Rect plotRect) {
      var ch = Chart;
      // adjust
      var minX = _dataInfo.getMinX();
      var minY = _dataInfo.getMinY();
      var maxX = _dataInfo.getMaxX();
      var maxY = _dataInfo.getMaxY();
      var dx = _dataInfo.getDeltaX();
      // A zero or negative delta, as with a single distinct X value, would give an empty width, so
      // 1 is used instead.
      if (dx <= 0) dx = DEFAULT_WIDTH;
      
      // Histogram bins start at their X value and need no left pad; other series are centred on X,
      // so the range starts half a bin early: minX=0, maxX=10, dx=2 with pad 0.5 gives left -1 and
      // width 12.
      var xPad = ch.ChartType == ChartType.Histogram || ch.Series.Any(s => s is IHistogramSeries) ? 0.0 : 0.5;

      if (ch.IsRotated()) {
        _origin = double.IsNaN(ch.AxisY.Origin) ? 0 : ch.AxisY.Origin;
        // Only on a linear Y axis (LogBase is NaN) is the value range stretched to include the
        // origin, so bars grown from it stay inside the limits.
        if (double.IsNaN(ch.AxisY.LogBase)) {
          if (_origin > maxY)
            maxY = _origin;
          else if (_origin < minY)
            minY = _origin;
        }
        // In a rotated chart the horizontal extent of the rectangle is the value range and the
        // vertical extent is the X range.
        return new _Rect(minY, minX - xPad * dx, maxY - minY, maxX - minX + dx);
      } else {
        _origin = double.IsNaN(ch.AxisX.Origin) ? 0 : ch.AxisX.Origin;
        if (double.IsNaN(Chart.AxisY.LogBase)) {
          if (_origin > maxY)
            maxY = _origin;
          else if (_origin < minY)
            minY = _origin;
        }
        return new _Rect(minX - xPad * dx, minY, maxX - minX + dx, maxY - minY);
      }
    }
    /// <summary>
    /// Hook for subclasses to move the base of each bar; by default every bar starts at the given
    /// origin.
    /// </summary>
    public virtual double GetSymbolOrigin(ISeries ser, double origin, int i, int len) {
      return origin;
    }
    /// <summary>
    /// Histogram series return null here, so their bars keep the series style; other series take
    /// their "Symbol" style.
    /// </summary>
    public virtual _Style GetSymbolStyle(ISeries ser, int i, int len) {
      if (ser is IHistogramSeries || ser is IRangedHistogramSeries)
        return null;
      return ser.GetStyle("Symbol");
    }
    public override void PlotSeries(IRenderEngine engine, ISeries series) {
      // A series without its own chart type inherits the chart's; anything other than the two
      // histogram types draws nothing.
      ChartType? chartType = series.ChartType == null && Chart != null ? Chart.ChartType : series.ChartType;
      bool isRanged = chartType == ChartType.RangedHistogram;
      if (chartType != ChartType.Histogram && !isRanged) return;

      // The ranged series is cast below for its labels, so a series lacking that interface is
      // skipped.
      if (isRanged && !(series is IRangedHistogramSeries)) return;

      // A plain series is wrapped so its appearance flags and styles come from chart-level
      // settings.
      IHistogramSeries hs = GetHistogramSeries(series);
      bool isHistogram = false, isFrequency = false;
      // Ranged histograms draw bars only; the bar and polygon flags apply just to ordinary
      // histograms.
      if (!isRanged) {
        var app = hs.HistogramAppearance;
        isHistogram = (app & HistogramAppearance.Histogram) == HistogramAppearance.Histogram;
        isFrequency = (app & HistogramAppearance.FrequencyPolygon) == HistogramAppearance.FrequencyPolygon;
      }
      var ds = isRanged ? (IDistributionSeries)series : hs;

      var binWidthX = GetValues(series, 1, dictBinWidths);
      var customLabel = chartType == ChartType.RangedHistogram ? ((IRangedHistogramSeries)series).GetXLabels() : null;
      // Dimension-1 values are paired by position with the series' X labels and set as custom axis
      // labels, on the Y axis when rotated; Dictionary.Add throws if two positions repeat.
      if (binWidthX != null && binWidthX.Length > 0 && customLabel != null && customLabel.Length > 0) {
        Dictionary<double, string> customLabels = new Dictionary<double, string>();
        for (int i = 0; i < binWidthX.Length; i++) {
          customLabels.Add(binWidthX[i], customLabel[i]);
        }
        var axisXs = series.AxisX == null ? series.Chart.AxisX : series.AxisX;
        var axisYs = series.AxisY == null ? series.Chart.AxisY : series.AxisY;
        if (series.Chart.IsRotated())
          axisYs.CustomLabels = customLabels;
        else
          axisXs.CustomLabels = customLabels;
      }
      var seriesIndex = Chart.Series.IndexOf(series);

      double m = 1;
      double origin = 0;

      IAxis axisX = GetAxisX(series), axisY = GetAxisY(series);

      var dy = m;

      // Dimension 0 gives bar heights and dimension 1 bar positions; without positions the point
      // index j is used.
      var values = GetValues(series, 0, dictBinWidths);
      var ys = GetValues(series, 1, dictBinWidths);
      if (values == null) return;

      values = TransformValues(values, AxisType.Y, series);
      ys = TransformValues(ys, AxisType.X, series);
      var plotIndex = Chart.Series.IndexOf(series);
      var style = GetStyle(series);
      var selSymStyle = GetSelectedSymStyle(series);
      // A selected-symbol style without a fill takes the series' palette colour.
      if (selSymStyle != null && selSymStyle.Fill == null)
        selSymStyle.Fill = _chart.GetColor(plotIndex);

      var selStyle = series.GetStyle("AltStyle");
      var selIndex = Chart.SelectedSeries == series ? Chart.SelectedIndex : -1;
      object stroke = style.Stroke, fill = style.Fill;
      // With no stroke and no fill the palette colour is used for both, the fill made translucent;
      // a selected series with only a stroke also gets a translucent fill.
      if (stroke == null && fill == null) {
        stroke = fill = _chart.GetColor(plotIndex);
        fill = AddTransparency(fill);
      } else if (fill == null && IsSelected(series)) {
        fill = _chart.GetColor(plotIndex);
        fill = AddTransparency(fill);
      }

      var thick = style.StrokeThickness;

      // get the smallest length
      var len = values.Length;
      // Heights and positions may differ in length, so only the pairs present in both are drawn.
      if (ys != null) len = System.Math.Min(len, ys.Length);
      var sym = _origin;

      var symXs = new List<double>();
      var symYs = new List<double>();

      double binWidth = ds.BinWidth;
      // TryGetValue sets binWidth to 0 when GetValues recorded nothing for this series.
      if (double.IsNaN(binWidth)) dictBinWidths.TryGetValue(series, out binWidth);
      // A histogram bar spans one bin width from x: x=3 with binWidth 2 gives 3..5. A ranged bar
      // keeps width 1 and is centred: x=3 gives 2.5..3.5.
      if (chartType == ChartType.Histogram) {
        m = m * binWidth;
        dy *= binWidth;
      }
      bool isCustomSym = series.HasCustomSymbol; var rotated = Chart.IsRotated();

      var clipRect = GetClipRect(axisX, axisY);

      engine.SetClipRect(clipRect);

      // Bounding box of all drawn bars in pixels, used later to place the normal curve.
      double right = double.MinValue, left = double.MaxValue, bottom = double.MinValue, top = double.MaxValue;


      if (!rotated) {
        // The base is clamped into the value axis range, so with origin 0 and axis minimum 5 bars
        // start at 5.
        if (sym < axisY.GetMin()) sym = axisY.GetMin();
        else if (sym > axisY.GetMax()) sym = axisY.GetMax();
        double sy = axisY.Convert(sym);
        // These hold the X axis limits, used to skip bars lying wholly outside them.
        var minY = axisX.GetMin();
        var maxY = axisX.GetMax();

        for (int j = 0; j < len; ++j) {
          var x = ys != null ? ys[j] : j;
          var y = values[j];
          // Polygon vertices sit at bin centres and are collected for every point, drawn or not.
          symXs.Add(axisX.Convert(x + binWidth / 2));
          symYs.Add(axisY.Convert(y));

          _Style symStyle = GetSymbolStyle(series, j, len);
          // A symbol style replaces the colours only when it has a fill or stroke, and the change
          // carries over to later points because fill and stroke are not reset.
          if (symStyle != null) {
            if (symStyle.Fill != null || symStyle.Stroke != null) {
              fill = symStyle.Fill;
              stroke = symStyle.Stroke;
              thick = symStyle.StrokeThickness;
            }
          }

          sy = axisY.Convert(GetSymbolOrigin(series, sym, j, len));

          engine.SetFill(fill);
          engine.SetStroke(stroke);
          engine.SetStrokeThickness(thick);

          if ((isHistogram || isRanged) && DataUtils.IsValid(x, y)) {
            var x0 = chartType == ChartType.Histogram ? 0.0 : -0.5*m;
            var xmin = x + x0;
            var xmax = x + x0 + dy;
            // Bars wholly off the axis are skipped; bars partly off are drawn and cut by the clip
            // rectangle.
            if (xmin < minY && xmax < minY)
              continue;
            if (xmin > maxY && xmax > maxY)
              continue;
            xmin = axisX.Convert(xmin);
            xmax = axisX.Convert(xmax);

            if (!DataUtils.IsValid(xmin) || !DataUtils.IsValid(xmax))
              continue;
            var ey = axisY.Convert(y);

            // Min and Abs give a positive size whether the bar grows up or down or the axis is
            // reversed.
            _Rect rc = new _Rect(System.Math.Min(xmin, xmax), System.Math.Min(ey, sy),
              System.Math.Abs(xmax - xmin), System.Math.Abs(sy - ey));
            if (origin > 0) {
              double xx = origin;
              double ExtraPadding = 1 - (xx / rc.Width);
              if (ExtraPadding < 0)
                ExtraPadding = 0;
              double ExtraLeft = axisX.Convert(x);
              rc.Left += (ExtraLeft - rc.Left) * ExtraPadding;
              rc.Width = System.Math.Min(xx, rc.Width);
            }
            RectArea area = new RectArea(rc);
            _Style symSeriesStyle = null;
            // The selected point gets the selected-symbol style; otherwise a negative value gets
            // AltStyle, and null keeps the engine state set above.
            if (selSymStyle != null && j == selIndex) {
              symSeriesStyle = selSymStyle;
            }
        
            if (selStyle != null && symSeriesStyle == null) {
              if (y < 0)
                symSeriesStyle = selStyle;
            }

            if (isCustomSym) {
              DrawCustomSymbol(engine, series, j, (xmin + xmax) * 0.5, ey, rc, symSeriesStyle);
            } else
              DrawSymbol(engine, rc, symSeriesStyle);

            // Grow the bounding box to include this bar.
            if (bottom < rc.Bottom) {
              bottom = rc.Bottom;
            }
            if (left > rc.Left) {
              left = rc.Left;
            }
            if (right < rc.Right) {
              right = rc.Right;
            }
            if (top > rc.Top) {
              top = rc.Top;
            }

            // The hit area carries the data values so hit tests can report the point.
            DataPoint dp = new DataPoint(seriesIndex, j, x, y);
            area.Tag = dp;
            this.HitTester.Add(area, seriesIndex);
          }
        }
      } else {
        // Rotated case mirrors the one above: values run along the X axis and bins along the Y
        // axis.
        if (sym < axisX.GetMin()) sym = axisX.GetMin();
        else if (sym > axisX.GetMax()) sym = axisX.GetMax();
        double sx = axisX.Convert(sym);
        var minX = axisY.GetMin();
        var maxX = axisY.GetMax();

        for (int j = 0; j < len; ++j) {
          var x = ys != null ? ys[j] : j;
          var y = values[j];
          symXs.Add(axisX.Convert(y));
          symYs.Add(axisY.Convert(x + binWidth / 2));
          sx = axisX.Convert(GetSymbolOrigin(series, sym, j, len));
          _Style symStyle = GetSymbolStyle(series, j, len);
          if (symStyle != null) {
            // Here any non-null symbol style replaces fill and stroke, and thickness always comes
            // from the series style.
            fill = symStyle.Fill;
            stroke = symStyle.Stroke;
          }
          engine.SetFill(fill);
          engine.SetStroke(stroke);
          engine.SetStrokeThickness(style.StrokeThickness);

          if ((isHistogram || isRanged) && DataUtils.IsValid(x) && DataUtils.IsValid(y)) {
            var y0 = chartType == ChartType.Histogram ? 0.0 : -0.5*m;
            var ymin = x + y0;
            var ymax = x + y0 + dy;
            if (ymin < minX && ymax < minX)
              continue;
            if (ymin > maxX && ymax > maxX)
              continue;
            ymin = axisY.Convert(ymin);
            ymax = axisY.Convert(ymax);
            var ex = axisX.Convert(y);
            _Rect r = new _Rect(System.Math.Min(ex, sx), System.Math.Min(ymin, ymax),
              System.Math.Abs(sx - ex), System.Math.Abs(ymax - ymin));
            if (origin > 0) {
              double yy = origin;
              double ExtraPadding = 1 - (yy / r.Height);
              if (ExtraPadding < 0)
                ExtraPadding = 0;
              double ExtraBottom = axisY.Convert(x);
              r.Top += (ExtraBottom - r.Top) * ExtraPadding;
              r.Height = System.Math.Min(yy, r.Height);
            }
            RectArea area = new RectArea(r);

            _Style symSeriesStyle = null;
            if (selSymStyle != null && j == selIndex) {
              symSeriesStyle = selSymStyle;
            }

            if (selStyle != null && symSeriesStyle == null) {
              if (y < 0)
                symSeriesStyle = selStyle;
            }

            if (isCustomSym) {
              DrawCustomSymbol(engine, series, j, ex, (ymin + ymax) * 0.5, r, symSeriesStyle);
            } else
              DrawSymbol(engine, r, symSeriesStyle);

            if (bottom < r.Bottom) {
              bottom = r.Bottom;
            }
            if (left > r.Left) {
              left = r.Left;
            }
            if (right < r.Right) {
              right = r.Right;
            }
            if (top > r.Top) {
              top = r.Top;
            }
            DataPoint dp = new DataPoint(seriesIndex, j, y, x);
            area.Tag = dp;
            this.HitTester.Add(area, seriesIndex);
          }
        }
      }
      if (isFrequency) {
        var cpoint = GetStyle(series, hs, "FrequencyPolygon");

        // Without its own stroke the polygon takes the palette colour at index Series.Count, one
        // past the last series index.
        stroke = cpoint.Stroke == null ? this._chart.GetColor(_chart.Series.Count) : cpoint.Stroke;

        engine.SetStroke(stroke);
        engine.SetStrokeThickness(cpoint.StrokeThickness);

        // Each vertex gets a circular hit area with a radius of half the series stroke thickness,
        // besides the hit area for the whole line.
        for (int j = 0; j < len; j++) {

          var point = new DataPoint(seriesIndex, j, ys[j], values[j]);
          IHitArea area = new CircleArea(new _Point(symXs[j], symYs[j]), 0.5 * style.StrokeThickness);
          area.Tag = point;
          this.HitTester.Add(area, seriesIndex);
        }
        engine.DrawLines(symXs.ToArray(), symYs.ToArray());
        this.HitTester.Add(new LinesArea(symXs, symYs), seriesIndex);
      }

      // The normal curve is drawn only over ordinary bars, and only when at least one bar was
      // drawn so the bounding box is not empty.
      if (!isRanged && isHistogram && right > left && bottom > top) {
        var normalStyle = GetStyle(series, hs, "NormalCurve");
        if (normalStyle != null) {
          engine.SetStroke(normalStyle.Stroke == null ? Chart.GetColor(seriesIndex) : normalStyle.Stroke);
          engine.SetStrokeThickness(normalStyle.StrokeThickness);
          DrawNormal(engine, new _Rect(left, top, right - left, bottom - top), rotated);
        }
      }


      // Clear the clip so later drawing is not cut to this plot area.
      engine.SetClipRect(null);
    }

    /// <summary>
    /// With a style the engine state is replaced first; with null the bar uses the colours already
    /// set.
    /// </summary>
    void DrawSymbol(IRenderEngine engine, _Rect rect, _Style style) {
      if (style != null) {
        engine.SetStroke(style.Stroke);
        engine.SetFill(style.Fill);
        engine.SetStrokeThickness(style.StrokeThickness);
      }
      engine.DrawRect(rect.Left, rect.Top, rect.Width, rect.Height);
    }
    /// <summary>
    /// The default rectangle is drawn only when OnSymbolRendering returns true; OnSymbolRendered
    /// runs in both cases.
    /// </summary>
    void DrawCustomSymbol(IRenderEngine engine, ISeries series, int i, double x, double y, _Rect rect, _Style style) {
      if (style != null) {
        engine.SetStroke(style.Stroke);
        engine.SetFill(style.Fill);
        engine.SetStrokeThickness(style.StrokeThickness);
      }

      if (series.OnSymbolRendering(engine, i, x, y))
        engine.DrawRect(rect.Left, rect.Top, rect.Width, rect.Height);
      series.OnSymbolRendered(engine, i, x, y);
    }

    /// <summary>
    /// Traces a scaled standard normal density over -4..4 across the bars' box; the peak factor
    /// 2.5/sqrt(2π) ≈ 0.997 makes the top reach nearly the full box height.
    /// </summary>
    private void DrawNormal(IRenderEngine engine, _Rect r, bool rotated = false) {

      double w = 0, t = 0, b = 0, l = 0;
      double y0 = 2.5 / Math.Sqrt(2 * Math.PI);

      if (rotated) {
        y0 *= r.Width;
        w = r.Height;
        t = r.Top;
        b = r.Left;
      } else {
        y0 *= r.Height;
        w = r.Width;
        b = r.Bottom;
        t = r.Left;
      }

      l = t + w;

      // One point per pixel of width, filled from both ends toward the middle with the same
      // height, so the curve is mirrored; for w=100 there are 100 points and xx steps by 0.08 from
      // -4 toward 0.
      var m = (int)Math.Floor(w);
      if (m > 1) {
        var x = new double[m];
        var y = new double[m];
        x[0] = t; y[0] = b;
        x[m - 1] = l = l - 1; y[m - 1] = b;

        var dx = 8.0 / w;

        double xx = (-4), yy = 0;
        for (int i = 1, j = m - 2; l > t; i++, j--) {
          xx += dx;
          var tt = y0 * Math.Exp(-0.5 * xx * xx);
          // When rotated the base is the box's left edge and the curve is pushed rightward, and
          // DrawLines gets its arrays swapped.
          if (rotated) tt = -tt;
          yy = b - tt;
          x[i] = t = t + 1; y[i] = yy;
          x[j] = l = l - 1; y[j] = yy;
        }
        if (rotated) {
          engine.DrawLines(y, x);
          return;
        }
        engine.DrawLines(x, y);

      }
    }


    /// <exclude/>
    public static double[] GetValues(ISeries series, int dim, Dictionary<ISeries, double> dict = null) {
      // A histogram series or one with its own chart type returns stored values; otherwise the Y
      // values are binned with the chart-level cumulative-mode and bin-width settings, recomputed
      // on each call.
      if (series is IHistogramSeries || series.ChartType != null) {
        return series.GetValues(dim);
      } else {
        var orig = series.GetValues(1);

        HistogramBinCalculator core = new HistogramBinCalculator();

        core.CumulativeMode = AxisHeaderHelper.GetValue<bool>(series.Chart, "HistogramCumulativeMode", false);
        core.BinWidth = AxisHeaderHelper.GetValue<double>(series.Chart, "HistogramBinWidth", double.NaN);

        core.UpdateBindingHelper(orig, orig, ChartType.Histogram, null);
        // Recorded so PlotSeries can use the computed width when the series reports NaN.
        if (dict != null)
          dict[series] = core.BinWidth;
        // Dimension 0 gives bin positions, or YVals in cumulative mode, dimension 1 the
        // frequencies, and any other dimension null.
        if (dim == /*ChartDimensions.X*/ 0)
          return core.CumulativeMode ? core.YVals : core.XVals;
        else if (dim == /*ChartDimensions.Y*/ 1)
          return core.FreqVals;

        return null;
      }
    }

    private IHistogramSeries GetHistogramSeries(ISeries series) {
      var hist = series as IHistogramSeries;
      if (hist == null) {
        hist = new DefaultHistogramSeries(series);
      }
      return hist;
    }
    /// <summary>
    /// For the wrapper, "NormalCurve" gives AltStyle or the default style only when the chart
    /// enables the curve, and null otherwise, which skips the curve; "FrequencyPolygon" gives the
    /// default style with the palette colour as stroke if it has none.
    /// </summary>
    private _Style GetStyle(ISeries series, IHistogramSeries hist, string name) {
      var dyhist = hist as DefaultHistogramSeries;
      if (dyhist != null) {
        if (name == "NormalCurve") {
          if (dyhist.ShowNormalCurve) {
            var style = series.GetStyle("AltStyle");
            if (style == null)
              return series.GetStyle(null);
            return style;
          } else
            return null;
        }
        if (name == "FrequencyPolygon") {
          var style = series.GetStyle(null);
          if (style.Stroke == null) style.Stroke = _chart.GetColor(_chart.Series.IndexOf(series));
          return style;
        }
      }
      return series.GetStyle(name);
    }
  }
}
