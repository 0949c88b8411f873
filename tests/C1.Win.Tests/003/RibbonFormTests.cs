/*
 * xUnit tests that drive ribbon controls on real, shown forms, each inside the license state set
 * by its outermost using block. A test usually builds a ribbon with NewRibbon, or a status bar or
 * backstage, and shows it through Show. It then acts on it in one of three ways: calling protected
 * mouse handlers through reflection (Click), feeding window messages straight to the ribbon's key
 * filter, or querying its UI Automation providers. Pump runs queued messages and timers between
 * each action and the assert that checks its effect. The class sits in the "Licensing" collection,
 * so xUnit runs it one test at a time with the other classes of that collection.
 */
using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;
using GrapeCity.Common;
using Xunit;

namespace C1.Win.Tests
{
    // C1RibbonForm, C1StatusBar, XML Load/Save, key tips, tooltips and the UI Automation peers, on forms under a trial licence.
    [Collection("Licensing")]
    public class RibbonFormTests
    {
        /// <summary>
        /// Includes NonPublic so that reflection finds protected members such as OnMouseDown and
        /// WndProc, which GetMethod with default flags would not return.
        /// </summary>
        const BindingFlags Any = BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>
        /// Runs the message loop 20 times with a 5 ms sleep between passes, at least about 100 ms
        /// in all. This lets layout, posted messages and short timers finish before a test asserts
        /// on their effect.
        /// </summary>
        static void Pump()
        {
            for (int i = 0; i < 20; i++)
            {
                Application.DoEvents();
                System.Threading.Thread.Sleep(5);
            }
        }

        // A ribbon with a Home tab: Paste (key tip V, a tooltip), Bold, and a split button with one item.
        static C1Ribbon NewRibbon(out RibbonButton paste, out RibbonToggleButton bold, out RibbonSplitButton split)
        {
            var ribbon = new C1Ribbon();
            RibbonTab home = ribbon.Tabs.Add("Home");
            home.KeyTip = "H";
            RibbonGroup group = home.Groups.Add("Clipboard");
            group.Items.Add(paste = new RibbonButton { Text = "Paste", Name = "paste", KeyTip = "V", ToolTip = "Paste it" });
            // Bold starts Pressed so that the automation test can see a single Toggle turn it off.
            group.Items.Add(bold = new RibbonToggleButton { Text = "Bold", Name = "bold", Pressed = true });
            group.Items.Add(split = new RibbonSplitButton { Text = "More", Name = "more" });
            split.Items.Add(new RibbonButton { Text = "Inner", Name = "inner" });
            // A second tab with no groups; the XML round trip expects both tab names, and the
            // automation test selects this one.
            ribbon.Tabs.Add("View");
            return ribbon;
        }

        /// <summary>
        /// Adds the controls, then shows and activates the form and pumps, so handles exist and
        /// focus has settled before the caller acts. It returns the same form so a test can place
        /// it in a using.
        /// </summary>
        static Form Show(Form form, params Control[] controls)
        {
            form.ClientSize = new Size(500, 300);
            form.Controls.AddRange(controls);
            form.Show();
            form.Activate();
            Pump();
            return form;
        }

        // Clicks a point of a view as the mouse does (the cursor is there: some elements check it).
        static void Click(Control view, Point p)
        {
            Cursor.Position = view.PointToScreen(p);
            // Raises move (no button), then down and up (left button), in that order, so the view
            // sees the pointer over p before the press. The overload is picked by its single
            // MouseEventArgs parameter.
            foreach (string name in new[] { "OnMouseMove", "OnMouseDown", "OnMouseUp" })
                view.GetType().GetMethod(name, Any, null, new[] { typeof(MouseEventArgs) }, null).Invoke(view,
                    new object[] { new MouseEventArgs(name == "OnMouseMove" ? MouseButtons.None : MouseButtons.Left, 1, p.X, p.Y, 0) });
            // Lets click handlers and any window a click opens finish before the caller asserts.
            Pump();
        }

        /// <summary>
        /// Integer halves, so odd sizes round down: Bounds (10, 20, 31, 9) gives (10 + 15, 20 + 4)
        /// = (25, 24).
        /// </summary>
        static Point Center(Element e) => new Point(e.Bounds.X + e.Bounds.Width / 2, e.Bounds.Y + e.Bounds.Height / 2);

