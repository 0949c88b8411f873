/*
 * Tests of ribbon accessibility and of ribbon keyboard filtering. The first class lays out a
 * wrapper element around a stub accessible target. It checks what the wrapper's accessible object
 * reports, and that a ButtonAccessibleObject takes its default action from the stub and calls back
 * into it. The second class shows two ribbons whose buttons share the F5 shortcut and sends F5 to
 * an editor in the second ribbon's drop-down. Only the second ribbon's key filter takes the key
 * and clicks its own button.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;
using GrapeCity.Common;
using Xunit;

namespace C1.Win.Tests
{
    // The accessible objects of the ribbon's elements (ButtonAccessibleObject over IAccessibleElement).
    public class RibbonAccessibilityTests
    {
        /// <summary>
        /// A stub target that counts its default actions in Actions. Element returns whatever Owner
        /// is set to.
        /// </summary>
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
                // A handle is needed for CreateGraphics, and the layout gives the wrapper the
                // Bounds that the accessible object reports in screen coordinates.
                view.CreateControl();
                using (var g = view.CreateGraphics())
                    row.Layout(g);
                target.Owner = label;

                AccessibleObject labelObject = ((IAccessibleElement)label).AccessibilityObject;
                Assert.Equal("Paste", labelObject.Name);
                // The wrapper reports itself as read-only static text, not with the stub's
                // PushButton role and state. The name "Paste" is both its Text and the stub's
                // Name.
                Assert.Equal(AccessibleRole.StaticText, labelObject.Role);
                Assert.Equal(AccessibleStates.Focusable | AccessibleStates.ReadOnly, labelObject.State);
                Assert.Equal(view.RectangleToScreen(label.Bounds), labelObject.Bounds);

                // The default action text comes from the stub's Description, and DoDefaultAction
                // calls PerformDefaultAction exactly once.
                var button = new ButtonAccessibleObject(target);
                Assert.Equal("Press", button.DefaultAction);
                button.DoDefaultAction();
                Assert.Equal(1, target.Actions);
            }
        }
    }

    // The key filter each ribbon installs, with two ribbons open in one program.
    [Collection("Licensing")]
    public class RibbonKeyFilterTests
    {
        [Fact]
        public void AKeyInTheEditorOfARibbonsDropDownRunsNoShortcutOfAnotherRibbon()
        {
            // The license state covers the whole block. The Licensing collection keeps xUnit from
            // running these tests in parallel with the others that change it.
            using (new LicenseState(ActivationState.TrialActivated))
            using (C1Ribbon a = new C1Ribbon(), b = new C1Ribbon())
            using (Form formA = new Form(), formB = new Form())
            {
                int clicks = 0;
                // Both buttons use F5, and they add 1 and 10, so the total shows which one ran.
                var bold = new RibbonButton { Text = "Bold", ShortcutKeys = Keys.F5 };
                bold.Click += (s, e) => clicks++;
                a.Tabs.Add("Home").Groups.Add("Font").Items.Add(bold);
                var own = new RibbonButton { Text = "Own", ShortcutKeys = Keys.F5 };
                own.Click += (s, e) => clicks += 10;
                var menu = new RibbonMenu { Text = "Menu" };
                var box = new RibbonTextBox();
                menu.Items.Add(box);
                RibbonGroup group = b.Tabs.Add("Chart").Groups.Add("Chart");
                group.Items.Add(menu);
                group.Items.Add(own);
                formA.Controls.Add(a);
                formB.Controls.Add(b);
                formA.Show();
                formB.Show();
                // Pumping messages lets the drop-down open and its text box create the edit
                // control whose handle the message targets.
                menu.DroppedDown = true;
                for (int i = 0; i < 20; i++)
                    Application.DoEvents();
                Control editor = ((RibbonTextBoxElement)box.XRibbonElement).EditBox;
                Message m = Message.Create(editor.Handle, 0x100, (IntPtr)Keys.F5, IntPtr.Zero); // WM_KEYDOWN
                // Ribbon A's filter returns false: it neither handles a key meant for B's editor
                // nor clicks its own button.
                Assert.False(((IMessageFilter)((IRibbonKeyboardHost)a).KeyHandler).PreFilterMessage(ref m));
                Assert.Equal(0, clicks); // ribbon A's button is not clicked
                Assert.True(((IMessageFilter)((IRibbonKeyboardHost)b).KeyHandler).PreFilterMessage(ref m));
                Assert.Equal(10, clicks); // ribbon B's is
            }
        }
    }
}
