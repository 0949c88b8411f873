using System;
using System.Linq;
using C1.Chart;

/// <summary>
/// Draws one error bar per data point and computes the values and bounds behind it, from the source
/// values that _errorBar.GetValues(0) returns and its ErrorAmount, Direction and EndStyle settings.
/// </summary>
internal class ErrorBarRenderer
{
	/// <summary>
	/// Cap length in drawing units; RenderPlus centres the cap on the bar end, so each side extends
	/// 4.
	/// </summary>
	private const double ErrorBarOffsetValue = 8;

	/// <summary>
	/// Plus and minus results are cached here on first use and stay until Reset clears them.
	/// </summary>
	private IErrorBar _errorBar;
	private double[] _plusValues;
	private double[] _minusValues;

	public ErrorBarRenderer(IErrorBar errorBar)
	{
		_errorBar = errorBar;
	}

	/// <summary>
	/// Lazily fills the cache for the requested side, then indexes it by count, so count must lie
	/// within the source value array; NaN comes back when ComputeErrorValues yields null.
	/// </summary>
	public double GetErrorValue(ErrorValueType valueType, int count)
	{
		if (valueType == ErrorValueType.Plus)
		{
			if (_plusValues == null)
			{
				_plusValues = ComputeErrorValues(valueType);
			}
			return _plusValues != null ? _plusValues[count] : double.NaN;
		}
		else
		{
			if (_minusValues == null)
			{
				_minusValues = ComputeErrorValues(valueType);
			}
			return _minusValues != null ? _minusValues[count] : double.NaN;
		}
	}

	/// <summary>
	/// Returns the mean of the valid source values, which GetDeviationPoint uses as the shared
	/// start of StandardDeviation bars.
	/// </summary>
	private double GetStdev()
	{
		var values = _errorBar.GetValues(0);
		if (values != null && values.Length != 0)
		{
			return values.Where(v => DataUtils.IsValid(v)).Average();
		}
		return double.NaN;
	}

	/// <summary>
	/// Sample standard deviation over valid values, dividing by n - 1; for 2, 4, 6 the mean is 4,
	/// squared deviations sum to 8, 8 / 2 = 4, result 2. A single valid value gives 0 / 0, so NaN.
	/// </summary>
	private double GetStdv(double[] values)
	{
		var mean = values.Where(v => DataUtils.IsValid(v)).Average();
		var set = values.Where(v => DataUtils.IsValid(v)).ToList();
		return Math.Sqrt(set.Select(v => { return Math.Pow(v - mean, 2); }).Sum() / (set.Count - 1));
	}

	/// <summary>
	/// Standard deviation divided by the square root of the valid count; for 2, 4, 6 that is 2 /
	/// sqrt(3), about 1.155.
	/// </summary>
	private double GetStderr(double[] values)
	{
		return GetStdv(values) / Math.Sqrt(values.Count(v => DataUtils.IsValid(v)));
	}

	/// <summary>
	/// Maps the error value to screen space: unrotated charts keep the category coordinate center
	/// and convert along the Y axis, rotated ones convert along the X axis and keep top. Null means
	/// no valid value, so nothing is drawn.
	/// </summary>
	public _Point? GetErrorPoint(ErrorValueType valueType, bool isRotated, int count, double center, double top)
	{
		var value = GetErrorValue(valueType, count);
		if (DataUtils.IsValid(value))
		{
			if (!isRotated)
			{
				var transformAxis = GetTransformAxis();
				return new _Point(center, transformAxis.Convert(value));
			}
			else
			{
				return new _Point(GetMajorAxis().Convert(value), top);
			}
		}
		return null;
	}

