using System.Collections.Generic;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Accessibility
{
    /// <summary>
    /// A <see cref="UiaItem"/> with children: the items its <see cref="ISupportUiaContainer"/> gives, and those added to it.
    /// </summary>
    public abstract class UiaItemContainer : UiaItem, IRawElementProviderFragmentRoot
    {
        readonly ISupportUiaContainer _container;
        readonly List<UiaItem> _added = new List<UiaItem>();
        List<UiaItem> _items;

        /// <summary>Creates a container for a control.</summary>
        protected UiaItemContainer(UiaItem parent, Control control, ISupportUia owner, object container, string name, string helpText)
            : this(parent, control, null, owner, container, name, helpText)
        {
        }

        /// <summary>Creates a container for a control or an element whose parts <paramref name="container"/> gives.</summary>
        protected UiaItemContainer(UiaItem parent, Control control, Element element, ISupportUia owner, object container, string name, string helpText, params object[] providers)
            : base(parent, control, element, owner, name, helpText, providers)
        {
            _container = container as ISupportUiaContainer;
        }

        /// <summary>Gets the children, collected from the container the first time.</summary>
        public IList<UiaItem> Items
        {
            get
            {
                if (_items == null)
                {
                    _items = new List<UiaItem>();
                    if (_container != null)
                        _items.AddRange(_container.InnerItems);
                    _items.AddRange(_added);
                }
                return _items;
            }
        }

        /// <summary>Adds a child that the container does not give; it stays when the children are collected again.</summary>
        public void AddUiaItem(UiaItem item)
        {
            if (_added.Contains(item))
                return;
            _added.Add(item);
            _items?.Add(item);
        }

        /// <summary>Collects the children again and initializes them.</summary>
        public override void Initialize()
        {
            base.Initialize();
            _items = null;
            foreach (UiaItem item in Items)
                item.Initialize();
        }

        /// <summary>Gets the deepest visible item at a screen point.</summary>
        public virtual IRawElementProviderFragment ElementProviderFromPoint(double x, double y)
        {
            foreach (UiaItem item in Items)
                if (item.IsVisible && item.BoundingRectangle.Contains(x, y))
                    return item is UiaItemContainer c ? c.ElementProviderFromPoint(x, y) : item;
            return this;
        }

        /// <summary>Gets the child (at any depth) that has the keyboard focus, or null.</summary>
        public virtual IRawElementProviderFragment GetFocus()
        {
            foreach (UiaItem item in Items)
            {
                if (item.Control?.Focused ?? item.Element?.Focused ?? false)
                    return item;
                if (item is UiaItemContainer c && c.GetFocus() is IRawElementProviderFragment f)
                    return f;
            }
            return null;
        }
    }
}
