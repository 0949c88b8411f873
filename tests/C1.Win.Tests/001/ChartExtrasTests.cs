/*
 * Exercises FlexChart's add-ons: annotation hit testing, the axis scrollbar, ColorBrewer palettes,
 * theme loading into axis styles, SVG, PNG and JPG export, DirectX render mode and date group
 * headers. Each test builds a 400 by 300 chart with the Chart helper and renders it once with
 * Draw, so the axes and plot area get their layout. It then turns data values into pixels with At
 * or Convert to read bitmap pixels, compare export coordinates or aim simulated mouse moves. The
 * tooltip tests read the chart's internal _trackTooltip flag, which they expect to be false over
 * an annotation and true elsewhere.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using System.Xml.Linq;
using C1.Chart;
using C1.Chart.Annotation;
using C1.Win.Chart;
using C1.Win.Chart.Annotation;
using C1.Win.Chart.Interaction;
using C1.Win.Chart.Palettes;
using Xunit;

namespace C1.Win.Tests
{
    // annotations, axis scrollbar, palettes, theme, export, DirectX mode and date grouping of a FlexChart
    public class ChartExtrasTests
    {
        /// <summary>
        /// One row per value: X is its 0-based position, Y the value, and D a date 40 days after
        /// the previous row's.
        /// </summary>
        class Item
        {
            public double X { get; set; }
            public double Y { get; set; }
            public DateTime D { get; set; }
        }

        /// <summary>
        /// Passing null for bindingX leaves BindingX empty, as the column tests do. The fixed 400
        /// by 300 size keeps pixel positions stable from one draw to the next.
        /// </summary>
        static FlexChart Chart(ChartType type, string bindingX, params double[] ys)
        {
            var items = ys.Select((y, i) => new Item { X = i, Y = y, D = new DateTime(2024, 1, 1).AddDays(i * 40) }).ToList();
            var c = new FlexChart { Size = new Size(400, 300), ChartType = type, DataSource = items, BindingX = bindingX };
            c.Series.Add(new Series { Name = "Y", Binding = "Y" });
            return c;
        }

        /// <summary>
        /// Renders the whole control into a new bitmap that the caller must dispose. Tests call it
        /// before converting values so that the axis ranges and plot area are laid out.
        /// </summary>
        static Bitmap Draw(FlexChart c)
        {
            var bmp = new Bitmap(c.Width, c.Height);
            c.DrawToBitmap(bmp, new System.Drawing.Rectangle(0, 0, c.Width, c.Height));
            return bmp;
        }

        /// <summary>
        /// The casts truncate, so the point can lie up to a pixel left of or above the exact
        /// position.
        /// </summary>
        static Point At(FlexChart c, double x, double y)
        {
            return new Point((int)c.AxisX.Convert(x), (int)c.AxisY.Convert(y));
        }

        /// <summary>
        /// OnMouseMove is protected, so it is called through reflection. Invoking the virtual
        /// method runs FlexChart's override, as a real move with no button down would.
        /// </summary>
        static void MouseMove(FlexChart c, Point pt)
        {
            typeof(Control).GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.None, 0, pt.X, pt.Y, 0) });
        }

        [Fact]
        public void AnnotationsAreHitWhereTheyAreAttached()
        {
            // The circle sits on point 1, (1, 20), with radius 8. The triangle has corners (2,
            // 20), (3, 20) and (3, 35) in data units.
            var c = Chart(ChartType.LineSymbols, "X", 10, 20, 30, 40);
            var layer = new AnnotationLayer(c);
            layer.Annotations.Add(new Circle("c", 8) { Attachment = AnnotationAttachment.DataIndex, PointIndex = 1, TooltipText = "circle" });
            var triangle = new Polygon("p") { Attachment = AnnotationAttachment.DataCoordinate, TooltipText = "polygon" };
            foreach (var p in new[] { new PointF(2, 20), new PointF(3, 20), new PointF(3, 35) })
                triangle.Points.Add(p);
            layer.Annotations.Add(triangle);
            var form = new Form { ClientSize = c.Size };
            form.Controls.Add(c);
            form.Show();
            Draw(c).Dispose();
            // the annotation under the mouse shows its own tooltip instead of the chart's
            MouseMove(c, At(c, 1, 20));
            Assert.False(c._trackTooltip);
            // (0, 40) is away from both shapes, so tracking is expected back on.
            MouseMove(c, At(c, 0, 40));
            Assert.True(c._trackTooltip);
            // The triangle's slanted edge runs from (2, 20) to (3, 35). At x = 2.8 it lies at 20 +
            // 15 * 0.8 = 32, so y 23 is inside; at x = 2.2 it lies at 23, so y 33 is outside.
            MouseMove(c, At(c, 2.8, 23));
            Assert.False(c._trackTooltip);
            MouseMove(c, At(c, 2.2, 33));
            Assert.True(c._trackTooltip);
            form.Dispose();
        }

        [Fact]
        public void AxisScrollbarSitsOnTheChartAndSetsTheAxisRange()
        {
            var c = Chart(ChartType.Line, "X", 1, 2, 3, 4, 5, 6, 7, 8, 9, 10);
            // Building the scrollbar on the axis places it in the chart, as the next assert shows.
            // The draw afterwards gives it the axis's actual range as its Maximum.
            var bar = new AxisScrollbar(c.AxisX);
            Draw(c).Dispose();
            Assert.Same(c, bar.Parent);
            Assert.Equal(c.AxisX.ActualMax, bar.Maximum);
            // Screen y grows downward, so a Top greater than the pixel of the axis minimum puts
            // the bar below the plot area.
            Assert.True(bar.Top > c.AxisY.Convert(c.AxisY.ActualMin));
            // Moving the two thumbs writes straight into the axis's explicit Min and Max.
            bar.LowerValue = 2;
            bar.UpperValue = 5;
            Assert.Equal(2, c.AxisX.Min);
            Assert.Equal(5, c.AxisX.Max);
        }

        [Fact]
        public void ColorBrewerPaletteColoursTheSeries()
        {
            var c = Chart(ChartType.Column, null, 10, 20);
            c.Palette = Palette.Custom;
            // The cast assumes each RdBu brush is a SolidBrush; any other brush type would throw
            // InvalidCastException.
            c.CustomPalette = Diverging.RdBu.Select(b => ((SolidBrush)b).Color).ToArray();
            using (var bmp = Draw(c))
            {
                // the first colour of RdBu is dark red, of the standard palette blue
                var p = bmp.GetPixel((int)c.AxisX.Convert(1), (int)c.AxisY.Convert(15));
                Assert.True(p.R > p.B + 40 && p.R > p.G + 40, p.ToString());
            }
        }

        [Fact]
        public void AxisThemeLoadsAndResetsTheAxisStyles()
        {
            var c = Chart(ChartType.Line, "X", 1, 2);
            // Keys are backslash paths under C1Chart\FlexChart. The values come as a Color object
            // or as strings the loader must parse: a hex colour and a stroke width.
            var theme = new Hashtable
            {
                { @"C1Chart\FlexChart\BackColor", Color.Navy },
                { @"C1Chart\FlexChart\Styles\AxisX\MajorGrid\Stroke", "#FF0000" },
                { @"C1Chart\FlexChart\Styles\AxisY\Base\StrokeWidth", "3" },
            };
            var serializer = new AxisSerializer();
            serializer.LoadAxes(new ChartSettings(theme), c);
            Assert.Equal(Color.Navy.ToArgb(), c.BackColor.ToArgb());
            Assert.Equal(Color.Red.ToArgb(), c.AxisX.MajorGridStyle.StrokeColor.ToArgb());
            Assert.Equal(3, c.AxisY.Style.StrokeWidth);
            // ResetAxes sets the loaded grid stroke back to null and moves the back colour away
            // from the loaded Navy.
            serializer.ResetAxes(c);
            Assert.Null(c.AxisX.MajorGridStyle.Stroke);
            Assert.NotEqual(Color.Navy.ToArgb(), c.BackColor.ToArgb());
        }

        [Fact]
        public void SvgImageHoldsTheLineThroughBothPoints()
        {
            var c = Chart(ChartType.Line, "X", 10, 20);
            var ms = new MemoryStream();
            // The export size equals the control size, so the chart's own Convert results are the
            // coordinates expected in the SVG.
            c.SaveImage(ms, ImageFormat.Svg, 400, 300);
            XNamespace ns = "http://www.w3.org/2000/svg";
            // A leading byte order mark is trimmed before parsing, and the root must be an svg
            // element in the SVG namespace.
            var svg = XDocument.Parse(System.Text.Encoding.UTF8.GetString(ms.ToArray()).TrimStart('\uFEFF')).Root;
            Assert.Equal(ns + "svg", svg.Name);
            var line = svg.Descendants(ns + "polyline").Single();
            // Points are space-separated x,y pairs parsed with the invariant culture, so a decimal
            // comma in the machine's culture cannot break them. Two data values must give exactly
            // two pairs, each matching Convert to one decimal place.
            var pts = line.Attribute("points").Value.Split(' ').Select(p => p.Split(',').Select(v => double.Parse(v, System.Globalization.CultureInfo.InvariantCulture)).ToArray()).ToArray();
            Assert.Equal(2, pts.Length);
            Assert.Equal(c.AxisX.Convert(0), pts[0][0], 1);
            Assert.Equal(c.AxisY.Convert(10), pts[0][1], 1);
            Assert.Equal(c.AxisX.Convert(1), pts[1][0], 1);
            Assert.Equal(c.AxisY.Convert(20), pts[1][1], 1);
        }

        [Fact]
        public void PngAndJpgImagesHaveTheGivenSize()
        {
            var c = Chart(ChartType.Column, null, 10, 20);
            foreach (var f in new[] { ImageFormat.Png, ImageFormat.Jpg })
            {
                var ms = new MemoryStream();
                // 320 by 200 differs from the control's 400 by 300, so the asserted size shows the
                // export follows the requested size.
                c.SaveImage(ms, f, 320, 200);
                ms.Position = 0;
                using (var img = System.Drawing.Image.FromStream(ms))
                {
                    Assert.Equal(new Size(320, 200), img.Size);
                    // The decoded RawFormat confirms that the stream holds the requested encoding.
                    Assert.Equal(f == ImageFormat.Png ? System.Drawing.Imaging.ImageFormat.Png : System.Drawing.Imaging.ImageFormat.Jpeg, img.RawFormat);
                }
            }
        }

        [Fact]
        public void DirectXModeDrawsWithGdiWhereDirect2DIsMissing()
        {
            var c = Chart(ChartType.Column, null, 10, 20);
            // A first draw lays the chart out so that At gives a pixel inside the second column:
            // it is 20 high, and 15 lies inside it.
            Draw(c).Dispose();
            var pt = At(c, 1, 15);
            Color gdi;
            using (var bmp = Draw(c))
                gdi = bmp.GetPixel(pt.X, pt.Y);
            // The GDI pixel must differ from the back colour, so the comparison below is made on
            // the bar and not on empty background.
            Assert.NotEqual(c.BackColor.ToArgb(), gdi.ToArgb());
            c.RenderMode = RenderMode.DirectX;
            // After switching to DirectX, the same pixel must have exactly the colour GDI drew.
            using (var bmp = Draw(c))
                Assert.Equal(gdi, bmp.GetPixel(pt.X, pt.Y));
        }

        [Fact]
        public void DateGroupsAddHeaderRowsBelowTheAxis()
        {
            var c = Chart(ChartType.Column, "D", 10, 20, 30, 40, 50, 60);
            Draw(c).Dispose();
            // GetPlotRect is reached through the IChart interface, and this bottom is taken before
            // any group provider is set.
            double bottom = ((IChart)c).GetPlotRect().Bottom;
            c.AxisX.GroupProvider = new DateTimeGroupProvider(c.AxisX);
            Draw(c).Dispose();
            // With DateTimeGroupProvider, the six dates 40 days apart get group rows under the
            // labels, which must lift the plot bottom by more than 20 pixels.
            Assert.True(((IChart)c).GetPlotRect().Bottom < bottom - 20);
        }

        [Fact]
        public void TextAnnotationIsCentredOnItsPoint()
        {
            var c = Chart(ChartType.LineSymbols, "X", 10, 20, 30, 40);
            var layer = new AnnotationLayer(c);
            // The text is centred on (2.5, 15) in data units, so it stretches to both sides of
            // that point.
            layer.Annotations.Add(new Text("Annotation text") { Attachment = AnnotationAttachment.DataCoordinate, Location = new PointF(2.5f, 15), TooltipText = "text" });
            var form = new Form { ClientSize = c.Size };
            form.Controls.Add(c);
            form.Show();
            Draw(c).Dispose();
            var pt = At(c, 2.5, 15);
            // 15 pixels left of and 3 above the anchor is still on the text, while 50 right and 3
            // below is beyond it.
            MouseMove(c, new Point(pt.X - 15, pt.Y - 3));
            Assert.False(c._trackTooltip);
            MouseMove(c, new Point(pt.X + 50, pt.Y + 3));
            Assert.True(c._trackTooltip);
            form.Dispose();
        }

        [Fact]
        public void AStyleSetForTheContentGoesToTheContentStyle()
        {
            var text = new Text("t");
            var font = new Font("Arial", 20);
            ((IStyleProvider)text).SetStyle(new _Style { Font = font, StrokePattern = new double[0] }, "Content");
            // The "Content" target name sent the style to ContentStyle, and Style kept a different
            // font.
            Assert.Same(font, text.ContentStyle.Font);
            Assert.NotSame(font, text.Style.Font);
        }
    }
}
