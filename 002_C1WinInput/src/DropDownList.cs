/*
 * Exposes a split button's drop-down list to UI Automation as a List element with selection and
 * vertical scrolling. The constructor records the view's bounds and scroll values and builds one
 * item provider per child of the split element's items host. Initialize hooks events on the owner
 * view and the items host so that each change raises the matching UIA property or structure event.
 * Dispose removes the same handlers and unsubscribes the item providers. Sibling navigation comes
 * from the drop-down form's automation root, and child navigation comes from the item providers.
 */
using C1.Framework;
using C1.Win.Accessibility;
using C1.Win.Input;
using C1.Win.Input.UIAutomation;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Automation;
using System.Windows.Automation.Provider;

internal class SplitButtonListProvider : UiaControl, IRawElementProviderFragmentRoot, ISelectionProvider, IScrollProvider
{
    private SplitDropDownForm _form;
    private SplitDropDownView _owner;
    private System.Drawing.Rectangle _rect;
    /// <summary>
    /// The previously reported values for _rect, _scrollPos and _scrollWidth are kept so each
    /// change event can carry both the old value and the new one.
    /// </summary>
    private double _scrollPos;
    private List<SplitButtonItemProvider> _childInfos;
    private double _scrollWidth;

    internal SplitButtonListProvider(SplitDropDownView source, SplitDropDownForm form) : base(source)
    {
        _owner = source;
        _form = form;
        _rect = _owner.Bounds;
        _scrollPos = _owner.GetScrollPercentValue();
        _scrollWidth = _owner.GetScrollSizeValue();

        InitializeChildInfo();
    }

    /// <summary>
    /// Rebuilds the item providers from scratch. Old providers are unsubscribed before the list is
    /// cleared, so providers that are dropped stop reacting to their buttons.
    /// </summary>
    private void InitializeChildInfo()
    {
        if (_childInfos == null)
        {
            _childInfos = new List<SplitButtonItemProvider>();
        }

        foreach (var child in _childInfos)
        {
            child.Unsubscribe();
        }

        _childInfos.Clear();

        var targetList = _form.SplitElement.ItemsHost.Children;
        // When Children is null, the lifted comparison i < null is false, so the loop never runs
        // and the list stays empty.
        for (int i = 0; i < targetList?.Count; i++)
        {
            // The loop index becomes the item's position, so provider order matches the items
            // host's child order.
            var childInfo = new SplitButtonItemProvider(targetList[i] as ButtonElementBase, (C1SplitButton)_form.DropDownOwner, i);
            childInfo.Subscribe();
            _childInfos.Add(childInfo);
        }
    }

    /// <summary>
    /// The Initialized guard makes repeated calls do nothing, which keeps the handlers from being
    /// attached twice. Resize shares the location handler because both events change the bounding
    /// rectangle. ClientSizeChanged shares the scroll-size handler, and ControlRemoved shares the
    /// ControlAdded handler.
    /// </summary>
    public override void Initialize()
    {
        if (Initialized)
        {
            return;
        }

        _owner.LocationChanged += OwnerFormList_LocationChanged;
        _owner.Resize += OwnerFormList_LocationChanged;
        _owner.ScrollBarsChanged += OwnerFormList_ScrollBarsChanged;
        _owner.ScrollSizeChanged += OwnerFormList_ScrollSizeChanged;
        _owner.ClientSizeChanged += OwnerFormList_ScrollSizeChanged;
        _owner.Scroll += OwnerFormList_Scroll;
        _owner.ControlAdded += OwnerFormList_ControlAdded;
        _owner.ControlRemoved += OwnerFormList_ControlAdded;

        _form.SplitElement.ItemsHost.ChildrenChanged += Target_ChildrenChanged;

        base.Initialize();
    }

    /// <summary>
    /// Detaches exactly the handlers attached in Initialize, so any handler added there must also
    /// be removed here.
    /// </summary>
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

        _form.SplitElement.ItemsHost.ChildrenChanged -= Target_ChildrenChanged;

        foreach (var child in _childInfos)
        {
            child.Unsubscribe();
        }

        _childInfos.Clear();

