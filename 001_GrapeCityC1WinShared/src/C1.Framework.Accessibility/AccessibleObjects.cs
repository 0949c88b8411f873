using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework.Accessibility
{
    /// <summary>
    /// An element whose parts accessibility clients see as objects of their own.
    /// </summary>
    public interface IAccessibleElementsHolder
    {
        /// <summary>Gets the accessible parts.</summary>
        List<IAccessibleElement> GetAccessibleElements();
    }

    /// <summary>
    /// The accessible object of a control that hosts elements: its children are the accessible elements of
    /// <see cref="ElementsHolder"/>.
    /// </summary>
    public class C1ControlAccessibleObject : Control.ControlAccessibleObject
    {
        /// <summary>Creates the accessible object of a control.</summary>
        public C1ControlAccessibleObject(Control owner) : base(owner) { }

        /// <summary>Gets the name used when the control has no AccessibleName.</summary>
        protected virtual string DefaultName => Owner.Name;

        /// <summary>Gets the holder of the accessible elements, or null.</summary>
        public virtual IAccessibleElementsHolder ElementsHolder => null;

        public override string Name
        {
            get => Owner.AccessibleName ?? DefaultName;
            set => Owner.AccessibleName = value;
        }

        public override int GetChildCount() => ElementsHolder?.GetAccessibleElements()?.Count ?? 0;

        public override AccessibleObject GetChild(int index)
        {
            List<IAccessibleElement> elements = ElementsHolder?.GetAccessibleElements();
            return elements != null && index >= 0 && index < elements.Count ? new ElementAccessibleObject(elements[index], this) : null;
        }
    }

    /// <summary>
    /// The accessible object of an <see cref="IAccessibleElement"/>.
    /// </summary>
    public class ElementAccessibleObject : AccessibleObject
    {
        private readonly IAccessibleElement _element;
        private readonly AccessibleObject _parent;

        /// <summary>Creates the accessible object of an element.</summary>
        public ElementAccessibleObject(IAccessibleElement element) : this(element, null) { }

        internal ElementAccessibleObject(IAccessibleElement element, AccessibleObject parent)
        {
            _element = element;
            _parent = parent;
        }

        public override AccessibleRole Role => _element.Role;
        public override string Name { get => _element.Name; set { } }
        public override string Value { get => _element.Value; set => _element.Value = value; }
        public override AccessibleStates State => _element.State;
        public override string DefaultAction => _element.DefaultAction;
        public override void DoDefaultAction() => _element.DoDefaultAction();
        public override AccessibleObject Parent => _parent ?? _element.Element?.HostControl?.AccessibilityObject;

        public override Rectangle Bounds
        {
            get
            {
                Element e = _element.Element;
                Control host = e?.HostControl;
                return host == null ? Rectangle.Empty : host.RectangleToScreen(e.Bounds);
            }
        }

        public override void Select(AccessibleSelection flags)
        {
            if ((flags & AccessibleSelection.TakeFocus) != 0)
                _element.Focus();
        }

        public override int GetChildCount() => _element.Children?.Count ?? 0;

        public override AccessibleObject GetChild(int index)
        {
            List<IAccessibleElement> children = _element.Children;
            return children != null && index >= 0 && index < children.Count ? new ElementAccessibleObject(children[index], this) : null;
        }
    }
}
