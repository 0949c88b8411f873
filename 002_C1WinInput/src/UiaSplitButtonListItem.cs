/*
 * Represents one entry of the split button's drop-down list to UI Automation as a list item that
 * can be invoked and scrolled into view. The constructor captures the drop-down view of the form
 * open at that moment, and every later member reads it, so an item is usable only while that view
 * exists. Subscribe ties the item's bounds and the view's scrolling to BoundingRectangle change
 * events. Navigate pairs the host's item elements with the list provider's children by index.
 */
using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Accessibility;
using C1.Win.Input;
using C1.Win.Input.UIAutomation;

internal class SplitButtonItemProvider : ElementProviderBase,
    IScrollItemProvider, IInvokeProvider
{
    /// <summary>
    /// Drop-down view the item belongs to; it supplies the scroll position, the scrolling and the
    /// parent provider.
    /// </summary>
    private SplitDropDownView _listBoxBehavior;
    private ButtonElementBase _listBoxElement;
    private C1SplitButton uiaSplitButton;
    /// <summary>
    /// Index used as the second element of the runtime id.
    /// </summary>
    private int _number;

    /// <summary>
    /// The name passed to the base comes from the item viewed as an IconTextItem, so item must be
    /// one. The view is taken from whichever form is active when this runs.
    /// </summary>
    internal SplitButtonItemProvider(ButtonElementBase item, C1SplitButton splitButton, int number)
        : base(item, ((object)item as IconTextItem).Text)
    {
        _listBoxBehavior = splitButton.ActiveDropDownForm?.ContentView as SplitDropDownView;
        uiaSplitButton = splitButton;
        _number = number;
        _listBoxElement = item;
    }

    internal override void Subscribe()
    {
        // Returns early when already subscribed, so the handlers are not attached twice.
        if (IsSubscribed)
            return;

        _listBoxElement.BoundsChanged += _colorEditor_BoundsChanged;
		_listBoxBehavior.Scroll += _scrollableControl_Scroll;

        base.Subscribe();
    }

    internal override void Unsubscribe()
    {
        // Mirrors Subscribe, detaching the same two handlers before the base cleanup.
        if (IsUnsubscribed)
            return;

        _listBoxElement.BoundsChanged -= _colorEditor_BoundsChanged;
        _listBoxBehavior.Scroll -= _scrollableControl_Scroll;

        base.Unsubscribe();
    }

    /// <summary>
    /// Scrolling changes the ScrollPosition term of BoundingRectangle, so the new rectangle is
    /// reported here; the old value is left null.
    /// </summary>
    private void _scrollableControl_Scroll(object sender, ScrollBars e)
    {
        this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(AutomationElementIdentifiers.BoundingRectangleProperty,
            null, this.BoundingRectangle.ToDouble()));
    }

    private void _colorEditor_BoundsChanged(object sender, C1.Win.Util.BoundsChangedEventArgs e)
    {
        this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(AutomationElementIdentifiers.BoundingRectangleProperty,
             null, this.BoundingRectangle.ToDouble()));
    }

    public override object GetPatternProvider(int patternId)
    {
        if (patternId == InvokePatternIdentifiers.Pattern.Id)
            return this;
        if (patternId == ScrollItemPatternIdentifiers.Pattern.Id)
            return this;

        return null;
    }

    public override object GetPropertyValue(int propertyId)
    {
        if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
            return ControlType.ListItem.Id;

        return base.GetPropertyValue(propertyId);
    }

    /// <summary>
    /// The fixed first element plus _number keeps ids distinct only while the numbers differ, e.g.
    /// item 4 gives {3, 4}.
    /// </summary>
    public override int[] GetRuntimeId()
    {
        return new int[] { 3, _number };
    }

    /// <summary>
    /// Siblings are found by locating this item among the host's children and taking the provider
    /// at the neighboring index of the list provider's children, so both lists must stay in the
    /// same order. With items a, b, c and this item b at index 1, NextSibling returns columns[2]
    /// and PreviousSibling returns columns[0].
    /// </summary>
    public override IRawElementProviderFragment Navigate(NavigateDirection direction)
    {
        var columns = ((IRawElementProviderFragment)_listBoxBehavior.AutomationProvider).GetEmbeddedFragmentRoots();
        var elements = uiaSplitButton.ActiveDropDownForm?.SplitElement.ItemsHost.Children;

        switch (direction)
        {
            case NavigateDirection.Parent:
                return (IRawElementProviderFragment)_listBoxBehavior.AutomationProvider;
            case NavigateDirection.NextSibling:
                for (int elementCounter = 0; elementCounter < elements.Count; elementCounter++)
                {
                    if (elements[elementCounter] != _listBoxElement)
                        continue;

                    // The last item has no next sibling, and a shorter provider list also ends
                    // navigation rather than indexing past its end.
                    if (elementCounter == elements.Count - 1)
                        return null;

                    if (elementCounter + 1 >= columns.Length)
                        return null;

                    return (IRawElementProviderFragment)columns[elementCounter + 1];
                }
                return null;
            case NavigateDirection.PreviousSibling:
                for (int elementCounter = 0; elementCounter < elements.Count; elementCounter++)
                {
                    if (elements[elementCounter] != _listBoxElement)
                        continue;

                    // The first item has no previous sibling.
                    if (elementCounter == 0)
                        return null;

                    if (elementCounter <= 0)
                        return null;

                    return (IRawElementProviderFragment)columns[elementCounter - 1];
                }

                return null;
            default:
                return null;
        }
    }

    /// <summary>
    /// Delegates to the drop-down view, passing this item's element.
    /// </summary>
    public void ScrollIntoView()
    {
        _listBoxBehavior.ScrollIntoView(_listBoxElement);
    }

    /// <summary>
    /// Invoking clicks the underlying item element.
    /// </summary>
    public void Invoke()
    {
        _listBoxElement.PerformClick();
    }

    /// <summary>
    /// Shifts the base rectangle vertically by the view's scroll Y, e.g. a base Y of 120 with
    /// ScrollPosition.Y of -40 gives 80; X, width and height are unchanged.
    /// </summary>
    public override Rect BoundingRectangle
    {
        get
        {
            var rect = base.BoundingRectangle;

            return new Rect(rect.X, rect.Y + _listBoxBehavior.ScrollPosition.Y,
                rect.Width, rect.Height);
        }
    }

    public IRawElementProviderSimple SelectionContainer => _listBoxBehavior.AutomationProvider;

    /// <summary>
    /// Host, fragment root and selection container all resolve to the list view's provider, and
    /// FragmentRoot casts it, which throws if it is not a fragment root.
    /// </summary>
    public override IRawElementProviderSimple HostRawElementProvider
    {
        get { return _listBoxBehavior.AutomationProvider; }
    }

    public override IRawElementProviderFragmentRoot FragmentRoot
    {
        get { return (IRawElementProviderFragmentRoot)_listBoxBehavior.AutomationProvider; }
    }
}
