using System;
using System.Linq;
using System.Globalization;
using C1.Win.Input;

static class DateTimeExtensions
{
    #region ** Date Time zone and DST processing

    /// <summary>
    /// Returns a boxed DateTime. UTC values and values under two days of ticks come back unchanged.
    /// Other values are converted to UTC and then shifted by GetDaylightAdjustment.
    /// </summary>
    public static object ToUniversalAdjusted(this DateTime dt, bool isUtc, TimeSpan offset, DaylightTimeAdjustment dstAdjustment, Calendar calendar)
    {
        if (!isUtc && dt.Ticks >= 2 * TimeSpan.TicksPerDay)
        {
            // (note: we cannot convert anything that is smaller than 2 days, so we ignore them)
            return dt.ToUniversalTime().Add(GetDaylightAdjustment(dt, offset, dstAdjustment, calendar));
        }
        else
        {
            return dt;
        }
    }

    /// <summary>
    /// Calculates the GMT offset for the specified date, including any necessary adjustment for the daylight saving time.
    /// This offset has the reverse sign than usual. Meaning instead of checking if it is -> ToLocalTime(), it checks for ToUniversalTime().
    /// </summary>
    public static TimeSpan GetDaylightAdjustment(DateTime dt, TimeSpan speciedOffset, DaylightTimeAdjustment dstAdjustment, Calendar calendar)
    {
        if (dstAdjustment != DaylightTimeAdjustment.None)
        {
            // get year from calendar, and then get the adjustments only for this year
            int year = CalendarHelper.GetYear(dt, calendar);
            // Only the first rule whose year range covers the calendar year is used. With no such
            // rule, the specified offset is returned unchanged.
            var adj = TimeZoneInfo.Local.GetAdjustmentRules().FirstOrDefault(x => year >= x.DateStart.Year && year <= x.DateEnd.Year);
            // Inside DST with SetGMTOffsetBackForTheStandardTime, neither branch returns and the
            // offset stays as given. With a 1h delta, AdvanceGMTOffset... turns +2h into +3h
            // during DST, and SetGMTOffsetBack... turns +2h into +1h outside it.
            if (adj != null && TimeZoneInfo.Local.IsDaylightSavingTime(dt))
            {
                if (dstAdjustment == C1.Win.Input.DaylightTimeAdjustment.AdvanceGMTOffsetForTheDaylightSavingTime)
                {
                    // inside DST period
                    return speciedOffset.Add(adj.DaylightDelta);
                }
            }
            else if (adj != null && dstAdjustment == C1.Win.Input.DaylightTimeAdjustment.SetGMTOffsetBackForTheStandardTime)
            {
                // outside the DST period, go back to standard time
                return speciedOffset.Subtract(adj.DaylightDelta);
            }
        }
        return speciedOffset;
    }

    #endregion
}
