using System;
using System.Threading;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Util;

namespace C1.Win.Accessibility
{
    /// <summary>
    /// A UI Automation provider for a part of a control: an element, a control or an <see cref="ISupportUia"/> object.
    /// It reports their name, bounds and state, navigates among its siblings in its <see cref="Parent"/>, and hands out
    /// the pattern providers (invoke, toggle, expand/collapse, selection, value...) that its provider objects implement.
    /// </summary>
    public abstract class UiaItem : IRawElementProviderFragment
    {
        /// <summary>
        /// The last id handed out. Ids start at 1 and wrap past int.MaxValue.
        /// </summary>
        static int s_lastId;
        /// <summary>
        /// Each pattern id appears once. GetPatternProvider maps the requested id to the interface
        /// a provider must implement.
        /// </summary>
        static readonly Tuple<int, Type>[] s_patterns =
        {
            Tuple.Create(InvokePatternIdentifiers.Pattern.Id, typeof(IInvokeProvider)),
            Tuple.Create(TogglePatternIdentifiers.Pattern.Id, typeof(IToggleProvider)),
            Tuple.Create(ExpandCollapsePatternIdentifiers.Pattern.Id, typeof(IExpandCollapseProvider)),
            Tuple.Create(SelectionItemPatternIdentifiers.Pattern.Id, typeof(ISelectionItemProvider)),
            Tuple.Create(SelectionPatternIdentifiers.Pattern.Id, typeof(ISelectionProvider)),
            Tuple.Create(ValuePatternIdentifiers.Pattern.Id, typeof(IValueProvider)),
            Tuple.Create(RangeValuePatternIdentifiers.Pattern.Id, typeof(IRangeValueProvider)),
        };

        /// <summary>
        /// Interlocked keeps ids unique when items are created on several threads. GetRuntimeId
        /// appends this id after AppendRuntimeId.
        /// </summary>
        readonly int _id = Interlocked.Increment(ref s_lastId);
        readonly object[] _providers;
        readonly string _name, _helpText;

        /// <summary>Creates the item.</summary>
        /// <param name="parent">The container item; null for a root.</param>
        /// <param name="control">The control the item stands for, or null.</param>
        /// <param name="element">The element the item stands for, or null.</param>
        /// <param name="owner">The object reporting the state and bounds, or null.</param>
        /// <param name="name">The name; null to take it from the owner, element or control.</param>
        /// <param name="helpText">The help text, or null.</param>
        /// <param name="providers">Objects implementing the pattern providers of the item.</param>
        protected UiaItem(UiaItem parent, Control control, Element element, ISupportUia owner, string name, string helpText, params object[] providers)
        {
            // A parent that is not a UiaItemContainer becomes null. The item is then treated as a
            // root by RootControl, FragmentRoot, HostRawElementProvider and Navigate.
            Parent = parent as UiaItemContainer;
            Control = control;
            Element = element;
            Owner = owner;
            _name = name;
            _helpText = helpText;
            // An explicit null array becomes empty, so GetPatternProvider can loop without a
            // check.
            _providers = providers ?? new object[0];
        }

        /// <summary>Gets the container item.</summary>
        public UiaItemContainer Parent { get; }
        /// <summary>Gets the control the item stands for.</summary>
        public Control Control { get; }
        /// <summary>Gets the element the item stands for.</summary>
        public Element Element { get; }
        /// <summary>Gets the object reporting state and bounds.</summary>
        public ISupportUia Owner { get; }
        /// <summary>Gets the control of the root item (the control whose window hosts the tree).</summary>
        public Control RootControl => Parent != null ? Parent.RootControl : Control;
        /// <summary>Gets whether <see cref="Initialize"/> was called.</summary>
        public bool Initialized { get; private set; }

        /// <summary>Gets the UI Automation control type id.</summary>
        protected abstract int UiaControlType { get; }

        /// <summary>Gets the name UI Automation shows.</summary>
        public virtual string Name => _name ?? Owner?.UiaName ?? Element?.UiaName ?? Control?.AccessibleName ?? Control?.Text ?? string.Empty;

        /// <summary>Gets whether the item is visible.</summary>
        public bool IsVisible => Owner?.Visible ?? Element?.IsVisible ?? Control?.Visible ?? true;

        /// <summary>Gets whether the item is enabled.</summary>
        public bool IsEnabled => Owner?.Enabled ?? Element?.IsEnabled ?? Control?.Enabled ?? true;

