using C1.Win.Accessibility;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using C1.Win.Input.Base;
using C1.Win.Input.UIAutomation;

namespace C1.Win.Input
{
    /// <summary>
    /// The UI Automation provider of a button control: a Button that can be invoked.
    /// </summary>
    internal class ButtonBaseProvider : UiaControl, IInvokeProvider
    {
        internal ButtonBaseProvider(C1ButtonBase button) : base(button)
        {
            Button = button;
        }

        /// <summary>Gets the button.</summary>
        internal C1ButtonBase Button { get; }

        public override object GetPatternProvider(int patternId)
        {
            return patternId == InvokePatternIdentifiers.Pattern.Id ? this : null;
        }

        public override object GetPropertyValue(int propertyId)
        {
            if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
                return ControlType.Button.Id;
            if (propertyId == AutomationElementIdentifiers.NameProperty.Id)
                return Button.Text;
            return base.GetPropertyValue(propertyId);
        }

        void IInvokeProvider.Invoke()
        {
            // C1ButtonBase.ShouldShowFocusCues (the void one) raises the button's Click.
            Button.ShouldShowFocusCues();
            this.RaiseUiaEvent(InvokePatternIdentifiers.InvokedEvent);
        }
    }
}
