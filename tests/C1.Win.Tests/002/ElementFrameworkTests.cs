/*
 * Checks the element framework on its own: layout panels, hit testing, style resolution, a button
 * element driven through its host view, XView sizing and scrolling, theme style collections and
 * HTML layout. Elements are measured against a Graphics over a 1x1 bitmap, so layout needs no
 * window. Each test builds an element tree, calls Layout or SetBounds, and then checks sizes,
 * bounds, styles or counts. Raise calls protected Control handlers by reflection to feed input to
 * the view under test.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Themes;
using Xunit;

namespace C1.Win.Tests
{
    using ButtonElement = C1.Framework.ButtonElement; // C1.Win.Input has a global ButtonElement of its own

    // The element framework of C1.Win (C1.Framework, C1.Win.Themes) that the Input and Ribbon controls are built on.
    public class ElementFrameworkTests
    {
        static Graphics ScreenGraphics() => Graphics.FromImage(new Bitmap(1, 1));

        [Fact]
        public void StackPanelLaysOutARowWithPaddingAndSpacingAndAlignsIt()
        {
            // Padding 2 and spacing 3 around a 10-wide and a 20-wide child. So b starts at 2 + 10
            // + 3 = 15, and both children take the row height of 8, even though b asked for 6.
            var row = new StackPanel { Orientation = Orientation.Horizontal, Style = new Style { Padding = new Thickness(2), ChildSpacing = new Size(3, 3) } };
            var a = new Element { Size = new Size(10, 8) };
            var b = new Element { Size = new Size(20, 6) };
            row.Children.Add(a);
            row.Children.Add(b);
            using (var g = ScreenGraphics())
            {
                row.Layout(g);
                Assert.Equal(new Size(2 + 10 + 3 + 20 + 2, 2 + 8 + 2), row.Size);
                Assert.Equal(new Rectangle(2, 2, 10, 8), a.Bounds);
                Assert.Equal(new Rectangle(15, 2, 20, 8), b.Bounds);

                // With Far alignment in a width of 60, the children span 10 + 3 + 20 = 33, so a
                // moves to 100 + 60 - 2 - 33 = 125.
                row.Style.HorizontalAlignment = Alignment.Far;
                row.SetBounds(g, new Rectangle(100, 0, 60, 12));
                Assert.Equal(new Rectangle(100 + 60 - 2 - 33, 2, 10, 8), a.Bounds);
            }
        }

        [Fact]
        public void DockPanelDocksInOrderAndTheFillChildTakesTheRest()
        {
            // Border 1 plus padding 2 insets the children by 3 on each side, which leaves 94x34
            // inside a 100x40 panel.
            var panel = new DockPanel { Style = new Style { Border = new Thickness(1), Padding = new Thickness(2) } };
            var left = new Element { Width = 20 };
            var top = new Element { Height = 5 };
            var fill = new Element();
            // Docking follows the order of adding. Left takes the full inner height of 34 at x 3;
            // Top then gets the remaining width of 74 from x 23; Fill gets 74 x (34 - 5) = 29 at y
            // 8.
            panel.AddChild(left, DockStyle.Left);
            panel.AddChild(top, DockStyle.Top);
            panel.AddChild(fill, DockStyle.Fill);
            using (var g = ScreenGraphics())
                panel.SetBounds(g, new Rectangle(0, 0, 100, 40));
            Assert.Equal(new Rectangle(3, 3, 20, 34), left.Bounds);
            Assert.Equal(new Rectangle(23, 3, 74, 5), top.Bounds);
            Assert.Equal(new Rectangle(23, 8, 74, 29), fill.Bounds);
        }

        [Fact]
        public void GridPanelSizesFixedAutoSharedAndHiddenBandsAndSpansCells()
        {
            var grid = new GridPanel();
            grid.Rows.Add();
            grid.Rows.Add();
            ((GridRow)grid.Rows[1]).AutoHeight = false;
            for (int i = 0; i < 4; i++)
                grid.Columns.Add();
            grid.Columns[0].Width = 16;
            // Column 1 ends as wide as the icon (10), and column 2 gets the rest: 100 - 16 - 10 =
            // 74.
            grid.Columns[1].Width = -1;
            // The hidden fourth column takes no width.
            grid.Columns[3].Visible = false;
            var icon = new Element { Size = new Size(10, 8) };
            var text = new Element { Size = new Size(30, 12) };
            grid[0, 1].Element = icon;
            grid[0, 2].Element = text;
            grid[0, 0].Element = new Element();
            // Spanning both rows gives this cell the grid's full height of 40.
            grid[0, 0].RowSpan = 2;
            using (var g = ScreenGraphics())
                grid.SetBounds(g, new Rectangle(0, 0, 100, 40));

            Assert.Equal(new Rectangle(0, 0, 16, 40), grid[0, 0].Element.Bounds);
            Assert.Equal(new Rectangle(16, 0, 10, 12), icon.Bounds);
            Assert.Equal(new Rectangle(26, 0, 74, 12), text.Bounds);
            // An element placed in a cell becomes a child of its row element.
            Assert.Same(grid.Rows[0], text.Parent);
        }

        [Fact]
        public void HitTestFindsTheDeepestHitTestableVisibleElement()
        {
            var root = new DockPanel { HitTestable = true };
            var button = new DockPanel { HitTestable = true, Width = 50 };
            var text = new TextElement("x");
            root.AddChild(button, DockStyle.Left);
            button.AddChild(text, DockStyle.Fill);
            using (var g = ScreenGraphics())
                root.SetBounds(g, new Rectangle(0, 0, 100, 20));

            // At (10, 10) the button, not the text inside it, is returned, and at (80, 10) only
            // the root is hit.
            Assert.Same(button, root.HitTest(new Point(10, 10)));
            Assert.Same(root, root.HitTest(new Point(80, 10)));
            // A point outside the root returns null.
            Assert.Null(root.HitTest(new Point(150, 10)));
            button.Visible = false;
            // A hidden element is skipped, so the hit falls back to the root.
            Assert.Same(root, root.HitTest(new Point(10, 10)));
        }

        class NamedStyleOwner : DockPanel
        {
            /// <summary>
            /// Returning true changes only styles named Glyph, coloured by the pressed state; every
            /// other style is left as it was.
            /// </summary>
            protected override bool UpdateStyle(DynamicStyle style, Element element)
            {
                if (style.Name != "Glyph")
                    return false;
                style.ForeColor = IsPressed ? Color.Green : Color.Orange;
                return true;
            }
        }

        [Fact]
        public void RenderStyleFollowsStateSubStylesParentsAndNamedStyles()
        {
            // The text has no style of its own, so it takes ForeColor from its parent and from the
            // parent's Hot and Disabled sub-styles.
            var owner = new NamedStyleOwner { Style = new Style { ForeColor = Color.Red, Hot = new Style { ForeColor = Color.Blue }, Disabled = new Style { ForeColor = Color.Gray } } };
            var text = new TextElement("a");
            var glyph = new Element { Style = new Style("Glyph") };
            owner.Children.Add(text);
            owner.Children.Add(glyph);

            Assert.Equal(Color.Red, text.RenderStyle.ForeColor);
            owner.IsHot = true;
            Assert.Equal(Color.Blue, text.RenderStyle.ForeColor);
            // Disabled wins over Hot, since the owner is still hot at this point.
            owner.Enabled = false;
            Assert.Equal(Color.Gray, text.RenderStyle.ForeColor);
            Assert.False(text.IsEnabled);

            Assert.Equal(Color.Orange, glyph.RenderStyle.ForeColor);
            owner.IsPressed = true;
            Assert.Equal(Color.Green, glyph.RenderStyle.ForeColor);
        }

        static void Raise(Control c, string name, EventArgs e)
        {
            // The handler is looked up on Control with the exact argument type. Invoke still
            // dispatches virtually, so the view's override runs.
            typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { e.GetType() }, null).Invoke(c, new object[] { e });
        }

        [Fact]
        public void ButtonElementIsClickedThroughItsHostByMouseAndKeyboard()
        {
            // The button is docked left with a width of 40, so x = 10 lies on it and x = 80 does
            // not.
            using (var view = new XViewLight { Size = new Size(100, 20) })
            {
                var root = new DockPanel();
                var button = new C1.Framework.ButtonElement { Focusable = true, Width = 40 }; // 002 has a global ButtonElement of its own
                root.AddChild(button, DockStyle.Left);
                view.Element = root;
                int clicks = 0;
                button.Click += (s, e) => clicks++;

                Raise(view, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, 10, 10, 0));
                Assert.True(button.IsHot);
                // Pressing makes the button pressed, captured and focused all at once.
                Raise(view, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
                Assert.True(button.IsPressed);
                Assert.Same(button, view.CapturedElement);
                Assert.Same(button, view.FocusedElement);
                Raise(view, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
                Assert.Equal(1, clicks);
                Assert.False(button.IsPressed);
                Assert.Null(view.CapturedElement);

                // released away from the button: no click
                Raise(view, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 10, 10, 0));
                // Leaving the button while it is captured clears IsHot, and releasing it there
                // gives no click.
                Raise(view, "OnMouseMove", new MouseEventArgs(MouseButtons.Left, 0, 80, 10, 0));
                Assert.False(button.IsHot);
                Raise(view, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 80, 10, 0));
                Assert.Equal(1, clicks);

                // Space on the focused element clicks it. A disabled button ignores PerformClick.
                Raise(view, "OnKeyDown", new KeyEventArgs(Keys.Space));
                Assert.Equal(2, clicks);
                button.Enabled = false;
                button.PerformClick();
                Assert.Equal(2, clicks);
            }
        }

        [Fact]
        public void XViewSizesItselfToItsElementOrScrollsALargerOne()
        {
            using (var view = new XView())
            {
                // Padding 1 turns the 30x10 child into a 32x12 row.
                var row = new RowPanel { Style = new Style { Padding = new Thickness(1) } };
                row.Children.Add(new Element { Size = new Size(30, 10) });
                view.Element = row;
                view.AutoSizeElement = AutoSizeElement.Both;
                Assert.Equal(new Size(32, 12), view.ClientSize);

                view.AutoSizeElement = AutoSizeElement.None;
                view.ClientSize = new Size(20, 12);
                view.ScrollSize = new Size(100, 12);
                // The target spans 50..60 in a 20-wide client, so it scrolls until its right edge
                // meets the client's: 60 - 20 = 40.
                view.ScrollIntoView(new Rectangle(50, 0, 10, 10));
                Assert.Equal(new Point(40, 0), view.ScrollPosition);
                // After this call the row is shifted by the scroll offset to -40, and its child
                // sits at -40 + 1 = -39.
                view.HitTest(Point.Empty);
                Assert.Equal(new Rectangle(-40, 0, 100, 12), row.Bounds);
                Assert.Equal(-39, row.Children[0].Bounds.X);
            }
        }

        /// <summary>
        /// Values are stored by property name. Parent returns the owner only for the sub-style
        /// named Hot, so Hot takes the values it lacks from the collection that holds it.
        /// </summary>
        class ItemStyle : BaseC1FrameworkStyle
        {
            public ItemStyle() { Back = Color.White; }
            public Color Back { get => (Color)GetProperty("Back"); set => SetProperty(value, "Back"); }
            public Color ForeColor { get => (Color)GetProperty("ForeColor"); set => SetProperty(value, "ForeColor"); }
            public Thickness Padding { get => (Thickness)GetProperty("Padding"); set => SetProperty(value, "Padding"); }
            public ItemStyle Hot { get => (ItemStyle)GetProperty("Hot"); set => SetProperty(value, "Hot"); }
            protected override StyledPropertyCollection Parent => Name == "Hot" ? Owner : null;
        }

        class ItemProvider : BaseThemeProvider
        {
            public ItemProvider()
            {
                // ForeColor is set only on the top-level collection, and Hot stays empty, so Hot
                // inherits Black.
                var styles = new ItemStyle { ForeColor = Color.Black };
                styles.Hot = new ItemStyle();
                CurrentTheme = styles;
            }
        }

        [Fact]
        public void ThemeStylesKeepDefaultsInheritFromTheirParentAndReportChanges()
        {
            var provider = new ItemProvider();
            var styles = (ItemStyle)provider.CurrentTheme;
            int changes = 0;
            provider.PropertyChanged += (s, e) => changes++;
            // Values set while the provider is constructed still count as defaults.
            Assert.True(styles.IsDefault);
            Assert.Equal(Color.Black, styles.Hot.ForeColor);

            styles.ForeColor = Color.Red;
            styles.Hot.Padding = new Thickness(3);
            Assert.Equal(Color.Red, styles.Hot.ForeColor);
            Assert.False(styles.IsDefault);
            // Each of the two setters raises one PropertyChanged through the provider.
            Assert.Equal(2, changes);

            var target = new Style();
            // The copy includes the inherited Red as well as Hot's own Padding of 3.
            styles.Hot.ApplyToStyle(target);
            Assert.Equal(Color.Red, target.ForeColor);
            Assert.Equal(new Thickness(3), target.Padding);

            // Reset returns to the constructor values: Hot again inherits Black, and Back is
            // White.
            styles.Reset();
            Assert.True(styles.IsDefault);
            Assert.Equal(Color.Black, styles.Hot.ForeColor);
            Assert.Equal(Color.White, styles.Hot.Back);
        }

        [Fact]
        public void HtmlElementLaysOutStyledWordsLineBreaksImagesAndTableCells()
        {
            var image = new Bitmap(16, 16);
            // The key k maps to the bitmap, while the second image's source none has no entry.
            var html = new C1.Framework.Html.HtmlElement(new Style(), false) { ImageDictionary = new System.Collections.Hashtable { ["k"] = image } };
            html.Html = "<b>Big</b> <font color='red'>red&amp;co</font><br><img src='k'><img src='none'><table><tr><td>A</td><td>B</td></tr></table>";
            using (var g = ScreenGraphics())
                html.Layout(g);
            var runs = html.Children;
            // The second run keeps its leading space, and &amp; is decoded to &.
            Assert.Equal(new[] { "Big", " red&co" }, new[] { ((TextElement)runs[0]).Text, ((TextElement)runs[1]).Text });
            Assert.True(runs[0].Style.Font.Bold);
            Assert.Equal(Color.Red, runs[1].Style.ForeColor);
            Assert.Equal(runs[0].Bounds.Right, runs[1].Left);
            var img = html.Children[3]; // after the line break; the unknown image is left out
            Assert.Same(image, ((ImageElement)img).Image);
            Assert.True(img.Top >= runs[0].Bounds.Bottom);
            var row = html.Children[4];
            Assert.Equal(5, html.Children.Count);
            Assert.True(row.Top >= img.Bounds.Bottom);
            // Table cells are laid out side by side, each holding its text as a child.
            Assert.True(row.Children[1].Left >= row.Children[0].Bounds.Right);
            Assert.Equal("B", ((TextElement)row.Children[1].Children[0]).Text);
        }
    }
}
