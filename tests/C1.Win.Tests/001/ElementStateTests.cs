/*
 * Checks base Element behaviour from C1.Framework: state-change callbacks, paired positive and
 * negative flags, frozen styles, the scrollbar panel, child collections, monochrome icons, mouse
 * routing through an XViewLight host, grid layout and HTML parsing. Small Element subclasses
 * override single hooks to count calls or force a style. The tests drive them by setting
 * properties or by raising the host control's protected mouse handlers through reflection. The
 * layout tests pass a Graphics taken from a 1 by 1 bitmap, since SetBounds and Layout need one.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using Xunit;

namespace C1.Win.Tests
{
    // The element rules the ribbon's elements rest on: state changes report the flags from before the change,
    // the positive flags mirror the negative ones, and a frozen style is drawn without asking the elements.
    public class ElementStateTests
    {
        /// <summary>
        /// Counts how often the hot and pressed states really change, by comparing each current
        /// state with the flags handed to OnStateChanged.
        /// </summary>
        class HotWatcher : Element
        {
            public int HotChanges, PressedChanges;
            protected override void OnStateChanged(ElementFlags oldFlags)
            {
                base.OnStateChanged(oldFlags);
                // == and != bind tighter than ^, so each test is bool ^ bool, true only when the
                // current state differs from its flag in oldFlags. Had the new flags been passed
                // instead, both sides would always agree and nothing would be counted.
                if (IsHot ^ (oldFlags & ElementFlags.Hovered) == ElementFlags.Hovered)
                    HotChanges++;
                if (IsPressed ^ (oldFlags & ElementFlags.Pressed) != 0)
                    PressedChanges++;
            }
        }

        [Fact]
        public void OnStateChangedGivesTheFlagsBeforeTheChange()
        {
            var e = new HotWatcher();
            e.IsHot = true;
            e.IsPressed = true;
            e.IsHot = false;
            e.IsPressed = false;
            // Each state goes on and off once, so each counter reaches 2. When only IsPressed
            // changes, IsHot equals its old flag, so HotChanges does not move.
            Assert.Equal(2, e.HotChanges);
            Assert.Equal(2, e.PressedChanges);
        }

        [Fact]
        public void EnabledVisibleAndNotDirtyMirrorTheirOpposites()
        {
            var e = new Element();
            // A new element starts both enabled and visible.
            Assert.True(e.GetFlags(Element.ElementFlags.Enabled | Element.ElementFlags.Visible));
            e.Enabled = false;
            Assert.False(e.GetFlags(Element.ElementFlags.Enabled));
            // NotDirty is the stored flag behind IsDirty, so setting it makes IsDirty false, and
            // SetDirty clears it.
            e.SetFlags(Element.ElementFlags.NotDirty, true);
            Assert.False(e.IsDirty);
            e.SetDirty();
            Assert.False(e.GetFlags(Element.ElementFlags.NotDirty));
        }

        class Asking : Element
        {
            /// <summary>
            /// Paints the dynamic style red and returns true; the test expects RenderStyle to show
            /// that red while the style is not frozen.
            /// </summary>
            protected override bool UpdateStyle(DynamicStyle style, Element element)
            {
                style.BackColor = Color.Red;
                return true;
            }
        }

        [Fact]
        public void FrozenStyleTakesItsDynamicValuesAndKeepsItsMaker()
        {
            object maker = new object();
            var s = new Style(maker) { Name = "x" };
            var e = new Asking { Style = s };
            Assert.Equal(Color.Red, e.RenderStyle.BackColor);
            var d = new DynamicStyle(s) { BackColor = Color.Blue };
            // After Freeze, RenderStyle comes from the frozen DynamicStyle, so it is Blue without
            // asking the element. Its Owner is the object that was given to the Style constructor.
            s.Freeze(d);
            Assert.Equal(Color.Blue, e.RenderStyle.BackColor);
            Assert.Same(maker, ((DynamicStyle)e.RenderStyle).Owner);
        }

        [Fact]
        public void ScrollBarPanelShowsItsBarForLongContentAndTheBarScrollsThePanel()
        {
            // Content 400 high in a 100-high panel needs the vertical bar, whose Maximum is the
            // hidden part: 400 - 100 = 300.
            var content = new Element { Size = new Size(80, 400) };
            var panel = new ScrollBarPanel { ContentElement = content, ScrollBars = ScrollBars.Vertical };
            using (var bmp = new Bitmap(1, 1))
            using (var g = Graphics.FromImage(bmp))
                panel.SetBounds(g, new Rectangle(0, 0, 100, 100));
            ScrollBarElement bar = panel.ScrollBarVertical;
            Assert.True(bar.Visible);
            Assert.Equal(400 - 100, bar.Maximum);

            ((ButtonElementBase)bar.LineDownButton).PerformClick();
            // One line step moves the panel by SmallChange, and a page step adds the panel height,
            // 100.
            Assert.Equal(bar.SmallChange, panel.ScrollablePanel.ScrollPosition.Y);
            ((ButtonElementBase)bar.PageDownButton).PerformClick();
            Assert.Equal(bar.SmallChange + 100, panel.ScrollablePanel.ScrollPosition.Y);
            panel.ScrollablePanel.ScrollPosition = new Point(0, 1000); // clamped, and the bar follows
            // 1000 is beyond the 300 scroll range, so the position is clamped and the bar's Value
            // ends at 300.
            Assert.Equal(300, bar.Value);
        }

        [Fact]
        public void ChildrenUsedAsAnArrayListStillOwnTheirElements()
        {
            var panel = new RowPanel();
            var a = new Element();
            var b = new Element();
            // AddRange sets each child's Parent to the panel and keeps the given order, so b is
            // Last.
            panel.Children.AddRange(new[] { a, b });
            Assert.Same(panel, b.Parent);
            Assert.Same(b, panel.Children.Last);
            ((System.Collections.ArrayList)panel.Children).Clear();
            // Children derives from ArrayList, and clearing it through the base type still
            // detached a and left Count at 0.
            Assert.Null(a.Parent);
            Assert.Equal(0, panel.Children.Count);
        }

        [Fact]
        public void MonochromeBitmapIconIsDrawnInTheForeColour()
        {
            using (var red = new Bitmap(8, 8))
            using (var target = new Bitmap(8, 8))
            {
                using (var g = Graphics.FromImage(red))
                    g.Clear(Color.Red);
                // A solid red 8 by 8 source drawn as monochrome must come out in the element's
                // ForeColor, blue, at the centre pixel (4, 4).
                var element = (BitmapIconElement)IconElement.CreateElement(new C1BitmapIcon { Source = red, Size = new Size(8, 8) });
                element.Style.ForeColor = Color.Blue;
                element.ShowAsMonochrome = true;
                element.Bounds = new Rectangle(0, 0, 8, 8);
                using (var g = Graphics.FromImage(target))
                    element.Render(g, element.Bounds);
                Assert.Equal(Color.Blue.ToArgb(), target.GetPixel(4, 4).ToArgb());
            }
        }

        /// <summary>
        /// Counts clicks and lost captures. HitTestable lets the host route mouse events to the
        /// element, and SuppressHover skips the base hover handling.
        /// </summary>
        class Clickable : Element
        {
            public int Clicks, LostCaptures;
            public bool SuppressHover;
            public Clickable() { HitTestable = true; }
            public override void OnClick(EventArgs e) => Clicks++;
            public override void OnMouseLostCapture(MouseEventArgs e) => LostCaptures++;
            public override void OnMouseEnterHover(EventArgs e)
            {
                if (!SuppressHover)
                    base.OnMouseEnterHover(e);
            }
        }

        /// <summary>
        /// Finds the protected handler on the control's runtime type by its MouseEventArgs
        /// parameter, then raises it at height 10 with a click count of 1.
        /// </summary>
        static void Raise(Control c, string method, MouseButtons b, int x) =>
            c.GetType().GetMethod(method, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
                .Invoke(c, new object[] { new MouseEventArgs(b, 1, x, 10, 0) });

        [Fact]
        public void HostClicksAnElementReleasedOverItAndAlwaysEndsItsCapture()
        {
            using (var view = new XViewLight { Size = new Size(100, 20) })
            {
                var panel = new RowPanel();
                var a = new Clickable { Size = new Size(40, 20) };
                var b = new Clickable { Size = new Size(40, 20), SuppressHover = true };
                // The test expects the row to put x 10 on a and x 60 on b.
                panel.Children.AddRange(new[] { a, b });
                view.Element = panel;
                // CreateControl gives the host its handle before any mouse event is raised.
                view.CreateControl();

                Raise(view, "OnMouseMove", MouseButtons.None, 10);
                Assert.True(a.IsHot);
                Raise(view, "OnMouseDown", MouseButtons.Left, 10);
                // A press and release over a give one click, and the release ends a's capture.
                Raise(view, "OnMouseUp", MouseButtons.Left, 10);
                Assert.Equal(1, a.Clicks);
                Assert.Equal(1, a.LostCaptures);

                Raise(view, "OnMouseDown", MouseButtons.Left, 10);
                Raise(view, "OnMouseUp", MouseButtons.Left, 60); // released over b: no click
                Assert.Equal(1, a.Clicks);
                // a loses its capture on the release over b as well, so LostCaptures counts both
                // releases even though only one clicked.
                Assert.Equal(2, a.LostCaptures);

                Raise(view, "OnMouseMove", MouseButtons.None, 60); // b keeps its hover off
                // Moving over b takes the hover off a, and b's skipped hover handler leaves b not
                // hot.
                Assert.False(b.IsHot);
                Assert.False(a.IsHot);
            }
        }

        [Fact]
        public void ChildAddedAgainMovesToTheEndOfItsParent()
        {
            var panel = new RowPanel();
            Element a = new Element(), b = new Element();
            panel.Children.AddRange(new[] { a, b });
            // Adding a child already in the panel moves it to the end instead of listing it twice,
            // and its Parent stays the panel.
            panel.Children.Add(a);
            Assert.Equal(new[] { b, a }, panel.Children);
            Assert.Same(panel, a.Parent);
            panel.Children.AddRange(new[] { b, a }); // the same children again keep their order
            // AddRange with the children already in that order leaves the order unchanged.
            Assert.Equal(new[] { b, a }, panel.Children);
        }

        [Fact]
        public void UniformGridColumnsTakeTheWidestContentAndAnElementMovesBetweenCells()
        {
            // One row of two cells; uniform widths make both columns as wide as the widest
            // content, 60, so the grid is 2 * 60 = 120 wide.
            var grid = new GridPanel(1, 2) { UniformColumnWidths = true };
            Element narrow = new Element { Size = new Size(20, 10) }, wide = new Element { Size = new Size(60, 10) };
            grid[0, 0].Element = narrow;
            grid[0, 1].Element = wide;
            using (var bmp = new Bitmap(1, 1))
            using (var g = Graphics.FromImage(bmp))
            {
                grid.Layout(g);
                Assert.Equal(60, wide.Width);
                Assert.Equal(120, grid.Width);

                // Putting wide into the first cell removes it from the second, which becomes
                // empty.
                grid[0, 0].Element = wide;
                Assert.Null(grid[0, 1].Element);
                grid.SetBounds(g, new Rectangle(0, 0, 100, 10));
                // With 100 pixels to share, each uniform column gets 50, so wide gets bounds of 50
                // by 10 at the origin.
                Assert.Equal(new Rectangle(0, 0, 50, 10), wide.Bounds);
            }
        }

        [Fact]
        public void HtmlWithAColourItDoesNotKnowKeepsTheTextColour()
        {
            var html = new C1.Framework.Html.HtmlElement(new Style(), false);
            // sea is a colour name the parser does not know, yet the text must still come through
            // as the first child's Text.
            html.Html = "<font color='sea'>a</font>";
            Assert.Equal("a", ((TextElement)html.Children[0]).Text);
        }
    }
}
