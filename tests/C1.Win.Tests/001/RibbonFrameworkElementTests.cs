/*
 * Tests the framework elements that the ribbon is built on: radio and check buttons, a timed
 * repeat button, flow, stack and scrollable panels, and a wrapping paragraph. Sizes and positions
 * are measured by calling Layout with a Graphics made from a 1×1 bitmap, so no visible control is
 * needed except for the repeat button. That button is placed in an XViewLight, which is given
 * protected mouse calls through reflection and pumped with Application.DoEvents so its timer can
 * tick.
 */
using System;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using C1.Framework;
using Xunit;

namespace C1.Win.Tests
{
    // The elements of C1.Framework that the ribbon's toggles, check boxes, tabs, scroll/spin buttons and group
    // content are built on.
    public class RibbonFrameworkElementTests
    {
        /// <summary>
        /// Looks up a non-public instance method by name whose single parameter has e's runtime
        /// type, and invokes it. If no such method exists, GetMethod returns null and the Invoke
        /// call throws.
        /// </summary>
        static void Raise(Control c, string method, EventArgs e) =>
            c.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });

        [Fact]
        public void RadioButtonsOfARowKeepOneChecked()
        {
            // Both radio buttons sit in the same RowPanel, and the test expects checking one to
            // uncheck the other.
            var row = new RowPanel();
            var a = new RadioButtonElement();
            var b = new RadioButtonElement();
            row.Children.Add(a);
            row.Children.Add(b);
            int clicks = 0;
            b.Click += (s, e) => clicks++;

            a.PerformClick();
            b.PerformClick();
            Assert.True(b.Checked);
            Assert.False(a.Checked);
            b.PerformClick(); // a checked radio button stays checked
            Assert.True(b.Checked);
            // Click fires on both of b's clicks, including the one that leaves it checked, so the
            // count is 2.
            Assert.Equal(2, clicks);
        }

        class GlyphElement : CheckButtonElement
        {
            /// <summary>
            /// Returns a 13×13 bitmap so that this subclass has a glyph of its own.
            /// </summary>
            protected override Image GetCheckboxImage() => new Bitmap(13, 13);
        }

        [Fact]
        public void CheckButtonTogglesAndShowsItsBoxOnlyWhenItHasAGlyph()
        {
            var check = new CheckButtonElement();
            int changes = 0;
            check.CheckedChanged += (s, e) => changes++;
            check.PerformClick();
            Assert.Equal(CheckState.Checked, check.CheckState);
            check.PerformClick();
            Assert.False(check.Checked);
            Assert.Equal(2, changes);

            var glyph = new GlyphElement();
            using (var g = Graphics.FromImage(new Bitmap(1, 1)))
            {
                // The check box image's visibility is settled during Layout, so both elements are
                // laid out before it is read.
                check.Layout(g);
                glyph.Layout(g);
            }
            Assert.False(check.CheckboxImageElement.Visible); // no glyph of its own (toggle buttons, backstage tabs)
            Assert.True(glyph.CheckboxImageElement.Visible);
        }

        [Fact]
        public void RepeatButtonClicksWhilePressedAndStopsOnRelease()
        {
            using (var view = new XViewLight { Size = new Size(60, 20) })
            {
                // The button waits a 20 ms Delay before repeating, then clicks every 10 ms.
                var button = new RepeatButtonElement { Delay = 20, Interval = 10, Size = new Size(40, 20) };
                view.Element = button;
                view.CreateControl();
                int clicks = 0;
                button.Click += (s, e) => clicks++;

                // The mouse is moved over the button first, at (10,10) inside its 40×20 area,
                // before the press, so the view has it under the pointer.
                Raise(view, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 10, 10, 0));
                Raise(view, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
                Assert.Equal(1, clicks);
                var watch = Stopwatch.StartNew();
                // Messages are pumped for up to 3 seconds so the repeat timer can deliver at least
                // two more clicks.
                while (clicks < 3 && watch.ElapsedMilliseconds < 3000)
                    Application.DoEvents();
                Assert.True(clicks >= 3);

                Raise(view, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
                int released = clicks;
                watch.Restart();
                // Pumping for 100 ms after the release must add no clicks.
                while (watch.ElapsedMilliseconds < 100)
                    Application.DoEvents();
                Assert.Equal(released, clicks);
            }
        }

        [Fact]
        public void FlowPanelStacksItemsInColumnsOfItsHeight()
        {
            var flow = new FlowPanel { Style = new Style { ChildSpacing = new Size(2, 2) } };
            flow.Height = 66; // three 20-pixel items and two spacings per column
            var items = new Element[4];
            for (int i = 0; i < 4; i++)
                flow.Children.Add(items[i] = new Element { Size = new Size(i == 3 ? 30 : 40, 20) });
            using (var g = Graphics.FromImage(new Bitmap(1, 1)))
                flow.Layout(g);
            // Three 20-pixel items plus two 2-pixel gaps fill 64 of the 66 pixels. The third item
            // therefore sits at y 44, which is 2·(20+2).
            Assert.Equal(new Rectangle(0, 44, 40, 20), items[2].Bounds);
            // The fourth item would need 86 pixels, so it starts a new column at x 40+2 = 42.
            Assert.Equal(new Rectangle(42, 0, 30, 20), items[3].Bounds);
            // The width becomes 42+30 = 72, and the height stays at 66.
            Assert.Equal(new Size(72, 66), flow.Size);
        }

        [Fact]
        public void StackPanelMeasuresTheSpacingOfTheStyleItIsDrawnWith()
        {
            // Because IsHot is true, the Hot style's 4-pixel spacing is the one measured.
            var row = new StackPanel(new Style { Hot = new Style { ChildSpacing = new Size(4, 4) } }, true) { IsHot = true };
            var items = new[] { new Element { Size = new Size(10, 10) }, new Element { Size = new Size(10, 10) } };
            row.Children.AddRange(items);
            using (var g = Graphics.FromImage(new Bitmap(1, 1)))
                row.Layout(g);
            // The width is 10+4+10 = 24, which puts the second item at x 14.
            Assert.Equal(new Size(24, 10), row.Size);
            Assert.Equal(new Rectangle(14, 0, 10, 10), items[1].Bounds);
        }

        [Fact]
        public void ScrollableStackPanelShowsButtonsWhenItsContentIsLongerAndScrollsToAnItem()
        {
            var column = new ColumnPanel();
            var items = new Element[5];
            for (int i = 0; i < 5; i++)
                column.Children.Add(items[i] = new Element { Size = new Size(50, 20) });
            var stack = new ScrollableStackPanel { ContentElement = column, ButtonSize = 10, ScrollStep = 7 };
            stack.Size = new Size(50, 60); // room for 40 pixels of the 100 between the buttons
            using (var g = Graphics.FromImage(new Bitmap(1, 1)))
                stack.Layout(g);
            Assert.True(stack.ButtonNext.Visible);
            // The content is 5×20 = 100 pixels tall. Two 10-pixel buttons leave a 40-pixel view
            // starting at y 10.
            Assert.Equal(new Rectangle(0, 10, 50, 40), stack.ScrollablePanel.Bounds);

            stack.ButtonNext.PerformClick();
            // One click of the next button scrolls by one ScrollStep of 7.
            Assert.Equal(new Point(0, 7), stack.ScrollPosition);
            stack.EnsureVisible(items[4]);
            // Items[4] occupies 80 to 100 in the content. To show its bottom in a 40-pixel view,
            // the scroll position must be 100−40 = 60.
            Assert.Equal(new Point(0, 60), stack.ScrollPosition);
            // The item's y is the panel top (10) minus the scroll (60) plus its content offset
            // (80), which gives 30.
            Assert.Equal(new Rectangle(0, 10 - 60 + 80, 50, 20), items[4].Bounds);
            stack.ButtonNext.PerformClick(); // no further than the end
            // 60 is the largest scroll position, so a further click leaves it unchanged.
            Assert.Equal(new Point(0, 60), stack.ScrollPosition);
        }

        [Fact]
        public void ParagraphWrapsItsWordsAtItsWidth()
        {
            var paragraph = new ParagraphElement();
            paragraph.AddText("one two three");
            using (var g = Graphics.FromImage(new Bitmap(1, 1)))
            {
                paragraph.Layout(g);
                // Each of the three words becomes its own child element.
                Assert.Equal(3, paragraph.Children.Count);
                int oneLine = paragraph.Height;
                Element last = paragraph.Children[2];
                paragraph.Width = last.Bounds.Right - 1; // one pixel short of the whole line
                paragraph.Layout(g);
                Assert.Equal(2 * oneLine, paragraph.Height);
                // The last word wraps onto a second line, which starts at x 0 and doubles the
                // height.
                Assert.Equal(0, last.Bounds.X);
            }
        }
    }
}
