/*
 * Exposes a combo box drop-down list to UI Automation as a List element that answers Selection and
 * Scroll pattern requests. The provider keeps one ComboBoxItemProvider per combo box item, builds
 * them in the constructor and rebuilds them whenever the item collection changes, and serves them
 * as its children for navigation, hit testing, focus and selection. Initialize attaches handlers
 * to the list control and the item collection. Each handler re-reads bounds or scroll state,
 * caches it and raises a UIA property-changed event carrying the old and new values. Dispose
 * removes every handler Initialize attached and also unsubscribes the child providers.
 */
using C1.Framework;
using C1.Win.Accessibility;
using C1.Win.Input;
using C1.Win.Input.UIAutomation;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;

/// <summary>
/// Acts as the root of the item fragments, which it returns as embedded fragment roots, while it
/// also sits among the drop-down form's own embedded fragment roots.
/// </summary>
internal class DropDownListProvider : UiaControl, IRawElementProviderFragmentRoot, ISelectionProvider, IScrollProvider
{
    #region ** fields
    private ComboBoxItemsList _owner;
    private ComboBoxDropDownForm _form;
    /// <summary>
    /// Last reported bounds, kept so the location handler can send the old rectangle alongside the
    /// new one.
    /// </summary>
    private Rectangle _rect;
    /// <summary>
    /// Last reported vertical scroll percentage, used as the old value of the next
    /// VerticalScrollPercent change event.
    /// </summary>
    private double _scrollPos;
    /// <summary>
    /// Last reported vertical view size from GetVerticalScrollSize, used as the old value of the
    /// next VerticalViewSize change event.
    /// </summary>
    private double _scrollWidth;
    /// <summary>
    /// One provider per combo box item, in item order, so each entry's index matches its position
    /// in the list.
    /// </summary>
    private List<ComboBoxItemProvider> _childInfos;
    #endregion

    #region ** ctor
    internal DropDownListProvider(ComboBoxItemsList source, ComboBoxDropDownForm form) : base(source)
    {
        _owner = source;
        _form = form;
        // The cached values are seeded before any handler can run, so the first change event
        // reports a real old value rather than a default.
        _rect = _owner.Bounds;
        _scrollPos = _owner.GetVerticalScrollPercentage();
        _scrollWidth = _owner.GetVerticalScrollSize();

        // Children are built here, before Initialize subscribes to collection changes, so
        // GetEmbeddedFragmentRoots already returns the items before Initialize is called.
        InitializeChildInfo();
    }
    #endregion

    #region ** init & dispose
    /// <summary>
    /// Rebuilds the child providers from scratch; it runs from the constructor and again after
    /// every change to the item collection.
    /// </summary>
    private void InitializeChildInfo()
    {
        if (_childInfos == null)
        {
            _childInfos = new List<ComboBoxItemProvider>();
        }

        // Old providers are unsubscribed before the list is cleared, so the discarded ones drop
        // whatever Subscribe attached.
        foreach (var child in _childInfos)
        {
            child.Unsubscribe();
        }

        _childInfos.Clear();

        var items = _form.ComboBox.Items.ToList<ComboBoxItem>();
        for (int i = 0; i < items.Count; i++)
        {
            // The element lookup uses as, so an item whose element is not a ButtonElementBase gets
            // a null element instead of an exception; i is the item's position, so the third item
            // gets index 2.
            var childInfo = new ComboBoxItemProvider(items[i], _form.ComboBox, (_form.ItemProvider.GetElement(items[i]) as ButtonElementBase), i);
            childInfo.Subscribe();
            _childInfos.Add(childInfo);
        }
    }

    public override void Initialize()
    {
        // Returns early once the provider reports Initialized, so a repeat call does not attach
        // every handler a second time.
        if (Initialized)
        {
            return;
        }

        // Moving and resizing both change Bounds, so both events feed the same handler.
        _owner.LocationChanged += OwnerFormList_LocationChanged;
        _owner.Resize += OwnerFormList_LocationChanged;
        _owner.ScrollBarsChanged += OwnerFormList_ScrollBarsChanged;
        _owner.ScrollSizeChanged += OwnerFormList_ScrollSizeChanged;
        // Client-size changes go to the scroll-size handler, which re-reads the view size and
        // raises VerticalViewSize.
        _owner.ClientSizeChanged += OwnerFormList_ScrollSizeChanged;
        _owner.Scroll += OwnerFormList_Scroll;
        // Adding and removing a child control both raise StructureChanged through one handler.
        _owner.ControlAdded += OwnerFormList_ControlAdded;
        _owner.ControlRemoved += OwnerFormList_ControlAdded;

        _form.ComboBox.Items.CollectionChanged += ComboBox_Items_CollectionChanged;

        base.Initialize();
    }

