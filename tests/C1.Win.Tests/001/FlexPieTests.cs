using System.Collections.Generic;
using System.Drawing;
using C1.Chart;
using C1.Win.Chart;
using Xunit;

namespace C1.Win.Tests
{
    public class FlexPieTests
    {
        class Slice
        {
            public string N { get; set; }
            public double V { get; set; }
        }

        static FlexPie Pie()
        {
            var data = new List<Slice> { new Slice { N = "A", V = 10 }, new Slice { N = "B", V = 20 }, new Slice { N = "C", V = 30 }, new Slice { N = "D", V = 15 } };
            var p = new FlexPie { Size = new Size(300, 260), DataSource = data, Binding = "V", BindingName = "N" };
            p.DrawToBitmap(new Bitmap(300, 260), new Rectangle(0, 0, 300, 260));
            return p;
        }

        [Fact]
        public void PieBindsAndHitTestsTheSlices()
        {
            var p = Pie();
            Assert.Equal(new[] { "A", "B", "C", "D" }, ((IPieChart)p).GetLegendLabels());
            Assert.Equal(1, p.HitTest(new Point(150, 60)).PointIndex);
            var c = p._renderer.CenterPoint;
            Assert.True(p.HitTest(new Point((int)c.X, (int)c.Y)).Distance < 2);
        }

        [Fact]
        public void DonutHasAHoleAtTheCentre()
        {
            var p = Pie();
            p.InnerRadius = 0.5;
            p.DrawToBitmap(new Bitmap(300, 260), new Rectangle(0, 0, 300, 260));
            var c = p._renderer.CenterPoint;
            var hti = p.HitTest(new Point((int)c.X, (int)c.Y));
            Assert.False(hti.PointIndex >= 0 && hti.Distance < 2);
        }
    }
}