	/// <summary>
	/// Widens only the vertical range of rc so it covers the raw values and the error ends of each
	/// drawn direction, keeping Left and Width. For 2, 4, 6 with FixedValue 1 and Both, min 1 and
	/// max 7 give top 1, height 6.
	/// </summary>
	public _Rect? GetErrorBounds(_Rect rc)
	{
		var vals = _errorBar.GetValues(0);
		// With no valid value, Min and Max below would throw, so the input is returned unchanged.
		if (vals == null || vals.Length == 0 || vals.Where(v => DataUtils.IsValid(v)).Count() == 0)
		{
			return rc;
		}

		var minVal = vals.Where(v => DataUtils.IsValid(v)).Min();
		var maxVal = vals.Where(v => DataUtils.IsValid(v)).Max();

		if (_errorBar.Direction == ErrorBarDirection.Both || _errorBar.Direction == ErrorBarDirection.Plus)
		{
			// Computed fresh rather than through the cache, so bounds do not depend on
			// GetErrorValue having been called.
			var plusVals = ComputeErrorValues(ErrorValueType.Plus);
			if (plusVals != null && plusVals.Length != 0)
			{
				var min = plusVals.Where(v => DataUtils.IsValid(v)).Min();
				var max = plusVals.Where(v => DataUtils.IsValid(v)).Max();
				if (min < minVal)
				{
					minVal = min;
				}
				if (max > maxVal)
				{
					maxVal = max;
				}
			}
		}
		if (_errorBar.Direction == ErrorBarDirection.Both || _errorBar.Direction == ErrorBarDirection.Minus)
		{
			var minusVals = ComputeErrorValues(ErrorValueType.Minus);
			if (minusVals != null && minusVals.Length != 0)
			{
				var min = minusVals.Where(v => DataUtils.IsValid(v)).Min();
				var max = minusVals.Where(v => DataUtils.IsValid(v)).Max();
				if (min < minVal)
				{
					minVal = min;
				}
				if (max > maxVal)
				{
					maxVal = max;
				}
			}
		}
		return new _Rect(rc.Left, minVal, rc.Width, maxVal - minVal);
	}

	/// <summary>
	/// With ErrorAmount is StandardDeviation, the error bar's origin point is the average value.
	/// In this case, see, http://msdn.microsoft.com/en-us/library/office/jj163312.aspx, need calcutae and get a new origin point.
	/// </summary>
	/// <param name="isRotated"></param>
	/// <param name="center"></param>
	/// <param name="top"></param>
	/// <returns></returns>
	public _Point GetDeviationPoint(bool isRotated, double center, double top)
	{
		if (_errorBar.ErrorAmount == ErrorAmount.StandardDeviation)
		{
			var average = GetStdev();
			if (!isRotated)
			{
				var transformAxis = GetTransformAxis();
				return new _Point(center, transformAxis.Convert(average));
			}
			else
			{
				return new _Point(GetMajorAxis().Convert(average), top);					
			}
		}
		// Other error amounts start the bar at the data point itself.
		return new _Point(center, top);
	}

	private IAxis GetMajorAxis()
	{
		return _errorBar.AxisX != null ? _errorBar.AxisX : _errorBar.Chart.AxisX;
	}

	private IAxis GetTransformAxis()
	{
		return _errorBar.AxisY != null ? _errorBar.AxisY : _errorBar.Chart.AxisY;
	}