        base.Dispose();
    }

    /// <summary>
    /// Any change to the host's children rebuilds every item provider, not just the affected one.
    /// </summary>
    private void Target_ChildrenChanged(object sender, EventArgs e)
    {
        this.InitializeChildInfo();
    }

    private void OwnerFormList_Scroll(object sender, System.Windows.Forms.ScrollBars e)
    {
        var oldScrollPos = _scrollPos;
        _scrollPos = _owner.GetScrollPercentValue();
        // Reports the change as a vertical scroll percent, with the stored value as the old value.
        this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(ScrollPattern.VerticalScrollPercentProperty, oldScrollPos, _scrollPos));
    }

    private void OwnerFormList_ScrollSizeChanged(object sender, EventArgs e)
    {
        var oldSize = _scrollWidth;
        _scrollWidth = _owner.GetScrollSizeValue();
        this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(ScrollPattern.VerticalViewSizeProperty, oldSize, _scrollWidth));
    }

    private void OwnerFormList_ScrollBarsChanged(object sender, EventArgs e)
    {
        // The old value is the negation of the current one, not a stored value, because the
        // previous scrollbar state is not kept.
        this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(ScrollPattern.VerticallyScrollableProperty, !VerticallyScrollable, VerticallyScrollable));
    }

    private void OwnerFormList_LocationChanged(object sender, EventArgs e)
    {
        var oldRect = _rect;
        _rect = _owner.Bounds;
        this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(AutomationElement.BoundingRectangleProperty, oldRect.ToDouble(), _rect.ToDouble()));
    }

    private void OwnerFormList_ControlAdded(object sender, System.Windows.Forms.ControlEventArgs e)
    {
        // Raises a structure-changed event with no arguments when a control is added or removed.
        this.RaiseUiaEvent(AutomationElement.StructureChangedEvent, null);
    }

    /// <summary>
    /// Only the Selection and Scroll patterns are supported. Returning null for any other pattern
    /// tells clients that the pattern is unavailable.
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
            return ControlType.List.Id;
        }

        return base.GetPropertyValue(propertyId);
    }

    public override IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
    {
        // ToArray returns a new array, so callers cannot change _childInfos through the result.
        var childs = _childInfos.ToArray();
        return childs;
    }

    /// <summary>
    /// Finds this list's index among the root's children to answer sibling requests, and uses its
    /// own item providers for first and last child. For example, with root children [A, this, B],
    /// thisIndex is 1: NextSibling returns B and PreviousSibling returns A.
    /// </summary>
    public override IRawElementProviderFragment Navigate(NavigateDirection direction)
    {
        var children = this.FragmentRoot.GetEmbeddedFragmentRoots();
        var listChildren = this.GetEmbeddedFragmentRoots();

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
                return FragmentRoot;
            case NavigateDirection.NextSibling:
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

    #region ** ISelectionProvider methods
    /// <summary>
    /// Returns every item that implements ISelectionItemProvider and reports IsSelected. An empty
    /// array means nothing is selected.
    /// </summary>
    public IRawElementProviderSimple[] GetSelection()
    {
        return this.GetEmbeddedFragmentRoots().Where(child => child is ISelectionItemProvider item && item.IsSelected).ToArray();
    }
    #endregion

    #region ** IRawElementProviderFragment methods
    /// <summary>
    /// Items are tested before the list itself, so a point over an item returns that item. A point
    /// inside the list but outside every item returns the list, and a point outside the list
    /// returns null.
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

        if (!BoundingRectangle.Contains(x, y))
        {
            return null;
        }

        return this;
    }

    /// <summary>
    /// The first selected item is treated as the focused one. The method returns null when nothing
    /// is selected.
    /// </summary>
    public IRawElementProviderFragment GetFocus()
    {
        var children = this.GetEmbeddedFragmentRoots();
        foreach (var child in children)
        {
            if (child is ISelectionItemProvider item && item.IsSelected)
            {
                return child as IRawElementProviderFragment;
            }
        }

        return null;
    }

    /// <summary>
    /// Focus is moved to the first item. Nothing happens when the list is empty.
    /// </summary>
    public override void SetFocus()
    {
        var children = this.GetEmbeddedFragmentRoots();
        if (children.Length != 0)
        {
            (children[0] as IRawElementProviderFragment).SetFocus();
        }
    }
    #endregion

    #region ** IScrollProvider methods
    /// <summary>
    /// The horizontal amount is ignored. The first argument to ScrollVertical is true for
    /// decrements, and the second is true for small steps. For example, SmallIncrement maps to
    /// (false, true) and LargeDecrement maps to (true, false).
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

    /// <summary>
    /// Only the vertical percent is forwarded. horizontalPercent is ignored because the list never
    /// scrolls horizontally.
    /// </summary>
    public void SetScrollPercent(double horizontalPercent, double verticalPercent)
    {
        _owner.PercentScrollVertical(verticalPercent);
    }
    #endregion

    #region ** properties
    /// <summary>
    /// The root is the automation provider of the form cast as DropDownEditorForm. The
    /// null-conditional operator yields null when _form is null.
    /// </summary>
    public override IRawElementProviderFragmentRoot FragmentRoot => (IRawElementProviderFragmentRoot)((DropDownEditorForm)_form)?.AutomationProvider;

    public bool CanSelectMultiple => false;

    public bool IsSelectionRequired => false;

    public double HorizontalScrollPercent => 0;

    /// <summary>
    /// This value is read live from the owner, unlike _scrollPos, which only changes when a scroll
    /// event arrives.
    /// </summary>
    public double VerticalScrollPercent => _owner.GetScrollPercentValue();

    public double HorizontalViewSize => 0;

    public double VerticalViewSize => _owner.GetScrollSizeValue();

    public bool HorizontallyScrollable => false;

    /// <summary>
    /// The list is vertically scrollable only when the owner shows a vertical scrollbar, either
    /// alone or together with a horizontal one.
    /// </summary>
    public bool VerticallyScrollable => _owner.ScrollBars == System.Windows.Forms.ScrollBars.Vertical || _owner.ScrollBars == System.Windows.Forms.ScrollBars.Both;
    #endregion
}
