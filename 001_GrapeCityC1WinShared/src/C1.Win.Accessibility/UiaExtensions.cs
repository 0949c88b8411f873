using System.Windows;
using System.Windows.Automation;
using System.Windows.Automation.Provider;

namespace C1.Win.Accessibility
{
    /// <summary>
    /// Raises UI Automation events for providers.
    /// </summary>
    internal static class UiaExtensions
    {
        /// <summary>Raises an automation event of the provider when clients listen.</summary>
        public static void RaiseUiaEvent(this IRawElementProviderSimple provider, AutomationEvent automationEvent, AutomationEventArgs args = null)
        {
            if (AutomationInteropProvider.ClientsAreListening)
                AutomationInteropProvider.RaiseAutomationEvent(automationEvent, provider, args ?? new AutomationEventArgs(automationEvent));
        }

        /// <summary>Raises a property-changed event of the provider when clients listen.</summary>
        public static void RaiseUiaEvent(this IRawElementProviderSimple provider, AutomationPropertyChangedEventArgs args)
        {
            if (AutomationInteropProvider.ClientsAreListening)
                AutomationInteropProvider.RaiseAutomationPropertyChangedEvent(provider, args);
        }

        /// <summary>Converts a rectangle to the UI Automation rectangle.</summary>
        public static Rect ToDouble(this System.Drawing.Rectangle r) => new Rect(r.X, r.Y, r.Width, r.Height);

        /// <summary>Gives a rectangle as the four numbers (left, top, width, height) of a UIA bounding rectangle value.</summary>
        public static double[] ToDouble(this Rect r) => new[] { r.X, r.Y, r.Width, r.Height };
    }
}
