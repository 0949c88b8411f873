/*
 * Wraps button-like elements as UI Automation fragments. ElementProviderBase supplies the shared
 * part: common property values, focus, a screen rectangle computed from the element's parent, and
 * Subscribe/Unsubscribe pairs that turn the element's focus, visibility and enabled events into
 * UIA events. ButtonElementProvider adds the Invoke pattern and raises Invoked on every Click
 * while subscribed. It finds its siblings in the owner's UIA element by value equality, since the
 * owner may build new provider objects each time it lists its children. Subclasses extend
 * Subscribe and Unsubscribe by hooking their own events and then calling the base.
 */
using C1.Framework;
using C1.Win.Accessibility;
using C1.Win.Input.Base.Views;
using C1.Win.Input.Localization;
using System;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;

/// <summary>
/// UI automation element which exposes an invokable button element.
/// </summary>
internal class ButtonElementProvider : ElementProviderBase, IInvokeProvider
{
    /// <summary>
    /// Exposed internally so the editor's GetFocus can test the element's Focused state.
    /// </summary>
    internal ButtonElementBase element;
    private ElementOwner m_parent;
    /// <summary>
    /// col and row take part only in Equals, where they tell apart two providers over the same
    /// element and owner.
    /// </summary>
    private int col;
    private int row;


    internal ButtonElementProvider(ButtonElementBase element, ElementOwner owner, int col = 0, int row = 0) : 
        base(element, element.Caption)
    {
        if (element == null)
        {
            throw new Exception(Strings.ExceptionMessages.NullParameter);
        }
        this.element = element;
        m_parent = owner;
        this.col = col;
        this.row = row;
    }

    internal override void Subscribe()
    {
        if (IsSubscribed)
        {
            return;
        }

        // Click is hooked before the base call, which then sets IsSubscribed.
        element.Click += Button_Click;

        base.Subscribe();
    }

    internal override void Unsubscribe()
    {
        if (IsUnsubscribed)
        {
            return;
        }

        element.Click -= Button_Click;

        base.Unsubscribe();
    }

    private void Button_Click(object sender, EventArgs e)
    {
        // Each Click of the element while subscribed is reported as InvokedEvent.
        this.RaiseUiaEvent(InvokePatternIdentifiers.InvokedEvent, null);
    }

    #region Overrides

    public override object GetPatternProvider(int patternId)
    {
        if (patternId == InvokePatternIdentifiers.Pattern.Id)
        {
            return this;
        }

        return null;
    }

    public override object GetPropertyValue(int propertyId)
    {
        if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
        {
            return ControlType.Button.Id;
        }

        return base.GetPropertyValue(propertyId);
    }
    #endregion


    #region Implementation of IInvokeProvider
    /// <summary>
    /// Invoke clicks the element programmatically through PerformClick.
    /// </summary>
    void IInvokeProvider.Invoke()
    {
        element.PerformClick();
    }

    #endregion

    #region IRawElement

    public override IRawElementProviderFragment Navigate(NavigateDirection direction)
    {
        // This provider's position among the owner's fragment roots is found with Equals, not
        // reference identity. Example: for roots [text, up, down] with self equal to up at index
        // 1, NextSibling is down and PreviousSibling is text.
        var days = (m_parent.UiaElement as IRawElementProviderFragmentRoot).GetEmbeddedFragmentRoots();
        int selfIndex = 0;
        for (; selfIndex < days.Length; selfIndex++)
        {
            if (Equals(days[selfIndex]))
                break;

        }
        switch (direction)
        {
            case NavigateDirection.Parent:
                return (IRawElementProviderFragment)(object)m_parent.UiaElement;
            case NavigateDirection.NextSibling:
                if (selfIndex + 1 >= days.Length)
                    return null;
                return (IRawElementProviderFragment)days[selfIndex + 1];
            case NavigateDirection.PreviousSibling:
                if (selfIndex <= 0)
                    return null;
                return (IRawElementProviderFragment)days[selfIndex - 1];
        }
        return null;
    }

    public override bool Equals(object obj)
    {
        ButtonElementProvider other = obj as ButtonElementProvider;
        if (other == null)
            return false;
        // Equal when both wrap the same element for the same owner with the same col and row
        // offsets.
        return other.element == element && other.m_parent == m_parent &&
            other.col == col && other.row == row;
    }

    public override int GetHashCode()
    {
        return base.GetHashCode();
    }
    #endregion
}

/// <summary>
/// Base UI automation element which exposes a button element.
/// </summary>
internal abstract class ElementProviderBase : IRawElementProviderFragment, IRawElementProviderSimple
{
    /// <summary>
    /// Element whose events and state back the UIA properties; checked for null in the constructor.
    /// </summary>
    private ButtonElementBase m_Element;
    private string name;
    /// <summary>
    /// Each flag is set once and never cleared, so Subscribe and Unsubscribe each do their work at
    /// most once per instance, and a Subscribe after Unsubscribe does nothing.
    /// </summary>
    private bool isSubscribed;
    private bool isUnsubscribed;

    public abstract object GetPatternProvider(int patternId);

    internal bool IsSubscribed
    {
        get
        {
            return isSubscribed;
        }
        private set
        {
            isSubscribed = value;
        }
    }

