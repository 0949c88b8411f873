/*
 * Tests the pie chart control through a helper that binds four slices worth 10, 20, 30 and 15
 * (total 75) and renders them once to a bitmap. That first render gives the renderer its layout
 * (CenterPoint, Radius, HitAreas), which the tests then read, hit-test, click or scan for dark
 * pixels. Any change to a property that affects layout is followed by another DrawToBitmap before
 * the renderer is read again, because its fields only reflect the last draw.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Chart;
using C1.Win.Chart;
using Xunit;

namespace C1.Win.Tests
{
    public class FlexPieTests
    {
        /// <summary>
        /// One data row: N is bound as the slice name and V as the slice value.
        /// </summary>
        class Slice
        {
            public string N { get; set; }
            public double V { get; set; }
        }

        /// <summary>
        /// Exposes the protected OnMouseClick, so a test can click at a chosen point as a single
        /// left-button click without a real mouse.
        /// </summary>
        class ClickPie : FlexPie
        {
            public void Click(Point pt) { OnMouseClick(new MouseEventArgs(MouseButtons.Left, 1, pt.X, pt.Y, 0)); }
        }

        /// <summary>
        /// Passing p lets a caller supply a preconfigured subclass such as ClickPie; otherwise a
        /// plain FlexPie is made. The same four slices are bound either way.
        /// </summary>
        static FlexPie Pie(FlexPie p = null)
        {
            var data = new List<Slice> { new Slice { N = "A", V = 10 }, new Slice { N = "B", V = 20 }, new Slice { N = "C", V = 30 }, new Slice { N = "D", V = 15 } };
            p = p ?? new FlexPie();
            p.Size = new Size(300, 260);
            p.DataSource = data;
            p.Binding = "V";
            p.BindingName = "N";
            // This draw is needed because callers read _renderer.CenterPoint and Radius right
            // away, and those fields hold nothing useful until a render has run.
            p.DrawToBitmap(new Bitmap(300, 260), new Rectangle(0, 0, 300, 260));
            return p;
        }

        [Fact]
        public void PieBindsAndHitTestsTheSlices()
        {
            var p = Pie();
            Assert.Equal(new[] { "A", "B", "C", "D" }, ((IPieChart)p).GetLegendLabels());
            // The test expects this point, on the vertical mid-line of the 300-pixel-wide control
            // and near its top, to fall in slice B, which has index 1.
            Assert.Equal(1, p.HitTest(new Point(150, 60)).PointIndex);
            var c = p._renderer.CenterPoint;
            // With no inner radius the centre lies inside a slice, so its distance must be below
            // 2.
            Assert.True(p.HitTest(new Point((int)c.X, (int)c.Y)).Distance < 2);
        }

        [Fact]
        public void DonutHasAHoleAtTheCentre()
        {
            var p = Pie();
            p.InnerRadius = 0.5;
            // Drawn again so the renderer's layout includes the hole before HitTest runs.
            p.DrawToBitmap(new Bitmap(300, 260), new Rectangle(0, 0, 300, 260));
            var c = p._renderer.CenterPoint;
            var hti = p.HitTest(new Point((int)c.X, (int)c.Y));
            // The test passes if the centre either hits no slice or lies at least 2 away from one.
            Assert.False(hti.PointIndex >= 0 && hti.Distance < 2);
        }
    
        [Fact]
        public void ASliceAddedToTheBoundCollectionIsDrawn()
        {
            // A FlexPieSliceCollection is bound directly, with no Binding or BindingName. The
            // slice added after the first draw must show up on the second draw, giving three
            // legend labels and three hit areas.
            var slices = new FlexPieSliceCollection { new FlexPieSlice(10, "A"), new FlexPieSlice(20, "B") };
            var p = new FlexPie { Size = new Size(300, 260), DataSource = slices };
            p.DrawToBitmap(new Bitmap(300, 260), new Rectangle(0, 0, 300, 260));
            slices.Add(new FlexPieSlice(30, "C"));
            p.DrawToBitmap(new Bitmap(300, 260), new Rectangle(0, 0, 300, 260));
            Assert.Equal(new[] { "A", "B", "C" }, ((IPieChart)p).GetLegendLabels());
            Assert.Equal(3, p._renderer.HitAreas.Count);
        }

        [Fact]
        public void SliceAnglesAreProportionalToTheValuesFromTheStartAngle()
        {
            var p = Pie();
            p.StartAngle = 90; // from the left, clockwise: the top
            p.Reversed = true;
            // Because a SortedDictionary is keyed by slice index, its Values come out in slice
            // order whatever order SliceRendered fires in.
            var slices = new SortedDictionary<int, RenderSliceEventArgs>();
            p.SliceRendered += (s, e) => slices[e.Index] = e;
            p.DrawToBitmap(new Bitmap(300, 260), new Rectangle(0, 0, 300, 260));
            // Each sweep is 2π·v/75; for example, A gets 2π·10/75 ≈ 0.838 radians. Near compares
            // the values within 1e-4.
            Assert.Equal(new[] { 10, 20, 30, 15 }.Select(v => 2 * Math.PI * v / 75), slices.Values.Select(e => (double)e.Sweep), new Near());
            // The test expects StartAngle 90 to place the first slice's start at 1.5π radians.
            Assert.Equal(1.5 * Math.PI, slices[0].Angle, 4);
            Assert.Equal(slices[0].Angle - slices[0].Sweep, slices[1].Angle, 4); // counterclockwise
        }

        [Fact]
        public void AClickedSliceIsSelectedTurnedToTheTopAndMovedOut()
        {
            // The pie is built with a ClickPie that selects single points, turns the selected
            // slice to the top and moves it out by SelectedItemOffset.
            var p = (ClickPie)Pie(new ClickPie { SelectionMode = PieSelectionMode.Point, SelectedItemPosition = Position.Top, SelectedItemOffset = 0.2 });
            var c = p._renderer.CenterPoint;
            p.Click(new Point((int)c.X + 60, (int)c.Y + 10)); // in C, the slice right of the centre
            Assert.Equal(2, p.SelectedIndex);
            p.DrawToBitmap(new Bitmap(300, 260), new Rectangle(0, 0, 300, 260));
            // This point sits 1.1 radii straight above the centre, which is beyond the rim of an
            // unmoved pie. It can only hit, with distance 0, if slice C has been turned to the top
            // and pushed outward.
            var hti = p.HitTest(new Point((int)c.X, (int)(c.Y - 1.1 * p._renderer.Radius)));
            Assert.Equal(2, hti.PointIndex);
            Assert.Equal(0, hti.Distance);
        }

        [Fact]
        public void DataLabelsAreWrittenOnTheSlices()
        {
            // Renders into a new bitmap and counts the pixels with brightness below 0.25 inside
            // the square of side 2·Radius around the centre.
            Func<FlexPie, int> darkPixels = p =>
            {
                var bmp = new Bitmap(300, 260);
                p.DrawToBitmap(bmp, new Rectangle(0, 0, 300, 260));
                var c = p._renderer.CenterPoint;
                int n = 0, r = (int)p._renderer.Radius;
                for (int x = (int)c.X - r; x < c.X + r; x++)
                    for (int y = (int)c.Y - r; y < c.Y + r; y++)
                        n += bmp.GetPixel(x, y).GetBrightness() < 0.25 ? 1 : 0;
                return n;
            };
            var pie = Pie();
            // Without labels, the slices alone give no dark pixels.
            Assert.Equal(0, darkPixels(pie));
            pie.DataLabel.Content = "{value}";
            pie.DataLabel.Position = PieLabelPosition.Inside;
            int text = darkPixels(pie);
            Assert.True(text > 20);
            // Turning on the border must add more than 20 dark pixels per label to the text-only
            // count.
            pie.DataLabel.Border = true;
            Assert.True(darkPixels(pie) > text + 4 * 20); // a frame round each of the four labels
        }

        /// <summary>
        /// Compares doubles within 1e-4. GetHashCode always returns 0, so the decision is left
        /// entirely to Equals.
        /// </summary>
        class Near : IEqualityComparer<double>
        {
            public bool Equals(double a, double b) { return Math.Abs(a - b) < 1e-4; }
            public int GetHashCode(double a) { return 0; }
        }

        [Theory]
        [InlineData(0)]
        [InlineData(0.5)]
        public void EveryPointOfThePieOrDonutRingHitsASlice(double innerRadius)
        {
            var p = Pie();
            p.InnerRadius = innerRadius;
            p.DrawToBitmap(new Bitmap(300, 260), new Rectangle(0, 0, 300, 260));
            var c = p._renderer.CenterPoint;
            // At 0.8 radius the samples stay outside the 0.5 hole, so they lie within the ring in
            // both test cases. Stepping every 3 degrees gives 120 samples.
            double r = 0.8 * p._renderer.Radius;
            for (int deg = 0; deg < 360; deg += 3)
            {
                double a = deg * Math.PI / 180;
                Assert.Equal(0, p.HitTest(new Point((int)(c.X + r * Math.Cos(a)), (int)(c.Y + r * Math.Sin(a)))).Distance);
            }
        }

        [Theory]
        [InlineData(0)]
        [InlineData(0.5)]
        public void APointJustOutsideThePieIsAsFarAsItIsFromTheRim(double innerRadius)
        {
            var p = Pie();
            p.InnerRadius = innerRadius;
            p.StartAngle = 45; // slice B spans the angle 0, right of the centre
            p.DrawToBitmap(new Bitmap(300, 260), new Rectangle(0, 0, 300, 260));
            var c = p._renderer.CenterPoint;
            // The probe sits 6 pixels past the rim at 3 degrees. Truncating it to int moves it
            // slightly, which is why the expected distance is a range from 4 to 8 rather than
            // exactly 6.
            double r = p._renderer.Radius + 6, a = 3 * Math.PI / 180;
            var hti = p.HitTest(new Point((int)(c.X + r * Math.Cos(a)), (int)(c.Y + r * Math.Sin(a))));
            Assert.Equal(1, hti.PointIndex);
            Assert.InRange(hti.Distance, 4, 8);
        }
    }
}
