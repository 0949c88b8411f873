/*
 * Exposes an element's accessibility data in WinForms terms: role, name, settable value, states,
 * description and child items, plus default action and selection.
 */
using System.Collections;
using System.Windows.Forms;

internal interface IAccessibleElement
{
    C1.Framework.Element Element { get; }

    AccessibleObject AccessibilityObject { get; }

    AccessibleRole AccessibleRole { get; }

    string Name { get; }

    string Value { get; set; }

    AccessibleStates AccessibleStates { get; }

    ArrayList ChildItems { get; }

    string Description { get; }

    void PerformDefaultAction();

    void Select();
}
