/*
 * Named numeric ranges with a minimum and a maximum. DoubleRange holds plain doubles. TimeRange
 * keeps its bounds in the same double Min and Max fields as OLE Automation dates and exposes them
 * as DateTime through DataUtils.
 */
using System;
using System.Linq;

namespace C1.Chart
{
    public class DoubleRange : IRange
    {
        public DoubleRange(string name, double min, double max)
        {
            this.Name = name;
            this.Min = min;
            this.Max = max;
        }

        #region IRange Members

        public string Name { get; set; }
        public string FullName { get; set; }

        public double Min { get; set; }

        public double Max { get; set; }

        #endregion
    }

    public class TimeRange : IRange
    {
        public TimeRange(string name, DateTime min, DateTime max)
        {
            this.Name = name;
            this.TimeMin = min;
            this.TimeMax = max;
        }


        #region IRange Members

        public string Name { get; set; }

        public double Min { get; set; }

        public double Max { get; set; }

        /// <summary>
        /// TimeMin reads and writes through Min, and TimeMax through Max, so the double and
        /// DateTime views of a bound always agree.
        /// </summary>
        public DateTime TimeMin
        {
            get
            {
                return DataUtils.FromOADate(this.Min);
            }
            set
            {
                this.Min = DataUtils.ToOADate(value);
            }
        }

        public DateTime TimeMax
        {
            get
            {
                return DataUtils.FromOADate(this.Max);
            }
            set
            {
                this.Max = DataUtils.ToOADate(value);
            }
        }
        #endregion
    }
}
