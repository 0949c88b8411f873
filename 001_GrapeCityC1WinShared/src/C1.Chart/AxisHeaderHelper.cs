namespace C1.Chart
{
    /// <summary>
    /// Reads chart options and the layout details of axes with headers.
    /// </summary>
    internal static class AxisHeaderHelper
    {
        /// <summary>
        /// Gets a chart option (IChart.GetOption), or the default value when it is not set.
        /// </summary>
        public static T GetValue<T>(IChart chart, string key, T defaultValue)
        {
            object value = chart == null ? null : chart.GetOption(key);
            return value is T ? (T)value : defaultValue;
        }

        /// <summary>
        /// Gets a property of the chart object by name, then a chart option, or the default value.
        /// </summary>
        public static T GetPropertyValue<T>(IChart chart, string name, T defaultValue)
        {
            object value = DataUtils.GetValue(chart, name);
            return value is T ? (T)value : GetValue(chart, name, defaultValue);
        }

        /// <summary>
        /// Gets whether the axis shows group headers.
        /// </summary>
        public static bool IsHeader(IAxis axis)
        {
            var ab = axis as AxisBase;
            return ab != null && ab.HasHeader;
        }

        public static double GetLeftOverhang(IAxis axis)
        {
            var ab = axis as AxisBase;
            return ab == null ? 0 : ab.MarginLeft;
        }

        public static double GetRightOverhang(IAxis axis)
        {
            var ab = axis as AxisBase;
            return ab == null ? 0 : ab.MarginRight;
        }

        public static double GetTopOverhang(IAxis axis)
        {
            var ab = axis as AxisBase;
            return ab == null ? 0 : ab.MarginTop;
        }

        public static double GetBottomOverhang(IAxis axis)
        {
            var ab = axis as AxisBase;
            return ab == null ? 0 : ab.MarginBottom;
        }
    }
}
