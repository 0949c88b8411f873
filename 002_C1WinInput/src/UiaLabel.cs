using System;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Win.Input;
using C1.Win.Accessibility;

/// <summary>
/// Automation peer of C1Label class.
/// </summary>
internal class LabelProvider : C1.Win.Input.UIAutomation.UiaControl, IValueProvider
{
	#region Fields
	/// <summary>
	/// The label whose Text this provider reads and writes through the Value pattern.
	/// </summary>
	private C1Label control;
	#endregion

	#region Contructors
	/// <summary>
	/// Constructor.
	/// </summary>
	/// <param name="c1label">LabelProvider's owner.</param>
    internal LabelProvider(C1Label c1label)
		:base(c1label)
	{
		this.control = c1label;
	}

	#endregion

	#region Public methods
	/// <summary>
	/// Provides platform-specific Microsoft UI Automation capabilities.
	/// </summary>
	/// <param name="patternId">A pattern contains tightly related information and functionalities exposed by an
	/// automation peer, such as the information that text user interface (TUI) elements expose as an
	/// appropriate control pattern. This parameter specifies the pattern that you want to get an object for.</param>
	/// <returns>An object of the type specified by patternId if IsPatternSupported returns true</returns>
	public override object GetPatternProvider(int patternId)
	{
		// Value is the only pattern offered; every other pattern id gets null, so a client sees
		// the label as a Text element whose value is its Text.
		if (patternId == ValuePatternIdentifiers.Pattern.Id)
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
		// The control type is reported as Text here; all other properties come from the base.
		if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
			return ControlType.Text.Id;

		return base.GetPropertyValue(propertyId);
	}
	#endregion

	#region IValueProvider Members

	public SupportedTextSelection SupportedTextSelection
	{
		get { return SupportedTextSelection.None; }
	}

	public void SetValue(string value)
	{
        if (IsReadOnly)
            return;

        // The string is written to Text as is, with no check or conversion.
        control.Text = value;
	}

    public bool IsReadOnly
    {
        get { return false; }
    }

	public string Value
	{
		get { return control.Text; }
	}

	#endregion
}
