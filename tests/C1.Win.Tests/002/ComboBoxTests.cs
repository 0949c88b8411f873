/*
 * Drives C1ComboBox and C1DropDownControl the way input reaches them. Characters and keys go as
 * window messages to the inner text editor, clicks as mouse-move, down and up calls, and some keys
 * through the form as the message loop would send them. Each test enables a trial licence through
 * LicenseState, and most use a shown form. Together they check the open list's rows and layout,
 * completion while typing, spinning through items by key and wheel, suggestion filtering, HTML
 * items, a hosted control's value, and how removing items moves the selection.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input;
using C1.Win.Input.Base.Editors;
using GrapeCity.Common;
using Xunit;

namespace C1.Win.Tests.Input
{
    /// <summary>
    /// Joins the licensing collection so these tests run apart from the others, since they set the
    /// shared licence state too.
    /// </summary>
    [Collection("Licensing")]
    public class ComboBoxTests
    {
        // Types a character in the control's text editor (WM_CHAR).
        static void Type(Control box, char c)
        {
            // The editor is the combo's first child control.
            var editor = (InputTextEditor)box.Controls[0];
            // wParam carries the character code, and lParam stays zero.
            Message m = Message.Create(editor.Handle, 0x0102, (IntPtr)c, IntPtr.Zero);
            editor.RaiseWndProc(ref m);
        }

        // Presses a key in the control's text editor as the keyboard does (WM_KEYDOWN).
        static void Press(Control box, Keys key)
        {
            var editor = (InputTextEditor)box.Controls[0];
            Message m = Message.Create(editor.Handle, 0x0100, (IntPtr)(int)key, IntPtr.Zero);
            editor.RaiseWndProc(ref m);
        }

        // A turn of the mouse wheel over a control.
        static void Wheel(Control c, int delta)
        {
            // A delta of 120 is one wheel notch away from the user, and -120 one notch toward the
            // user.
            typeof(Control).GetMethod("OnMouseWheel", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(c, new object[] { new HandledMouseEventArgs(MouseButtons.None, 0, 5, 5, delta) });
        }

        // The item elements the open drop-down list of a combo box shows.
        static Element[] ShownItems(C1ComboBox combo)
        {
            // The list is the first XView on the drop-down form, and only the visible children of
            // its root are returned.
            var list = ((Form)((IDropDownOwner)combo).DropDownForm).Controls.OfType<XView>().First();
            return list.Element.Children.Cast<Element>().Where(e => e.Visible).ToArray();
        }

        // A left click at a point of a control, as its mouse messages raise it.
        static void Click(Control c, Point p)
        {
            // The move comes first, so the control sees the pointer over the point before the
            // press and release.
            foreach (string name in new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
                c.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0) });
        }

        // A key pressed as the message loop delivers it: pre-processed by the focused control, then sent to it.
        internal static void Key(Form form, Keys key)
        {
            Control c = form;
            // Descends through the child that contains focus until no child does, reaching the
            // innermost focused control.
            while (c.Controls.Cast<Control>().FirstOrDefault(k => k.ContainsFocus) is Control k)
                c = k;
            Message m = Message.Create(c.Handle, 0x0100, (IntPtr)(int)key, IntPtr.Zero);
            // Only a key that pre-processing did not consume goes on to WndProc, as in the message
            // loop.
            if (c.PreProcessControlMessage(ref m) != PreProcessControlState.MessageProcessed)
                typeof(Control).GetMethod("WndProc", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(c, new object[] { m });
        }

        // A combo box of five fruits, opened by a click on its drop-down button.
        static C1ComboBox OpenFruits(Form form)
        {
            var combo = new C1ComboBox { Top = 30, Size = new Size(160, 24), AutoCompleteMode = AutoCompleteMode.SuggestAppend };
            combo.ItemsDataSource = new[] { "Apple", "Banana", "Cherry", "Grape", "Orange" };
            form.Controls.Add(combo);
            form.Show();
            // The point 8 pixels in from the right edge, at mid-height, is where the drop-down
            // button is clicked.
            Click(combo, new Point(combo.Width - 8, combo.Height / 2));
            Application.DoEvents(); // the list is painted
            return combo;
        }

        [Fact]
        public void ComboBoxListOpenedByItsButtonShowsARowPerItemAndAClickedRowPicksItsItem()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                C1ComboBox combo = OpenFruits(form);
                var list = ((Form)((IDropDownOwner)combo).DropDownForm).Controls.OfType<XView>().First();
                // The list is opened twice, so the second pass checks that reopening keeps the
                // layout and marks the chosen row.
                for (int opening = 0; opening < 2; opening++)
                {
                    Element[] rows = ShownItems(combo);
                    int h = rows[0].Height;
                    Assert.True(h > 10);
                    for (int i = 0; i < 5; i++)
                        Assert.Equal(new Rectangle(0, i * h, combo.Width, h), rows[i].Bounds);
                    // The scrollable area is exactly five rows high, so nothing scrolls.
                    Assert.Equal(new Size(list.ClientSize.Width, 5 * h), list.ScrollableRectangle.Size); // all rows, no scroll bar
                    if (opening == 1)
                        using (var bmp = new Bitmap(list.Width, list.Height))
                        {
                            list.DrawToBitmap(bmp, new Rectangle(Point.Empty, list.Size));
                            // Once Cherry has been picked, the pixel near the right end of row 2
                            // differs from that of row 0.
                            Assert.NotEqual(bmp.GetPixel(list.Width - 20, 2 * h + h / 2), bmp.GetPixel(list.Width - 20, h / 2)); // Cherry marked
                        }
                    // Clicking a row closes the list and copies the item's text.
                    Click(list, new Point(rows[2].Left + 5, rows[2].Top + h / 2));
                    Assert.False(combo.DroppedDown);
                    Assert.Equal("Cherry", combo.Text);
                    list.GetType().GetMethod("OnMouseLeave", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(list, new object[] { EventArgs.Empty }); // off the closed list
                    System.Threading.Thread.Sleep(200); // the button opens the list again once its closing is past
                    Click(combo, new Point(combo.Width - 8, combo.Height / 2));
                    Application.DoEvents();
                }
            }
        }

        [Fact]
        public void ComboBoxDownKeyWithTheListOpenMovesThroughTheRowsAndKeepsTheListOpen()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                form.Controls.Add(new TextBox());
                C1ComboBox combo = OpenFruits(form);
                // The first Down goes to Apple and the second to Banana. The list stays open, and
                // row 1 is hot.
                Key(form, Keys.Down);
                Key(form, Keys.Down);
                Assert.True(combo.DroppedDown);
                Assert.Equal("Banana", combo.Text);
                Assert.Equal(5, ShownItems(combo).Length);
                Assert.True(ShownItems(combo)[1].IsHot);
            }
        }

        [Fact]
        public void ComboBoxBoundToItemsPicksAnItemByTypingItsStartAndFromTheList()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var combo = new C1ComboBox { AutoCompleteMode = AutoCompleteMode.Append };
                combo.ItemsDataSource = new[] { "Apple", "Banana", "Cherry" };
                form.Controls.Add(combo);
                form.Show();
                Application.DoEvents();
                Type(combo, 'b');
                // Append mode keeps the typed lowercase b and appends the rest of Banana, and
                // index 1 is selected.
                Assert.Equal("banana", combo.Text); // the typed start, completed from the item
                Assert.Equal(1, combo.SelectedIndex);

                combo.DroppedDown = true;
                var list = ((Form)((IDropDownOwner)combo).DropDownForm).Controls.OfType<XView>().First();
                // The automation provider lists one fragment per item in order, so index 2 names
                // Cherry.
                var uiaItems = ((IRawElementProviderFragment)((DropDownContentView)list).AutomationProvider).GetEmbeddedFragmentRoots();
                Assert.Equal("Cherry", uiaItems[2].GetPropertyValue(AutomationElementIdentifiers.NameProperty.Id));
                Element cherry = list.Element.Children[2];
                Click(list, new Point(cherry.Bounds.Left + 5, cherry.Bounds.Top + cherry.Height / 2));
                Assert.False(combo.DroppedDown);
                Assert.Equal("Cherry", combo.SelectedItem.DisplayText);
                Assert.Equal("Cherry", combo.Text);
            }
        }

        [Fact]
        public void ComboBoxSuggestAppendCompletesAgainOnEachTypedLetterThatStillMatches()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var combo = new C1ComboBox { AutoCompleteMode = AutoCompleteMode.SuggestAppend };
                combo.ItemsDataSource = new[] { "Apple", "Banana", "Cherry", "Grape", "Orange" };
                form.Controls.Add(combo);
                form.Show();
                combo.Controls[0].Focus();
                Type(combo, 'C');
                // Typing C completes to Cherry, with the appended part selected.
                Assert.Equal("Cherry", combo.Text);
                Assert.Equal("herry", combo.SelectedText);
                Type(combo, 'h'); // replaces the appended part
                Assert.Equal("Cherry", combo.Text);
                Assert.Equal("erry", combo.SelectedText);
            }
        }

        [Theory]
        [InlineData(true, 0)]
        [InlineData(false, 2)]
        public void ComboBoxArrowKeysAndWheelStepThroughTheItemsAndLoopOnlyWhenAllowed(bool loop, int afterLast)
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var combo = new C1ComboBox { AllowSpinLoop = loop };
                combo.ItemsDataSource = new[] { "Apple", "Banana", "Cherry" };
                form.Controls.Add(combo);
                form.Show();
                Application.DoEvents();
                // With nothing selected, the first Down picks the first item. The next three go to
                // 1, 2 and 0 with the loop, and to 1, 2 and 2 without it.
                Press(combo, Keys.Down);
                Assert.Equal("Apple", combo.SelectedItem.DisplayText);
                Press(combo, Keys.Down);
                Press(combo, Keys.Down);
                Press(combo, Keys.Down);
                Assert.Equal(afterLast, combo.SelectedIndex);
                Wheel(combo, 120); // up: back from the first item to the last only with the loop
                // With the loop, index 0 wraps to 2; without it, 2 goes back to 1.
                Assert.Equal(loop ? 2 : 1, combo.SelectedIndex);
                Wheel(combo, -120);
                // Down from there: with the loop, 2 wraps to 0; without it, 1 goes to 2.
                Assert.Equal(loop ? 0 : 2, combo.SelectedIndex);
            }
        }

        [Theory]
        [InlineData(AutoSuggestMode.Default, "b", "Banana")]
        [InlineData(AutoSuggestMode.Contains, "an", "Banana Orange")]
        public void ComboBoxSuggestListsTheItemsThatMatchTheTypedText(AutoSuggestMode mode, string typed, string shown)
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                // Suggest mode opens the list with the matching items and leaves the typed text as
                // it is. Default matches the start of an item, so b gives Banana; Contains matches
                // anywhere, so an gives Banana and Orange.
                var combo = new C1ComboBox { AutoCompleteMode = AutoCompleteMode.Suggest, AutoSuggestMode = mode };
                combo.ItemsDataSource = new[] { "Apple", "Banana", "Cherry", "Orange" };
                form.Controls.Add(combo);
                form.Show();
                combo.Controls[0].Focus(); // as a click in the text puts it there
                foreach (char c in typed)
                    Type(combo, c);
                Assert.True(combo.DroppedDown);
                Assert.Equal(typed, combo.Text);
                Assert.Equal(shown, string.Join(" ", ShownItems(combo).Select(e => ((ComboBoxItemElement)e).GetComboBoxItem().DisplayText)));
            }
        }

        [Fact]
        public void ComboBoxInHtmlPatternModeShowsItsItemsAsHtml()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            using (var images = new ImageList())
            {
                images.Images.Add("dot", new Bitmap(16, 16));
                // {Text} is replaced by each item's text, and img src names a key of
                // ItemsImageList.
                var combo = new C1ComboBox { Width = 200, ItemMode = ComboBoxItemMode.HtmlPattern, HtmlPattern = "<img src='dot'><b>{Text}</b> <font color='red'>fruit</font>", ItemsImageList = images };
                combo.ItemsDataSource = new[] { "Apple", "Banana" };
                form.Controls.Add(combo);
                form.Show();
                combo.DroppedDown = true;
                Element apple = ShownItems(combo)[0];
                Assert.IsAssignableFrom<C1.Framework.Html.HtmlElement>(apple);
                // The item's Text is the pattern's plain text with the tags dropped: Apple, a
                // space, then fruit.
                Assert.Equal("Apple fruit", ((ComboBoxItemElement)apple).Text);
                // The children follow the pattern: the image, the bold text, then the red word.
                Assert.NotNull(((ImageElement)apple.Children[0]).Image);
                Assert.True(apple.Children[1].RenderStyle.Font.Bold);
                Assert.Equal(Color.Red, apple.Children[2].RenderStyle.ForeColor);
                Assert.True(apple.Children[2].Left > apple.Children[1].Left && apple.Children[2].Top == apple.Children[1].Top); // one line
                Element banana = ShownItems(combo)[1];
                // The click lands 30 pixels into the row, past the 16-pixel image, at mid-height.
                Click(((Form)((IDropDownOwner)combo).DropDownForm).Controls.OfType<XView>().First(), new Point(banana.Left + 30, banana.Top + banana.Height / 2));
                Assert.False(combo.DroppedDown);
                Assert.Equal("Banana", combo.Text);
                Assert.Equal(1, combo.SelectedIndex); // picked with nothing selected before
            }
        }

        [Fact]
        public void DropDownControlOpensItsFormWithTheHostedControlAndTakesItsValue()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var list = new ListBox { Size = new Size(120, 80) };
                list.Items.AddRange(new object[] { "Red", "Green" });
                var box = new C1DropDownControl { Control = list };
                // The ListBox handler itself sets Value and closes the drop-down; the control only
                // hosts the list.
                list.SelectedIndexChanged += (s, e) => { box.Value = list.SelectedItem; box.DroppedDown = false; };
                form.Controls.Add(box);
                form.Show();
                box.DroppedDown = true;
                var dropDown = (Form)((IDropDownOwner)box).DropDownForm;
                Assert.True(dropDown.Visible);
                // While the drop-down is open, the hosted list sits on the drop-down form.
                Assert.Same(dropDown, list.FindForm());
                list.SelectedIndex = 1;
                Assert.False(dropDown.Visible);
                // Text shows the Value the handler set.
                Assert.Equal("Green", box.Text);
            }
        }

        [Fact]
        public void ComboBoxKeepsItsSelectedItemWhenItemsBeforeItAreRemovedAndLosesItWhenTheItemsAreCleared()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            {
                // The item collection is tested without a form.
                var combo = new C1ComboBox();
                foreach (string fruit in new[] { "Apple", "Banana", "Cherry" })
                    combo.Items.Add(new ComboBoxItem { DisplayText = fruit });
                combo.SelectedIndex = 2;
                combo.Items.RemoveAt(1);
                // Removing Banana, which sits before Cherry, shifts Cherry's index from 2 to 1,
                // and the selection follows it.
                Assert.Equal(1, combo.SelectedIndex);
                Assert.Equal("Cherry", combo.SelectedItem.DisplayText);
                combo.Items.Clear();
                Assert.Equal(-1, combo.SelectedIndex);
                Assert.Null(combo.SelectedItem);
            }
        }

        [Fact]
        public void ComboBoxInHtmlModeOpensWithAnImageListOfImagesWithoutKeys()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            using (var images = new ImageList())
            {
                // The images are added without keys; the test only checks that opening lists both
                // items, one of them with HTML markup.
                images.Images.Add(new Bitmap(16, 16));
                images.Images.Add(new Bitmap(16, 16));
                var combo = new C1ComboBox { Width = 200, ItemMode = ComboBoxItemMode.Html, ItemsImageList = images };
                combo.ItemsDataSource = new[] { "Apple", "<b>Banana</b>" };
                form.Controls.Add(combo);
                form.Show();
                combo.DroppedDown = true;
                Assert.Equal(2, ShownItems(combo).Length);
            }
        }
    }
}
