using System.Windows.Automation.Provider;

/// <summary>
/// A control whose elements (buttons, items) are UI Automation fragments under the control's own provider.
/// </summary>
internal interface ElementOwner
{
	IRawElementProviderSimple UiaElement { get; }
}
