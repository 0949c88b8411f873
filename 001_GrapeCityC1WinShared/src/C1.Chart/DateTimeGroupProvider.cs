namespace C1.Chart
{
	using System;
	using System.Collections.Generic;
	using C1.Chart;
	using System.Collections.ObjectModel;
	using C1.Win.Chart.Localization;

	/// <summary>
	/// <para>Implementation of <see cref="IAxisGroupProvider"/> that computes groups based on date and time.
	/// Only declared types (found in <see cref="GroupTypes" />) are used to generate groups. Each declared type
	/// is utilized across the entire range. For example, if you specify only Month, the groups will be over the year and all months in each year.
	/// If you specify both Month and Week, grouping by Month will still occur over years whereas grouping by week will be over each month.
	/// As another example, Day/Month/Year produces 3 levels sorted by day then month then year as per the format <see cref="GroupFormats"/>.
	/// The default formats can be modified using the <see cref="GroupFormats"/> collection.</para>
	/// </summary>
	public class DateTimeGroupProvider : IAxisGroupProvider



	{
		IAxis _axis;
		ObservableCollection<TimeUnits> _groupTypes = new ObservableCollection<TimeUnits>();
		Dictionary<TimeUnits, string> _groupFormats = new Dictionary<TimeUnits, string>();

		/// <summary>
		/// Initializes a new instance of the <see cref="DateTimeGroupProvider" /> class.
		/// </summary>
		public DateTimeGroupProvider()
		{
		}
		/// <summary>
		/// Initializes a new instance of the <see cref="DateTimeGroupProvider" /> class for a particular <see cref="IAxis"/>.
		/// If the axis has the main unit specified, the group types are determined by the axis unit.
		/// </summary>
		public DateTimeGroupProvider(IAxis axis)
		{
			_axis = axis;
		}
		public int GetLevels(IRange range)
		{
			// Group types are chosen only while the collection is empty. Once filled, later calls
			// return the same count even if the range changes.
			if (_groupTypes.Count == 0)
			{
				// try to match units of time that are appropriate for the time interval
				double interval = (range.Max - range.Min) / 12.0;
				if (_axis != null && !double.IsNaN(_axis.MajorUnit))
				{
					double[] intervals = new double[] { 1, 7, 30, 90, 365 };
					// The axis TimeUnit's numeric value picks an approximate length in days, which
					// is then scaled by MajorUnit. For example, a value selecting 30 with
					// MajorUnit 2 gives 60 days.
					interval = intervals[(int)_axis.TimeUnit]* _axis.MajorUnit;
				}
				List<DateTime> axisValues = new List<DateTime>();
				List<string> labels = new List<string>();
				TimeRange trange = range as TimeRange;
				if (trange == null) return 0;
				DateTime timeMin = trange.TimeMin;
				DateTime timeMax = trange.TimeMax;
				// Candidates are tried in the order Month, Quarter, Year, so any accepted shorter
				// unit sits at a lower index, and therefore a lower level, than a longer one.
				TimeUnits[] timeUnits = new[] { TimeUnits.Month, TimeUnits.Quarter, TimeUnits.Year };
				double[] testIntervals= new[] { 30.0, 90.0, 365.0 };
				// find how many axis values are going to be generated per unit of time.
				for (int i = 0; i < timeUnits.Length; i++)
					if (interval < testIntervals[i])
					{
						CreateAxisValues(timeUnits[i], timeMin, timeMax, 1, axisValues, labels);
						// A unit is kept only if it splits the range into 1 to 13 groups, which
						// means 2 to 14 boundary values. For example, a span from Jan 1 to Dec 31
						// gives an interval of about 30.4 days. Month is skipped because 30.4 is
						// not below 30. Quarter yields Jan 1, Apr 1, Jul 1, Oct 1 and the end,
						// which is 5 values. Year yields 2 values.
						if (axisValues.Count > 1 && axisValues.Count < 15) _groupTypes.Add(timeUnits[i]);
						axisValues.Clear(); 
						labels.Clear();
					}
			}
			return _groupTypes.Count;
		}
		/// <summary>
		/// <para>Gets the collection of group specifiers using the TimeUnits enumeration. The index of each specifier
		/// indicates (level-1). Specifiers modified using the collection Add, Insert and Remove methods of the collection. 
		/// If no values are specified, values are automatically selected based on the range.</para>
		/// </summary>
		[C1Description("DateTimeGroupProvider.GroupTypes", "Gets the collection of group specifiers using the TimeUnits enumeration. The index of each specifier indicates (level-1). Specifiers modified using the collection Add, Insert and Remove methods of the collection. If no values are specified, values are automatically selected based on the range.")]
		public ObservableCollection<TimeUnits> GroupTypes { get { return _groupTypes; } }
		/// <summary>
		/// <para>Get a dictionary of formats keyed by the TimeUnits enum of each group. Each value specifies the
		/// string.Format() of the numeric value followed by the year, with the exception of TimeUnits.Month for which the 
		/// format specifies either all "M" characters (for the month name) or the numeric value of the month and year.
		/// Note if {1} is not included in the format, the year is not included. Default formats are
		/// Day="{0}", Week="Week {0}, Month="MMM", Quarter="Q{0}", "Year="{0}".</para>
		/// </summary>
		[C1Description("DateTimeGroupProvider.GroupFormats", "Get a dictionary of formats keyed by the TimeUnits enum of each group. Each value specifies the string.Format() of the numeric value followed by the year, with the exception of TimeUnits.Month for which the format specifies either all \"M\" characters (for the month name) or the numeric value of the month and year. Note if {1} is not included in the format, the year is not included. Default formats are Day=\"{0}\", Week=\"Week {0}, Month=\"MMM\", Quarter=\"Q{0}\", \"Year=\"{0}\".")]
		public Dictionary<TimeUnits, string> GroupFormats { get { return _groupFormats; } }

		/// <summary>
		/// Computes ranges at the requested drill down level for a given 
		/// <see cref="IRange"/>So if GetLevels produces 3 and level 2 is specified, return an <see cref="IRange"/> 
		/// for each group at level 2.
		/// </summary>
		/// <param name="range">The range whose level groups are computed.</param>
		/// <param name="level">
		/// The level of the groups to be computed. Values range between 1 (most summarized) 
		/// and the number of levels returned by <see cref="IAxisGroupProvider.GetLevels" />.
		/// </param>
		/// <returns>The ranges.</returns>
		public IList<IRange> GetRanges(IRange range, int level)
		{
			if ((level - 1 < 0) || (level - 1 >= _groupTypes.Count)) return null;
			TimeRange trange = range as TimeRange;
			if (trange == null) return null;
			DateTime timeMin = trange.TimeMin;
			DateTime timeMax = trange.TimeMax;
			// abort if range is too small
			TimeSpan interval = timeMax - timeMin;
			// Spans shorter than one day produce no groups.
			if (interval.TotalDays < 1) return null;
			List<DateTime> axisValues = new List<DateTime>();
			List<string> labels = new List<string>();
			IList<IRange> ranges = new List<IRange>();
			TimeUnits timeUnits = _groupTypes[level - 1];
			CreateAxisValues(timeUnits, timeMin, timeMax, 1, axisValues, labels);
			for (int i = 1; i < axisValues.Count; i++)
			{
				// N boundary values give N-1 ranges, each labelled with the label of its start
				// value.
				TimeRange r = new TimeRange(labels[i - 1], axisValues[i-1], axisValues[i]);
				ranges.Add(r);
			}
			return ranges;
		}
		private void CreateAxisValues(TimeUnits tunit, DateTime timeMin, DateTime timeMax, int step, List<DateTime> axisValues, List<string> labels)
		{
			// cycle helper
			timeMin = new DateTime(timeMin.Year, timeMin.Month, timeMin.Day);
			// The end is widened to the last second of its day so a boundary falling on that day
			// is included.
			timeMax = new DateTime(timeMax.Year, timeMax.Month, timeMax.Day, 23, 59,59);
			string format = _groupFormats.ContainsKey(tunit) ? _groupFormats[tunit] : null;
			string label = null;
			// Step 0 aligns to the start of the unit containing timeMin, which can fall before
			// timeMin.
			DateTime t = StepAxisValue(tunit, timeMin, 0, format, out label);
			while (t <= timeMax)
			{
				axisValues.Add(t);
				labels.Add(label);
				t = StepAxisValue(tunit, t, step, format, out label);
			}
			// The loop exits only once t passes timeMax, so timeMax is always appended as the
			// closing boundary. The label added with it belongs to the next unit and is never used
			// for a range.
			if (t > timeMax) { axisValues.Add(timeMax);labels.Add(label); }
		}
		private DateTime StepAxisValue(TimeUnits tunit, DateTime dt, int step, string format, out string label)
		{
			DateTime d = new DateTime(dt.Year, dt.Month, dt.Day);
			label = null;
			int q = 0;
			switch (tunit)
			{
				case TimeUnits.Day:
					d = d.AddDays(step);
					label = format == null ? d.Day.ToString() : string.Format(format, d.Day, d.Year);
					break;
				case TimeUnits.Month:
					d = d.AddDays(1 - d.Day).AddMonths(step);
					if (format == null) label = d.ToString("MMM");
					else if (string.IsNullOrEmpty(format.Replace("M", ""))) label = d.ToString(format);
					else label = string.Format(format, d.Month, d.Year);
					break;
				case TimeUnits.Quarter:
					// This maps a month to its quarter number. For example, month 5 gives 7/3 = 2.
					q = (d.Month + 2) / 3;
					d = d.AddDays(1 - d.DayOfYear).AddMonths(((q - 1) + step) * 3);
					q = (d.Month + 2) / 3;
					label = format == null ? "Q" + q.ToString() : string.Format(format, q, d.Year);
					break;
				case TimeUnits.Week:
					// Weeks count in 7-day blocks from Jan 1 rather than calendar weeks. For
					// example, day 8 gives 14/7 = 2.
					q = (d.DayOfYear + 6) / 7;
					d = d.AddDays(1 - d.DayOfYear).AddDays((q - 1 + step) * 7);
					// Stepping can cross into the next year, so the week number is recomputed from
					// the new date.
					q = (d.DayOfYear + 6) / 7;
					label = format == null ? "Week" + q.ToString() : string.Format(format, q, d.Year);
					break;
				case TimeUnits.Year:
					d = d.AddDays(1 - d.DayOfYear).AddYears(step);
					// Only the year is passed as an argument, so this format can reference {0}
					// alone.
					label = format == null ? d.Year.ToString() : string.Format(format, d.Year);
					break;
			}
			return d;
		}
	}
}