	/// <summary>
	/// Builds one entry per source value, NaN where the value is invalid. Minus flips the sign
	/// through factory. StandardDeviation gives every point the same end, mean ± deviation, so 2,
	/// 4, 6 yield 6 and 2. Percentage treats ErrorValue as a fraction: 10 with 0.05 gives 10.5 and
	/// 9.5. Custom returns null when the matching custom value is invalid.
	/// </summary>
	public double[] ComputeErrorValues(ErrorValueType valueType)
	{
		double[] upValues = null; ;
		int factory = valueType == ErrorValueType.Minus ? -1 : 1;
		var values = _errorBar.GetValues(0);
		if (values != null && values.Length != 0)
		{
			if (_errorBar.ErrorAmount == ErrorAmount.StandardDeviation)
			{
				var average = values.Where(v => DataUtils.IsValid(v)).Average();
				var stdv = GetStdv(values);
				upValues = new double[values.Length];
				for (int i = 0; i < values.Length; i++)
				{
					if (DataUtils.IsValid(values[i]))
					{
						upValues[i] = average + stdv * factory;
					}
					else
					{
						upValues[i] = double.NaN;
					}
				}
			}
			else if (_errorBar.ErrorAmount == ErrorAmount.StandardError)
			{
				var stdErr = GetStderr(values);
				upValues = values.Select(v => { return DataUtils.IsValid(v) ? v + stdErr * factory : double.NaN; }).ToArray();
			}
			else if (_errorBar.ErrorAmount == ErrorAmount.FixedValue)
			{
				upValues = values.Select(v => { return DataUtils.IsValid(v) ? v + _errorBar.ErrorValue * factory : double.NaN; }).ToArray();
			}
			else if (_errorBar.ErrorAmount == ErrorAmount.Percentage)
			{
				upValues = values.Select(v => { return DataUtils.IsValid(v) ? v + v * _errorBar.ErrorValue * factory : double.NaN; }).ToArray();
			}
			else if (_errorBar.ErrorAmount == ErrorAmount.Custom)
			{
				if (valueType == ErrorValueType.Plus && DataUtils.IsValid(_errorBar.CustomPlusErrorValue))
				{
					upValues = values.Select(v => { return DataUtils.IsValid(v) ? v + _errorBar.CustomPlusErrorValue : double.NaN; }).ToArray();
				}
				if (valueType == ErrorValueType.Minus && DataUtils.IsValid(_errorBar.CustomMinusErrorValue))
				{
					upValues = values.Select(v => { return DataUtils.IsValid(v) ? v - _errorBar.CustomMinusErrorValue : double.NaN; }).ToArray();
				}
			}
		}
		return upValues;
	}

	/// <summary>
	/// The start point is shared by both directions, so Both draws two segments out of one origin.
	/// </summary>
	public void Draw(IRenderEngine engine, int count, double center, double top)
	{
		var rotated = _errorBar.Chart.IsRotated();
		_Point start = GetDeviationPoint(rotated, center, top);
		if (_errorBar.Direction == ErrorBarDirection.Both)
		{
			RenderPlus(engine, ErrorValueType.Plus, start, rotated, count, center, top);
			RenderPlus(engine, ErrorValueType.Minus, start, rotated, count, center, top);
		}
		else if (_errorBar.Direction == ErrorBarDirection.Plus)
		{
			RenderPlus(engine, ErrorValueType.Plus, start, rotated, count, center, top);
		}
		else if (_errorBar.Direction == ErrorBarDirection.Minus)
		{
			RenderPlus(engine, ErrorValueType.Minus, start, rotated, count, center, top);
		}
	}

	/// <summary>
	/// Draws one side: a line from start to the error end, then an optional cap perpendicular to
	/// the bar, horizontal when unrotated and vertical when rotated.
	/// </summary>
	private void RenderPlus(IRenderEngine engine, ErrorValueType valueType, _Point start, bool isRotated, int count, double center, double top)
	{
		var plus = GetErrorPoint(valueType, isRotated, count, center, top);
		if (plus != null)
		{
			// Without an "ErrorBar" style the engine keeps whatever stroke it last had.
			var errorStyle = _errorBar.GetStyle("ErrorBar");
			if (errorStyle != null)
			{
				engine.SetStroke(errorStyle.Stroke);
				engine.SetStrokeThickness(errorStyle.StrokeThickness);
			}
			var end = plus.Value;
			engine.DrawLine(start.X, start.Y, end.X, end.Y);
			if (_errorBar.EndStyle == ErrorBarEndStyle.Cap)
			{
				double half = ErrorBarOffsetValue / 2.0;
				if (!isRotated)
				{
					engine.DrawLine(end.X - half, end.Y, end.X + half, end.Y);
				}
				else
				{
					engine.DrawLine(end.X, end.Y - half, end.X, end.Y + half);
				}
			}
		}
	}
	/// <summary>
	/// Must be called when the values or settings change, or GetErrorValue keeps serving cached
	/// results.
	/// </summary>
	public void Reset()
	{
		_plusValues = null;
		_minusValues = null;
	}
}
