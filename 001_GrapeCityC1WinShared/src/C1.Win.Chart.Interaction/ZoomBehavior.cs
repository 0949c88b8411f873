/*
 * Zooms the chart with the mouse wheel around the data point under the cursor, 5% per wheel event.
 * An axis stops zooming in once its captured full range would exceed MaxZoom times its visible
 * range. The zoomed window is clamped to the captured limits, and only wheel events over the plot
 * area take effect.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Chart;

namespace C1.Win.Chart.Interaction
{
    /// <summary>
    /// Provides zooming using mouse scroll wheel.
    /// </summary>
    public class ZoomBehavior : BehaviorBase
    {
        /// <summary>
        /// Gets or sets which chart axes can be zoomed.
        /// </summary>
        [DefaultValue(GestureMode.XY)]
        public GestureMode Mode { get; set; } = GestureMode.XY;

        /// <summary>
        /// Gets or sets maximum zoom ratio.
        /// </summary>
        [DefaultValue(10000)]
        public double MaxZoom { get; set; } = 10000;

        protected override void Attach(FlexChart chart)
        {
            base.Attach(chart);
            chart.MouseWheel += Chart_MouseWheel;
        }

        protected override void Detach(FlexChart chart)
        {
            chart.MouseWheel -= Chart_MouseWheel;
            base.Detach(chart);
        }

        void Chart_MouseWheel(object sender, MouseEventArgs e)
        {
            if (!isValid || Mode == GestureMode.None)
                return;

            // Sign of Delta only: wheel forward gives 0.95 (zoom in), backward 1.05 (zoom out),
            // zero gives 1.
            double zoomRatio = 1 - Math.Sign(e.Delta) * 0.05;
            double zoomX = zoomRatio;
            double zoomY = zoomRatio;

            var axisX = Chart.AxisX;
            var axisY = Chart.AxisY;

            // Predicts the ratio after this step: full range 100 and visible 0.0105 give 100 /
            // 0.009975 ≈ 10025 > 10000, so X stays unchanged.
            if ((maxX - minX) / (zoomRatio * (axisX.ActualMax - axisX.ActualMin)) > MaxZoom)
            {
                zoomX = 1;
            }
            if ((maxY - minY) / (zoomRatio * (axisY.ActualMax - axisY.ActualMin)) > MaxZoom)
            {
                zoomY = 1;
            }

            // Axes excluded by Mode get a factor of 1 and keep their range.
            Zoom(Mode == GestureMode.Y ? 1 : zoomX, Mode == GestureMode.X ? 1 : zoomY, e.Location);
        }

        void Zoom(double zoomX, double zoomY, Point point)
        {
            // Wheel events outside the plot area are ignored.
            if (Chart.HitTest(point).ChartElement != ChartElement.PlotArea)
                return;

            var axisX = Chart.AxisX;
            var axisY = Chart.AxisY;

            var chartPoint = Chart.PointToData(point);

            double axisMinX = axisX.ActualMin;
            double axisMaxX = axisX.ActualMax;
            double axisMinY = axisY.ActualMin;
            double axisMaxY = axisY.ActualMax;

            // Distances from the cursor to each edge are scaled so the point under the cursor
            // stays put.
            double distMaxX = axisMaxX - chartPoint.X;
            double distMinX = chartPoint.X - axisMinX;
            double distMaxY = axisMaxY - chartPoint.Y;
            double distMinY = chartPoint.Y - axisMinY;

            // Example: axis 0..100, cursor at 40, factor 0.95 gives min 40-38=2 and max 40+57=97.
            double zoomedAxisMaxX = chartPoint.X + distMaxX * zoomX;
            double zoomedAxisMinX = chartPoint.X - distMinX * zoomX;
            double zoomedAxisMaxY = chartPoint.Y + distMaxY * zoomY;
            double zoomedAxisMinY = chartPoint.Y - distMinY * zoomY;

            Chart.BeginUpdate();

            // Each end is clamped on its own, so zooming out near an edge stops at the captured
            // limits.
            axisX.Min = Math.Max(zoomedAxisMinX, minX);
            axisX.Max = Math.Min(zoomedAxisMaxX, maxX);
            axisY.Min = Math.Max(zoomedAxisMinY, minY);
            axisY.Max = Math.Min(zoomedAxisMaxY, maxY);

            UpdateScrollbars();

            Chart.EndUpdate();
        }
    }
}
