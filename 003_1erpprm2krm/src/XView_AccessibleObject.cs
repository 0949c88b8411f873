using System.Collections.Generic;
using System.Windows.Forms;
using C1.Framework;

/// <summary>
/// The accessible object of the view shown in a drop-down form: a popup named after the form, whose children
/// are the accessible elements (<see cref="IAccessibleElement"/>) of the view, the outermost ones first.
/// </summary>
internal class XView_AccessibleObject : Control.ControlAccessibleObject
{
    private readonly Control _form;

    internal XView_AccessibleObject(Control form)
        : base(form)
    {
        _form = form;
    }

    public override AccessibleRole Role => AccessibleRole.MenuPopup;

    /// <summary>
    /// Rebuilt on every access, so the count and each index reflect the current visibility. Each
    /// GetChild call walks the element tree again.
    /// </summary>
    private List<IAccessibleElement> Children
    {
        get
        {
            var list = new List<IAccessibleElement>();
            foreach (Control c in _form.Controls)
                if (c is XView view && view.Element != null)
                    Collect(view.Element, list);
            return list;
        }
    }

    /// <summary>
    /// A hidden element hides its whole subtree. Once an element is accessible, its descendants are
    /// not listed separately.
    /// </summary>
    private static void Collect(Element element, List<IAccessibleElement> list)
    {
        foreach (Element child in element.Children)
        {
            if (!child.Visible)
                continue;
            if (child is IAccessibleElement a)
                list.Add(a);
            else
                Collect(child, list);
        }
    }

    public override int GetChildCount() => Children.Count;

    public override AccessibleObject GetChild(int index)
    {
        List<IAccessibleElement> children = Children;
        // An index out of range returns null rather than throwing.
        return index >= 0 && index < children.Count ? children[index].AccessibilityObject : null;
    }
}
