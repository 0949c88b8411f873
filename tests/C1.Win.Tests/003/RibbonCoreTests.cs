/*
 * Tests of C1Ribbon behaviour on a real, shown form: tab selection, group layout and shrinking as
 * the form narrows, buttons, toggle groups, check boxes, split buttons, menus, combo boxes and
 * minimizing. Host builds one ribbon with two tabs under a trial license, shows its form and pumps
 * messages so layout and popups settle. Tests drive the ribbon through Click, which puts the
 * cursor on an item and invokes the ribbon's protected mouse handlers by reflection, and through
 * keys sent to forms and popups. Tests that use a Host dispose it, closing popups before the form.
 * The last test loads the RibbonExample assembly's main form instead.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using C1.Win.Ribbon;
using GrapeCity.Common;
using Xunit;
using TextImageRelation = C1.Win.Ribbon.TextImageRelation;

namespace C1.Win.Tests
{
    // A C1Ribbon built in code on a shown form; the mouse is the cursor over an item and the ribbon's mouse events.
    [Collection("Licensing")]
    public class RibbonCoreTests
    {
        /// <summary>
        /// The Home tab has Clipboard (one large and two small buttons), Font (Bold, two toggles
        /// grouped as "align", and a check box) and More (a split button and a two-item menu). The
        /// View tab has Zoom with one button.
        /// </summary>
        sealed class Host : IDisposable
        {
            internal readonly Form Form = new Form { ClientSize = new Size(640, 300) };
            internal readonly C1Ribbon Ribbon;
            internal readonly RibbonTab Home, View;
            internal readonly RibbonGroup Clipboard, Font, More, Zoom;
            internal readonly RibbonButton Paste, Cut, Copy, Item1, Item2;
            internal readonly RibbonToggleButton Bold, Left, Center;
            internal readonly RibbonCheckBox Ruler = new RibbonCheckBox { Text = "Ruler" };
            internal readonly RibbonSplitButton Split = new RibbonSplitButton { Text = "Split" };
            internal readonly RibbonMenu Menu = new RibbonMenu { Text = "Menu" };

            internal Host()
            {
                // The license state is held only while the ribbon is constructed.
                using (new LicenseState(ActivationState.TrialActivated))
                    Ribbon = new C1Ribbon();
                Home = Ribbon.Tabs.Add("Home");
                Clipboard = Home.Groups.Add("Clipboard");
                // Only Paste gets a 32×32 image, which makes it the group's one large button. Cut
                // and Copy have small images only.
                Clipboard.Items.Add(Paste = new RibbonButton("Paste", new Bitmap(16, 16), new Bitmap(32, 32)));
                Clipboard.Items.Add(Cut = new RibbonButton("Cut", new Bitmap(16, 16)));
                Clipboard.Items.Add(Copy = new RibbonButton("Copy", new Bitmap(16, 16)));
                foreach (RibbonButton b in new[] { Paste, Cut, Copy })
                    b.TextImageRelation = TextImageRelation.Overlay; // large image above, small ones beside the text
                Font = Home.Groups.Add("Font");
                Font.Items.Add(Bold = new RibbonToggleButton { Text = "Bold" });
                Font.Items.Add(Left = new RibbonToggleButton { Text = "Left", ToggleGroupName = "align" });
                Font.Items.Add(Center = new RibbonToggleButton { Text = "Center", ToggleGroupName = "align" });
                Font.Items.Add(Ruler);
                More = Home.Groups.Add("More");
                Split.Items.Add(new RibbonButton("One"));
                Menu.Items.Add(Item1 = new RibbonButton("Item1"));
                Menu.Items.Add(Item2 = new RibbonButton("Item2"));
                More.Items.Add(Split);
                More.Items.Add(Menu);
                View = Ribbon.Tabs.Add("View");
                Zoom = View.Groups.Add("Zoom");
                Zoom.Items.Add(new RibbonButton("Zoom"));
                Form.Controls.Add(Ribbon);
                Form.Show();
                // Shows the form and pumps messages so item bounds exist before any test reads
                // them.
                Pump();
            }

            /// <summary>
            /// Ten rounds of DoEvents with a 10 ms sleep, about 100 ms in all. This gives queued
            /// layout, paint and popup messages time to run before an assertion.
            /// </summary>
            internal static void Pump()
            {
                for (int i = 0; i < 10; i++)
                {
                    Application.DoEvents();
                    System.Threading.Thread.Sleep(10);
                }
            }

            internal void Raise(string name, EventArgs e) => Raise(Ribbon, name, e);

            /// <summary>
            /// Finds the protected handler on Control by name and invokes it on the ribbon, so the
            /// ribbon's override runs. The name must be a non-overloaded protected instance method
            /// that takes one argument.
            /// </summary>
            static void Raise(C1Ribbon ribbon, string name, EventArgs e) =>
                typeof(Control).GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance).Invoke(ribbon, new object[] { e });

            internal void Click(Component item, bool rightEnd = false) => Click(Ribbon, item, rightEnd);

            // A left click at the centre of the item (or near its right end): the cursor over it, then the ribbon's
            // mouse down and up.
            internal static void Click(C1Ribbon ribbon, Component item, bool rightEnd = false)
            {
                // Empty bounds mean the item is not laid out on the ribbon, for example inside a
                // collapsed group, so the click would miss.
                Rectangle r = ribbon.GetItemBounds(item);
                Assert.False(r.IsEmpty, item + " is not shown");
                // For bounds (100, 10, 60, 66), the centre is (130, 43) and the right-end point is
                // (156, 43), 4 pixels inside the edge, where split and combo buttons have their
                // arrow.
                var e = new MouseEventArgs(MouseButtons.Left, 1, rightEnd ? r.Right - 4 : r.X + r.Width / 2, r.Y + r.Height / 2, 0);
                Cursor.Position = ribbon.PointToScreen(e.Location);
                // A move with no button pressed comes first, as a real pointer arrives before it
                // presses. Down and up then follow at the same point.
                Raise(ribbon, "OnMouseMove", new MouseEventArgs(MouseButtons.None, 0, e.X, e.Y, 0));
                Raise(ribbon, "OnMouseDown", e);
                Raise(ribbon, "OnMouseUp", e);
                Pump();
            }

            /// <summary>
            /// Only the width changes. After pumping, the ribbon has re-laid out its groups for the
            /// new width.
            /// </summary>
            internal void Resize(int width)
            {
                Form.ClientSize = new Size(width, 300);
                Pump();
            }

            public void Dispose()
            {
                // Popups are forms of their own, found below through FindForm on a menu item, so
                // they are closed before the ribbon's form is disposed.
                Ribbon.CloseAllPopups();
                Form.Dispose();
            }
        }

        [Fact]
        public void SelectingATabShowsItsGroups()
        {
            using (var h = new Host())
            {
                // The first tab is selected at start.
                Assert.Same(h.Home, h.Ribbon.SelectedTab);
                h.Click(h.View);
                Assert.Same(h.View, h.Ribbon.SelectedTab);
                // Only the selected tab's groups are visible.
                Assert.True(h.Zoom.XRibbonGroup.IsVisible);
                Assert.False(h.Clipboard.XRibbonGroup.IsVisible);
                h.Click(h.Home);
                Assert.True(h.Clipboard.XRibbonGroup.IsVisible);
                Assert.False(h.Zoom.XRibbonGroup.IsVisible);
            }
        }

        [Fact]
        public void InTheSimplifiedViewATabsTextBoxShowsAndHidesWithItsTab()
        {
            using (var h = new Host())
            {
                // The text box is added to View's group while Home is selected, so its hosted
                // control has to follow tab changes.
                h.Zoom.Items.Add(new RibbonTextBox());
                h.Ribbon.ViewMode = ViewMode.Simplified;
                h.Click(h.View);
                TextBox box = null;
                // Keeps the last TextBox among the ribbon's child controls. If there is none, box
                // stays null and the next line throws.
                foreach (Control c in h.Ribbon.Controls)
                    box = c as TextBox ?? box;
                Assert.True(box.Visible);
                h.Click(h.Home);
                Assert.False(box.Visible); // its hosted control stayed over the Home tab's items
                Assert.True(h.Clipboard.XRibbonGroup.IsVisible);
            }
        }

        [Fact]
        public void GroupsLayOutLargeButtonsBesideColumnsOfSmallOnes()
        {
            using (var h = new Host())
            {
                Rectangle paste = h.Ribbon.GetItemBounds(h.Paste), cut = h.Ribbon.GetItemBounds(h.Cut), copy = h.Ribbon.GetItemBounds(h.Copy);
                // Paste's large button is taller than two small rows. Cut and Copy stand in one
                // column to its right, Copy under Cut.
                Assert.True(paste.Height > 2 * cut.Height);
                Assert.True(cut.Left >= paste.Right);
                Assert.Equal(cut.Left, copy.Left);
                Assert.True(copy.Top >= cut.Bottom);
                // three small items to a column: the fourth of the Font group starts the next one
                Rectangle bold = h.Ribbon.GetItemBounds(h.Bold), ruler = h.Ribbon.GetItemBounds(h.Ruler);
                // Ruler, the fourth item of Font, starts a new column at the same top as Bold.
                Assert.True(ruler.Left > bold.Left);
                Assert.Equal(bold.Top, ruler.Top);
            }
        }

        [Fact]
        public void GroupsShrinkInCollapseIndexOrderThenCollapseWhenTheFormNarrows()
        {
            using (var h = new Host())
            {
                h.More.CollapseIndex = 1; // shrinks before the groups of index 0
                // Paste's height with the form at full width, 640, is used to check shrinking and
                // restoring.
                int full = h.Ribbon.GetItemBounds(h.Paste).Height;
                h.Resize(200);
                Assert.True(h.Ribbon.GetItemBounds(h.More).IsEmpty); // collapsed to its button
                Assert.True(h.Ribbon.GetItemBounds(h.Paste).Height < full); // then Clipboard made its large button small
                // At 120 the Clipboard group collapses as well. Widening back to 640 brings every
                // group and Paste's large height back.
                h.Resize(120);
                Assert.True(h.Ribbon.GetItemBounds(h.Clipboard).IsEmpty);
                h.Resize(640);
                foreach (RibbonGroup g in new[] { h.Clipboard, h.Font, h.More })
                    Assert.False(h.Ribbon.GetItemBounds(g).IsEmpty);
                Assert.Equal(full, h.Ribbon.GetItemBounds(h.Paste).Height);
            }
        }

        [Fact]
        public void ButtonRaisesClickFromTheMouseAndPerformClick()
        {
            using (var h = new Host())
            {
                int clicks = 0;
                h.Cut.Click += (s, e) => clicks++;
                // A mouse click and PerformClick each raise Click once.
                h.Click(h.Cut);
                Assert.Equal(1, clicks);
                h.Cut.PerformClick();
                Assert.Equal(2, clicks);
            }
        }

        [Fact]
        public void ToggleButtonTogglesAndItsToggleGroupKeepsOnePressed()
        {
            using (var h = new Host())
            {
                // A toggle button with no toggle group flips on each click.
                h.Click(h.Bold);
                Assert.True(h.Bold.Pressed);
                h.Click(h.Bold);
                Assert.False(h.Bold.Pressed);
                h.Click(h.Left);
                // Pressing Center releases Left, which shares the "align" group.
                h.Click(h.Center);
                Assert.True(h.Center.Pressed);
                Assert.False(h.Left.Pressed);
                Assert.False(h.Bold.Pressed); // another group's button is left alone
            }
        }

        [Fact]
        public void CheckBoxChecks()
        {
            using (var h = new Host())
            {
                int changes = 0;
                h.Ruler.CheckedChanged += (s, e) => changes++;
                h.Click(h.Ruler);
                Assert.True(h.Ruler.Checked);
                h.Click(h.Ruler);
                Assert.False(h.Ruler.Checked);
                // Each click raises CheckedChanged once, so two clicks give 2.
                Assert.Equal(2, changes);
            }
        }

        [Fact]
        public void CheckBoxShowsItsBoxBesideTheTextAndToggleButtonNone()
        {
            using (var h = new Host())
            {
                // The check box is shown through the same toggle-button element type as Bold. Its
                // check image must be visible, inside the button, and overlapped by no other
                // visible child.
                var button = ((XRibbonToggleButton)h.Ruler.XRibbonElement).CheckButton;
                C1.Framework.Element box = button.CheckboxImageElement;
                Assert.True(box.Visible);
                Assert.True(button.Bounds.Contains(box.Bounds));
                foreach (C1.Framework.Element c in button.Children)
                    Assert.False(c != box && c.Visible && c.Bounds.IntersectsWith(box.Bounds), "the text covers the box");
                // A plain toggle button has its check image hidden.
                Assert.False(((XRibbonToggleButton)h.Bold.XRibbonElement).CheckButton.CheckboxImageElement.Visible);
            }
        }

        [Fact]
        public void SplitButtonClicksOrOpensAndMenuOpensItsItems()
        {
            using (var h = new Host())
            {
                int clicks = 0;
                h.Split.Click += (s, e) => clicks++;
                // A centre click falls on the button part and raises Click without dropping down.
                h.Click(h.Split); // its button part
                Assert.Equal(1, clicks);
                Assert.False(h.Split.DroppedDown);
                // A click near the right end falls on the arrow, which opens the drop-down and
                // raises no further Click.
                h.Click(h.Split, true); // its arrow
                Assert.True(h.Split.DroppedDown);
                Assert.Equal(1, clicks);
                h.Ribbon.CloseAllPopups();
                Host.Pump();
                Assert.False(h.Split.DroppedDown);
                h.Click(h.Menu);
                Assert.True(h.Menu.DroppedDown);
                // The popup holding the menu's items is a form of its own, and it must be showing.
                Assert.True(h.Item1.XRibbonElement.HostControl.FindForm().Visible);
            }
        }

        [Fact]
        public void ArrowKeysMoveBetweenTheItemsOfAnOpenMenu()
        {
            using (var h = new Host())
            {
                int clicks = 0;
                h.Item2.Click += (s, e) => clicks++;
                h.Click(h.Menu);
                Form popup = h.Item1.XRibbonElement.HostControl.FindForm();
                // Keys go straight to the popup's protected OnKeyDown, bypassing focus and message
                // routing.
                MethodInfo keyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
                keyDown.Invoke(popup, new object[] { new KeyEventArgs(Keys.Down) });
                // No item is hot when the menu opens, so the first Down marks Item1 and the second
                // moves to Item2. Enter then clicks Item2 once.
                Assert.True(h.Item1.XRibbonElement.IsHot);
                keyDown.Invoke(popup, new object[] { new KeyEventArgs(Keys.Down) });
                Assert.False(h.Item1.XRibbonElement.IsHot);
                Assert.True(h.Item2.XRibbonElement.IsHot);
                keyDown.Invoke(popup, new object[] { new KeyEventArgs(Keys.Enter) });
                Assert.Equal(1, clicks);
            }
        }

        // A combo box's list opens under the combo at its left; a sub-menu of an open menu opens beside its item
        [Fact]
        public void AComboBoxsListOpensBelowTheComboAndASubMenuBesideItsItem()
        {
            using (var h = new Host())
            {
                var fruit = new RibbonComboBox { Label = "Fruit" };
                foreach (string text in new[] { "Apple", "Banana", "Cherry" })
                    fruit.Items.Add(new RibbonButton(text));
                h.Home.Groups.Add("Edit").Items.Add(fruit);
                var sub = new RibbonMenu { Text = "Sub" };
                sub.Items.Add(new RibbonButton("SubA"));
                // The sub-menu becomes the third item of Menu, after Item1 and Item2.
                h.Menu.Items.Add(sub);
                Host.Pump();
                h.Click(fruit, true); // its drop-down button
                Rectangle combo = h.Ribbon.RectangleToScreen(h.Ribbon.GetItemBounds(fruit));
                // The list's popup bounds are compared with the combo's screen rectangle. The top
                // may sit 2 pixels above to 4 below the combo's bottom, and the left within 4
                // pixels of the combo's left.
                Rectangle list = ((XRibbonDropDownBase)fruit.XRibbonElement).Popup.Bounds;
                Assert.InRange(list.Top, combo.Bottom - 2, combo.Bottom + 4);
                Assert.InRange(list.Left, combo.Left - 4, combo.Left + 4);

                h.Click(h.Menu);
                C1.Framework.Element item = sub.XRibbonElement;
                // The sub-menu item lies in the popup, not on the ribbon, so GetItemBounds cannot
                // serve. The same move, down and up are sent to the popup's host control at the
                // item's centre.
                var p = new Point(item.Bounds.X + item.Bounds.Width / 2, item.Bounds.Y + item.Bounds.Height / 2);
                Cursor.Position = item.HostControl.PointToScreen(p);
                foreach (string name in new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
                    typeof(Control).GetMethod(name, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(item.HostControl,
                        new object[] { new MouseEventArgs(name == "OnMouseMove" ? MouseButtons.None : MouseButtons.Left, 1, p.X, p.Y, 0) });
                Host.Pump();
                Rectangle menuItem = item.HostControl.RectangleToScreen(item.Bounds);
                Rectangle subMenu = ((XRibbonDropDownBase)sub.XRibbonElement).Popup.Bounds;
                // The sub-menu opens at the item's right edge, 2 pixels before to 4 after it, with
                // its top within 4 pixels of the item's top.
                Assert.InRange(subMenu.Left, menuItem.Right - 2, menuItem.Right + 4);
                Assert.InRange(subMenu.Top, menuItem.Top - 4, menuItem.Top + 4);
            }
        }

        // An editable combo box of three fruits in a group of its own.
        static RibbonComboBox AddFruit(Host h)
        {
            var fruit = new RibbonComboBox { Label = "Fruit" };
            foreach (string text in new[] { "Apple", "Banana", "Cherry" })
                fruit.Items.Add(new RibbonButton(text));
            h.Home.Groups.Add("Edit").Items.Add(fruit);
            // Pumping lays the new group out, so the combo has bounds before the tests click it.
            Host.Pump();
            return fruit;
        }

        // A key pressed as the message loop delivers it: pre-processed by the focused control, then sent to it.
        static void Key(Form form, Keys key) => Input.ComboBoxTests.Key(form, key);

        // With the list open (the list's window took the focus under Mono), Down reaches the combo's box, which marks
        // and selects the next item of the list and keeps it open
        [Fact]
        public void DownInAComboBoxWithTheListOpenMovesToTheNextItem()
        {
            using (var h = new Host())
            {
                RibbonComboBox fruit = AddFruit(h);
                h.Click(fruit, true); // its drop-down button
                // Starting with no selection, two Downs end on index 1, Banana. Highlight,
                // selection and text move together, and the list stays open.
                Key(h.Form, Keys.Down);
                Key(h.Form, Keys.Down);
                Assert.True(fruit.DroppedDown);
                Assert.Equal(1, fruit.HighlightedIndex);
                Assert.Equal(1, fruit.SelectedIndex);
                Assert.Equal("Banana", fruit.Text);
            }
        }

        // A second click on the drop-down button closes the list (the ribbon, taking the focus from the box, closed it
        // and the click opened it again)
        [Fact]
        public void ASecondClickOnAComboBoxsButtonClosesTheList()
        {
            using (var h = new Host())
            {
                RibbonComboBox fruit = AddFruit(h);
                h.Click(fruit, true);
                Assert.True(fruit.DroppedDown);
                // The second click on the arrow leaves the list closed rather than closing and
                // reopening it.
                h.Click(fruit, true);
                Assert.False(fruit.DroppedDown);
            }
        }

        // The first opening of the list marks the current item, and Down moves on to the next one
        [Fact]
        public void TheFirstOpeningOfAComboBoxsListMarksItsCurrentItem()
        {
            using (var h = new Host())
            {
                RibbonComboBox fruit = AddFruit(h);
                fruit.SelectedIndex = 1; // as the chart toolbar's Size combo is set
                h.Click(fruit, true);
                // On opening, the highlight starts at the selected index 1, so one Down moves to
                // index 2, Cherry.
                Assert.Equal(1, fruit.HighlightedIndex);
                Key(h.Form, Keys.Down);
                Assert.Equal("Cherry", fruit.Text);
            }
        }

        // Escape in the list opened by a click (the box had not the focus) gives back the text the combo had
        [Fact]
        public void EscapeInAComboBoxsListOpenedByAClickRestoresItsText()
        {
            using (var h = new Host())
            {
                RibbonComboBox fruit = AddFruit(h);
                fruit.Text = "Banana";
                h.Click(fruit, true);
                // Down changes the text to another item, and Escape closes the list and gives back
                // "Banana".
                Key(h.Form, Keys.Down);
                Key(h.Form, Keys.Escape);
                Assert.False(fruit.DroppedDown);
                Assert.Equal("Banana", fruit.Text);
            }
        }

        // A drop-down-list combo has no text box to take the focus: the list's opening records what Escape restores
        [Fact]
        public void EscapeInADropDownListComboRestoresItsSelection()
        {
            using (var h = new Host())
            {
                RibbonComboBox fruit = AddFruit(h);
                fruit.DropDownStyle = RibbonComboBoxStyle.DropDownList;
                fruit.SelectedIndex = 1;
                h.Click(fruit, true);
                // The keys go to the list's form, not the main form, because this style has no
                // text box to hold the focus. Down would move to index 2, and Escape must bring
                // back index 1 and its text.
                Form list = fruit.Items[0].XRibbonElement.HostControl.FindForm();
                Key(list, Keys.Down);
                Key(list, Keys.Escape);
                Assert.Equal("Banana", fruit.Text);
                Assert.Equal(1, fruit.SelectedIndex);
            }
        }

        [Fact]
        public void ASplitButtonWhoseButtonIsDisabledRaisesNoClick()
        {
            using (var h = new Host())
            {
                int clicks = 0;
                var split = new RibbonSplitButton { Text = "Split2", ButtonEnabled = false };
                split.Items.Add(new RibbonButton("Two"));
                split.Click += (s, e) => clicks++;
                // Inserted first in the menu, so the first Down in the popup marks it and Enter
                // acts on it. With its button disabled, no Click may follow.
                h.Menu.Items.Insert(0, split);
                h.Click(h.Menu);
                Form popup = h.Item1.XRibbonElement.HostControl.FindForm();
                MethodInfo keyDown = typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance);
                keyDown.Invoke(popup, new object[] { new KeyEventArgs(Keys.Down) });
                keyDown.Invoke(popup, new object[] { new KeyEventArgs(Keys.Enter) });
                Host.Pump();
                Assert.Equal(0, clicks);
            }
        }

        [Fact]
        public void RibbonMinimizesAndADoubleClickOnATabRestoresIt()
        {
            using (var h = new Host())
            {
                // The height at full size is used to check that restoring from minimized gives the
                // same height back.
                int height = h.Ribbon.Height;
                h.Ribbon.Minimized = true;
                Host.Pump();
                Assert.True(h.Ribbon.Height < height);
                Assert.False(h.Clipboard.XRibbonGroup.IsVisible);
                // Clicking Home first puts the cursor on the tab. The double click is then raised
                // on the ribbon with empty event data.
                h.Click(h.Home);
                h.Raise("OnDoubleClick", EventArgs.Empty);
                Host.Pump();
                Assert.False(h.Ribbon.Minimized);
                Assert.Equal(height, h.Ribbon.Height);
            }
        }

        // The example's Bold button turns its text bold, and the text box keeps filling the form between the ribbon and
        // the status bar
        [Fact]
        public void TheExamplesBoldButtonLeavesItsTextBoxFillingTheForm()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = (C1RibbonForm)Activator.CreateInstance(Assembly.Load("RibbonExample").GetType("RibbonExample.MainForm"), true))
            {
                form.Show();
                Host.Pump();
                // Single requires exactly one TextBox directly on the form.
                TextBox box = form.Controls.OfType<TextBox>().Single();
                Rectangle docked = box.Bounds;
                // Clicks the first item of the first tab's second group, which the test's name
                // calls the Bold button, through the static Click, since no Host owns this ribbon.
                Host.Click(form.Ribbon, form.Ribbon.Tabs[0].Groups[1].Items[0]);
                Assert.True(box.Font.Bold);
                // The text box's bounds must be unchanged after the click.
                Assert.Equal(docked, box.Bounds);
            }
        }
    }
}
