/*
 * Narrows a FlexChart's X axis to a preset or explicit window ending at the latest data point,
 * treating axis values as OLE Automation dates.
 */
using C1.Win.Chart;
using System;

class ChartRangePresets
{
    public void ApplyPreset(FlexChart fw, RangePreset rs)
    {
        if (fw == null)
            return;
        C1.Chart._Rect rect = fw.GetDataRange();
        // With no data the range is NaN, and the preset is ignored.
        if (double.IsNaN(rect.Left) || double.IsNaN(rect.Right))
            return;
        DateTime minValue = DateTime.FromOADate(rect.Left);
        DateTime maxValue = DateTime.FromOADate(rect.Right);
        switch (rs)
        {
            case RangePreset.OneDay:
                // The day presets subtract raw days from the right edge through SetLastDays
                // instead of using calendar arithmetic.
                SetLastDays(fw, TimeSpan.FromDays(1));
                break;
            case RangePreset.FiveDays:
                SetLastDays(fw, TimeSpan.FromDays(5));
                break;
            case RangePreset.OneMonth:
                SetDateRange(fw, maxValue.AddMonths(-1), maxValue);
                break;
            case RangePreset.SixMonths:
                SetDateRange(fw, maxValue.AddMonths(-6), maxValue);
                break;
            case RangePreset.YearToDate:
                // Year to date starts at January 1 of the last data point's year.
                SetDateRange(fw, new DateTime(maxValue.Year, 1, 1), maxValue);
                break;
            case RangePreset.OneYear:
                SetDateRange(fw, maxValue.AddYears(-1), maxValue);
                break;
            case RangePreset.All:
                SetDateRange(fw, minValue, maxValue);
                break;
            default:
                break;
        }
    }

    public void SetLastDays(FlexChart fw, TimeSpan span)
    {
        if (fw == null)
            return;
        C1.Chart._Rect rect = fw.GetDataRange();

        // BeginUpdate and EndUpdate bracket the two axis changes so that they are applied
        // together.
        fw.BeginUpdate();
        // For example, a right edge of 45000 with a five-day span sets Min to 44995 and Max to
        // 45000; the range is not checked for NaN here.
        fw.AxisX.Min = rect.Right - span.TotalDays;
        fw.AxisX.Max = rect.Right;
        fw.EndUpdate();
    }

    public void SetDateRange(FlexChart fw, DateTime start, DateTime end)
    {
        if (fw == null)
            return;

        fw.BeginUpdate();
        fw.AxisX.Min = start.ToOADate();
        fw.AxisX.Max = end.ToOADate();
        fw.EndUpdate();
    }
}
