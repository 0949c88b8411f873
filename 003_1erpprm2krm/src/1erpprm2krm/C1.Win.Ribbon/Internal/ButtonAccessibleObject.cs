using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

/// <summary>
/// The accessible object of a ribbon element: reports what its <see cref="IAccessibleElement"/> says
/// (role, name, value, state, children) and performs its default action.
/// </summary>
internal class ButtonAccessibleObject : AccessibleObject
{
    private readonly IAccessibleElement _element;

    internal ButtonAccessibleObject(IAccessibleElement element)
    {
        _element = element;
    }

    public override AccessibleRole Role => _element.AccessibleRole;
    public override string Name { get => _element.Name; set { } }
    public override string Value { get => _element.Value; set => _element.Value = value; }
    public override AccessibleStates State => _element.AccessibleStates;
    public override string Description => _element.Description;
    public override void DoDefaultAction() => _element.PerformDefaultAction();

    public override void Select(AccessibleSelection flags)
    {
        if ((flags & (AccessibleSelection.TakeSelection | AccessibleSelection.AddSelection | AccessibleSelection.TakeFocus)) != 0)
            _element.Select();
    }

    public override Rectangle Bounds
    {
        get
        {
            Element e = _element.Element;
            Control host = e?.HostControl;
            return host == null ? Rectangle.Empty : host.RectangleToScreen(e.Bounds);
        }
    }

    public override AccessibleObject Parent
    {
        get
        {
            for (Element e = _element.Element?.Parent; e != null; e = e.Parent)
                if (e is IAccessibleElement a)
                    return a.AccessibilityObject;
            return _element.Element?.HostControl?.AccessibilityObject;
        }
    }

    public override int GetChildCount() => _element.ChildItems?.Count ?? 0;

    public override AccessibleObject GetChild(int index)
    {
        var items = _element.ChildItems;
        return items != null && index >= 0 && index < items.Count ? (items[index] as IAccessibleElement)?.AccessibilityObject : null;
    }
}
