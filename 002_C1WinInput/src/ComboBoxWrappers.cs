/*
 * Exposes combo box drop-down items and the drop-down form to UI Automation. ComboBoxItemProvider
 * wraps one item's button element as a ListItem with the selection-item and scroll-item patterns.
 * Once Subscribe has been called, it turns owner selection, container scroll and element bounds
 * events into UIA events. Its parent, host and fragment root are all the items list's automation
 * provider. It finds its siblings by taking the item's position in the drop-down item list and
 * using the same index among that list's fragment roots. DropDownFormProvider presents the
 * drop-down form as a childless Pane whose parent is the owner control's UIA element.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Accessibility;
using C1.Win.Input;
using C1.Win.Input.Localization;
using C1.Win.Input.UIAutomation;
using Windows = System.Windows;

/// <summary>
/// UI automation (uia) element that provides access to a <see cref="ComboBoxItem"/>.
/// </summary>
internal class ComboBoxItemProvider : ElementProviderBase, ISelectionItemProvider, IScrollItemProvider
{
    /// <summary>
    /// The wrapped item; Navigate finds its position in the drop-down's item list by comparing with
    /// ==.
    /// </summary>
    ComboBoxItem m_cbi;
    /// <summary>
    /// Taken once from the drop-down form and null if no form exists yet, while Subscribe, Navigate
    /// and the root properties dereference it, so the form must exist when the provider is built.
    /// </summary>
    ComboBoxItemsList m_container;
    ButtonElementBase m_element;
    C1ComboBox m_owner;
    /// <summary>
    /// Used both as the last part of the runtime id and as the item index that IsSelected compares
    /// with the owner's SelectedIndex.
    /// </summary>
    int m_runtime;

    internal ComboBoxItemProvider(ComboBoxItem cbi, C1ComboBox owner, ButtonElementBase element, int runtime)
        : base(element, cbi.DisplayText)
    {
        m_cbi = cbi;
        m_container = owner.DropDownFormInstance?.ItemsList;
        m_owner = owner;
        m_runtime = runtime;
        m_element = element;
    }

    internal override void Subscribe()
    {
        if (IsSubscribed)
        {
            return;
        }

        m_element.BoundsChanged += M_BoundsChanged;
        m_owner.SelectedItemChanged += OwnerSelectionChanged;
        m_container.Scroll += Container_Scroll;

        base.Subscribe();
    }

    internal override void Unsubscribe()
    {
        if (IsUnsubscribed)
        {
            return;
        }

        m_element.BoundsChanged -= M_BoundsChanged;
        m_owner.SelectedItemChanged -= OwnerSelectionChanged;
        m_container.Scroll -= Container_Scroll;

        base.Unsubscribe();
    }

    private void Container_Scroll(object sender, ScrollBars e)
    {
        // Reports the recomputed BoundingRectangle, which includes the scroll offset, with no old
        // value.
        this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(AutomationElementIdentifiers.BoundingRectangleProperty, null, BoundingRectangle.ToDouble()));
    }

    private void M_BoundsChanged(object sender, EventArgs e)
    {
        this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(AutomationElementIdentifiers.BoundingRectangleProperty, null, BoundingRectangle.ToDouble()));
    }

    private void OwnerSelectionChanged(object sender, EventArgs e)
    {
        // Every subscribed item receives the owner's event, but only the one whose index equals
        // the new SelectedIndex raises ElementSelected.
        if (IsSelected)
            this.RaiseUiaEvent(SelectionItemPattern.ElementSelectedEvent, null);
    }

    #region Overrides

    public override object GetPatternProvider(int patternId)
    {
        if (patternId == SelectionItemPatternIdentifiers.Pattern.Id)
        {
            return this;
        }
        if (patternId == ScrollItemPatternIdentifiers.Pattern.Id)
        {
            return this;
        }

        return null;
    }

    public override object GetPropertyValue(int propertyId)
    {
        if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
        {
            return ControlType.ListItem.Id;
        }
        return base.GetPropertyValue(propertyId);
    }

    public override int[] GetRuntimeId()
    {
        // AppendRuntimeId tells UIA to prefix the host provider's runtime id, so m_runtime only
        // needs to be unique within the same list.
        return new int[] { AutomationInteropProvider.AppendRuntimeId, m_runtime };
    }


    public override IRawElementProviderFragment Navigate(NavigateDirection direction)
    {
        // Sibling lookup relies on the container's fragment roots being in the same order as the
        // item provider's items, so a position found in cbis is reused as an index into
        // comboBoxChildren.
        var comboBoxChildren = ((IRawElementProviderFragment)(object)m_container.AutomationProvider).GetEmbeddedFragmentRoots();
        var dropDownForm = m_owner.DropDownFormInstance;
        List<ComboBoxItem> cbis = dropDownForm?.ItemProvider.GetItems().ToList();
        switch (direction)
        {
            case NavigateDirection.Parent:
                return (IRawElementProviderFragment)(object)m_container.AutomationProvider;
            case NavigateDirection.NextSibling:
                for (int i = 0; i < cbis.Count; i++)
                {
                    if (cbis[i] == m_cbi)
                    {
                        // Example: with 5 items and 5 roots, the item at position 4 is last and
                        // gets null, and position 2 returns roots[3]; the second check covers a
                        // root array shorter than the item list.
                        if (i == cbis.Count - 1)
                            return null;
                        if (i + 1 >= comboBoxChildren.Length)
                            return null;
                        return (IRawElementProviderFragment)comboBoxChildren[i + 1];
                    }
                }
                break;
            case NavigateDirection.PreviousSibling:
                for (int i = 0; i < cbis.Count; i++)
                {
                    if (cbis[i] == m_cbi)
                    {
                        // The first item has no previous sibling; position 3 returns roots[2].
                        if (i == 0)
                            return null;
                        if (i - 1 >= comboBoxChildren.Length)
                            return null;
                        return (IRawElementProviderFragment)comboBoxChildren[i - 1];
                    }
                }
                break;
        }
        return null;
    }

    #endregion

    #region ISelectionItemProvider Implementation
    public void Select()
    {
        m_owner.ApplyItem(m_cbi);
    }

    /// <summary>
    /// Adding to or removing from the selection has no effect; only Select changes it.
    /// </summary>
    public void AddToSelection()
    {
    }

    public void RemoveFromSelection()
    {
    }

    public bool IsSelected
    {
        get
        {
            return m_owner.SelectedIndex == m_runtime;
        }
    }

    public IRawElementProviderSimple SelectionContainer
    {
        get
        {
            return m_container.AutomationProvider;
        }
    }
    #endregion

    #region IScrollItemProvider
    public void ScrollIntoView()
    {
        m_container.ScrollIntoView(m_element);
    }
    #endregion

    #region Non-override properties

    public override Windows.Rect BoundingRectangle
    {
        get
        {
            // The base rectangle's Y is shifted by the container's vertical scroll position, e.g.
            // Y 200 with ScrollPosition.Y 30 gives 230.
            var rect = base.BoundingRectangle;
            return new Windows.Rect(rect.X, rect.Y + m_container.ScrollPosition.Y, rect.Width, rect.Height);
        }
    }

    /// <summary>
    /// Item providers hang under the items list, which is their host, parent and fragment root.
    /// </summary>
    public override IRawElementProviderSimple HostRawElementProvider => m_container.AutomationProvider;

    public override IRawElementProviderFragmentRoot FragmentRoot => (IRawElementProviderFragmentRoot)(object)m_container.AutomationProvider;
    #endregion
}

/// <summary>
/// UI automation (uia) element for DropDownForm.
/// </summary>
internal class DropDownFormProvider : UiaControl, IRawElementProviderFragmentRoot
{
    /// <summary>
    /// Control whose UIA element is this pane's parent and fragment root.
    /// </summary>
    C1DropDownControl m_owner;
    DropDownForm m_form;

    internal DropDownFormProvider(DropDownForm form, C1DropDownControl owner)
         : base(form)
    {
        m_form = form;
        m_owner = owner;
    }

    #region Overrides

    public override object GetPatternProvider(int patternId)
    {
        return null;
    }

    public override object GetPropertyValue(int propertyId)
    {
        if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
        {
            return ControlType.Pane.Id;
        }
        return base.GetPropertyValue(propertyId);
    }

    public override IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
    {
        return null;
    }

    public override IRawElementProviderFragment Navigate(NavigateDirection direction)
    {
        // Finds this pane among the owner's fragment roots by reference; with three roots and self
        // at index 1, NextSibling returns roots[2] and PreviousSibling returns roots[0].
        var comboBoxChildren = FragmentRoot.GetEmbeddedFragmentRoots();
        int selfIndex = 0;
        for (; selfIndex < comboBoxChildren.Length; selfIndex++)
            if (comboBoxChildren[selfIndex] == this)
                break;
        switch (direction)
        {
            case NavigateDirection.Parent:
                return FragmentRoot;
            case NavigateDirection.NextSibling:
                if (comboBoxChildren.Length <= selfIndex + 1)
                    return null;
                return (IRawElementProviderFragment)comboBoxChildren[selfIndex + 1];
            case NavigateDirection.PreviousSibling:
                if (selfIndex <= 0)
                    return null;
                return (IRawElementProviderFragment)comboBoxChildren[selfIndex - 1];
        }
        return null;
    }
    #endregion

    #region Overrides of IRawElementProviderFragment


    public IRawElementProviderFragment ElementProviderFromPoint(double x, double y)
    {
        // Hit testing stops at the form itself, since it reports no children.
        if (BoundingRectangle.Contains(x, y))
            return this;
        return null;
    }

    public IRawElementProviderFragment GetFocus()
    {
        if (m_form.Focused)
            return this;
        return null;
    }

    public override void SetFocus()
    {
        m_form.Focus();
    }
    #endregion

    #region Ovverides of non-abstarct but overridable properties

    public override IRawElementProviderFragmentRoot FragmentRoot
    {
        get
        {
            return (IRawElementProviderFragmentRoot)(object)m_owner.UiaElement;
        }
    }


    public override System.Windows.Rect BoundingRectangle
    {
        get
        {
            var rect = m_form.Bounds;
            return new System.Windows.Rect(rect.X, rect.Y, rect.Width, rect.Height);
        }
    }
    #endregion

}