    public override void Dispose()
    {
        if (Disposed)
        {
            return;
        }

        _owner.LocationChanged -= OwnerFormList_LocationChanged;
        _owner.Resize -= OwnerFormList_LocationChanged;
        _owner.ScrollBarsChanged -= OwnerFormList_ScrollBarsChanged;
        _owner.ScrollSizeChanged -= OwnerFormList_ScrollSizeChanged;
        _owner.ClientSizeChanged -= OwnerFormList_ScrollSizeChanged;
        _owner.Scroll -= OwnerFormList_Scroll;
        _owner.ControlAdded -= OwnerFormList_ControlAdded;
        _owner.ControlRemoved -= OwnerFormList_ControlAdded;

        _form.ComboBox.Items.CollectionChanged -= ComboBox_Items_CollectionChanged;

        // Child providers are unsubscribed here as well, because InitializeChildInfo subscribed
        // them, not Initialize.
        foreach (var child in _childInfos)
        {
            child.Unsubscribe();
        }

        _childInfos.Clear();

        base.Dispose();
    }

    private void ComboBox_Items_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
    {
        // The form refreshes its items first, so the ItemProvider element lookups made during the
        // rebuild see the changed collection.
        _form.RefreshItems();

        InitializeChildInfo();
    }

    private void OwnerFormList_Scroll(object sender, System.Windows.Forms.ScrollBars e)
    {
        // Sends the cached percentage as the old value and the freshly read one as the new value,
        // then keeps the new one for the next scroll.
        var oldScrollPos = _scrollPos;
        _scrollPos = _owner.GetVerticalScrollPercentage();
        this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(ScrollPattern.VerticalScrollPercentProperty, oldScrollPos, _scrollPos));
    }

    private void OwnerFormList_ScrollSizeChanged(object sender, EventArgs e)
    {
        var oldSize = _scrollWidth;
        _scrollWidth = _owner.GetVerticalScrollSize();
        this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(ScrollPattern.VerticalViewSizeProperty, oldSize, _scrollWidth));
    }

    private void OwnerFormList_ScrollBarsChanged(object sender, EventArgs e)
    {
        // No old value is cached, so the event treats the state as flipped and reports the
        // opposite of the current value as old; a current true is sent as a change from false to
        // true.
        this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(ScrollPattern.VerticallyScrollableProperty, !VerticallyScrollable, VerticallyScrollable));
    }

    private void OwnerFormList_LocationChanged(object sender, EventArgs e)
    {
        var oldRect = _rect;
        _rect = _owner.Bounds;
        this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(AutomationElement.BoundingRectangleProperty, oldRect.ToDouble(), _rect.ToDouble()));
    }

    private void OwnerFormList_ControlAdded(object sender, ControlEventArgs e)
    {
        this.RaiseUiaEvent(AutomationElement.StructureChangedEvent, null);
    }
    #endregion

    #region ** overrides
    /// <summary>
    /// Selection and Scroll pattern requests are both served by this object; any other pattern id
    /// yields null.
    /// </summary>
    public override object GetPatternProvider(int patternId)
    {
        if (patternId == SelectionPatternIdentifiers.Pattern.Id)
        {
            return this;
        }

        if (patternId == ScrollPatternIdentifiers.Pattern.Id)
        {
            return this;
        }

        return null;
    }

    public override object GetPropertyValue(int propertyId)
    {
        if (propertyId == AutomationElement.ControlTypeProperty.Id)
        {
            // Reports a List control type; every other property falls back to the base provider.
            return ControlType.List.Id;
        }

        return base.GetPropertyValue(propertyId);
    }

    public override IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
    {
        // ToArray hands out a new array, so a later rebuild of _childInfos does not alter an array
        // a caller already holds.
        var childs = _childInfos.ToArray();
        return childs;
    }

    public override IRawElementProviderFragment Navigate(NavigateDirection direction)
    {
        // Siblings come from the form's root, while children come from this list's own item
        // providers.
        var children = this.FragmentRoot.GetEmbeddedFragmentRoots();
        var listChildren = this.GetEmbeddedFragmentRoots();

        // Finds this provider's position among the root's children. At index 1 of 3, NextSibling
        // returns index 2 and PreviousSibling returns index 0.
        int thisIndex = 0;
        for (; thisIndex < children.Length; thisIndex++)
        {
            if (children[thisIndex] == this)
            {
                break;
            }
        }

        switch (direction)
        {
            case NavigateDirection.Parent:
                // The parent is the form's automation provider, the same object that FragmentRoot
                // returns.
                return (IRawElementProviderFragment)_form?.AutomationProvider;
            case NavigateDirection.NextSibling:
                // At the last position there is no next sibling, so index 2 of 3 gives null.
                if (children.Length <= thisIndex + 1)
                {
                    return null;
                }

                return children[thisIndex + 1] as IRawElementProviderFragment;
            case NavigateDirection.PreviousSibling:
                if (thisIndex <= 0)
                {
                    return null;
                }

                return children[thisIndex - 1] as IRawElementProviderFragment;
            case NavigateDirection.FirstChild:
                if (listChildren.Length == 0)
                {
                    return null;
                }
                return listChildren[0] as IRawElementProviderFragment;
            case NavigateDirection.LastChild:
                if (listChildren.Length == 0)
                {
                    return null;
                }
                return listChildren[listChildren.Length - 1] as IRawElementProviderFragment;
            default:
                return null;
        }
    }
    #endregion

    #region ** ISelectionProvider methods
    /// <summary>
    /// Single selection: returns the first selected item in a one-element array, or null when no
    /// item is selected.
    /// </summary>
    public IRawElementProviderSimple[] GetSelection()
    {
        var childs = this.GetEmbeddedFragmentRoots();
        // The foreach casts each child to ComboBoxItemProvider, which matches what _childInfos
        // holds.
        foreach (ComboBoxItemProvider child in childs)
        {
            if (child.IsSelected)
            {
                ComboBoxItemProvider[] selection = { child };
                return selection;
            }
        }

        return null;
    }
    #endregion

    #region ** IRawElementProviderFragment methods
    /// <summary>
    /// Hit testing checks only the items, and the first match wins; a point inside the list but on
    /// no item returns null.
    /// </summary>
    public IRawElementProviderFragment ElementProviderFromPoint(double x, double y)
    {
        var childs = GetEmbeddedFragmentRoots();

        foreach (IRawElementProviderFragment child in childs)
        {
            if (child.BoundingRectangle.Contains(x, y))
            {
                return child;
            }
        }

        return null;
    }

    /// <summary>
    /// The selected item stands in for the focused one, so with no selection this returns null.
    /// </summary>
    public IRawElementProviderFragment GetFocus()
    {
        var children = this.GetEmbeddedFragmentRoots();
        foreach (ComboBoxItemProvider child in children)
        {
            if (child.IsSelected)
            {
                return child;
            }
        }

        return null;
    }

    /// <summary>
    /// Focusing the list moves focus to its first item; an empty list does nothing.
    /// </summary>
    public override void SetFocus()
    {
        var children = this.GetEmbeddedFragmentRoots();
        if (children.Length != 0)
        {
            (children[0] as ComboBoxItemProvider).SetFocus();
        }
    }
    #endregion

    #region ** IScrollProvider methods
    /// <summary>
    /// horizontalAmount is ignored. The first ScrollVertical flag picks the decrement direction and
    /// the second picks a small step, so SmallIncrement maps to (false, true) and LargeDecrement to
    /// (true, false).
    /// </summary>
    public void Scroll(ScrollAmount horizontalAmount, ScrollAmount verticalAmount)
    {
        switch (verticalAmount)
        {
            case ScrollAmount.LargeDecrement:
                _owner.ScrollVertical(true, false);
                break;
            case ScrollAmount.LargeIncrement:
                _owner.ScrollVertical(false, false);
                break;
            case ScrollAmount.NoAmount:
                break;
            case ScrollAmount.SmallDecrement:
                _owner.ScrollVertical(true, true);
                break;
            case ScrollAmount.SmallIncrement:
                _owner.ScrollVertical(false, true);
                break;
        }
    }

    public void SetScrollPercent(double horizontalPercent, double verticalPercent)
    {
        // The horizontal percent is ignored; the vertical percent goes to the list unchanged.
        _owner.PercentScrollVertical(verticalPercent);
    }
    #endregion

    #region ** properties
    /// <summary>
    /// The null-conditional yields a null root when no form is set.
    /// </summary>
    public override IRawElementProviderFragmentRoot FragmentRoot => (IRawElementProviderFragmentRoot)_form?.AutomationProvider;

    /// <summary>
    /// Matches GetSelection, which returns at most one item.
    /// </summary>
    public bool CanSelectMultiple => false;

    public bool IsSelectionRequired => false;

    /// <summary>
    /// Horizontal values are fixed at zero and not scrollable, which agrees with Scroll and
    /// SetScrollPercent dropping horizontal input.
    /// </summary>
    public double HorizontalScrollPercent => 0;

    public double VerticalScrollPercent => _owner.GetVerticalScrollPercentage();

    public double HorizontalViewSize => 0;

    public double VerticalViewSize => _owner.GetVerticalScrollSize();

    public bool HorizontallyScrollable => false;

    /// <summary>
    /// Reports vertical scrolling when the list shows a vertical bar, either alone or together with
    /// a horizontal one.
    /// </summary>
    public bool VerticallyScrollable => _owner.ScrollBars == ScrollBars.Vertical || _owner.ScrollBars == ScrollBars.Both;
    #endregion
}