        [Fact]
        public void ARibbonAndAStatusBarSavedToXmlLoadBackTheSameItems()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (C1Ribbon ribbon = NewRibbon(out _, out _, out _))
            using (var loaded = new C1Ribbon())
            using (var statusBar = new C1StatusBar())
            using (var loadedBar = new C1StatusBar())
            {
                // Save leaves the stream's position at its end; ToArray copies the bytes into a
                // new stream at position 0, so Load reads from the start without a rewind.
                var xml = new MemoryStream();
                ribbon.Save(xml);
                Assert.True(loaded.Load(new MemoryStream(xml.ToArray())));
                Assert.Equal(new[] { "Home", "View" }, loaded.Tabs.Cast<RibbonTab>().Select(t => t.Text));
                Assert.Equal("H", loaded.Tabs[0].KeyTip);
                RibbonGroup group = loaded.Tabs[0].Groups[0];
                Assert.Equal("Clipboard", group.Text);
                var paste = Assert.IsType<RibbonButton>(group.Items[0]);
                // A tuple compares name, text, key tip and tooltip in one assert.
                Assert.Equal(("paste", "Paste", "V", "Paste it"), (paste.Name, paste.Text, paste.KeyTip, paste.ToolTip));
                Assert.True(Assert.IsType<RibbonToggleButton>(group.Items[1]).Pressed);
                // The split button's own item list survives the round trip, one level down.
                Assert.Equal("inner", Assert.IsType<RibbonSplitButton>(group.Items[2]).Items[0].Name);

                // The status bar is saved to a separate stream and loaded into a separate bar, and
                // each pane keeps exactly one item.
                statusBar.LeftPaneItems.Add(new RibbonLabel { Text = "Ready", Name = "message" });
                statusBar.RightPaneItems.Add(new RibbonButton { Text = "Zoom", Name = "zoom" });
                xml = new MemoryStream();
                statusBar.Save(xml);
                Assert.True(loadedBar.Load(new MemoryStream(xml.ToArray())));
                Assert.Equal("Ready", Assert.IsType<RibbonLabel>(Assert.Single(loadedBar.LeftPaneItems)).Text);
                Assert.Equal("zoom", Assert.IsType<RibbonButton>(Assert.Single(loadedBar.RightPaneItems)).Name);
            }
        }

