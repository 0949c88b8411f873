/*
 * Tests the input controls — numeric edit, drop-down control, drop-down form and split button — by
 * feeding them the messages that the keyboard and mouse would send. Keys go either into a
 * control's text editor through its window procedure, or into a drop-down form through message
 * pre-processing. Mouse events are raised by invoking the control's protected handlers through
 * reflection. Most tests build the licensed controls inside a LicenseState scope set to trial
 * activation. Each test shows a form so that handles exist before any messages are sent.
 */
using System;
using System.Drawing;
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
    /// xUnit does not run test classes that belong to the same named collection in parallel with
    /// each other.
    /// </summary>
    [Collection("Licensing")]
    public class DropDownControlTests
    {
        // Presses a key in the control's text editor as the keyboard does (WM_KEYDOWN).
        static void Press(Control box, Keys key)
        {
            // Assumes the editor is the control's first child control. Reading editor.Handle
            // creates the window handle if it does not exist yet.
            var editor = (InputTextEditor)box.Controls[0];
            Message m = Message.Create(editor.Handle, 0x0100, (IntPtr)(int)key, IntPtr.Zero);
            editor.RaiseWndProc(ref m);
        }

        // Types a character in the control's text editor (WM_CHAR).
        static void Type(Control box, char c)
        {
            var editor = (InputTextEditor)box.Controls[0];
            Message m = Message.Create(editor.Handle, 0x0102, (IntPtr)c, IntPtr.Zero);
            editor.RaiseWndProc(ref m);
        }

        // A left click at a point of a control, as its mouse messages raise it.
        static void Click(Control c, Point p)
        {
            // Move, down, then up, all at the same point, so the control sees the pointer over the
            // spot before the press and release.
            foreach (string name in new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
                c.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.Left, 1, p.X, p.Y, 0) });
        }

        // A key pressed in a drop-down form, as the message loop pre-processes it.
        static void Key(Form form, Keys key)
        {
            Message m = Message.Create(form.Handle, 0x0100, (IntPtr)(int)key, IntPtr.Zero);
            // Sends the message through the control's pre-processing, as the message loop would
            // before dispatch, so Enter and Escape reach the form's key handling.
            form.PreProcessControlMessage(ref m);
        }

        [Fact]
        public void NumericEditSpinsAndTakesATypedNumberWithinItsBounds()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                // The range is 0 to 2, starting at 1. Two Ups give 2 and then stay at 2; three
                // Downs give 1, 0 and then stay at 0.
                var box = new C1NumericEdit { Minimum = 0, Maximum = 2, Value = 1m };
                form.Controls.Add(box);
                form.Show();
                box.Focus();
                Press(box, Keys.Up);
                Press(box, Keys.Up);
                Assert.Equal(2m, box.Value);
                Press(box, Keys.Down);
                Press(box, Keys.Down);
                Press(box, Keys.Down);
                Assert.Equal(0m, box.Value);
                box.Focus();
                box.SelectAll();
                // A 7 typed over the whole selection lies above Maximum. The test expects it to be
                // clamped to 2 once the box loses focus.
                Type(box, '7');
                var next = new TextBox { Top = 40 };
                form.Controls.Add(next);
                next.Focus();
                // Pumping messages lets the focus change reach the box before Value is read.
                Application.DoEvents();
                Assert.Equal(2m, box.Value);
            }
        }

        [Fact]
        public void NumericEditSpinButtonsShareTheHeightOfTheBox()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var box = new C1NumericEdit { Size = new Size(160, 24), Value = 5m };
                form.Controls.Add(box);
                form.Show();
                // A click 5 pixels from the right edge in the lower quarter lowers 5 to 4. The
                // same click in the upper quarter raises it back to 5, so the two spin buttons
                // split the box's height.
                Click(box, new Point(box.Width - 5, box.Height * 3 / 4));
                Assert.Equal(4m, box.Value);
                Click(box, new Point(box.Width - 5, box.Height / 4));
                Assert.Equal(5m, box.Value);
            }
        }

        // A drop-down owner as a control that derives its own drop-down from DropDownFormBase sees it.
        class Owner : IDropDownOwner
        {
            public readonly Control Host = new Control();
            public DropDownFormBase Form;
            public int Posted, Opened, Closed;
            public Control HostControl => Host;
            public bool IsRightToLeft => false;
            public bool IsClosing { get; set; }
            public IDropDownForm DropDownForm => Form;
            public bool StickDropDownToSideBorder => false;
            public void CloseForm() => Form.CloseForm();
            /// <summary>
            /// There is no focusable control to return to.
            /// </summary>
            public Control GetFocusableControl() => null;
            public void HandleDropDownClosed() => Closed++;
            public void HandleDropDownOpened() => Opened++;
            public void OnPostChanges(Element a) => Posted++;
        }

        [Fact]
        public void DropDownOpensUnderItsOwnerAndEnterPostsWhileEscapeCancels()
        {
            using (var form = new Form())
            {
                var owner = new Owner();
                form.Controls.Add(owner.Host);
                form.Show();
                // The drop-down hosts an 80×40 TextBox.
                owner.Form = new DropDownFormBase(owner) { Control = new TextBox { Size = new System.Drawing.Size(80, 40) } };
                owner.Form.OpenForm();
                Assert.True(owner.Form.Visible);
                // The drop-down's top must equal the host's bottom edge in screen coordinates.
                Assert.Equal(owner.Host.RectangleToScreen(owner.Host.ClientRectangle).Bottom, owner.Form.Top);
                Assert.Equal(1, owner.Opened);
                // Enter must close the drop-down and post changes once. Escape later closes it
                // without posting, while Closed counts both closings.
                Key(owner.Form, Keys.Enter);
                Assert.False(owner.Form.Visible);
                Assert.Equal(1, owner.Posted);
                owner.Form.OpenForm();
                Key(owner.Form, Keys.Escape);
                Assert.False(owner.Form.Visible);
                Assert.Equal(1, owner.Posted);
                Assert.Equal(2, owner.Closed);
                owner.Form.Dispose();
            }
        }

        class Picker : C1DropDownControl
        {
            public int Posted;
            /// <summary>
            /// Counts posts in place of the base behaviour, since the override does not call base.
            /// </summary>
            protected override void OnPostChanges(Element clickedElement) => Posted++;
        }

        [Fact]
        public void DropDownControlClosesOnEnterPostingAndOnEscapeCancelling()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var text = new TextBox();
                var box = new Picker { Control = text };
                int closed = 0;
                box.DropDownClosed += (s, e) => closed++;
                form.Controls.Add(box);
                form.Show();
                // Opening places the hosted TextBox in the drop-down form, which FindForm
                // confirms.
                box.DroppedDown = true;
                var dropDown = (Form)((IDropDownOwner)box).DropDownForm;
                Assert.Same(dropDown, text.FindForm());
                Key(dropDown, Keys.Enter);
                Assert.False(box.DroppedDown);
                Assert.Equal(1, box.Posted);
                box.DroppedDown = true;
                Key(dropDown, Keys.Escape);
                Assert.False(box.DroppedDown);
                Assert.Equal(1, box.Posted);
                // Both the Enter close and the Escape close raise DropDownClosed.
                Assert.Equal(2, closed);
            }
        }

        [Fact]
        public void DropDownControlOpenedByItsButtonTakesTheHostedListBoxSize()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                // With IntegralHeight off, the list keeps exactly 80 pixels of height.
                var list = new ListBox { Size = new Size(160, 80), IntegralHeight = false };
                list.Items.AddRange(new object[] { "Red", "Green", "Blue" });
                var box = new C1DropDownControl { Size = new Size(160, 24), Control = list };
                form.Controls.Add(box);
                form.Show();
                // A click 8 pixels from the right edge, halfway down, lands on the drop-down
                // button.
                Click(box, new Point(box.Width - 8, box.Height / 2));
                Assert.True(box.DroppedDown);
                var dropDown = (Form)((IDropDownOwner)box).DropDownForm;
                // The width comes from DropDownWidth, and the height is the list's 80 pixels plus
                // the form's vertical padding.
                Assert.Equal(new Size(box.DropDownWidth, 80 + dropDown.Padding.Vertical), dropDown.Size);
                Assert.True(list.Visible);
                Assert.Same(dropDown, list.Parent);
                Assert.Equal(new Rectangle(0, 0, 160, 80), list.Bounds);
            }
        }

        [Fact]
        public void DropDownControlOpenedFirstTakesTheIntegralHeightOfTheHostedListBox()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                // IntegralHeight keeps its default here, so the test expects the list to shrink
                // below 80 and fill the drop-down's client area.
                var list = new ListBox { Size = new Size(160, 80) };
                list.Items.AddRange(new object[] { "Red", "Green", "Blue" });
                var box = new C1DropDownControl { Size = new Size(160, 24), Control = list };
                form.Controls.Add(box);
                form.Show();
                Click(box, new Point(box.Width - 8, box.Height / 2));
                var dropDown = (Form)((IDropDownOwner)box).DropDownForm;
                Assert.True(list.Height < 80);
                Assert.Equal(dropDown.ClientRectangle, list.Bounds);
            }
        }

        [Fact]
        public void SplitButtonOpensItsItemsAndAnItemRaisesItsClickAndClosesTheList()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var button = new C1SplitButton { Text = "Save" };
                var saveAs = new SplitButtonItem { Text = "Save as" };
                var more = new SplitButtonItem { Text = "More" };
                var copy = new SplitButtonItem { Text = "Copy" };
                button.Items.Add(saveAs);
                button.Items.Add(more);
                // Adding an item under "more" makes it open a sub-list of its own.
                more.Items.Add(copy);
                form.Controls.Add(button);
                form.Show();
                int clicks = 0, opened = 0, closed = 0;
                saveAs.Click += (s, e) => clicks++;
                button.DropDownOpened += (s, e) => opened++;
                button.DropDownClosed += (s, e) => closed++;

                button.DroppedDown = true;
                var list = (Form)((IDropDownOwner)button).DropDownForm;
                Assert.True(list.Visible);
                // The test expects Down to reach "Save as" and Enter to click it and close the
                // list.
                Key(list, Keys.Down);
                Key(list, Keys.Enter);
                Assert.Equal(1, clicks);
                Assert.False(button.DroppedDown);

                button.DroppedDown = true;
                more.PerformClick();
                var subList = (Form)((IDropDownOwner)more).DropDownForm;
                Assert.True(subList.Visible);
                // Escape in the sub-list closes it and the main list without any click. The main
                // list has then opened twice and closed twice.
                Key(subList, Keys.Escape);
                Assert.False(subList.Visible);
                Assert.False(button.DroppedDown);
                Assert.Equal(1, clicks);
                Assert.Equal(2, opened);
                Assert.Equal(2, closed);
            }
        }

        [Fact]
        public void SplitButtonMainPartRunsItsActionAndTheArrowOpensTheList()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var button = new C1SplitButton { Text = "Save", Width = 100 };
                var saveAs = new SplitButtonItem { Text = "Save as" };
                button.Items.Add(saveAs);
                form.Controls.Add(button);
                form.Show();
                int clicks = 0, saved = 0;
                saveAs.Click += (s, e) => saved++;
                button.Click += (s, e) => clicks++;
                // A click at x 20 lands on the main part: it raises Click and does not open the
                // list.
                Click(button, new Point(20, 10));
                Assert.Equal(1, clicks);
                Assert.False(button.DroppedDown);
                // A click 5 pixels from the right edge opens the list without raising the button's
                // Click.
                Click(button, new Point(button.Width - 5, 10));
                Assert.Equal(1, clicks);
                Assert.True(button.DroppedDown);

                // UI Automation: a split button that expands and collapses, with its arrow button and open list as children
                var uia = (IExpandCollapseProvider)button.UiaElement;
                Assert.Equal(ExpandCollapseState.Expanded, uia.ExpandCollapseState);
                // While expanded there are two fragment roots, the arrow button and the open list.
                // Once collapsed only one remains.
                Assert.Equal(2, ((IRawElementProviderFragment)uia).GetEmbeddedFragmentRoots().Length);
                uia.Collapse();
                Assert.False(button.DroppedDown);
                Assert.Single(((IRawElementProviderFragment)uia).GetEmbeddedFragmentRoots());
                uia.Expand();
                Assert.True(button.DroppedDown);
                // The open list's content view supplies the automation elements for the items.
                var view = (DropDownContentView)((DropDownEditorForm)((IDropDownOwner)button).DropDownForm).ContentView;
                var items = ((IRawElementProviderFragment)view.AutomationProvider).GetEmbeddedFragmentRoots();
                Assert.Equal("Save as", items[0].GetPropertyValue(AutomationElementIdentifiers.NameProperty.Id));
                var selection = view.AutomationProvider.GetPatternProvider(SelectionPatternIdentifiers.Pattern.Id);
                Assert.Empty(((ISelectionProvider)selection).GetSelection()); // its items are invoked, not selected
                ((IInvokeProvider)items[0]).Invoke();
                Assert.Equal(1, saved);
                Assert.False(button.DroppedDown);
            }
        }

        [Fact]
        public void SplitButtonListItemUnderTheMouseIsTheOneEnterClicks()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new Form())
            {
                var button = new C1SplitButton { Text = "Save" };
                var saveAs = new SplitButtonItem { Text = "Save as" };
                var open = new SplitButtonItem { Text = "Open" };
                button.Items.Add(saveAs);
                button.Items.Add(open);
                form.Controls.Add(button);
                form.Show();
                int clicks = 0;
                open.Click += (s, e) => clicks++;
                saveAs.Click += (s, e) => clicks += 10;
                button.DroppedDown = true;
                var list = (DropDownEditorForm)((IDropDownOwner)button).DropDownForm;
                // The centre of the "Open" row is turned into content-view coordinates by adding
                // the row's Location and that of each ancestor. For example, a row at (0,24)
                // inside a panel at (2,2) gives (2 + Width/2, 26 + Height/2).
                Element row = ((IDropDownOwnerExtended)open).ContentElement;
                Point p = new Point(row.Width / 2, row.Height / 2);
                for (Element e = row; e != null; e = e.Parent)
                    p.Offset(e.Location);
                Move(list.ContentView, p);
                // A count of 1 shows that "Open" was clicked, because "Save as" would add 10.
                Key(list, Keys.Enter);
                Assert.Equal(1, clicks);                        // the row under the mouse

                button.DroppedDown = true;
                Move(list.ContentView, p);
                // Raising MouseLeave clears the hovered row, so the following Enter clicks nothing
                // and the count stays at 1.
                list.ContentView.GetType().GetMethod("OnMouseLeave", BindingFlags.NonPublic | BindingFlags.Instance)
                    .Invoke(list.ContentView, new object[] { EventArgs.Empty });
                Key(list, Keys.Enter);
                Assert.Equal(1, clicks);                        // no row once the mouse has left the list
            }
        }

        /// <summary>
        /// Raises the protected OnMouseMove at p with no button pressed.
        /// </summary>
        static void Move(Control c, Point p) =>
            c.GetType().GetMethod("OnMouseMove", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(c, new object[] { new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0) });
    }
}
