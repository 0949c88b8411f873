using System;
using System.Globalization;

namespace C1.Win.Input
{
	/// <summary>
	/// Date parts read through a calendar, the Gregorian one when none is given.
	/// </summary>
	internal static class CalendarHelper
	{
		internal static int GetYear(DateTime date, Calendar calendar)
		{
			return calendar == null ? date.Year : calendar.GetYear(date);
		}
	}
}
