// Stand-in for UIAutomationProvider (.NET Framework UI Automation): the provider interfaces and AutomationInteropProvider.
// Mono has no UI Automation, so no client ever listens: events go nowhere and a window has no host provider.
using System;

namespace System.Windows.Automation.Provider
{
    [Flags]
    public enum ProviderOptions
    {
        ClientSideProvider = 0x1,
        ServerSideProvider = 0x2,
        NonClientAreaProvider = 0x4,
        OverrideProvider = 0x8,
        ProviderOwnsSetFocus = 0x10,
        UseComThreading = 0x20
    }

    public enum NavigateDirection
    {
        Parent,
        NextSibling,
        PreviousSibling,
        FirstChild,
        LastChild
    }

    public interface IRawElementProviderSimple
    {
        ProviderOptions ProviderOptions { get; }
        object GetPatternProvider(int patternId);
        object GetPropertyValue(int propertyId);
        IRawElementProviderSimple HostRawElementProvider { get; }
    }

    public interface IRawElementProviderFragment : IRawElementProviderSimple
    {
        IRawElementProviderFragment Navigate(NavigateDirection direction);
        int[] GetRuntimeId();
        Rect BoundingRectangle { get; }
        IRawElementProviderSimple[] GetEmbeddedFragmentRoots();
        void SetFocus();
        IRawElementProviderFragmentRoot FragmentRoot { get; }
    }

    public interface IRawElementProviderFragmentRoot : IRawElementProviderFragment
    {
        IRawElementProviderFragment ElementProviderFromPoint(double x, double y);
        IRawElementProviderFragment GetFocus();
    }

    public interface IInvokeProvider
    {
        void Invoke();
    }

    public interface IToggleProvider
    {
        void Toggle();
        ToggleState ToggleState { get; }
    }

    public interface ISelectionItemProvider
    {
        void Select();
        void AddToSelection();
        void RemoveFromSelection();
        bool IsSelected { get; }
        IRawElementProviderSimple SelectionContainer { get; }
    }

    public interface IExpandCollapseProvider
    {
        void Expand();
        void Collapse();
        ExpandCollapseState ExpandCollapseState { get; }
    }

    public interface ISelectionProvider
    {
        IRawElementProviderSimple[] GetSelection();
        bool CanSelectMultiple { get; }
        bool IsSelectionRequired { get; }
    }

    public interface IScrollProvider
    {
        void Scroll(ScrollAmount horizontalAmount, ScrollAmount verticalAmount);
        void SetScrollPercent(double horizontalPercent, double verticalPercent);
        double HorizontalScrollPercent { get; }
        double VerticalScrollPercent { get; }
        double HorizontalViewSize { get; }
        double VerticalViewSize { get; }
        bool HorizontallyScrollable { get; }
        bool VerticallyScrollable { get; }
    }

    public interface IScrollItemProvider
    {
        void ScrollIntoView();
    }

    public interface IRangeValueProvider
    {
        void SetValue(double value);
        double Value { get; }
        bool IsReadOnly { get; }
        double Maximum { get; }
        double Minimum { get; }
        double LargeChange { get; }
        double SmallChange { get; }
    }

    public interface IValueProvider
    {
        void SetValue(string value);
        string Value { get; }
        bool IsReadOnly { get; }
    }

    public static class AutomationInteropProvider
    {
        /// <summary>No UI Automation client listens on Mono.</summary>
        public static bool ClientsAreListening => false;

        public const int AppendRuntimeId = 3;

        public const int RootObjectId = -25;

        public static IRawElementProviderSimple HostProviderFromHandle(IntPtr hwnd) => null;

        /// <summary>
        /// Gives zero for any element here, whereas UI Automation returns the result a window hands
        /// back to a client asking for its provider through WM_GETOBJECT.
        /// </summary>
        public static IntPtr ReturnRawElementProvider(IntPtr hwnd, IntPtr wParam, IntPtr lParam, IRawElementProviderSimple el) => IntPtr.Zero;

        public static void RaiseAutomationEvent(AutomationEvent eventId, IRawElementProviderSimple provider, AutomationEventArgs e) { }

        public static void RaiseAutomationPropertyChangedEvent(IRawElementProviderSimple element, AutomationPropertyChangedEventArgs e) { }
    }
}
