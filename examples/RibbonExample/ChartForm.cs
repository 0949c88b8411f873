using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Chart;
using C1.Win.Chart;
using C1.Win.Chart.Ribbon;
using C1.Win.Chart.Toolbar;
using C1.Win.Ribbon;

namespace RibbonExample
{
    // The chart toolbar (C1.Win.FlexChart.Toolbar) over a FlexChart: ChartForm has a C1Ribbon whose Chart tab
    // RibbonTools.InitRibbon builds, and a second ribbon with more chart groups; ChartMenuForm has the chart menus on a
    // menu strip inside the chart. MainForm opens them from its Chart group.
    class ChartForm : Form
    {
        public class Sale
        {
            public DateTime Date { get; set; }
            public double Sales { get; set; }
            public double Costs { get; set; }
        }

        // A year of daily sales and costs, with a chart showing the sales; the costs are left for the Series menu to add.
        internal static FlexChart CreateChart()
        {
            var rnd = new Random(1);
            double s = 100;
            var data = Enumerable.Range(0, 365).Select(i => new Sale { Date = new DateTime(2024, 1, 1).AddDays(i), Sales = s += rnd.NextDouble() * 10 - 4.8, Costs = s * 0.7 }).ToList();
            var chart = new FlexChart { Dock = DockStyle.Fill, DataSource = data, BindingX = "Date", ChartType = ChartType.Line };
            chart.Series.Add(new Series { Name = "Sales", Binding = "Sales" });
            chart.Header.Content = "Daily sales";
            return chart;
        }

        // Adds to a tab the Chart group whose buttons open the two chart forms.
        internal static void AddButtons(RibbonTab tab)
        {
            RibbonGroup group = tab.Groups.Add("Chart");
            var ribbon = new RibbonButton { Text = "Chart ribbon" };
            var menus = new RibbonButton { Text = "Chart menus" };
            ribbon.Click += (s, e) => new ChartForm().Show();
            menus.Click += (s, e) => new ChartMenuForm().Show();
            group.Items.Add(ribbon);
            group.Items.Add(menus);
        }

        public ChartForm()
        {
            Text = "Chart ribbon";
            ClientSize = new Size(1520, 560); // wide enough for the whole chart tab
            FlexChart chart = CreateChart();
            var ribbon = new C1Ribbon();
            RibbonTools.InitRibbon(ribbon, chart, null);
            ribbon.Tabs[0].Groups.Add(new ChartAppearanceRibbonGroup()); // the colours and font of the chart

            // more chart groups on a second tab (InitRibbon hides the tab row, made for its one tab)
            ribbon.HideTabHeaderRow = false;
            var format = new ChartRibbonTab(chart, "Format");
            format.Groups.Add(new AxesRibbonGroup());
            format.Groups.Add(new ChartElementsRibbonGroup());
            var series = new ChartRibbonGroup("Series");
            series.Items.Add(new SeriesRibbonMenu());
            format.Groups.Add(series);
            format.Groups.Add(new TrendLineRibbonGroup());
            ribbon.Tabs.Add(format);

            Controls.Add(chart);
            Controls.Add(ribbon);
        }
    }

    class ChartMenuForm : Form
    {
        public ChartMenuForm()
        {
            Text = "Chart menus";
            ClientSize = new Size(1000, 480);
            FlexChart chart = ChartForm.CreateChart();
            var strip = new MenuStrip();
            strip.Items.AddRange(new ToolStripItem[]
            {
                new ChartTypeMenuItem(), new StackingMenuItem(), new PaletteMenuItem(), new LegendMenuItem(), new DataLabelMenuItem(),
                new AxisMenuItem(AxisType.X), new AxisMenuItem(AxisType.Y), new SeriesMenuItem(), new ExportMenuItem(), new PrintMenuItem(),
            });
            chart.Controls.Add(strip); // each item finds its chart as the parent of its strip
            Controls.Add(chart);
        }
    }
}
