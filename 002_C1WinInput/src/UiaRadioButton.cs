using System;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Win.Input;
using C1.Win.Accessibility;

internal class RadioButtonProvider : C1.Win.Input.UIAutomation.UiaControl, ISelectionItemProvider
{
	#region fields
	private C1RadioButton c1radioButton;
    #endregion

    #region Constructors

    internal RadioButtonProvider(C1RadioButton ownerRadioButton)
        : base(ownerRadioButton)
    {
        this.c1radioButton = ownerRadioButton;
    }

    #endregion

    #region Public methods
    /// <summary>
    /// Called before the UiaControl is used to communicate with UI Automation.
    /// </summary>
    public override void Initialize()
    {
        // base.Initialize sets Initialized only after the subscription below, so this guard keeps
        // CheckedChanged from being attached twice.
        if (Initialized)
            return;

        c1radioButton.CheckedChanged += new EventHandler(c1RadioButton_CheckedChanged);
		base.Initialize();
    }

    public override void Dispose()
    {
        // With no Disposed guard this runs on every call. Removing a handler that is already
        // detached has no effect, and base.Dispose returns early.
        c1radioButton.CheckedChanged -= new EventHandler(c1RadioButton_CheckedChanged);
        
        base.Dispose();
    }

    void c1RadioButton_CheckedChanged(object sender, EventArgs e)
    {
        // Checked is read after the change, so true means the button has just become selected and
        // false means it has just lost selection.
        if(c1radioButton.Checked)
            this.RaiseUiaEvent(SelectionItemPatternIdentifiers.ElementSelectedEvent);
        else
            this.RaiseUiaEvent(SelectionItemPatternIdentifiers.ElementRemovedFromSelectionEvent);
    }

    /// <summary>
    /// Returns the requested control pattern.
    /// </summary>
    /// <param name="patternId">An identifier for the requested pattern.</param>
    /// <returns>A control pattern object or null if the requested control pattern is not supported.</returns>
    public override object GetPatternProvider(int patternId)
    {
        if (patternId == SelectionItemPatternIdentifiers.Pattern.Id)
            return this;

        return null;
    }

	/// <summary>
	/// Gets the value of a property supported by the automation peer.
	/// </summary>
	/// <param name="propertyId">Identifier of a property.</param>
	/// <returns>Value of the type appropriate for the property identified by the propertyId parameter.</returns>
	public override Object GetPropertyValue(int propertyId)
	{
		if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
			return ControlType.RadioButton.Id;

		return base.GetPropertyValue(propertyId);
    }

    #endregion

    #region ISelectionItemProvider Members

    /// <summary>
    /// A radio button holds a single selection, so adding to the selection and selecting both just
    /// set Checked.
    /// </summary>
    public void AddToSelection()
    {
        c1radioButton.Checked = true;
    }

	public bool IsSelected
	{
        get { return c1radioButton.Checked; }
	}

	public void RemoveFromSelection()
	{
        c1radioButton.Checked = false;
	}

	public void Select()
	{
        c1radioButton.Checked = true;
	}

    public IRawElementProviderSimple SelectionContainer
    {
        // No selection container is reported, even though the button may belong to a group.
        get { return null; }
    }

    #endregion
}
