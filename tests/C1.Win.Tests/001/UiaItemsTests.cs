/*
 * Builds a UiaPane over an XView whose root holds two elements, with Bar as the container that
 * supplies the pane's items: a Save button and a toggle backed by ToggleItem. The test walks the
 * pane's children and reads their names and accelerator keys. It then toggles through the Toggle
 * pattern provider and finds the toggle from a screen point.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Accessibility;
using C1.Win.Accessibility.Items;
using Xunit;

namespace C1.Win.Tests
{
    // The UI Automation items a ribbon gives for its bars, buttons and toggles.
    public class UiaItemsTests
    {
        class ToggleItem : IUiaToggleButton
        {
            public bool On;
            public ToggleState ToggleState => On ? ToggleState.On : ToggleState.Off;
            public void Toggle() => On = !On;
            public string AcceleratorKey => "T";
        }

        class Bar : ISupportUiaContainer
        {
            public UiaItem Pane;
            public Element A, B;
            public ToggleItem T = new ToggleItem();
            /// <summary>
            /// A new pair of items is built each time InnerItems is read, so the Same checks below
            /// hold only while the pane keeps the items it took.
            /// </summary>
            public IEnumerable<UiaItem> InnerItems => new UiaItem[] { new UiaButton(Pane, A, null, "Save", null), new UiaToggleButton(Pane, B, T, null, null) };
        }

        [Fact]
        public void PaneListsItsButtonsFindsThemByPointAndTogglesThroughTheProvider()
        {
            using (var form = new Form())
            {
                var view = new XView { Dock = DockStyle.Fill };
                var bar = new Bar { A = new Element(), B = new Element() };
                var root = new Element();
                root.Children.Add(bar.A);
                root.Children.Add(bar.B);
                view.Element = root;
                form.Controls.Add(view);
                form.Show();
                bar.A.Bounds = new Rectangle(0, 0, 20, 20);
                bar.B.Bounds = new Rectangle(20, 0, 20, 20);

                // Pane is assigned before Initialize because the items built from InnerItems take
                // it as their parent.
                var pane = new UiaPane(null, view, root, bar);
                bar.Pane = pane;
                pane.Initialize();

                var save = (UiaItem)pane.Navigate(NavigateDirection.FirstChild);
                var toggle = (UiaItem)save.Navigate(NavigateDirection.NextSibling);
                Assert.Equal("Save", save.GetPropertyValue(AutomationElementIdentifiers.NameProperty.Id));
                Assert.Same(pane, toggle.Navigate(NavigateDirection.Parent));
                Assert.Same(pane, toggle.FragmentRoot);
                // The Save button, built with null after its name, offers no Invoke pattern.
                Assert.Null(save.GetPatternProvider(InvokePatternIdentifiers.Pattern.Id));
                Assert.Equal("T", toggle.GetPropertyValue(AutomationElementIdentifiers.AcceleratorKeyProperty.Id));

                ((IToggleProvider)toggle.GetPatternProvider(TogglePatternIdentifiers.Pattern.Id)).Toggle();
                // The provider's Toggle reaches ToggleItem.Toggle and flips On.
                Assert.True(bar.T.On);

                // ElementProviderFromPoint takes screen coordinates. Point (25, 5) in the view
                // lies in B's 20-to-40 span, the toggle's element.
                Point p = view.PointToScreen(new Point(25, 5));
                Assert.Same(toggle, pane.ElementProviderFromPoint(p.X, p.Y));
                Assert.Equal(ControlType.Pane.Id, pane.GetPropertyValue(AutomationElementIdentifiers.ControlTypeProperty.Id));
            }
        }
    }
}
