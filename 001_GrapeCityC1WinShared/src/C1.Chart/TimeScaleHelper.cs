using System;

namespace C1.Chart
{
    /// <summary>
    /// Nice units, rounding and default formats of date/time axes (values are OLE automation dates).
    /// </summary>
    internal static class TimeScaleHelper
    {
        static readonly TimeSpan[] _niceSpans =
        {
            TimeSpan.FromSeconds(1), TimeSpan.FromSeconds(5), TimeSpan.FromSeconds(15), TimeSpan.FromSeconds(30),
            TimeSpan.FromMinutes(1), TimeSpan.FromMinutes(5), TimeSpan.FromMinutes(15), TimeSpan.FromMinutes(30),
            TimeSpan.FromHours(1), TimeSpan.FromHours(3), TimeSpan.FromHours(6), TimeSpan.FromHours(12),
            TimeSpan.FromDays(1), TimeSpan.FromDays(2), TimeSpan.FromDays(7), TimeSpan.FromDays(14),
            TimeSpan.FromDays(30), TimeSpan.FromDays(60), TimeSpan.FromDays(90), TimeSpan.FromDays(180),
            TimeSpan.FromDays(365)
        };

        /// <summary>
        /// Gets the smallest nice time span not below the delta (whole years above one year).
        /// </summary>
        public static TimeSpan GetNiceTimeSpan(TimeSpan delta, string format)
        {
            foreach (var span in _niceSpans)
            {
                if (span >= delta)
                    return span;
            }
            return TimeSpan.FromDays(365 * Math.Ceiling(delta.TotalDays / 365));
        }

        /// <summary>
        /// Rounds the date down (or up) to a whole number of units (in days); NaN when the unit is not positive.
        /// </summary>
        public static double RoundTime(double value, double unitDays, bool roundUp)
        {
            if (!(unitDays > 0) || !DataUtils.IsValid(value))
                return double.NaN;
            var dt = DateTime.FromOADate(value);
            if (unitDays >= 365)
            {
                int years = (int)(unitDays / 365);
                int y = dt.Year - dt.Year % years;
                var r = new DateTime(y, 1, 1);
                if (roundUp && r < dt)
                    r = r.AddYears(years);
                return r.ToOADate();
            }
            if (unitDays >= 28)
            {
                int months = Math.Max(1, (int)(unitDays / 30));
                int m = (dt.Month - 1) - (dt.Month - 1) % months;
                var r = new DateTime(dt.Year, 1, 1).AddMonths(m);
                if (roundUp && r < dt)
                    r = r.AddMonths(months);
                return r.ToOADate();
            }
            double n = value / unitDays;
            return (roundUp ? Math.Ceiling(n) : Math.Floor(n)) * unitDays;
        }

        /// <summary>
        /// Gets the default label format for the range of dates.
        /// </summary>
        public static string GetDefaultFormat(double max, double min)
        {
            double range = Math.Abs(max - min);
            if (range > 3 * 365)
                return "yyyy";
            if (range > 365)
                return "MMM yyyy";
            if (range > 30)
                return "MMM d";
            if (range > 3)
                return "d MMM";
            if (range > 1)
                return "d MMM HH:mm";
            if (range > 1.0 / 24)
                return "HH:mm";
            return "HH:mm:ss";
        }
    }
}
