/*
 * Tests of the sample's Form1: each test builds the form, reads its two private FlexChart fields
 * through reflection, and calls its private click handlers with the form as sender. The assertions
 * check that each handler changes both charts in the same way, and the form is disposed at the end
 * of each test.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.Chart;
using C1.Win.Chart;
using FlexChart_Sample;
using Xunit;

namespace C1.Win.Tests
{
    public class Form1Tests
    {
        // Form1 as the program creates it, and its two charts
        static T Field<T>(Form1 f, string name)
        {
            // An unknown field name makes GetField return null, and GetValue then throws; a field
            // of another type fails at the cast.
            return (T)typeof(Form1).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
        }

        static void Call(Form1 f, string handler)
        {
            // Each handler receives the form as sender and EventArgs.Empty, so only handlers with
            // the (object, EventArgs) signature can be called this way.
            typeof(Form1).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(f, new object[] { f, EventArgs.Empty });
        }

        static FlexChart[] Charts(Form1 f)
        {
            return new[] { Field<FlexChart>(f, "c1FlexChart1"), Field<FlexChart>(f, "c1FlexChart2") };
        }

        [Fact]
        public void BothChartsAreBoundToTheData()
        {
            using (var f = new Form1())
            {
                foreach (var c in Charts(f))
                {
                    // Each chart is bound to 12 items with series Y1 and Y2, and dimension 0 of
                    // the first series holds 12 values.
                    Assert.Equal(12, ((IList)c.DataSource).Count);
                    Assert.Equal(new[] { "Y1", "Y2" }, c.Series.Select(s => s.Binding));
                    Assert.Equal(12, c.Series[0].GetValues(0).Length);
                }
                // Dimension 1 holds 1 to 12 on the first chart and is null on the second, whose
                // first x item is the padded text " Jan ".
                Assert.Equal(Enumerable.Range(1, 12).Select(i => (double)i), Charts(f)[0].Series[0].GetValues(1));
                Assert.Null(Charts(f)[1].Series[0].GetValues(1));
                Assert.Equal(" Jan ", Charts(f)[1].GetXItems()[0]);
            }
        }

        [Fact]
        public void ChangeDataPointChangesAValue()
        {
            using (var f = new Form1())
            {
                var c = Charts(f)[0];
                // A snapshot of both series' dimension-0 values, 24 numbers in all, is compared
                // after the handler has run.
                var before = c.Series[0].GetValues(0).Concat(c.Series[1].GetValues(0)).ToArray();
                for (int i = 0; i < 3; i++)
                    Call(f, "addDataPoint_Click");
                c.DrawToBitmap(new Bitmap(c.Width, c.Height), new Rectangle(0, 0, c.Width, c.Height));
                Assert.NotEqual(before, c.Series[0].GetValues(0).Concat(c.Series[1].GetValues(0)).ToArray());
            }
        }

        [Fact]
        public void ZeroLineHandlersToggleOriginAndZeroLine()
        {
            using (var f = new Form1())
            {
                // The first pair of calls sets Origin to 0 and turns ZeroLine on for both charts;
                // the second pair puts Origin back to NaN and ZeroLine off, so each handler
                // toggles.
                Call(f, "toggleZeroLinePosition_Click");
                Call(f, "toggleAxisZeroLineVisibility_Click");
                Assert.All(Charts(f), c => Assert.Equal(0, c.AxisX.Origin));
                Assert.All(Charts(f), c => Assert.True(c.AxisY.ZeroLine));
                Call(f, "toggleZeroLinePosition_Click");
                Call(f, "toggleAxisZeroLineVisibility_Click");
                Assert.All(Charts(f), c => Assert.True(double.IsNaN(c.AxisX.Origin)));
                Assert.All(Charts(f), c => Assert.False(c.AxisY.ZeroLine));
            }
        }

        [Fact]
        public void ToggleMajorGridFlipsTheGrid()
        {
            using (var f = new Form1())
            {
                // Only the first chart's state is read, so the assertion holds only if both charts
                // start with the same MajorGrid value.
                bool before = Charts(f)[0].AxisY.MajorGrid;
                Call(f, "toggleMajorGridVisibility_Click");
                Assert.All(Charts(f), c => Assert.Equal(!before, c.AxisY.MajorGrid));
            }
        }

        [Fact]
        public void ToggleChartTypeCyclesTheType()
        {
            using (var f = new Form1())
            {
                // Starting from the designer's type, the handler gives Bar, then Line.
                Call(f, "ToggleType_Click");
                Assert.All(Charts(f), c => Assert.Equal(ChartType.Bar, c.ChartType));
                Call(f, "ToggleType_Click");
                Assert.All(Charts(f), c => Assert.Equal(ChartType.Line, c.ChartType));
            }
        }

        [Fact]
        public void AddSeriesAddsTheNextY()
        {
            using (var f = new Form1())
            {
                // The added series is bound to Y3 and gets 12 values on both charts.
                Call(f, "AddSeries_Click");
                Assert.All(Charts(f), c => Assert.Equal("Y3", c.Series.Last().Binding));
                Assert.All(Charts(f), c => Assert.Equal(12, c.Series.Last().GetValues(0).Length));
            }
        }

        [Fact]
        public void ShowAxisLabelHidesTheLabels()
        {
            using (var f = new Form1())
            {
                // Setting Checked raises the box's own event, so no reflection is needed to reach
                // the handler.
                Field<CheckBox>(f, "checkBox1").Checked = false;
                Assert.All(Charts(f), c => Assert.False(c.AxisY.Labels || c.AxisX.Labels));
            }
        }

        [Fact]
        public void ResetMakesTheScaleAutomatic()
        {
            using (var f = new Form1())
            {
                var c = Charts(f)[0];
                // The designer starts Y at -60; after a reset, Min, Max and MajorUnit are NaN, and
                // the X axis is no longer reversed.
                Assert.Equal(-60, c.AxisY.Min);
                c.AxisX.Reversed = true;
                Call(f, "btnResetAxisScale_Click");
                Assert.True(double.IsNaN(c.AxisY.Min) && double.IsNaN(c.AxisY.Max) && double.IsNaN(c.AxisY.MajorUnit));
                Assert.False(c.AxisX.Reversed);
            }
        }

        [Fact]
        public void ChangeAxisStyleStylesTheAxes()
        {
            using (var f = new Form1())
            {
                Call(f, "SetCustomAxisStyle_Click");
                // Colours are compared by ToArgb because Color equality also compares whether a
                // colour is named, so DarkRed would not equal the same ARGB value.
                Assert.All(Charts(f), c => Assert.Equal(Color.DarkRed.ToArgb(), c.AxisY.Style.StrokeColor.ToArgb()));
                Assert.All(Charts(f), c => Assert.True(c.AxisX.Style.Font.Bold));
            }
        }
    }
}
