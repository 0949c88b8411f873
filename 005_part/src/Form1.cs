using C1.Win.Chart;
using C1.Win.Chart.Annotation;
using C1.Win.Chart.Render;
using C1.Chart;
using System.Collections.Generic;
using System.Windows.Forms;

namespace FlexChart_Sample
{
    public partial class Form1 : Form
    {
        // The data of both charts and the chart types that "Toggle chart type" cycles through
        private List<DataPoint> data = new List<DataPoint>();
        /// <summary>
        /// Toggle chart type moves each chart to the next entry here. A type not in this list gives
        /// IndexOf -1, so the next click picks Column.
        /// </summary>
        private static readonly ChartType[] chartTypes = { ChartType.Column, ChartType.Bar, ChartType.Line, ChartType.LineSymbols, ChartType.Area, ChartType.Scatter, ChartType.Spline, ChartType.Step };
        /// <summary>
        /// The fixed seed produces the same data on every run.
        /// </summary>
        private Random rnd = new Random(1);

        public Form1()
        {
            InitializeComponent();

            // Twelve points: X is 1..12, Y the month name, Y1..Y24 values around zero
            string[] months = { "Jan", "Feb", "Mar", "Apr", "May", "Jun", "Jul", "Aug", "Sep", "Oct", "Nov", "Dec" };
            for (int i = 0; i < months.Length; i++)
            {
                var dp = new DataPoint { X = i + 1, Y = " " + months[i] + " " };
                // Values are set by property name, so Y1..Y24 must exist on DataPoint. Next(-40,
                // 100) yields -40 to 99.
                for (int n = 1; n <= 24; n++)
                    typeof(DataPoint).GetProperty("Y" + n).SetValue(dp, rnd.Next(-40, 100));
                data.Add(dp);
            }

            // Chart 1 plots the values against X, chart 2 against the month names
            c1FlexChart1.BindingX = "X";
            // Chart 2 uses the string month names as X, so its X values are categories.
            c1FlexChart2.BindingX = "Y";
            foreach (var chart in Charts)
            {
                chart.BeginUpdate();
                chart.DataSource = data;
                chart.Header.Content = chart.Text;
                // AddSeries takes the next name from Series.Count, so series must stay Y1, Y2, ...
                // with no gaps.
                chart.Series.Add(new Series { Name = "Y1", Binding = "Y1" });
                chart.Series.Add(new Series { Name = "Y2", Binding = "Y2" });
                chart.EndUpdate();
            }

            // Chart 1 starts with a fixed axis scale ("Reset Axis Scale to Auto" goes back to automatic)
            c1FlexChart1.AxisY.Min = -60;
            // A fixed range of -60..120 with a step of 30 gives seven ticks and covers every value
            // from -40 to 99.
            c1FlexChart1.AxisY.Max = 120;
            c1FlexChart1.AxisY.MajorUnit = 30;
        }

        private IEnumerable<FlexChart> Charts
        {
            get { return new[] { c1FlexChart1, c1FlexChart2 }; }
        }

        private void addDataPoint_Click(object sender, EventArgs e)
        {
            // Change the values of one data point, then redraw the charts
            // (both charts show the same series)
            var dp = data[rnd.Next(data.Count)];
            // Only chart 1's series are read. This works because AddSeries adds the same binding
            // to both charts.
            foreach (var s in c1FlexChart1.Series)
                typeof(DataPoint).GetProperty(s.Binding).SetValue(dp, rnd.Next(-40, 100));
            // DataPoint raises no change events, so the charts redraw only when refreshed.
            foreach (var chart in Charts)
                chart.Refresh();
        }

        private void toggleZeroLinePosition_Click(object sender, EventArgs e)
        {
            // The X axis crosses the Y axis at zero, or stays at the bottom
            foreach (var chart in Charts)
                chart.AxisX.Origin = double.IsNaN(chart.AxisX.Origin) ? 0 : double.NaN;
        }

