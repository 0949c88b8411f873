/*
 * Tests the two hierarchical charts on one flat list of five leaves in three groups: x holds A and
 * B (30), y holds C and D (45), and z holds E (8), 83 in all. Draw sizes a chart to 400 by 300 and
 * renders it to a bitmap. NodeRendered reports each drawn node's rectangle, which the tree map
 * tests use to check areas and to find click points. The Click subclasses feed OnMouseClick: a
 * left click drills into a group and a right click goes back up.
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
    public class TreeChartTests
    {
        class Node
        {
            public string Name { get; set; }
            public string Group { get; set; }
            public double Value { get; set; }
            public List<Node> Kids { get; set; }
        }

        class ClickSunburst : Sunburst
        {
            /// <summary>
            /// Truncates the double coordinates to whole pixels, as mouse events carry them.
            /// </summary>
            public void Click(_Point pt, MouseButtons b) { OnMouseClick(new MouseEventArgs(b, 1, (int)pt.X, (int)pt.Y, 0)); }
        }

        class ClickTreeMap : TreeMap
        {
            public void Click(PointF pt, MouseButtons b) { OnMouseClick(new MouseEventArgs(b, 1, (int)pt.X, (int)pt.Y, 0)); }
        }

        static List<Node> Flat()
        {
            return new List<Node> { new Node { Group = "x", Name = "A", Value = 10 }, new Node { Group = "x", Name = "B", Value = 20 },
                new Node { Group = "y", Name = "C", Value = 30 }, new Node { Group = "y", Name = "D", Value = 15 }, new Node { Group = "z", Name = "E", Value = 8 } };
        }

        static void Draw(Control c)
        {
            c.Size = new Size(400, 300);
            c.DrawToBitmap(new Bitmap(400, 300), new Rectangle(0, 0, 400, 300));
        }

        [Fact]
        public void SunburstDrillsDownIntoAGroupAndBackUp()
        {
            // BindingName "Group,Name" makes two levels, groups above leaves, and the legend lists
            // only the level shown.
            var s = new ClickSunburst { DataSource = Flat(), Binding = "Value", BindingName = "Group,Name", Drilldown = true };
            Draw(s);
            Assert.Equal(new[] { "x", "y", "z" }, ((IPieChart)s).GetLegendLabels());
            // the inner ring holds the groups; x (30 of 83) starts at the left and runs clockwise
            double a = Math.PI * (1 + 30.0 / 83), r = 0.25 * s._renderer.Radius;
            var c = s._renderer.CenterPoint;
            s.Click(new _Point(c.X + r * Math.Cos(a), c.Y + r * Math.Sin(a)), MouseButtons.Left);
            Draw(s);
            Assert.Equal(new[] { "A", "B" }, ((IPieChart)s).GetLegendLabels());
            // Just above the left end of the horizontal through the center is where A begins.
            // After the drill-down A runs out past 0.9 of the radius, so the hit is exact.
            Assert.Equal(0, s.HitTest(new Point((int)(c.X - 0.9 * s._renderer.Radius), (int)c.Y - 10)).Distance); // A fills the radius
            // A right click, here at the center, goes back up to the groups.
            s.Click(c, MouseButtons.Right);
            Draw(s);
            Assert.Equal(new[] { "x", "y", "z" }, ((IPieChart)s).GetLegendLabels());
        }

        [Theory]
        [InlineData(TreeMapType.Squarified)]
        [InlineData(TreeMapType.Horizontal)]
        [InlineData(TreeMapType.Vertical)]
        public void TreeMapAreasAreProportionalToTheValuesAndFillTheChart(TreeMapType type)
        {
            var t = new TreeMap { DataSource = Flat(), Binding = "Value", BindingName = "Name", ChartType = type };
            var areas = new Dictionary<string, double>();
            // The dictionary is keyed by name, so the last render of each leaf wins.
            t.NodeRendered += (s, e) => areas[((Node)e.Item).Name] = e.Width * e.Height;
            Draw(t);
            // Precision 3 compares to three decimal places. The areas must fill all 120000 pixels,
            // and each share is 120000 · value / 83; for example, C gets 120000 · 30 / 83 ≈
            // 43373.494.
            Assert.Equal(400 * 300, areas.Values.Sum(), 3);
            foreach (var n in Flat())
                Assert.Equal(400 * 300 * n.Value / 83, areas[n.Name], 3);
        }

        [Fact]
        public void TreeMapHitTestsANodeAndDrillsDownIntoItsChildren()
        {
            var t = new ClickTreeMap { DataSource = Flat(), Binding = "Value", BindingName = "Group,Name" };
            var drawn = new List<Tuple<object, PointF>>();
            t.NodeRendered += (s, e) => drawn.Add(Tuple.Create(e.Item, new PointF((float)(e.X + e.Width / 2), (float)(e.Y + e.Height / 2))));
            // Leaves show their name; any other item, a group here, shows as "group".
            Func<string> names = () => string.Join(",", drawn.Select(d => d.Item1 is Node ? ((Node)d.Item1).Name : "group"));
            Draw(t);
            Assert.Equal("group,group,group", names());
            var y = drawn[0].Item2; // the largest group first: C and D
            // Hit-testing a group gives its leaves as the item.
            Assert.Equal(new[] { "C", "D" }, ((IEnumerable<object>)t.HitTest(Point.Round(y)).Item).Cast<Node>().Select(n => n.Name));

            t.Click(y, MouseButtons.Left);
            drawn.Clear();
            Draw(t);
            // drawn is not cleared between the two draws, so C,D appearing twice proves the second
            // paint still shows the drilled group.
            Draw(t); // a repaint keeps the view
            Assert.Equal("C,D,C,D", names());
            t.Click(y, MouseButtons.Right);
            drawn.Clear();
            Draw(t);
            Assert.Equal("group,group,group", names());
        }

        [Fact]
        public void TreeMapSelectsTheClickedNodeAndFramesIt()
        {
            // SelectionMode Point lets a click select one node.
            var t = new ClickTreeMap { DataSource = Flat(), Binding = "Value", BindingName = "Name", SelectionMode = ChartSelectionMode.Point };
            var rects = new Dictionary<string, RectangleF>();
            t.NodeRendered += (s, e) => rects[((Node)e.Item).Name] = new RectangleF((float)e.X, (float)e.Y, (float)e.Width, (float)e.Height);
            Draw(t);
            var d = rects["D"];
            t.Click(new PointF(d.X + d.Width / 2, d.Y + d.Height / 2), MouseButtons.Left);
            Assert.Equal("D", ((Node)t.SelectedItem).Name);
            var bmp = new Bitmap(400, 300);
            t.DrawToBitmap(bmp, new Rectangle(0, 0, 400, 300));
            // The pixel 2 inside D's left edge at mid-height is black, the frame drawn around the
            // selected node.
            Assert.Equal(Color.Black.ToArgb(), bmp.GetPixel((int)d.X + 2, (int)(d.Y + d.Height / 2)).ToArgb());
        }
    }
}
