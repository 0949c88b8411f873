/*
 * Exposes a C1Button to UI Automation, inheriting all of its behavior from ButtonBaseProvider
 * unchanged.
 */
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Win.Input;
using C1.Win.Accessibility;

internal class ButtonProvider : ButtonBaseProvider
{
	internal ButtonProvider(C1Button c1Button)
		:base(c1Button)
	{
	}
}
