using System;
using System.Windows.Forms;
using C1.Chart;
using Orientation = System.Windows.Forms.Orientation;

namespace C1.Win.Chart.Interaction
{
    /// <summary>
    /// A range slider that scrolls an axis: its thumbs follow and set the axis Min and Max.
    /// It sits on the chart in the space that the axis keeps for it, along the plot area.
    /// </summary>
    public class AxisScrollbar : C1RangeSlider
    {
        readonly Axis _axis;
        /// <summary>
        /// This is true while the thumbs are moved from code, so ValueChanged does not write them
        /// back as the axis Min and Max.
        /// </summary>
        bool _setting;

        /// <summary>
        /// Creates a scrollbar for an axis and puts it on the axis' chart; its range is the range of the unzoomed axis.
        /// </summary>
        public AxisScrollbar(Axis axis)
        {
            _axis = axis;
            // Only the X axis gets a horizontal bar; every other axis type is vertical.
            Orientation = axis.AxisType == C1.Chart.AxisType.X ? Orientation.Horizontal : Orientation.Vertical;
            // Only the thickness counts here; Follow stretches the length to the plot area.
            Size = new System.Drawing.Size(20, 20);
            Minimum = axis.ActualMin;
            Maximum = axis.ActualMax;
            SetRange(axis.ActualMin, axis.ActualMax);
            axis.Scrollbar = this;
            ValueChanged += (s, e) =>
            {
                if (_setting)
                    return;
                var chart = axis.Chart as FlexChart;
                // Min and Max are applied inside one BeginUpdate and EndUpdate pair rather than
                // one by one.
                chart?.BeginUpdate();
                axis.Min = LowerValue;
                axis.Max = UpperValue;
                chart?.EndUpdate();
            };
            var owner = axis.Chart as FlexChart;
            if (owner != null)
            {
                owner.Controls.Add(this);
                // After each render, the bar is repositioned and the thumbs are resynced with the
                // axis.
                owner.Rendered += (s, e) => Follow(owner);
            }
        }

        /// <summary>
        /// Moves the thumbs to a range of the axis.
        /// </summary>
        public void SetRange(double min, double max)
        {
            _setting = true;
            try
            {
                // widen first, so that neither thumb stops at the other one
                LowerValue = Minimum;
                UpperValue = Maximum;
                // With Minimum 0 and Maximum 100, a min of -5 and a max of 150 put the thumbs at 0
                // and 100. NaN leaves that thumb at its end.
                if (!double.IsNaN(min)) LowerValue = Math.Max(Minimum, Math.Min(min, Maximum));
                // Clamped to LowerValue so the upper thumb never passes the lower one.
                if (!double.IsNaN(max)) UpperValue = Math.Max(LowerValue, Math.Min(max, Maximum));
            }
            finally
            {
                _setting = false;
            }
        }

        // after each layout of the chart: the full range of the unzoomed axis, the thumbs at its current range,
        // and the bounds in the space that the axis keeps for the scrollbar, at its outer side
        void Follow(FlexChart chart)
        {
            // Only an unzoomed axis, with both Min and Max NaN, redefines the full range. While
            // zoomed, the bounds stay and the thumbs mark the part shown.
            if (double.IsNaN(_axis.Min) && double.IsNaN(_axis.Max))
            {
                _setting = true;
                Minimum = _axis.ActualMin;
                Maximum = _axis.ActualMax;
                _setting = false;
            }
            SetRange(_axis.ActualMin, _axis.ActualMax);
            var plot = ((IChart)chart).GetPlotRect();
            var r = ((IAxis)_axis).Rect;
            int m = Margin.All;
            // A horizontal bar spans the plot width, inside the axis rectangle at its top or
            // bottom edge, one margin in.
            if (Orientation == Orientation.Horizontal)
                SetBounds((int)plot.Left, (int)(_axis.Position == Position.Top ? r.Top + m : r.Bottom - Height - m), (int)plot.Width, Height);
            else
                SetBounds((int)(_axis.Position == Position.Right ? r.Left + r.Width - Width - m : r.Left + m), (int)plot.Top, Width, (int)plot.Height);
        }
    }
}
