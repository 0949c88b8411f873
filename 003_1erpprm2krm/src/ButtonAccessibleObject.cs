/*
 * Passes each accessibility query straight to the wrapped element, adding only a few rules of its
 * own: a hidden framework element is reported Invisible, bounds stay empty until the host window
 * exists, and children are read from the element's item list.
 */
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

/// <summary>
/// The accessible object of a ribbon element: its name, role, states, value, default action and children come
/// from the element's <see cref="IAccessibleElement"/>, its bounds are the element's on the screen.
/// </summary>
internal class ButtonAccessibleObject : AccessibleObject
{
    private readonly IAccessibleElement _element;

    internal ButtonAccessibleObject(IAccessibleElement element)
    {
        _element = element;
    }

    /// <summary>
    /// The setter ignores the value, so the name changes only through the element.
    /// </summary>
    public override string Name { get => _element.Name; set { } }

    public override AccessibleRole Role => _element.AccessibleRole;

    public override AccessibleStates State
    {
        get
        {
            AccessibleStates states = _element.AccessibleStates;
            C1.Framework.Element e = _element.Element;
            // Added on top of the element's own states, so a hidden element reads Invisible even
            // if its states omit it.
            if (e != null && !e.IsVisible)
                states |= AccessibleStates.Invisible;
            return states;
        }
    }

    public override string Value { get => _element.Value; set => _element.Value = value; }

    /// <summary>Gets the action verb of the element ("Press", "Click"...).</summary>
    public override string DefaultAction => _element.Description;

    public override void DoDefaultAction() => _element.PerformDefaultAction();

    public override void Select(AccessibleSelection flags)
    {
        // Either flag is enough to select; other flags on their own do nothing.
        if ((flags & (AccessibleSelection.TakeFocus | AccessibleSelection.TakeSelection)) != 0)
            _element.Select();
    }

    public override Rectangle Bounds
    {
        get
        {
            C1.Framework.Element e = _element.Element;
            Control host = e?.HostControl;
            // Before the host has a window handle, the bounds are empty rather than converted to
            // screen coordinates.
            return host == null || !host.IsHandleCreated ? Rectangle.Empty : host.RectangleToScreen(e.Bounds);
        }
    }

    public override AccessibleObject Parent => _element.Element?.HostControl?.AccessibilityObject;

    public override int GetChildCount() => _element.ChildItems?.Count ?? 0;

    public override AccessibleObject GetChild(int index)
    {
        ArrayList items = _element.ChildItems;
        // An out-of-range index returns null instead of throwing.
        if (items == null || index < 0 || index >= items.Count)
            return null;
        object item = items[index];
        // An item may be an accessible object itself or an element that supplies one; anything
        // else gives null.
        return item as AccessibleObject ?? (item as IAccessibleElement)?.AccessibilityObject;
    }
}
