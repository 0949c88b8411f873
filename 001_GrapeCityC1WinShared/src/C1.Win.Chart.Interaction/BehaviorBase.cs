/*
 * Base for chart mouse behaviors: IBehavior attach and detach calls are routed to virtual
 * Attach/Detach on the Chart property, so Chart must be set before OnAttach. On each Rendered
 * event it captures the axes' actual ranges as limits, which subclasses use to bound panning and
 * zooming. Once a non-empty range is captured, the limits stay fixed.
 */
using System.ComponentModel;

namespace C1.Win.Chart.Interaction
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class BehaviorBase : IBehavior
    {
        public FlexChart Chart
        {
            get;
            set;
        }

        /// <summary>
        /// Limits captured from the first valid render; the visible window is kept inside them.
        /// </summary>
        protected double minX, maxX;
        protected double minY, maxY;
        /// <summary>
        /// True once both captured ranges are non-empty; subclasses ignore input until then.
        /// </summary>
        protected bool isValid;

        void IBehavior.OnAttach()
        {
            Attach(Chart);
        }

        void IBehavior.OnDetach()
        {
            Detach(Chart);
        }

        protected virtual void Attach(FlexChart chart)
        {
            chart.Rendered += Chart_Rendered;
        }

        protected virtual void Detach(FlexChart chart)
        {
            chart.Rendered -= Chart_Rendered;
        }

        void ValidateLimits()
        {
            // Limits are read only once, so later pans or zooms that narrow the axes cannot shrink
            // them.
            if (isValid)
                return;

            minX = Chart.AxisX.ActualMin;
            maxX = Chart.AxisX.ActualMax;
            minY = Chart.AxisY.ActualMin;
            maxY = Chart.AxisY.ActualMax;
            // A degenerate range such as min == max leaves this false, so capture is retried on
            // the next render.
            isValid = minX < maxX && minY < maxY;
        }

        void Chart_Rendered(object sender, RenderEventArgs e)
        {
            ValidateLimits();
        }

        protected void UpdateScrollbars()
        {
            // Scrollbars are synced to the axes' explicit Min/Max, which callers set just before
            // this.
            var axisX = Chart.AxisX;
            var axisY = Chart.AxisY;
            if (axisX.Scrollbar != null) 
            {
                axisX.Scrollbar.SetRange(axisX.Min, axisX.Max);
            }
            if (axisY.Scrollbar != null) 
            {
                axisY.Scrollbar.SetRange(axisY.Min, axisY.Max);
            }
        }
    }
}
