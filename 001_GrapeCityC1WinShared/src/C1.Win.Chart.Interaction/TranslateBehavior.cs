/*
 * Pans the chart by mouse drag: a press stores the pixel position, and each move converts the old
 * and new positions to data coordinates and shifts the axes by their difference. The shift is
 * clamped so the window never leaves the limits captured by the base class. Release clears the
 * stored point. Mode restricts panning to one axis or none.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Win.Chart.Interaction
{
    /// <summary>
    /// Provides translation using mouse gestures.
    /// </summary>
    public class TranslateBehavior : BehaviorBase
    {
        /// <summary>
        /// Gets or sets which chart axes can be translated.
        /// </summary>
        [DefaultValue(GestureMode.XY)]
        public GestureMode Mode { get; set; } = GestureMode.XY;

        /// <summary>
        /// Last drag position in pixels; Point.Empty means no drag is in progress.
        /// </summary>
        Point cursor = Point.Empty;

        protected override void Attach(FlexChart chart)
        {
            base.Attach(chart);
            chart.MouseDown += Chart_MouseDown;
            chart.MouseMove += Chart_MouseMove;
            chart.MouseUp += Chart_MouseUp;
        }

        protected override void Detach(FlexChart chart)
        {
            chart.MouseDown -= Chart_MouseDown;
            chart.MouseMove -= Chart_MouseMove;
            chart.MouseUp -= Chart_MouseUp;
            // Unsubscribes in the reverse order of Attach, with the base Rendered handler removed
            // last.
            base.Detach(chart);
        }

        void Chart_MouseDown(object sender, MouseEventArgs e)
        {
            // With Mode None the cursor is never set, so later moves do nothing.
            if (!isValid || Mode == GestureMode.None)
                return;

            cursor = e.Location;
        }

        void Chart_MouseUp(object sender, MouseEventArgs e)
        {
            if (!isValid)
                return;

            cursor = Point.Empty;
        }

        void Chart_MouseMove(object sender, MouseEventArgs e)
        {
            if (!isValid)
                return;

            if (!cursor.IsEmpty)
            {
                // Converting both points to data space lets the delta follow the axis scale.
                var startChartPoint = Chart.PointToData(cursor);
                var endChartPoint = Chart.PointToData(e.Location);

                // Start minus end moves content with the mouse: dragging from X=5 to X=7 gives -2,
                // shifting the window left by 2.
                double controlChangeX = Mode == GestureMode.Y ? 0 : startChartPoint.X - endChartPoint.X;
                double controlChangeY = Mode == GestureMode.X ? 0 : startChartPoint.Y - endChartPoint.Y;

                var axisX = Chart.AxisX;
                var axisY = Chart.AxisY;

                // The shift is cut so the window stops at the edge: with ActualMin 1, minX 0 and a
                // shift of -2, it becomes -1.
                if (axisX.ActualMin + controlChangeX < minX)
                {
                    controlChangeX = minX - axisX.ActualMin;
                }
                // Width is kept because one shift is applied to both ends; the second check wins
                // if the window is wider than the limits.
                if (axisX.ActualMax + controlChangeX > maxX)
                {
                    controlChangeX = maxX - axisX.ActualMax;
                }
                if (axisY.ActualMin + controlChangeY < minY)
                {
                    controlChangeY = minY - axisY.ActualMin;
                }
                if (axisY.ActualMax + controlChangeY > maxY)
                {
                    controlChangeY = maxY - axisY.ActualMax;
                }

                double maxControlX = axisX.ActualMax + controlChangeX;
                double minControlX = axisX.ActualMin + controlChangeX;

                double maxControlY = axisY.ActualMax + controlChangeY;
                double minControlY = axisY.ActualMin + controlChangeY;

                // Grouping the four axis changes and the scrollbar sync into one update.
                Chart.BeginUpdate();

                axisX.Min = minControlX;
                axisX.Max = maxControlX;
                axisY.Min = minControlY;
                axisY.Max = maxControlY;

                UpdateScrollbars();

                Chart.EndUpdate();

                // Moving the anchor makes each delta incremental, not measured from the press
                // point.
                cursor = e.Location;
            }
        }
    }
}
