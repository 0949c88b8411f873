using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;
using Xunit;

namespace C1.Win.Tests
{
    // The accessible objects of the ribbon's elements (ButtonAccessibleObject over IAccessibleElement).
    public class RibbonAccessibilityTests
    {
        class Target : IAccessibleElement
        {
            internal int Actions;
            internal Element Owner;
            public Element Element => Owner;
            public AccessibleObject AccessibilityObject => null;
            public AccessibleRole AccessibleRole => AccessibleRole.PushButton;
            public string Name => "Paste";
            public string Value { get => string.Empty; set { } }
            public AccessibleStates AccessibleStates => AccessibleStates.Focusable;
            public ArrayList ChildItems => null;
            public string Description => "Press";
            public void PerformDefaultAction() => Actions++;
            public void Select() { }
        }

        [Fact]
        public void ElementAccessibleObjectsReportTheElementAndRunItsAction()
        {
            using (var view = new XViewLight { Size = new Size(100, 20) })
            {
                var row = new RowPanel();
                var target = new Target();
                var label = new AccessibleWrapperElement(target) { Text = "Paste" };
                row.Children.Add(label);
                view.Element = row;
                view.CreateControl();
                using (var g = view.CreateGraphics())
                    row.Layout(g);
                target.Owner = label;

                AccessibleObject labelObject = ((IAccessibleElement)label).AccessibilityObject;
                Assert.Equal("Paste", labelObject.Name);
                Assert.Equal(AccessibleRole.StaticText, labelObject.Role);
                Assert.Equal(AccessibleStates.Focusable | AccessibleStates.ReadOnly, labelObject.State);
                Assert.Equal(view.RectangleToScreen(label.Bounds), labelObject.Bounds);

                var button = new ButtonAccessibleObject(target);
                Assert.Equal("Press", button.DefaultAction);
                button.DoDefaultAction();
                Assert.Equal(1, target.Actions);
            }
        }
    }
}