        [Fact]
        public void AltShowsTheKeyTipsAndTheirLettersClickTheButton()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (C1Ribbon ribbon = NewRibbon(out RibbonButton paste, out _, out _))
            using (var text = new TextBox { Dock = DockStyle.Bottom })
            using (var statusBar = new C1StatusBar())
            using (Form form = Show(new Form(), text, ribbon, statusBar))
            {
                // Paste adds 1 and zoom adds 10, so the total shows which fired: 12 means paste
                // twice and zoom once.
                int clicks = 0;
                paste.Click += (s, e) => clicks++;
                var zoom = new RibbonButton("Zoom") { ShortcutKeys = Keys.F6 };
                zoom.Click += (s, e) => clicks += 10;
                statusBar.LeftPaneItems.Add(zoom);
                text.Focus();
                // The key handler is reached through IRibbonKeyboardHost and used as an
                // IMessageFilter. Send hands messages to PreFilterMessage directly rather than
                // through the message loop.
                var keys = (IMessageFilter)((IRibbonKeyboardHost)ribbon).KeyHandler;
                void Send(int msg, int wParam)
                {
                    // to the window with the focus (under Mono a key tip window takes it as it shows)
                    Form focused = Application.OpenForms.Cast<Form>().LastOrDefault(f => f.ContainsFocus);
                    // Aims at the active control of the last open form holding the focus, else
                    // that form, else the text box. Key messages thus look like they came from
                    // wherever the focus is at that moment.
                    Message m = Message.Create(focused?.ActiveControl?.Handle ?? focused?.Handle ?? text.Handle, msg, (IntPtr)wParam, IntPtr.Zero);
                    keys.PreFilterMessage(ref m);
                    Pump();
                }
                Send(0x104, (int)Keys.Menu); // WM_SYSKEYDOWN, WM_SYSKEYUP: Alt alone
                Send(0x105, (int)Keys.Menu);
                // Alt pressed and released alone brings up the top-level key tips.
                Assert.True(ribbon.KeyTipsVisible);
                Send(0x102, 'h'); // WM_CHAR: the tab, then its button
                // After the tab's letter the tips stay up, now for the items of that tab.
                Assert.True(ribbon.KeyTipsVisible);
                Send(0x102, 'v');
                Assert.Equal(1, clicks);
                // The button's letter clicks it once and hides the tips.
                Assert.False(ribbon.KeyTipsVisible);
                paste.ShortcutKeys = Keys.F5; // a button's shortcut keys click it too
                Send(0x100, (int)Keys.F5);
                Assert.Equal(2, clicks);
                Send(0x100, (int)Keys.F6); // and a status bar item's
                Assert.Equal(12, clicks);
            }
        }

        [Fact]
        public void KeysInADropDownAndInItsEditorPassTheKeyFilterOfEveryRibbon()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (C1Ribbon ribbon = NewRibbon(out _, out _, out RibbonSplitButton split))
            using (var offForm = new C1Ribbon()) // a ribbon on no form: loaded from XML, say, or taken off its form
            using (Form form = Show(new Form(), ribbon))
            {
                // A text box inside the split button's drop-down; dropping it down makes its
                // editor exist inside the drop-down's window.
                var box = new RibbonTextBox();
                split.Items.Add(box);
                split.DroppedDown = true;
                Pump();
                Control editor = ((RibbonTextBoxElement)box.XRibbonElement).EditBox;
                Assert.IsAssignableFrom<DropDownForm>(editor.FindForm()); // the editor is in the drop-down's window
                // Every pair of target (drop-down window, editor), ribbon (shown, or on no form)
                // and message (down, char, up) must return false. False from PreFilterMessage
                // means the message is not swallowed and goes on to the editor.
                foreach (IntPtr hwnd in new[] { editor.FindForm().Handle, editor.Handle })
                    foreach (C1Ribbon r in new[] { ribbon, offForm })
                        foreach (int msg in new[] { 0x100, 0x102, 0x101 }) // WM_KEYDOWN, WM_CHAR, WM_KEYUP
                        {
                            Message m = Message.Create(hwnd, msg, (IntPtr)Keys.A, IntPtr.Zero);
                            Assert.False(((IMessageFilter)((IRibbonKeyboardHost)r).KeyHandler).PreFilterMessage(ref m));
                        }
            }
        }

        [Fact]
        public void TheStatusBarLaysOutItsPanesAndSizingGrip()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var statusBar = new C1StatusBar())
            using (Form form = Show(new Form { FormBorderStyle = FormBorderStyle.Sizable }, statusBar))
            {
                statusBar.LeftPaneItems.Add(new RibbonLabel { Text = "Ready" });
                statusBar.RightPaneItems.Add(new RibbonLabel { Text = "100%" });
                Pump();
                // Bounds are read after the pump so the two labels have been laid out.
                Rectangle left = statusBar.XStatusBar.LeftPaneArea.Bounds, right = statusBar.XStatusBar.RightPaneArea.Bounds;
                Rectangle grip = statusBar.XStatusBar.SizingGrip.Bounds;
                // The left pane starts at the bar's left edge; the right pane and the grip follow
                // to its right, with the grip last and inside the bar.
                Assert.Equal(0, left.X);
                Assert.True(right.Width > 0 && right.X > left.X, "the right pane sits right of the left one");
                Assert.True(grip.Width > 0 && grip.X >= right.Right && grip.Right <= statusBar.Width, "the grip is in the corner");
                // The right pane's label got a nonzero width, so the item was measured and placed.
                Assert.True(statusBar.XStatusBar.RightPaneArea.Children[0].Bounds.Width > 0);
            }
        }

        [Fact]
        public void TheRibbonDrawsTheFormsWindowButtonsAndThoseOfAMaximizedMdiChild()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (C1Ribbon ribbon = NewRibbon(out _, out _, out _))
            using (var form = new C1RibbonForm { IsMdiContainer = true, Text = "Form" })
            {
                Show(form, ribbon);
                // The caption buttons the ribbon draws in place of the form's own title bar.
                CaptionButtonsElement title = ribbon.Root.TitleBar;
                Assert.True(title.MinimizeButton.Visible && title.MaximizeButton.Visible && title.CloseButton.Visible);
                Assert.NotNull(title.CloseButton.RenderStyle.BackImage); // its glyph

                var child = new Form { MdiParent = form, Text = "Doc" };
                child.Show();
                child.WindowState = FormWindowState.Maximized;
                Pump();
                // With the child maximized, its window buttons appear in the ribbon's contextual
                // panel, three of them. The list is kept by reference, so the later Empty check
                // sees it after the restore.
                ElementList childButtons = ribbon.Root.ContextualPanel.Children;
                Assert.Equal(3, childButtons.Count);
                Click(ribbon, Center(childButtons[1])); // restore
                Assert.Equal(FormWindowState.Normal, child.WindowState);
                Assert.Empty(childButtons);

                // Clicking the drawn close button must close the real form and raise FormClosed;
                // the using then disposes the closed form.
                bool closed = false;
                form.FormClosed += (s, e) => closed = true;
                Click(ribbon, Center(title.CloseButton));
                Assert.True(closed);
            }
        }

        [Fact]
        public void AButtonShowsItsTooltipOnHover()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (C1Ribbon ribbon = NewRibbon(out RibbonButton paste, out _, out _))
            using (var text = new TextBox { Dock = DockStyle.Bottom })
            using (Form form = Show(new Form(), text, ribbon))
            {
                string shown = null;
                ribbon.PopupToolTip += (s, e) => shown = e.Text;
                // A one-millisecond delay, so the tooltip's timer fires within a pump or two.
                ribbon.ToolTipSettings.InitialDelay = 1;
                text.Focus();
                Point p = Center(paste.XRibbonElement);
                Cursor.Position = ribbon.PointToScreen(p);
                // A move only, with no button, so the ribbon sees the pointer hovering over Paste.
                typeof(C1Ribbon).GetMethod("OnMouseMove", Any).Invoke(ribbon, new object[] { new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0) });
                // At most 20 pumps of about 100 ms each, some 2 s, ending early once the event has
                // reported a text.
                for (int i = 0; i < 20 && shown == null; i++)
                    Pump(); // until the tooltip's timer runs (late on a busy machine)
                Assert.Equal("Paste it", shown);
                Assert.True(ribbon.InnerTooltip.IsVisible);
            }
        }

        [Fact]
        public void TheUiaPeersAnswerForTabsButtonsTogglesAndSplitButtons()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (C1Ribbon ribbon = NewRibbon(out RibbonButton paste, out RibbonToggleButton bold, out RibbonSplitButton split))
            using (Form form = Show(new Form(), ribbon))
            {
                // a UI Automation client asks the window for its provider
                Message m = Message.Create(ribbon.Handle, 0x3D, IntPtr.Zero, (IntPtr)AutomationInteropProvider.RootObjectId);
                // WndProc is protected, so the message goes in through reflection; UiaProvider is
                // read only after that.
                typeof(C1Ribbon).GetMethod("WndProc", Any).Invoke(ribbon, new object[] { m });
                IRawElementProviderFragment root = ribbon.UiaProvider;
                // Root's first child is Home, and Home's next sibling is View. Home's first child
                // is its group, whose children come in insertion order: Paste, Bold, More.
                IRawElementProviderFragment home = root.Navigate(NavigateDirection.FirstChild);
                IRawElementProviderFragment view = home.Navigate(NavigateDirection.NextSibling);
                var items = home.Navigate(NavigateDirection.FirstChild); // the group
                IRawElementProviderSimple[] peers = { (IRawElementProviderSimple)items.Navigate(NavigateDirection.FirstChild), null, null };
                peers[1] = (IRawElementProviderSimple)((IRawElementProviderFragment)peers[0]).Navigate(NavigateDirection.NextSibling);
                peers[2] = (IRawElementProviderSimple)((IRawElementProviderFragment)peers[1]).Navigate(NavigateDirection.NextSibling);
                Assert.Equal(ControlType.TabItem.Id, ((IRawElementProviderSimple)view).GetPropertyValue(AutomationElementIdentifiers.ControlTypeProperty.Id));
                Assert.Equal("Paste", peers[0].GetPropertyValue(AutomationElementIdentifiers.NameProperty.Id));

                int clicks = 0;
                paste.Click += (s, e) => clicks++;
                ((IInvokeProvider)peers[0].GetPatternProvider(InvokePatternIdentifiers.Pattern.Id)).Invoke();
                Assert.Equal(1, clicks);
                var toggle = (IToggleProvider)peers[1].GetPatternProvider(TogglePatternIdentifiers.Pattern.Id);
                // Bold started Pressed, so one Toggle must leave it unpressed and report Off.
                toggle.Toggle();
                Assert.False(bold.Pressed);
                Assert.Equal(ToggleState.Off, toggle.ToggleState);
                // Expand and Collapse open and close the split button's drop-down; each is pumped
                // so the window opens or closes before the check.
                var expand = (IExpandCollapseProvider)peers[2].GetPatternProvider(ExpandCollapsePatternIdentifiers.Pattern.Id);
                expand.Expand();
                Pump();
                Assert.True(split.DroppedDown);
                expand.Collapse();
                Pump();
                Assert.False(split.DroppedDown);
                ((ISelectionItemProvider)((IRawElementProviderSimple)view).GetPatternProvider(SelectionItemPatternIdentifiers.Pattern.Id)).Select();
                Pump();
                Assert.Equal("View", ribbon.SelectedTab.Text);
            }
        }

        [Fact]
        public void TheBackstageShowsTheControlOfTheTabClickedInItsPlace()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (C1Ribbon ribbon = NewRibbon(out _, out _, out _))
            using (var form = new C1RibbonForm { Text = "Backstage" })
            {
                var info = new BackstageViewTab("Info") { Control = new Label { Text = "info" } };
                var save = new BackstageViewTab("Save") { Control = new Label { Text = "save" } };
                var backstage = new C1BackstageView();
                var exit = new RibbonButton { Text = "Exit" };
                // Two tabs then a plain button in the left pane, so the rows hold both kinds of
                // item.
                foreach (RibbonItem item in new RibbonItem[] { info, save, exit })
                    backstage.LeftPaneItems.Add(item);
                ribbon.BackstageView = backstage;
                Show(form, ribbon);
                // Clicking the backstage's element on the ribbon opens it; its items are then
                // drawn on a separate host control, which takes the later clicks.
                Click(ribbon, Center(backstage.XRibbonElement));
                Control view = save.XRibbonElement.HostControl;
                Click(view, Center(save.XRibbonElement));
                Assert.True(save.Control.Visible && !info.Control.Visible);
                // Converts the Save label's origin into the host's coordinates. The visible child
                // there is the page container, and the control at its own origin must be the Save
                // label, so that page lies on top.
                Point p = view.PointToClient(save.Control.PointToScreen(Point.Empty)); // the top control there is the save tab's
                Assert.Same(save.Control, view.GetChildAtPoint(p, GetChildAtPointSkip.Invisible).GetChildAtPoint(Point.Empty));
                // Exit closes the backstage; the next open must come back on Info with the Save
                // page not disposed.
                Click(view, Center(exit.XRibbonElement)); // closes it
                Pump();
                Click(ribbon, Center(backstage.XRibbonElement)); // opened again, on its first tab: the pages are kept
                Assert.True(info.Selected && info.Control.Visible && !save.Control.IsDisposed);
                // Closes the backstage before the form and ribbon are disposed.
                backstage.DroppedDown = false;
            }
        }

        [Fact]
        public void TheBackstagesRowsStartUnderItsBackButtonAButtonRowLikeATabRowAndTheBackButtonClosesIt()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (C1Ribbon ribbon = NewRibbon(out _, out _, out _))
            using (var form = new C1RibbonForm { Text = "Backstage" })
            {
                var info = new BackstageViewTab("Info") { Control = new Label() };
                var exit = new RibbonButton { Text = "Exit" };
                var backstage = new C1BackstageView();
                backstage.LeftPaneItems.Add(info);
                backstage.LeftPaneItems.Add(exit);
                ribbon.BackstageView = backstage;
                Show(form, ribbon);
                Click(ribbon, Center(backstage.XRibbonElement));
                Control view = info.XRibbonElement.HostControl;
                // The surface layer's app button serves as the back button.
                Element back = backstage.InternalSurfaceLayer.AppButton;
                Rectangle tab = info.XRibbonElement.Bounds, button = exit.XRibbonElement.Bounds;
                Assert.Equal(back.Bounds.Bottom, tab.Top); // the rows start right under the back button
                // The tab and the button share x and size, so a button row is laid out like a tab
                // row.
                Assert.Equal((tab.X, tab.Size), (button.X, button.Size));
                using (var bmp = new Bitmap(view.Width, view.Height))
                {
                    view.DrawToBitmap(bmp, new Rectangle(Point.Empty, view.Size));
                    // The first column, from the left of r, holding a pixel of brightness under
                    // 0.4, which is where dark text begins. First throws if r has no such pixel.
                    int TextX(Rectangle r) => Enumerable.Range(r.X, r.Width).First(x => Enumerable.Range(r.Y, r.Height).Any(y => bmp.GetPixel(x, y).GetBrightness() < 0.4f));
                    Assert.Equal(TextX(tab), TextX(button)); // their texts drawn at the same place
                }
                System.Threading.Thread.Sleep(SystemInformation.DoubleClickTime); // not the second click of a double click on the app button
                Click(view, Center(back));
                Assert.False(backstage.DroppedDown);
            }
        }

        /// <summary>
        /// Loads the example assembly by name and builds its MainForm. Passing true to Activator
        /// allows a non-public constructor.
        /// </summary>
        [Fact]
        public void TheExamplesFormBuildsItsRibbonAndStatusBar()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = (C1RibbonForm)Activator.CreateInstance(Assembly.Load("RibbonExample").GetType("RibbonExample.MainForm"), true))
            {
                Show(form);
                Assert.Equal("Home", form.Ribbon.Tabs[0].Text);
                // Single also checks that the form holds exactly one status bar.
                C1StatusBar statusBar = form.Controls.OfType<C1StatusBar>().Single();
                Assert.Equal("Ready", ((RibbonLabel)statusBar.LeftPaneItems[0]).Text);
            }
        }

        [Fact]
        public void DraggingTheLeftAndTopBorderPastTheMinimumSizeKeepsTheRightAndBottomEdges()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var form = new C1RibbonForm { StartPosition = FormStartPosition.Manual, Bounds = new Rectangle(50, 50, 400, 300) })
            {
                form.Show();
                Pump();
                // The event arguments stay at (1, 1) throughout; only Cursor.Position moves, by
                // (390, 290).
                Cursor.Position = form.PointToScreen(new Point(1, 1)); // the top left corner of the border
                void Mouse(string name) => typeof(C1RibbonForm).GetMethod(name, Any, null, new[] { typeof(MouseEventArgs) }, null)
                    .Invoke(form, new object[] { new MouseEventArgs(MouseButtons.Left, 1, 1, 1, 0) });
                Mouse("OnMouseDown");
                Cursor.Position += new Size(390, 290);
                Mouse("OnMouseMove");
                Mouse("OnMouseUp");
                Pump();
                // Moving the top-left corner by (390, 290) would leave the 400 by 300 form 10 by
                // 10. Whatever size the form keeps, its right and bottom must stay at 50 + 400 =
                // 450 and 50 + 300 = 350.
                Assert.Equal((450, 350), (form.Right, form.Bottom));
            }
        }

        [Fact]
        public void AComboListWithNoItemSelectedAnswersUiAutomationForItsSelection()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (C1Ribbon ribbon = NewRibbon(out _, out _, out _))
            using (Form form = Show(new Form(), ribbon))
            {
                var fruit = new RibbonComboBox { Label = "Fruit" };
                fruit.Items.Add(new RibbonButton("Apple"));
                ribbon.Tabs[0].Groups[0].Items.Add(fruit);
                Pump();
                fruit.DroppedDown = true;
                Pump();
                // The drop-down's content view is the list peer, reached through its popup form
                // while the list is dropped down.
                var list = (ISelectionProvider)((XRibbonDropDownBase)fruit.XRibbonElement).PopupForm.ContentView;
                // With nothing selected the selection is null rather than an empty array.
                Assert.Null(list.GetSelection());
                fruit.SelectedIndex = 0;
                Assert.Single(list.GetSelection());
                fruit.DroppedDown = false;
            }
        }

        [Fact]
        public void AButtonLoadedFromXmlTakesItsSmallAndLargeImagesByTheirOwnKeys()
        {
            using (new LicenseState(ActivationState.TrialActivated))
            using (var ribbon = new C1Ribbon { SmallImageList = new ImageList(), LargeImageList = new ImageList() })
            {
                // One button naming its small and large image keys. The image lists are empty, so
                // only the keys are checked.
                string xml = "<ribbon><tabs><tab text='Home'><group text='G'><button text='B' smallImageKey='s' largeImageKey='l' /></group></tab></tabs></ribbon>";
                Assert.True(ribbon.Load(new MemoryStream(System.Text.Encoding.UTF8.GetBytes(xml))));
                var icons = ((RibbonButton)ribbon.Tabs[0].Groups[0].Items[0]).IconSet.Cast<C1BitmapIcon>();
                // Sorting the icons by width puts the small one first, so the keys must come out
                // as "s" then "l".
                Assert.Equal(new[] { "s", "l" }, icons.OrderBy(i => i.Size.Width).Select(i => i.ImageKey));
            }
        }
    }
}
