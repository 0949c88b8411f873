/*
 * Checks where a radar chart puts its points. Radar binds items to a 400 by 320 chart with a
 * y-axis from 0 to 40 and draws it once. At turns an angle and a value into the pixel the test
 * expects, using the chart's center and radius. Each test hit-tests that pixel and expects the
 * right point index within 2 pixels.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using C1.Chart;
using C1.Win.Chart;
using Xunit;

namespace C1.Win.Tests
{
    public class FlexRadarTests
    {
        class Item
        {
            public object X { get; set; }
            public double V { get; set; }
        }

        // the point with the value v at the angle (degrees clockwise from the top), on a y-axis from 0 to 40
        static Point At(FlexRadar r, double degrees, double v)
        {
            var c = ((IRadarChart)r).Center;
            // d scales the radius by v out of 40, and a is the angle in radians. For v = 30 at 144
            // degrees, d = 0.75 R; sin is 0.588 and cos is -0.809, so the point lies 0.44 R right
            // of the center and 0.61 R below it.
            double d = ((IRadarChart)r).Radius * v / 40, a = degrees * Math.PI / 180;
            return new Point((int)Math.Round(c.X + d * Math.Sin(a)), (int)Math.Round(c.Y - d * Math.Cos(a)));
        }

        static FlexRadar Radar(List<Item> data)
        {
            var r = new FlexRadar { Size = new Size(400, 320), DataSource = data, BindingX = "X", ChartType = RadarChartType.LineSymbols };
            r.Series.Add(new RadarSeries { Binding = "V" });
            r.AxisY.Min = 0;
            r.AxisY.Max = 40;
            r.DrawToBitmap(new Bitmap(400, 320), new Rectangle(0, 0, 400, 320));
            return r;
        }

        [Fact]
        public void RadarPlacesTheCategoriesAtEqualAnglesFromTheTop()
        {
            var r = Radar(new List<Item> { new Item { X = "A", V = 10 }, new Item { X = "B", V = 20 }, new Item { X = "C", V = 30 }, new Item { X = "D", V = 15 }, new Item { X = "E", V = 8 } });
            // Five categories split the circle into 72-degree steps, so C, at index 2 with value
            // 30, sits at 144 degrees.
            var hti = r.HitTest(At(r, 2 * 72, 30));
            Assert.Equal(2, hti.PointIndex);
            Assert.True(hti.Distance < 2);
        }

        [Fact]
        public void PolarPlacesANumericXAtItsAngle()
        {
            var r = Radar(new List<Item> { new Item { X = 0.0, V = 10 }, new Item { X = 90.0, V = 20 }, new Item { X = 225.0, V = 30 } });
            r.AxisX.Min = 0;
            r.AxisX.Max = 360;
            // The chart is drawn again after the x-axis range changes, before the polar check and
            // the hit test read its layout.
            r.DrawToBitmap(new Bitmap(400, 320), new Rectangle(0, 0, 400, 320));
            // Numeric x values make the chart polar; with the x-axis from 0 to 360, x = 225 is its
            // own angle.
            Assert.True(((IRadarChart)r).IsPolar);
            var hti = r.HitTest(At(r, 225, 30));
            Assert.Equal(2, hti.PointIndex);
            Assert.True(hti.Distance < 2);
        }
    }
}
