using System;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Win.Input;
using C1.Win.Accessibility;

internal class CheckBoxProvider : C1.Win.Input.UIAutomation.UiaControl, IToggleProvider
{
	#region fields
	private C1CheckBox c1checkBox;
    #endregion

    #region Constructors

    internal CheckBoxProvider(C1CheckBox ownerCheckBox)
        : base(ownerCheckBox)
    {
        this.c1checkBox = ownerCheckBox;
    }

    #endregion

    #region Public methods
    /// <summary>
    /// Called before the UiaControl is used to communicate with UI Automation.
    /// </summary>
    public override void Initialize()
    {
        // This check is needed because base.Initialize sets Initialized only after the
        // subscription below, so a second call would otherwise subscribe CheckedChanged twice.
        if (Initialized)
            return;

        c1checkBox.CheckedChanged += new EventHandler(c1checkBox_CheckedChanged);
		base.Initialize();
    }

    void c1checkBox_CheckedChanged(object sender, EventArgs e)
    {
        // The old state is derived from the new one, using Off = 0 and On = 1. For example, new On
        // (1) gives old 1 - 1 = 0, Off.
        this.RaiseUiaEvent(new AutomationPropertyChangedEventArgs(TogglePatternIdentifiers.ToggleStateProperty, (ToggleState)(1 - (int)this.ToggleState), this.ToggleState));
    }

    public override void Dispose()
    {
        if (Disposed)
            return;
        // A new delegate for the same method and target compares equal, so this removes the
        // handler attached in Initialize.
        c1checkBox.CheckedChanged -= new EventHandler(c1checkBox_CheckedChanged);

        base.Dispose();
    }

	/// <summary>
	/// Gets the value of a property supported by the automation peer.
	/// </summary>
	/// <param name="propertyId">Identifier of a property.</param>
	/// <returns>Value of the type appropriate for the property identified by the propertyId parameter.</returns>
	public override Object GetPropertyValue(int propertyId)
	{
		if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
			return ControlType.CheckBox.Id;

		return base.GetPropertyValue(propertyId);
	}

    /// <summary>
    /// Returns the requested control pattern.
    /// </summary>
    /// <param name="patternId">An identifier for the requested pattern.</param>
    /// <returns>A control pattern object or null if the requested control pattern is not supported.</returns>
    public override object GetPatternProvider(int patternId)
    {
        if (patternId == TogglePatternIdentifiers.Pattern.Id)
            return this;

        return null;
    }

    #endregion

    #region IToggleProvider Members

    public void Toggle()
    {
        c1checkBox.Checked = !c1checkBox.Checked;
    }

    public ToggleState ToggleState
    {
        get { return this.c1checkBox.Checked ? ToggleState.On : ToggleState.Off; }
    }

    #endregion
}
