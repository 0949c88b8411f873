using System;
using System.Windows.Forms;

namespace C1.Win.Chart.Interaction
{
    /// <summary>
    /// A range slider that scrolls an axis: its thumbs follow and set the axis Min and Max.
    /// </summary>
    public class AxisScrollbar : C1RangeSlider
    {
        readonly Axis _axis;
        bool _setting;

        /// <summary>
        /// Creates a scrollbar for an axis; its range is the current range of the axis.
        /// </summary>
        public AxisScrollbar(Axis axis)
        {
            _axis = axis;
            Orientation = axis.AxisType == C1.Chart.AxisType.X ? Orientation.Horizontal : Orientation.Vertical;
            Minimum = axis.ActualMin;
            Maximum = axis.ActualMax;
            SetRange(axis.ActualMin, axis.ActualMax);
            axis.Scrollbar = this;
            ValueChanged += (s, e) =>
            {
                if (_setting)
                    return;
                var chart = axis.Chart as FlexChart;
                chart?.BeginUpdate();
                axis.Min = LowerValue;
                axis.Max = UpperValue;
                chart?.EndUpdate();
            };
        }

        /// <summary>
        /// Moves the thumbs to a range of the axis.
        /// </summary>
        public void SetRange(double min, double max)
        {
            _setting = true;
            try
            {
                if (!double.IsNaN(min)) LowerValue = Math.Max(Minimum, Math.Min(min, Maximum));
                if (!double.IsNaN(max)) UpperValue = Math.Max(LowerValue, Math.Min(max, Maximum));
            }
            finally
            {
                _setting = false;
            }
        }
    }
}
