/*
 * Drives the ribbon's items on a real shown form by calling the controls' protected mouse and key
 * handlers through reflection, then checks the object model, the element tree and drawn or
 * on-screen pixels. Run builds a form whose ribbon has one tab, one group and a Copy button,
 * passes them to the test body under a trial licence state, and disposes the popups the body
 * opened. Click and Press move the real cursor, then send move, down and up in that order; Press
 * also sets the static button state. Pump runs queued messages after input so layout and popups
 * settle before the assertions.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;
using GrapeCity.Common;
using Xunit;

namespace C1.Win.Tests
{
    // The ribbon's features on a shown form, driven with the mouse as a user does (the cursor is moved there too:
    // ribbon buttons check that it is over their window).
    [Collection("Licensing")]
    public class RibbonFeatureTests
    {
        /// <summary>
        /// The optional form lets a test supply a C1RibbonForm; whichever form is used is disposed
        /// by the using block, together with the ribbon placed among its controls. The ribbon is
        /// added before the body runs, so the body can add tabs, groups or items, and it must call
        /// Show itself.
        /// </summary>
        static void Run(Action<Form, C1Ribbon, RibbonGroup> test, Form form = null)
        {
            // Open forms are recorded before anything is shown, so the cleanup can tell the forms
            // this test created (menus, drop-downs) from those already open, which it leaves
            // alone.
            Form[] before = Application.OpenForms.Cast<Form>().ToArray();
            // Usings dispose in reverse order, so the form is disposed first and the licence state
            // is still held while that happens.
            using (new LicenseState(ActivationState.TrialActivated))
            using (form = form ?? new Form())
            {
                // A fixed client size and manual placement keep the layout that the bounds and
                // pixel checks read the same from run to run.
                form.ClientSize = new Size(640, 300);
                form.StartPosition = FormStartPosition.Manual;
                var ribbon = new C1Ribbon();
                // Every test gets this group; group.Items[0] is the Copy button, which the QAT
                // tests use.
                RibbonGroup group = ribbon.Tabs.Add("Home").Groups.Add("Clipboard");
                group.Items.Add(new RibbonButton { Text = "Copy" });
                form.Controls.Add(ribbon);
                // The finally runs even when an assertion throws, so a failing test does not leave
                // its popups open for the next test in the collection.
                try
                {
                    test(form, ribbon, group);
                }
                finally
                {
                    // the popups the test opened
                    foreach (Form f in Application.OpenForms.Cast<Form>().Except(before).Where(f => f != form).ToList())
                        f.Dispose();
                }
            }
        }

        /// <summary>
        /// Ten passes of DoEvents also handle messages posted while earlier ones were handled
        /// (layout, showing a popup, repaint); it never sleeps, so work that waits on time needs
        /// the sleep loop of the chart test.
        /// </summary>
        static void Pump()
        {
            for (int i = 0; i < 10; i++)
                Application.DoEvents();
        }

        /// <summary>
        /// The centre of the element's bounds, which are in the host control's client coordinates
        /// as Click(e, p) expects.
        /// </summary>
        static void Click(Element e) => Click(e, Center(e.Bounds));

        /// <summary>
        /// Integer halves: a rectangle at X 10 that is 31 wide gives X 10 + 15 = 25.
        /// </summary>
        static Point Center(Rectangle r) => new Point(r.X + r.Width / 2, r.Y + r.Height / 2);

        /// <summary>
        /// The cursor is moved first because ribbon buttons check that it is over their window.
        /// Move is sent with no button, then down and up with Left and a click count of 1, so the
        /// element sees hover, press and release in the order of a real click. GetMethod with the
        /// MouseEventArgs parameter type finds the handler on the control's runtime type or a base.
        /// </summary>
        static void Click(Element e, Point p)
        {
            Control c = e.HostControl;
            Cursor.Position = c.PointToScreen(p);
            foreach (string name in new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
                c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
                    .Invoke(c, new object[] { new MouseEventArgs(name == "OnMouseMove" ? MouseButtons.None : MouseButtons.Left, 1, p.X, p.Y, 0) });
            // Pumping after the release lets the click's effects, such as a popup opening or
            // closing, finish before the caller asserts.
            Pump();
        }

        /// <summary>
        /// Depth-first, pre-order search: the element is tested before its children and children in
        /// their order, so the first match in that order is returned, or null when nothing in the
        /// subtree matches. FirstOrDefault stops at the first child subtree that yields a result.
        /// </summary>
        static Element Find(Element e, Func<Element, bool> match)
        {
            if (match(e))
                return e;
            return e.Children.Cast<Element>().Select(c => Find(c, match)).FirstOrDefault(r => r != null);
        }

        // Clicks into the editor's box, types the text over what it shows and presses Enter.
        static TextBoxBase Type(RibbonItem item, string text)
        {
            // The first ControlHostElement under the item is the element that hosts its edit box.
            var box = (ControlHostElement)Find(item.XRibbonElement, e => e is ControlHostElement);
            // The click goes through the ribbon's own mouse handling, as a user's would, before
            // the box's text is touched.
            Click(box);
            var textBox = (TextBoxBase)box.Control;
            // Selecting all and replacing the selection overwrites whatever the box showed, so the
            // result does not depend on its earlier text.
            textBox.SelectAll();
            textBox.SelectedText = text;
            // Enter is delivered through Control's protected OnKeyDown so the editor's key
            // handling commits the text; the typed text itself is set directly, not sent as keys.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(textBox, new object[] { new KeyEventArgs(Keys.Enter) });
            Pump();
            // The box is returned so callers can read the text it shows after the commit, as the
            // numeric and date checks do.
            return textBox;
        }

        /// <summary>
        /// Reads the private root element field declared on XViewLight; the control passed must be
        /// that type or derive from it, as the ribbon and the backstage view's host are here.
        /// </summary>
        static Element Root(Control view) => (Element)typeof(XViewLight).GetField("_element", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(view);

        // The button state Control.MouseButtons answers while a real button is down (Mono's X11 driver keeps it).
        static readonly FieldInfo MouseState = typeof(Control).Assembly.GetType("System.Windows.Forms.XplatUIX11")
            .GetField("MouseState", BindingFlags.Static | BindingFlags.NonPublic);

        /// <summary>
        /// The static button state is set before the handler runs, so code inside it reading
        /// Control.MouseButtons sees the button held, or released for None. The event's button is
        /// None only for a move with nothing held; a move during a drag, the down and the up all
        /// carry Left, as a real release reports the released button.
        /// </summary>
        static void Mouse(Control c, string name, Point p, MouseButtons down)
        {
            Cursor.Position = c.PointToScreen(p);
            MouseState.SetValue(null, down);
            c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic, null, new[] { typeof(MouseEventArgs) }, null)
                .Invoke(c, new object[] { new MouseEventArgs(name == "OnMouseMove" && down == MouseButtons.None ? MouseButtons.None : MouseButtons.Left, 1, p.X, p.Y, 0) });
        }

        // Like Click, with the button down as a real one: moves the mouse to the point, presses the left button there,
        // drags it to 'to' (if given) and releases it.
        static void Press(Element e, Point p, Point? to = null)
        {
            Control c = e.HostControl;
            // Hover first with no button held, as a real pointer reaches the point before
            // pressing.
            Mouse(c, "OnMouseMove", p, MouseButtons.None);
            Mouse(c, "OnMouseDown", p, MouseButtons.Left);
            // With a target, the move to it is sent while Left is held, which the track bar test
            // uses as a drag of the thumb.
            if (to != null)
                Mouse(c, "OnMouseMove", to.Value, MouseButtons.Left);
            // The release is at the drag target when one was given, else where it was pressed; the
            // state goes back to None so later code sees no held button.
            Mouse(c, "OnMouseUp", to ?? p, MouseButtons.None);
            Pump();
        }

        /// <summary>
        /// Press at the element's centre, without a drag.
        /// </summary>
        static void Press(Element e) => Press(e, Center(e.Bounds));

        /// <summary>
        /// Renders the control at its own size; the tests index the bitmap with element bounds
        /// taken in that control's coordinates. The caller owns the bitmap and disposes it.
        /// </summary>
        static Bitmap Draw(Control c)
        {
            var bmp = new Bitmap(c.Width, c.Height);
            c.DrawToBitmap(bmp, new Rectangle(0, 0, c.Width, c.Height));
            return bmp;
        }

        // Whether the screen shows dark (text) pixels where the element is drawn.
        static bool ShownOnScreen(Element e)
        {
            // Element bounds are in the host control's client coordinates; RectangleToScreen turns
            // them into the screen coordinates CopyFromScreen needs.
            Rectangle r = e.HostControl.RectangleToScreen(e.Bounds);
            // Unlike Draw, this reads what the screen really shows, so it is false when the popup
            // is not painted there or is covered, even if the element could render.
            using (var bmp = new Bitmap(r.Width, r.Height))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                    g.CopyFromScreen(r.Location, Point.Empty, r.Size);
                // Stops at the first pixel whose brightness (HSL lightness, 0 black to 1 white) is
                // below 0.4; a grey of 80,80,80 has 80/255 ≈ 0.31 and counts as text.
                for (int x = 0; x < r.Width; x++)
                    for (int y = 0; y < r.Height; y++)
                        if (bmp.GetPixel(x, y).GetBrightness() < 0.4f)
                            return true;
            }
            // Every pixel was at or above the threshold, so nothing dark is shown there.
            return false;
        }

        /// <summary>
        /// A click on the app button must open the menu as a visible popup, and a click on a
        /// left-pane item must raise its Click once.
        /// </summary>
        [Fact]
        public void ApplicationMenuOpensFromTheAppButtonAndRunsItsItem()
        {
            Run((form, ribbon, group) =>
            {
                int clicks = 0;
                var open = new RibbonButton { Text = "Open" };
                open.Click += (s, e) => clicks++;
                ribbon.ApplicationMenu.LeftPaneItems.Add(open);
                // Shown before any click, since Click needs a handle and screen coordinates from
                // PointToScreen.
                form.Show();
                Pump();

                Click(ribbon.ApplicationMenu.XRibbonElement);
                Assert.True(ribbon.ApplicationMenu.DroppedDown);
                // The item's host control sits on the popup form; its Visible shows the menu was
                // really shown, not only flagged as dropped down.
                Assert.True(open.XRibbonElement.HostControl.FindForm().Visible);
                Click(open.XRibbonElement);
                Assert.Equal(1, clicks);
            });
        }

        /// <summary>
        /// A C1RibbonForm is passed to Run; the view is expected to cover its whole client area,
        /// with the caption text drawn in it.
        /// </summary>
        [Fact]
        public void BackstageViewOpensOverTheFormShowsTheSelectedTabAndRunsItsButton()
        {
            Run((form, ribbon, group) =>
            {
                var info = new BackstageViewTab("Info") { Control = new Label { Text = "info" } };
                var save = new BackstageViewTab("Save") { Control = new Label { Text = "save" } };
                var exit = new RibbonButton { Text = "Exit" };
                int clicks = 0;
                exit.Click += (s, e) => clicks++;
                var backstage = new C1BackstageView();
                foreach (RibbonItem item in new RibbonItem[] { info, save, exit })
                    backstage.LeftPaneItems.Add(item);
                ribbon.BackstageView = backstage;
                form.Show();
                Pump();

                // A click on the backstage view's element in the ribbon opens the view.
                Click(backstage.XRibbonElement);
                // The tab's element is hosted by the backstage view's control, so that host is the
                // view itself.
                Control view = info.XRibbonElement.HostControl;
                Assert.Equal(form.ClientSize, view.Size);
                // Info comes first in the left pane and is expected to be selected on open, with
                // its control placed in the view and visible.
                Assert.True(info.Selected && view.Contains(info.Control) && info.Control.Visible);
                var shown = new Bitmap(view.Width, view.Height); // the form's title is drawn (left of its window buttons)
                view.DrawToBitmap(shown, new Rectangle(Point.Empty, view.Size));
                // The caption text element is found by type name in the view's own element tree,
                // reached through the private root field.
                Rectangle title = Find(Root(view), e => e.GetType().Name == "CaptionTextPanel").Bounds;
                // Scans the left half of the caption's middle row for a pixel that differs from
                // its top-left pixel, taken as the background; a caption 200 wide at X 40 is
                // scanned from X 40 to 139.
                Assert.Contains(Enumerable.Range(title.X, title.Width / 2), x => shown.GetPixel(x, title.Y + title.Height / 2) != shown.GetPixel(title.X, title.Y));

                Click(save.XRibbonElement); // the whole row of a tab takes the click
                Assert.True(save.Selected && !info.Selected);
                // Over half of the 640-pixel width shows the tab's control is sized to the content
                // area beside the left pane.
                Assert.True(view.Contains(save.Control) && save.Control.Visible && save.Control.Width > form.ClientSize.Width / 2);

                // The button's clickable part is the repeat button element inside it, found by
                // type name.
                Click(Find(exit.XRibbonElement, e => e.GetType().Name == "RibbonRepeatButtonElement"));
                Assert.Equal(1, clicks);
                // Running a left-pane button closes the backstage view.
                Assert.False(backstage.DroppedDown);
            }, new C1RibbonForm { Text = "Backstage" });
        }

        [Fact]
        public void QatCustomizeMenuAddsAndRemovesAnItemThatTheQatShows()
        {
            Run((form, ribbon, group) =>
            {
                RibbonItem copy = group.Items[0];
                // Listing Copy in the hot item links makes it an entry of the customize menu; the
                // first pick of that entry adds it to the QAT and the second removes it.
                ribbon.Qat.HotItemLinks.Add(copy);
                form.Show();
                Pump();
                // The customize button is found by type name anywhere in the ribbon's element
                // tree, reached through its private root.
                Element customize = Find(Root(ribbon), e => e.GetType().Name == "QatCustomizeButton");

                Click(customize);
                // The menu pane comes from the non-public DropDownPane property; the first text
                // element reading Copy in it is the entry for the item.
                Click(Find(PaneOf(customize), e => (e as TextElement)?.Text == "Copy"));
                Assert.Single(ribbon.Qat.Items);
                // Items and ItemLinks both count one, so the pick added the link once and the QAT
                // shows it.
                Assert.Equal(1, ribbon.Qat.ItemLinks.Count);
                Element shown = ribbon.Qat.Items[0].XRibbonElement;
                Assert.True(shown.IsVisible);
                // The shown button has a width and lies inside the QAT's bounds, so the QAT was
                // laid out again with it.
                Assert.True(shown.Width > 0 && ribbon.Qat.XRibbonElement.Bounds.Contains(shown.Bounds));

                // The menu is opened again before the second pick, which takes the item off the
                // QAT.
                Click(customize);
                Click(Find(PaneOf(customize), e => (e as TextElement)?.Text == "Copy"));
                Assert.Empty(ribbon.Qat.Items);
            });
        }

        /// <summary>
        /// The non-public property is looked up on the element's runtime type, so any element type
        /// that declares or inherits DropDownPane can be passed.
        /// </summary>
        static Element PaneOf(Element dropDown) =>
            (Element)dropDown.GetType().GetProperty("DropDownPane", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(dropDown);

        [Fact]
        public void ContextualTabGroupShowsItsTabsWhenMadeVisible()
        {
            Run((form, ribbon, group) =>
            {
                var picture = new RibbonContextualTabGroup { Text = "Picture" };
                ribbon.ContextualTabGroups.Add(picture);
                RibbonTab format = picture.Tabs.Add("Format");
                // Hidden before the form is shown, so the first layout has no contextual tab in
                // it.
                picture.Visible = false;
                form.Show();
                Pump();
                Assert.False(format.XRibbonTab.IsVisible);

                picture.Visible = true;
                // Pumping lets the ribbon lay out again after the Visible change, before bounds
                // are read.
                Pump();
                Assert.True(format.XRibbonTab.IsVisible && format.XRibbonTab.Width > 0);
                Assert.True(picture.XTabGroup.IsVisible);
                // The group header's left edge equals that of its first tab, the header being
                // drawn above it.
                Assert.Equal(format.XRibbonTab.Bounds.X, picture.XTabGroup.Bounds.X); // its header above its tab
                // its text is drawn on the group's colour
                Assert.NotEqual(ribbon.RibbonStyle.ColorSet[StyleColor.TabGroupLine_Orange], format.XRibbonTab.TextElement.RenderStyle.ForeColor);
                // The contextual tab is selected, so hiding its group later must move the
                // selection off it.
                Click(format.XRibbonTab);
                Assert.Same(format, ribbon.SelectedTab);

                picture.Visible = false;
                Pump();
                Assert.False(format.XRibbonTab.IsVisible);
                // Hiding the group that holds the selected tab leaves another tab selected.
                Assert.NotSame(format, ribbon.SelectedTab);
            });
        }
    
        [Fact]
        public void ComboBoxesPickFromTheirListAndTakeATypedItem()
        {
            Run((form, ribbon, group) =>
            {
                var fruit = new RibbonComboBox();
                foreach (string text in new[] { "Apple", "Banana", "Cherry" })
                    fruit.Items.Add(new RibbonButton(text));
                var font = new RibbonFontComboBox();
                group.Items.Add(fruit);
                group.Items.Add(font);
                form.Show();
                Pump();

                // The first ObjectModelPanel inside the combo box's element is its drop-down arrow
                // part.
                Click(Find(fruit.XRibbonElement, e => e is ObjectModelPanel));
                Assert.True(fruit.DroppedDown);
                // Each list item has repeat button elements; the enabled one takes the click.
                Click(Find(fruit.Items[1].XRibbonElement, e => e.IsEnabled && e.GetType().Name == "RibbonRepeatButtonElement"));
                Assert.Equal(1, fruit.SelectedIndex);
                Assert.Equal("Banana", fruit.Text);
                Assert.False(fruit.DroppedDown);

                // Typing an item's text and pressing Enter selects that item: Cherry is index 2.
                Type(fruit, "Cherry");
                Assert.Equal(2, fruit.SelectedIndex);

                // the font combo box lists the system's font families, each name once; a typed name picks one
                string name = FontFamily.Families.Last().Name;
                // Distinct counts each family name once, so the box holds one item per name even
                // if a name is reported twice.
                Assert.Equal(FontFamily.Families.Select(f => f.Name).Distinct().Count(), font.Items.Count);
                Click(Find(font.XRibbonElement, e => e is ObjectModelPanel));
                Assert.True(font.DroppedDown);
                Type(font, name);
                // The last family's name is expected at the last index, so the list keeps the
                // order FontFamily.Families gives; with 120 names it is index 119.
                Assert.Equal(font.Items.Count - 1, font.SelectedIndex);
                Assert.Equal(name, font.Text);
            });
        }

        [Fact]
        public void EditorsTakeTypedInputAndShowItFormatted()
        {
            Run((form, ribbon, group) =>
            {
                var text = new RibbonTextBox();
                // Two decimal places make the box show a typed 12.5 as 12.50 after Enter.
                var number = new RibbonNumericBox { DecimalPlaces = 2 };
                var date = new RibbonDatePicker();
                var time = new RibbonTimePicker();
                foreach (RibbonItem item in new RibbonItem[] { text, number, date, time })
                    group.Items.Add(item);
                form.Show();
                Pump();

                Type(text, "hello");
                Assert.Equal("hello", text.Text);
                // Type returns the edit box, so this is the text shown after the commit, while
                // Value is checked separately.
                Assert.Equal("12.50", Type(number, "12.5").Text);
                Assert.Equal(12.5m, number.Value);
                var day = new DateTime(2024, 3, 5);
                // The ISO date typed is parsed and then shown in the current culture's short date
                // form, so the expected text follows the culture the test runs in.
                Assert.Equal(day.ToShortDateString(), Type(date, "2024-03-05").Text);
                Assert.Equal(day, date.Value);
                // The time is shown as hours and minutes in 24-hour form, and the value is
                // 13:45:00.
                Assert.Equal("13:45", Type(time, "13:45").Text);
                Assert.Equal(new TimeSpan(13, 45, 0), time.Value);
            });
        }
    
        [Fact]
        public void ColorPickerPicksFromItsPaletteAndTrackBarTakesAClickOnItsTrack()
        {
            Run((form, ribbon, group) =>
            {
                var color = new RibbonColorPicker { Text = "Color" };
                var zoom = new RibbonTrackBar();
                group.Items.Add(color);
                ribbon.Tabs[0].Groups.Add("Zoom").Items.Add(zoom);
                int colorChanges = 0, valueChanges = 0;
                color.SelectedColorChanged += (s, e) => colorChanges++;
                zoom.ValueChanged += (s, e) => valueChanges++;
                form.Show();
                form.Activate();
                Pump();

                Click(Find(color.XRibbonElement, e => e is ObjectModelPanel));
                Assert.True(color.DroppedDown);
                // the second swatch of the standard colors (the second palette)
                Element standard = Find(PaneOf(color.XDropDown), e => e.GetType().Name == "ColorPalettePanel" && e.Bounds.Height < 30);
                // The standard colours are one row of ten swatches (the palette under 30 pixels
                // high), so 3/20 of the width is the middle of the second swatch: for a width of
                // 200, 30 pixels in, inside the swatch from 20 to 40.
                Click(standard, new Point(standard.Bounds.X + standard.Bounds.Width * 3 / 20, standard.Bounds.Y + standard.Bounds.Height / 2));
                // ToArgb compares the colour values, so a named Red and an equal ARGB colour
                // match.
                Assert.Equal(Color.Red.ToArgb(), color.Color.ToArgb());
                Assert.Equal(1, colorChanges);
                Assert.False(color.DroppedDown);

                Element track = Find(zoom.XRibbonElement, e => e.GetType().Name == "TrackBarSlider");
                // A click at three quarters of the track is expected to set a value between 70 and
                // 80 and raise ValueChanged exactly once.
                Click(track, new Point(track.Bounds.X + track.Bounds.Width * 3 / 4, track.Bounds.Y + track.Bounds.Height / 2));
                Assert.InRange(zoom.Value, 70, 80);
                Assert.Equal(1, valueChanges);
            });
        }
    
        [Fact]
        public void GalleryScrollsItsRowsAndPicksItemsInTheRibbonAndInItsDropDown()
        {
            Run((form, ribbon, group) =>
            {
                var gallery = new RibbonGallery { Text = "Styles" };
                for (int i = 0; i < 12; i++)
                    gallery.Items.Add(new RibbonGalleryItem("S" + i));
                ribbon.Tabs[0].Groups.Add("Styles").Items.Add(gallery);
                int clicked = -1;
                // SelectedIndex is read inside the handler, so clicked records the selection as it
                // is when the event is raised.
                gallery.ItemClicked += (s, e) => clicked = gallery.SelectedIndex;
                form.Show();
                Pump();
                // Looked up on each call, not once, as the tests use it both in the ribbon row and
                // after the drop-down opens.
                Element Button(int i) => Find(gallery.Items[i].XRibbonElement, e => e.GetType().Name == "ItemContentButton");
                Element view = Find(gallery.XRibbonElement, e => e is ScrollablePanel);
                // Item 0 lies inside the scrolled view and item 4 wholly outside it, so item 4 is
                // on a row not yet shown.
                Assert.True(view.Bounds.Contains(Button(0).Bounds) && !view.Bounds.IntersectsWith(Button(4).Bounds));

                // the down scroll button shows the next row
                var bar = (ScrollBarElement)Find(gallery.XRibbonElement, e => e is ScrollBarElement);
                // One line down scrolls a whole row: item 0 leaves the view and item 4 comes fully
                // into it.
                Click(bar.LineDownButton);
                Assert.False(view.Bounds.IntersectsWith(Button(0).Bounds));
                Assert.True(view.Bounds.Contains(Button(4).Bounds));
                Click(Button(4));
                Assert.Equal(4, gallery.SelectedIndex);
                Assert.Equal(4, clicked);

                // the drop-down shows all the items; a click picks one and closes it
                Click(Find(gallery.XRibbonElement, e => e is ObjectModelPanel && e.Style?.Name == "DropDownButton"));
                Assert.True(gallery.DroppedDown);
                // In the drop-down, item 11's button is hosted on a popup form, not on the main
                // form.
                Assert.NotSame(form, Button(11).HostControl.FindForm());
                Click(Button(11));
                Assert.Equal(11, gallery.SelectedIndex);
                Assert.Equal(11, clicked);
                Assert.False(gallery.DroppedDown);
            });
        }

        [Fact]
        public void GalleryDropDownFiltersItsItemsByGroup()
        {
            Run((form, ribbon, group) =>
            {
                var gallery = new RibbonGallery { Text = "Styles" };
                for (int i = 0; i < 8; i++)
                    gallery.Items.Add(new RibbonGalleryItem("S" + i) { GroupName = i < 4 ? "Warm" : "Cool" });
                ribbon.Tabs[0].Groups.Add("Styles").Items.Add(gallery);
                form.Show();
                Pump();
                Click(Find(gallery.XRibbonElement, e => e is ObjectModelPanel && e.Style?.Name == "DropDownButton"));
                Assert.True(gallery.DroppedDown);
                Element Button(int i) => Find(gallery.Items[i].XRibbonElement, e => e.GetType().Name == "ItemContentButton");
                Assert.True(Button(0).IsVisible && Button(5).IsVisible);
                // Item 4 starts the Cool group, so it begins a row at the same X as item 0.
                Assert.Equal(Button(0).Bounds.X, Button(4).Bounds.X); // each group's header starts a new row

                // the filter above the items lists their groups; picking one shows only its items
                var filter = (GalleryFilterDropDown)Find(gallery.XDropDown.DropDownPane, e => e is GalleryFilterDropDown);
                // HostElement is the filter's own element in the pane; a click on it opens the
                // list of groups.
                Click(filter.HostElement);
                Click(Find(filter.DropDownPane, e => (e as TextElement)?.Text == "Cool"));
                Assert.Equal("Cool", gallery.SelectedGroupName);
                // Picking a group keeps the gallery's drop-down open, now showing only Cool.
                Assert.True(gallery.DroppedDown);
                Assert.False(Button(0).IsVisible);
                Assert.True(Button(5).IsVisible);
                Click(Button(5));
                Assert.Equal(5, gallery.SelectedIndex);
            });
        }

        // The editors' drop-downs, opened through the ribbon's mouse handling, are shown on the screen.
        [Fact]
        public void ComboBoxDropDownButtonShowsTheListAndAltDownOpensItFromTheBox()
        {
            Run((form, ribbon, group) =>
            {
                var fruit = new RibbonComboBox { Label = "Fruit" };
                foreach (string text in new[] { "Apple", "Banana", "Cherry" })
                    fruit.Items.Add(new RibbonButton(text));
                group.Items.Add(fruit);
                form.Show();
                Pump();

                Click(Find(fruit.XRibbonElement, e => e is ObjectModelPanel));
                Assert.True(fruit.DroppedDown);
                Element banana = fruit.Items[1].XRibbonElement;
                // ShownOnScreen reads screen pixels, so this proves the list popup is really
                // painted where the item is, not only flagged as dropped down.
                Assert.True(ShownOnScreen(banana));
                Click(banana);
                Assert.Equal("Banana", fruit.Text);
                Assert.False(fruit.DroppedDown);

                // Alt+Down in the edit box opens the list
                TextBox box = ((RibbonComboBoxElement)fruit.XRibbonElement).EditBox;
                // Focused first so the key reaches the edit box as a user's would.
                box.Focus();
                // Alt and Down are combined into one KeyData and sent through the protected
                // OnKeyDown.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(box, new object[] { new KeyEventArgs(Keys.Alt | Keys.Down) });
                Pump();
                Assert.True(fruit.DroppedDown);
                Assert.True(ShownOnScreen(banana));
            });
        }

        [Fact]
        public void DatePickerDropDownButtonShowsTheCalendarThatPicksADay()
        {
            Run((form, ribbon, group) =>
            {
                var date = new RibbonDatePicker { Value = new DateTime(2024, 3, 5) };
                group.Items.Add(date);
                form.Show();
                Pump();

                var picker = (CalendarRibbonItem)date.XRibbonElement;
                CalendarPanel calendar = OpenCalendar(date);
                // the day cells of the calendar's grid (rows 2 to 7)
                CalendarPanel.DayElement day = Enumerable.Range(14, 42).Select(i => (CalendarPanel.DayElement)calendar[i / 7, i % 7].Element.Children[0])
                    .Single(d => d.Date == new DateTime(2024, 3, 20));
                // The cells were taken at indices 14 to 55 with i / 7 as row and i % 7 as column,
                // rows 2 to 7 with all seven columns; index 20 is row 2, column 6. Single requires
                // March 20 to appear exactly once among them.
                Assert.True(ShownOnScreen(day));
                Click(day);
                Assert.Equal(new DateTime(2024, 3, 20), date.Value);
                Assert.False(picker.IsDroppedDown);
            });
        }

        // Opens the date picker's calendar with a click on its drop-down button.
        static CalendarPanel OpenCalendar(RibbonDatePicker date)
        {
            var picker = (CalendarRibbonItem)date.XRibbonElement;
            // The first ObjectModelPanel in the picker's element is its drop-down button.
            Click(Find(picker, e => e is ObjectModelPanel));
            Assert.True(picker.IsDroppedDown);
            // The drop-down pane is cast to AppMenuContentPane, whose content panel is the
            // calendar.
            return ((AppMenuContentPane)picker.DropDownPane).ContentPanel;
        }

        // Items used at the pixels where their parts are drawn, with the button down as a real one, and the pixels they draw.
        [Fact]
        public void ColorPickerDrawsItsSwatchesInTheirGridAndAClickedSwatchSetsTheColor()
        {
            Run((form, ribbon, group) =>
            {
                var color = new RibbonColorPicker { Text = "Colour" };
                group.Items.Add(color);
                form.Show();
                form.Activate();
                Pump();

                // Pressed with the button held as a real one, on the arrow part, which opens the
                // palette.
                Press(Find(color.XRibbonElement, e => e is ObjectModelPanel)); // its arrow part
                Assert.True(color.DroppedDown);
                // the standard colors: one row of ten swatches, each drawn in its colour
                Element standard = Find(PaneOf(color.XDropDown), e => e.GetType().Name == "ColorPalettePanel" && e.Bounds.Height < 30);
                Rectangle r = standard.Bounds;
                // Middle of swatch i in a row of ten: X = left + width × (2i + 1) / 20; for a
                // width of 200, swatch 0 is at 10 and swatch 1 at 30, the point the click test
                // uses.
                Point Swatch(int i) => new Point(r.X + r.Width * (2 * i + 1) / 20, r.Y + r.Height / 2);
                // The popup's host control is drawn and sampled at the ten swatch middles; eight
                // to ten distinct colours allow a few equal swatches while proving they are drawn
                // in different colours.
                using (Bitmap bmp = Draw(standard.HostControl))
                    Assert.InRange(Enumerable.Range(0, 10).Select(i => bmp.GetPixel(Swatch(i).X, Swatch(i).Y)).Distinct().Count(), 8, 10);

                // Swatch 1 of the standard row is expected to be red, and picking it closes the
                // drop-down.
                Press(standard, Swatch(1));
                Assert.Equal(Color.Red.ToArgb(), color.Color.ToArgb());
                Assert.False(color.DroppedDown);
            });
        }

        [Fact]
        public void TrackBarDrawsItsTrackAndThumbWhichAClickOrADragMoves()
        {
            Run((form, ribbon, group) =>
            {
                var zoom = new RibbonTrackBar { Minimum = 0, Maximum = 100, Value = 50 };
                group.Items.Add(zoom);
                form.Show();
                form.Activate();
                Pump();

                Element track = Find(zoom.XRibbonElement, e => e.GetType().Name == "TrackBarSlider");
                Element thumb = Find(track, e => e.GetType().Name == "TrackBarThumb");
                Rectangle r = track.Bounds;
                // The ribbon is drawn whole and sampled with the elements' bounds, which are in
                // its coordinates.
                using (Bitmap bmp = Draw(ribbon))
                {
                    // a thin track across, the thumb on it, the ribbon's background above them
                    Color ink = bmp.GetPixel(Center(thumb.Bounds).X, Center(thumb.Bounds).Y);
                    // The thumb's middle colour is taken as the ink; some pixel down the column
                    // just inside the track's left edge has it, which is the track line crossing
                    // there.
                    Assert.Contains(Enumerable.Range(r.Y, r.Height), y => bmp.GetPixel(r.X + 1, y) == ink);
                    // The pixels near the track's top, at its left and above the thumb's middle,
                    // differ from the ink, so the track is thin and the thumb does not reach the
                    // top.
                    Assert.NotEqual(ink, bmp.GetPixel(r.X + 1, r.Y + 1));
                    Assert.NotEqual(ink, bmp.GetPixel(Center(thumb.Bounds).X, r.Y + 1));
                }

                // A press without a drag at three quarters of the 0 to 100 track moves the value
                // near 75.
                Press(track, new Point(r.X + r.Width * 3 / 4, r.Y + r.Height / 2));
                Assert.InRange(zoom.Value, 70, 80);
                // The thumb is pressed at its middle, dragged to a quarter of the track and
                // released there, moving the value near 25.
                Press(thumb, Center(thumb.Bounds), new Point(r.X + r.Width / 4, r.Y + r.Height / 2));
                Assert.InRange(zoom.Value, 20, 30);
            });
        }

        [Fact]
        public void GalleryRowIsDrawnAgainAfterItsDropDownClosesWithEscape()
        {
            Run((form, ribbon, group) =>
            {
                var gallery = new RibbonGallery { Text = "Styles" };
                for (int i = 0; i < 8; i++)
                    gallery.Items.Add(new RibbonGalleryItem("S" + i) { GroupName = i < 4 ? "Warm" : "Cool" });
                group.Items.Add(gallery);
                form.Show();
                form.Activate();
                Pump();

                Rectangle row = Find(gallery.XRibbonElement, e => e is ScrollablePanel).Bounds;
                // Draws the ribbon and flattens the gallery row's pixels top row first, left to
                // right, so two calls compare pixel for pixel.
                Color[] Row()
                {
                    using (Bitmap bmp = Draw(ribbon))
                        return Enumerable.Range(row.Y, row.Height).SelectMany(y => Enumerable.Range(row.X, row.Width).Select(x => bmp.GetPixel(x, y))).ToArray();
                }
                Color[] shown = Row();
                // More than one colour shows the row has the items' texts drawn, not a blank fill.
                Assert.True(shown.Distinct().Count() > 1); // the items' texts

                Press(Find(gallery.XRibbonElement, e => e is ObjectModelPanel && e.Style?.Name == "DropDownButton"));
                Assert.True(gallery.DroppedDown);
                // The popup form is found through an item's host, since in the drop-down the items
                // are hosted there.
                Form popup = gallery.Items[0].XRibbonElement.HostControl.FindForm();
                // Escape is sent to the popup form's own OnKeyDown.
                typeof(Control).GetMethod("OnKeyDown", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(popup, new object[] { new KeyEventArgs(Keys.Escape) });
                Pump();
                Assert.False(gallery.DroppedDown);
                // Equal arrays mean the row looks exactly as it did before the drop-down opened.
                Assert.Equal(shown, Row());
            });
        }

        [Fact]
        public void NumericBoxSpinButtonsStepTheValueUpAndDown()
        {
            Run((form, ribbon, group) =>
            {
                var number = new RibbonNumericBox { Minimum = 0, Maximum = 100, Value = 5, Increment = 2 };
                group.Items.Add(number);
                form.Show();
                form.Activate();
                Pump();

                Element spin = Find(number.XRibbonElement, e => e.GetType().Name == "UpDownPanel");
                Rectangle r = spin.Bounds;
                // A point a quarter down the spin panel hits its up half; with Increment 2, 5
                // becomes 7.
                Press(spin, new Point(r.X + r.Width / 2, r.Y + r.Height / 4)); // the up part above
                Assert.Equal(7m, number.Value);
                Press(spin, new Point(r.X + r.Width / 2, r.Y + r.Height * 3 / 4)); // the down part below
                // Two presses three quarters down, on the down half, step 7 by 2 twice to 3.
                Press(spin, new Point(r.X + r.Width / 2, r.Y + r.Height * 3 / 4));
                Assert.Equal(3m, number.Value);
            });
        }

        // A key pressed as the message loop delivers it: pre-processed by the focused control, then sent to it.
        static void Key(Form form, Keys key)
        {
            // Pumping after the key lets its effects settle before the caller asserts.
            Input.ComboBoxTests.Key(form, key);
            Pump();
        }

        // In the chart's appearance group, a font name typed into the Font box keeps the typed part when the chart
        // repaints in between (as it does when the suggestion list over it shrinks): only a change of the chart's font
        // puts its name back into the box.
        [Fact]
        public void ChartFontBoxKeepsTheTypedTextWhenTheChartRepaints()
        {
            Run((form, ribbon, group) =>
            {
                // The chart's font is DejaVu Sans, so if a repaint put the chart's font name back,
                // the box would read DejaVu Sans, which does not start with the typed DejaVu Se.
                var chart = new C1.Win.Chart.FlexChart { Dock = DockStyle.Fill, Font = new Font("DejaVu Sans", 8) };
                var tab = new C1.Win.Chart.Ribbon.ChartRibbonTab(chart);
                tab.Groups.Add(new C1.Win.Chart.Ribbon.ChartAppearanceRibbonGroup());
                ribbon.Tabs.Add(tab);
                ribbon.SelectedTab = tab;
                form.Controls.Add(chart);
                // Index 0 is the top of the z-order, which is docked last, so the chart fills the
                // space the ribbon leaves.
                form.Controls.SetChildIndex(chart, 0);
                form.Show();
                form.Activate();
                // Sleeps between pumps give about half a second for work that waits on time, not
                // only on queued messages.
                for (int i = 0; i < 10; i++) { System.Threading.Thread.Sleep(50); Pump(); } // the group finds its chart

                // The first font combo box in the appearance group is the Font box.
                var font = (RibbonFontComboBox)tab.Groups[0].Items.Cast<RibbonItem>().First(item => item is RibbonFontComboBox);
                var box = (ControlHostElement)Find(font.XRibbonElement, e => e is ControlHostElement);
                Click(box);
                // Two batches of characters with a chart repaint after each: the box must keep
                // DejaVu S through the first repaint, then the e is added to it.
                foreach (string keys in new[] { "DejaVu S", "e" })
                {
                    foreach (char c in keys)
                        typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance)
                            .Invoke(box.Control, new object[] { Message.Create(box.Control.Handle, 0x0102, (IntPtr)c, IntPtr.Zero) });
                    // Refresh repaints the chart at once, between the batches of typing.
                    chart.Refresh();
                    Pump();
                }
                // StartsWith allows any completion appended after the typed part.
                Assert.StartsWith("DejaVu Se", font.Text);
            });
        }

        // After a click on its up button the numeric box has the keyboard: Up steps its value again.
        [Fact]
        public void NumericBoxKeysStepTheValueAfterASpinButtonClick()
        {
            Run((form, ribbon, group) =>
            {
                var number = new RibbonNumericBox { Minimum = 0, Maximum = 100, Value = 5 };
                group.Items.Add(number);
                form.Show();
                form.Activate();
                Pump();

                Rectangle r = Find(number.XRibbonElement, e => e.GetType().Name == "UpDownPanel").Bounds;
                // Pressed on the item's outer element at the up half's point; with the increment
                // left unset, 5 becomes 6.
                Press(number.XRibbonElement, new Point(r.X + r.Width / 2, r.Y + r.Height / 4));
                Assert.Equal(6m, number.Value);
                // Key passes through the form's pre-processing to the focused control, so Up
                // reaching the numeric box shows the spin press gave it the keyboard.
                Key(form, Keys.Up);
                Assert.Equal(7m, number.Value);
            });
        }

        [Fact]
        public void DatePickerCalendarShowsItsMonthAndYearOnOneLine()
        {
            Run((form, ribbon, group) =>
            {
                var date = new RibbonDatePicker { Value = new DateTime(2024, 5, 5) };
                group.Items.Add(date);
                form.Show();
                Pump();

                CalendarPanel calendar = OpenCalendar(date);
                // Cell 0,0 of the calendar grid is the header holding the title and the month
                // buttons.
                Element header = calendar[0, 0].Element;
                // Four presses on the rightmost MonthButton go from May to September; sorting by X
                // makes Last the next-month button.
                for (int i = 0; i < 4; i++) // on to September
                    Press(header.Children.Cast<Element>().Where(e => e.GetType().Name == "MonthButton").OrderBy(e => e.Bounds.X).Last());
                var title = (TextElement)Find(header, e => e is TextElement);
                Assert.Contains(new DateTime(2024, 9, 1).ToString("MMMM"), title.Text);
                // the rows of the title that show text are one band (wrapped, it showed two lines, each cut)
                Rectangle t = title.Bounds;
                using (Bitmap bmp = Draw(title.HostControl))
                {
                    // Collects each row of the title that has any dark pixel.
                    int[] ink = Enumerable.Range(t.Y, t.Height).Where(y => Enumerable.Range(t.X, t.Width).Any(x => bmp.GetPixel(x, y).GetBrightness() < 0.4f)).ToArray();
                    Assert.NotEmpty(ink);
                    // Consecutive rows give a count of last minus first plus one, as rows 10 to 19
                    // give 10; a gap between two wrapped lines makes the count smaller.
                    Assert.Equal(ink.Length, ink.Last() - ink.First() + 1);
                }
                // the today mark of the bottom row is drawn beside its text, not over it
                Element today = calendar[8, 0].Element.Children[0];
                // Row 8 is the bottom row below the days; its first two children, the today mark
                // and its text, must not overlap.
                Assert.False(today.Children[0].Bounds.IntersectsWith(today.Children[1].Bounds));
            });
        }

        // The calendar opened on the month before today's and moved on with its next-month button marks today (its
        // border) and the selected day (the cell's background) on their own cells, no others.
        [Fact]
        public void DatePickerCalendarMarksTodayAndTheSelectedDayInTheMonthItMovesTo()
        {
            Run((form, ribbon, group) =>
            {
                // A month before today, so one press on the next-month button brings today's month
                // into view.
                var date = new RibbonDatePicker { Value = DateTime.Today.AddMonths(-1) };
                group.Items.Add(date);
                form.Show();
                Pump();

                CalendarPanel calendar = OpenCalendar(date);
                Element header = calendar[0, 0].Element;
                Press(header.Children.Cast<Element>().Where(e => e.GetType().Name == "MonthButton").OrderBy(e => e.Bounds.X).Last());
                // The 42 day cells of rows 2 to 7.
                var cells = Enumerable.Range(14, 42).Select(i => calendar[i / 7, i % 7].Element).ToArray();
                Color todayBorder = ribbon.RibbonStyle.ColorSet[StyleColor.DayTodayBorder];
                using (Bitmap bmp = Draw(calendar.HostControl))
                {
                    // The most common colour at each cell's 2,2 offset is taken as the plain cell
                    // background; among 42 cells with few marked, the plain colour has the largest
                    // group.
                    Color back = cells.Select(c => bmp.GetPixel(c.Bounds.X + 2, c.Bounds.Y + 2)).GroupBy(c => c).OrderBy(g => g.Count()).Last().Key;
                    foreach (Element cell in cells)
                    {
                        Element day = cell.Children[0];
                        DateTime d = ((CalendarPanel.DayElement)day).Date;
                        Rectangle b = day.Bounds; // its left and top edges (a neighbour's border can touch one of them)
                        // A day has today's border exactly when both its left-edge middle and
                        // top-edge middle pixels match the border colour; checking both keeps a
                        // neighbour's border touching one edge from counting.
                        Assert.Equal(d == DateTime.Today, new[] { bmp.GetPixel(b.X, b.Y + b.Height / 2), bmp.GetPixel(b.X + b.Width / 2, b.Y) }.All(c => c.ToArgb() == todayBorder.ToArgb()));
                        // The cell differs from the common background exactly for the selected
                        // day; days of other months shown in the grid are checked too.
                        Assert.Equal(d == date.Value, bmp.GetPixel(cell.Bounds.X + 2, cell.Bounds.Y + 2) != back);
                    }
                }
            });
        }

        // PageDown on the 31st of January moves the calendar on to February: its title and cells show February, with the 28th marked.
        [Fact]
        public void DatePickerCalendarShowsTheMonthAKeyMovesTo()
        {
            Run((form, ribbon, group) =>
            {
                // January 31 has no February counterpart, so a move of one month lands on the last
                // day, the 28th in 2025.
                var date = new RibbonDatePicker { Value = new DateTime(2025, 1, 31) };
                group.Items.Add(date);
                form.Show();
                Pump();

                CalendarPanel calendar = OpenCalendar(date);
                // Cell 1,0 is in the day-names row.
                Press(calendar[1, 0].Element); // a click on the day names gives the calendar the keys
                // The key goes to the popup form that holds the calendar.
                Key(calendar.HostControl.FindForm(), Keys.PageDown);
                var title = (TextElement)Find(calendar[0, 0].Element, e => e is TextElement);
                Assert.Contains(new DateTime(2025, 2, 1).ToString("MMMM"), title.Text);
                var cells = Enumerable.Range(14, 42).Select(i => calendar[i / 7, i % 7].Element).ToArray();
                Assert.Contains(cells, c => ((CalendarPanel.DayElement)c.Children[0]).Date == new DateTime(2025, 2, 28));
                using (Bitmap bmp = Draw(calendar.HostControl))
                {
                    // The most common colour at the cells' 2,2 offset is the plain background, as
                    // in the test above; only February 28 may differ.
                    Color back = cells.Select(c => bmp.GetPixel(c.Bounds.X + 2, c.Bounds.Y + 2)).GroupBy(c => c).OrderBy(g => g.Count()).Last().Key;
                    foreach (Element cell in cells)
                        Assert.Equal(((CalendarPanel.DayElement)cell.Children[0]).Date == new DateTime(2025, 2, 28), bmp.GetPixel(cell.Bounds.X + 2, cell.Bounds.Y + 2) != back);
                }
            });
        }

        // The calendar opened by its drop-down button takes the keys at once: Right then Enter picks the next day.
        [Fact]
        public void DatePickerCalendarTakesTheArrowKeysAsItOpens()
        {
            Run((form, ribbon, group) =>
            {
                var date = new RibbonDatePicker { Value = new DateTime(2025, 1, 15) };
                group.Items.Add(date);
                form.Show();
                Pump();

                CalendarPanel calendar = OpenCalendar(date);
                // No click comes before the keys, so the calendar must have the keyboard as it
                // opens; Right moves from the 15th to the 16th and Enter picks it.
                Key(calendar.HostControl.FindForm(), Keys.Right);
                Key(calendar.HostControl.FindForm(), Keys.Enter);
                Assert.Equal(new DateTime(2025, 1, 16), date.Value);
            });
        }

        // The Today button of a calendar opened on another month shows today's month at the first click.
        [Fact]
        public void DatePickerCalendarTodayButtonShowsTodaysMonth()
        {
            Run((form, ribbon, group) =>
            {
                // A year back, so the calendar opens on a month other than today's.
                var date = new RibbonDatePicker { Value = DateTime.Today.AddYears(-1) };
                group.Items.Add(date);
                form.Show();
                Pump();

                CalendarPanel calendar = OpenCalendar(date);
                // The TodayButton is found in the bottom row, cell 8,0.
                Press(Find(calendar[8, 0].Element, e => e.GetType().Name == "TodayButton"));
                // After the one press today's date is among the 42 day cells.
                Assert.Contains(Enumerable.Range(14, 42), i => ((CalendarPanel.DayElement)calendar[i / 7, i % 7].Element.Children[0]).Date == DateTime.Today);
            });
        }

        // The QAT customize menu's "Show Below the Ribbon" item moves the QAT below the ribbon (its BelowRibbon).
        [Fact]
        public void QatCustomizeMenuShowsTheQatBelowTheRibbon()
        {
            Run((form, ribbon, group) =>
            {
                ribbon.Qat.HotItemLinks.Add(group.Items[0]);
                form.Show();
                Pump();
                Element customize = Find(Root(ribbon), e => e.GetType().Name == "QatCustomizeButton");
                Click(customize);
                // Ampersands are removed before comparing, so a mnemonic marker in the entry's
                // text does not stop the match.
                Click(Find(PaneOf(customize), e => (e as TextElement)?.Text?.Replace("&", "") == "Show Below the Ribbon"));
                Assert.True(ribbon.Qat.BelowRibbon);
            });
        }

        // The mouse wheel turned down over a combo box's edit box scrolls its open list down.
        [Fact]
        public void ComboBoxWheelOverTheBoxScrollsTheOpenListDown()
        {
            Run((form, ribbon, group) =>
            {
                var numbers = new RibbonComboBox { Label = "N" };
                // Forty items are more than the list shows at once, so it has room to scroll.
                for (int i = 0; i < 40; i++)
                    numbers.Items.Add(new RibbonButton("Item " + i));
                group.Items.Add(numbers);
                form.Show();
                Pump();

                Click(Find(numbers.XRibbonElement, e => e is ObjectModelPanel));
                Assert.True(numbers.DroppedDown);
                var combo = (RibbonComboBoxElement)numbers.XRibbonElement;
                // A delta of -120 is one notch of the wheel turned down; it goes to the edit box's
                // OnMouseWheel, not to the list.
                typeof(Control).GetMethod("OnMouseWheel", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(combo.EditBox, new object[] { new MouseEventArgs(MouseButtons.None, 0, 5, 5, -120) });
                // A scroll position above 0 shows the wheel over the box reached the open list.
                Assert.True(combo.DropDownPane.ScrollablePanel.ScrollPosition.Y > 0);
            });
        }

        // An application menu's text set before it is in a ribbon.
        [Fact]
        public void ApplicationMenuTakesItsTextOutsideARibbon()
        {
            // Run is not used: the menu is never put in a ribbon or on a form, but the licence
            // state is still held while it is built.
            using (new LicenseState(ActivationState.TrialActivated))
            {
                var menu = new RibbonApplicationMenu { Text = "File" };
                Assert.Equal("File", menu.Text);
            }
        }

        [Fact]
        public void PickingAGalleryFilterGroupUnchecksTheOthers()
        {
            Run((form, ribbon, group) =>
            {
                var gallery = new RibbonGallery { Text = "Styles" };
                for (int i = 0; i < 4; i++)
                    gallery.Items.Add(new RibbonGalleryItem("S" + i) { GroupName = i < 2 ? "Warm" : "Cool" });
                group.Items.Add(gallery);
                form.Show();
                Pump();
                Click(Find(gallery.XRibbonElement, e => e is ObjectModelPanel && e.Style?.Name == "DropDownButton"));
                var filter = (GalleryFilterDropDown)Find(gallery.XDropDown.DropDownPane, e => e is GalleryFilterDropDown);
                // The checkbox in the filter list whose subtree holds a text element with the
                // given text.
                XRibbonCheckBox Box(string text) => (XRibbonCheckBox)Find(filter.DropDownPane, e => e is XRibbonCheckBox && Find(e, t => (t as TextElement)?.Text == text) != null);
                Click(filter.HostElement);
                // With no group picked, All is the checked entry.
                Assert.True(Box("All").IsToggleChecked);
                Click(Box("Cool"));
                Assert.Equal("Cool", gallery.SelectedGroupName);
                // The filter list is opened again before its checkboxes are read.
                Click(filter.HostElement);
                // After Cool was picked, All is no longer checked.
                Assert.False(Box("All").IsToggleChecked);
            });
        }
    }
}