    internal bool IsUnsubscribed
    {
        get
        {
            return isUnsubscribed;
        }
        private set
        {
            isUnsubscribed = value;
        }
    }

    internal ElementProviderBase(ButtonElementBase element, string name)
    {
        if (element == null)
        {
            throw new Exception(Strings.ExceptionMessages.NullParameter);
        }
        m_Element = element;
        this.name = name;
    }

    internal virtual void Subscribe()
    {
        if (IsSubscribed)
        {
            return;
        }

        // Derived overrides check this flag, attach their own handlers and then call this method,
        // which sets it.
        IsSubscribed = true;
        m_Element.LostFocus += Element_FocusChanged;
        m_Element.GotFocus += Element_FocusChanged;
        m_Element.VisibleChanged += Element_VisibilityChanged;
        m_Element.EnabledChanged += Element_StatusChanged;
    }

    internal virtual void Unsubscribe()
    {
        if (IsUnsubscribed)
        {
            return;
        }

        m_Element.LostFocus -= Element_FocusChanged;
        m_Element.GotFocus -= Element_FocusChanged;
        m_Element.VisibleChanged -= Element_VisibilityChanged;
        m_Element.EnabledChanged -= Element_StatusChanged;
        IsUnsubscribed = true;
    }

    private void Element_StatusChanged(object sender, EventArgs e)
    {
        bool value = m_Element.Enabled;
        // The old value is taken as the negation of the new one, on the assumption that the
        // property flipped; the visibility handler below does the same.
        this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(AutomationElementIdentifiers.IsEnabledProperty, !value, value));
    }

    private void Element_VisibilityChanged(object sender, EventArgs e)
    {
        bool value = m_Element.Visible;
        this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(AutomationElementIdentifiers.IsOffscreenProperty, !value, value));
    }

    private void Element_FocusChanged(object sender, EventArgs e)
    {
        // Gaining and losing focus both raise the same focus-changed event.
        this.RaiseUiaEvent(AutomationElementIdentifiers.AutomationFocusChangedEvent, null);
    }
    #region Overrides

    public virtual object GetPropertyValue(int propertyId)
    {
        // Any property not handled here returns null, which UIA treats as not supplied by this
        // provider.
        if (propertyId == AutomationElementIdentifiers.BoundingRectangleProperty.Id)
        {
            return BoundingRectangle;
        }
        if (propertyId == AutomationElementIdentifiers.ClassNameProperty.Id)
        {
            return m_Element.GetType().ToString();
        }
        if (propertyId == AutomationElementIdentifiers.IsContentElementProperty.Id ||
            propertyId == AutomationElementIdentifiers.IsControlElementProperty.Id)
        {
            return true;
        }
        if (propertyId == AutomationElementIdentifiers.IsEnabledProperty.Id)
        {
            return m_Element.Enabled;
        }
        if (propertyId == AutomationElementIdentifiers.IsKeyboardFocusableProperty.Id)
        {
            return m_Element.Focusable;
        }
        if (propertyId == AutomationElementIdentifiers.IsOffscreenProperty.Id)
        {
            return !m_Element.Visible;
        }
        if(propertyId == AutomationElementIdentifiers.NameProperty.Id)
        {
            return name;
        }
        return null;
    }

    /// <summary>
    /// Transfers focus to element
    /// </summary>
    public virtual void SetFocus()
    {
        m_Element.Focus();
    }
    #endregion

    #region IRawElement

    public virtual IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
    {
        return null;
    }

    public virtual int[] GetRuntimeId()
    {
        return null;
    }

    public virtual IRawElementProviderFragment Navigate(NavigateDirection direction)
    {
        return null;
    }

    public virtual System.Windows.Rect BoundingRectangle
    {
        get
        {
            // Without an element or parent there is no coordinate space to convert from, so an
            // empty rectangle is returned.
            if (m_Element == null || m_Element.Parent == null)
            {
                return new System.Windows.Rect();
            }
            // Bounds are relative to the parent, so their origin is converted to screen
            // coordinates. Example: Bounds (10, 5, -3, 20) under a parent whose client origin is
            // at screen (100, 200) give Rect(110, 205, 0, 20). The negative width is clamped
            // because Rect rejects negative sizes.
            var point = m_Element.Parent.PointToScreen(new System.Drawing.Point(m_Element.Bounds.X, m_Element.Bounds.Y));
            return new System.Windows.Rect(point.X, point.Y,
                m_Element.Bounds.Width < 0 ? 0 : m_Element.Bounds.Width,
                m_Element.Bounds.Height);
        }
    }

    public virtual IRawElementProviderSimple HostRawElementProvider
    {
        get
        {
            // No host provider by default; ComboBoxItemProvider overrides this with its items
            // list.
            return null;
        }
    }

    public virtual System.Windows.Automation.Provider.IRawElementProviderFragmentRoot FragmentRoot
    {
        get
        {
            return null;
        }
    }

    public virtual ProviderOptions ProviderOptions
    {
        get
        {
            // Marks the provider as server-side, and UseComThreading asks UIA to follow COM
            // threading rules when calling it.
            return ProviderOptions.ServerSideProvider | ProviderOptions.UseComThreading;
        }
    }
    #endregion
}