        private void toggleAxisZeroLineVisibility_Click(object sender, EventArgs e)
        {
            foreach (var chart in Charts)
                chart.AxisY.ZeroLine = !chart.AxisY.ZeroLine;
        }

        private void toggleMajorGridVisibility_Click(object sender, EventArgs e)
        {
            foreach (var chart in Charts)
                chart.AxisY.MajorGrid = !chart.AxisY.MajorGrid;
        }

        private void ToggleType_Click(object sender, EventArgs e)
        {
            // The index wraps around, so Step (index 7) gives (7 + 1) % 8 = 0, which is Column.
            foreach (var chart in Charts)
                chart.ChartType = chartTypes[(Array.IndexOf(chartTypes, chart.ChartType) + 1) % chartTypes.Length];
        }

        private void AddSeries_Click(object sender, EventArgs e)
        {
            // Add the next Yn property as a series, up to Y24
            foreach (var chart in Charts)
            {
                int n = chart.Series.Count + 1;
                // After Y24 exists, further clicks add nothing.
                if (n <= 24)
                    chart.Series.Add(new Series { Name = "Y" + n, Binding = "Y" + n });
            }
        }

        private void checkBox1_CheckedChanged(object sender, EventArgs e)
        {
            foreach (var chart in Charts)
            {
                // The box starts checked, matching the labels the designer turns on.
                chart.AxisX.DataLabel.Visible = checkBox1.Checked;
                chart.AxisY.DataLabel.Visible = checkBox1.Checked;
            }
        }

        private void btnResetAxisScale_Click(object sender, EventArgs e)
        {
            // Min, Max, Origin, MajorUnit and Reversed back to automatic
            foreach (var chart in Charts)
            {
                chart.BeginUpdate();
                // This drops chart 1's fixed -60..120 range, and nothing here sets it again.
                foreach (var axis in new[] { chart.AxisX, chart.AxisY })
                {
                    axis.Min = double.NaN;
                    axis.Max = double.NaN;
                    axis.Origin = double.NaN;
                    axis.MajorUnit = double.NaN;
                    axis.Reversed = false;
                }
                chart.EndUpdate();
            }
        }

        private void SetCustomAxisStyle_Click(object sender, EventArgs e)
        {
            // Dark red, thicker axes with bold labels and dashed grid lines
            foreach (var chart in Charts)
            {
                chart.BeginUpdate();
                foreach (var axis in new[] { chart.AxisX, chart.AxisY })
                {
                    axis.Style.StrokeColor = Color.DarkRed;
                    axis.Style.StrokeWidth = 2;
                    axis.Style.Font = new Font(chart.Font, FontStyle.Bold);
                    axis.MajorGridStyle.LinePattern = LinePatternEnum.Dash;
                }
                chart.EndUpdate();
            }
        }

        private class DataPoint
        {   // Data shape
            public string Name { get; }

            // The X-value of this point
            public int X { get; set; }

            // A set of Y-values
            public string Y { get; set; }
            public int Y1 { get; set; }
            public int Y2 { get; set; }
            public int Y3 { get; set; }
            public int Y4 { get; set; }
            public int Y5 { get; set; }
            public int Y6 { get; set; }
            public int Y7 { get; set; }
            public int Y8 { get; set; }
            public int Y9 { get; set; }
            public int Y10 { get; set; }
            public int Y11 { get; set; }
            public int Y12 { get; set; }
            public int Y13 { get; set; }
            public int Y14 { get; set; }
            public int Y15 { get; set; }
            public int Y16 { get; set; }
            public int Y17 { get; set; }
            public int Y18 { get; set; }
            public int Y19 { get; set; }
            public int Y20 { get; set; }
            public int Y21 { get; set; }
            public int Y22 { get; set; }
            public int Y23 { get; set; }
            public int Y24 { get; set; }

        }

    }
}