        /// <summary>Starts reporting the owner's changes to UI Automation clients.</summary>
        public virtual void Initialize()
        {
            // Initialized is set even when there is no owner, so later calls subscribe nothing
            // twice.
            if (!Initialized && Owner != null)
            {
                // The new offscreen value is reported as !IsVisible. The old value is not known
                // here and is passed as null.
                Owner.VisibleChanged += (s, e) => this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(AutomationElementIdentifiers.IsOffscreenProperty, null, !IsVisible));
                Owner.EnabledChanged += (s, e) => this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(AutomationElementIdentifiers.IsEnabledProperty, null, IsEnabled));
                Owner.BoundsChanged += (s, e) => this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(AutomationElementIdentifiers.BoundingRectangleProperty, null, BoundingRectangle.ToDouble()));
                Owner.GotFocus += (s, e) => this.RaiseUiaEvent(AutomationElementIdentifiers.AutomationFocusChangedEvent);
            }
            Initialized = true;
        }

        #region IRawElementProviderSimple
        /// <summary>Gets the provider options: a server-side provider.</summary>
        public virtual ProviderOptions ProviderOptions => ProviderOptions.ServerSideProvider;

        /// <summary>Gets the provider of the window hosting a root item; null for the others.</summary>
        public virtual IRawElementProviderSimple HostRawElementProvider =>
            Parent == null && Control != null && Control.IsHandleCreated ? AutomationInteropProvider.HostProviderFromHandle(Control.Handle) : null;

        /// <summary>Gets the provider of a pattern: the item or one of its provider objects implementing it.</summary>
        public virtual object GetPatternProvider(int patternId)
        {
            foreach (Tuple<int, Type> p in s_patterns)
                if (p.Item1 == patternId)
                {
                    // The item itself wins over its providers. Among the providers, the first that
                    // implements the interface wins.
                    if (p.Item2.IsInstanceOfType(this))
                        return this;
                    foreach (object o in _providers)
                        if (p.Item2.IsInstanceOfType(o))
                            return o;
                }
            return null;
        }

        /// <summary>Gets a property value of the item.</summary>
        public virtual object GetPropertyValue(int propertyId)
        {
            if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
                return UiaControlType;
            if (propertyId == AutomationElementIdentifiers.NameProperty.Id)
                return Name;
            if (propertyId == AutomationElementIdentifiers.HelpTextProperty.Id)
                return _helpText;
            if (propertyId == AutomationElementIdentifiers.IsEnabledProperty.Id)
                return IsEnabled;
            // The owner's own offscreen state comes first. Otherwise a hidden item counts as
            // offscreen.
            if (propertyId == AutomationElementIdentifiers.IsOffscreenProperty.Id)
                return Owner?.IsOffscreen ?? !IsVisible;
            // Only items with an owner or a control can take the focus, because SetFocus has
            // nothing else to focus.
            if (propertyId == AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id)
                return Owner != null || Control != null;
            if (propertyId == AutomationElementIdentifiers.HasKeyboardFocusProperty.Id)
                return Control?.Focused ?? Element?.Focused ?? false;
            // Null lets UI Automation use its default for the property.
            return null;
        }
        #endregion

        #region IRawElementProviderFragment
        /// <summary>Gets the screen bounds: of the element, else of the control, else the owner's location and size.</summary>
        public virtual Rect BoundingRectangle
        {
            get
            {
                // A hidden item reports no bounds.
                if (!IsVisible)
                    return Rect.Empty;
                Control host = Element?.HostControl;
                // Element bounds are taken in the host control's client coordinates and turned
                // into screen coordinates.
                if (host != null)
                    return host.RectangleToScreen(Element.Bounds).ToDouble();
                if (Control != null)
                    return (Control.Parent == null ? Control.Bounds : Control.Parent.RectangleToScreen(Control.Bounds)).ToDouble();
                if (Owner != null)
                    return new Rect(Owner.Location.X, Owner.Location.Y, Owner.Size.Width, Owner.Size.Height);
                return Rect.Empty;
            }
        }

        /// <summary>Gets the root of the item tree.</summary>
        public virtual IRawElementProviderFragmentRoot FragmentRoot => Parent != null ? Parent.FragmentRoot : this as IRawElementProviderFragmentRoot;

        /// <summary>Gets no embedded roots.</summary>
        public virtual IRawElementProviderSimple[] GetEmbeddedFragmentRoots() => null;

        /// <summary>Gets an id unique among the items.</summary>
        public virtual int[] GetRuntimeId() => new[] { AutomationInteropProvider.AppendRuntimeId, _id };

        /// <summary>Gets the parent, a sibling or a child of the item.</summary>
        public virtual IRawElementProviderFragment Navigate(NavigateDirection direction)
        {
            switch (direction)
            {
                case NavigateDirection.Parent:
                    return Parent;
                case NavigateDirection.NextSibling:
                case NavigateDirection.PreviousSibling:
                    if (Parent == null)
                        return null;
                    // The step is +1 or -1. An index past either end gives no sibling.
                    int i = Parent.Items.IndexOf(this) + (direction == NavigateDirection.NextSibling ? 1 : -1);
                    return i >= 0 && i < Parent.Items.Count ? Parent.Items[i] : null;
                default:
                    // FirstChild and LastChild come here. An item that is not a container, or a
                    // container with no items, has no children.
                    var items = (this as UiaItemContainer)?.Items;
                    if (items == null || items.Count == 0)
                        return null;
                    return direction == NavigateDirection.FirstChild ? items[0] : items[items.Count - 1];
            }
        }

        /// <summary>Gives the focus to the owner, else to the control.</summary>
        public virtual void SetFocus()
        {
            // The owner takes precedence over the control.
            if (Owner != null)
                Owner.SetFocus();
            else
                Control?.Focus();
        }
        #endregion
    }
}
