// Stand-in for UIAutomationTypes (.NET Framework UI Automation): identifiers, control types, pattern identifiers and
// event arguments, with the ids of the Windows UI Automation API. Mono has no UI Automation.
using System;

namespace System.Windows.Automation
{
    /// <summary>
    /// Identifiers here only hold an id and a name: none is registered for lookup, and none is
    /// comparable, whereas the real identifier types implement IComparable and each offers
    /// LookupById.
    /// </summary>
    public class AutomationIdentifier
    {
        internal AutomationIdentifier(int id, string programmaticName)
        {
            Id = id;
            ProgrammaticName = programmaticName;
        }

        public int Id { get; }
        public string ProgrammaticName { get; }
    }

    public class AutomationProperty : AutomationIdentifier
    {
        internal AutomationProperty(int id, string name) : base(id, name) { }
    }

    public class AutomationEvent : AutomationIdentifier
    {
        internal AutomationEvent(int id, string name) : base(id, name) { }
    }

    public class AutomationPattern : AutomationIdentifier
    {
        internal AutomationPattern(int id, string name) : base(id, name) { }
    }

    /// <summary>
    /// A control type here carries only its id and programmatic name. The real ControlType also
    /// gives a localized name and the patterns and properties it requires, which this class lacks.
    /// </summary>
    public class ControlType : AutomationIdentifier
    {
        private ControlType(int id, string name) : base(id, "ControlType." + name) { }

        public static readonly ControlType Button = new ControlType(50000, "Button");
        public static readonly ControlType CheckBox = new ControlType(50002, "CheckBox");
        public static readonly ControlType ComboBox = new ControlType(50003, "ComboBox");
        public static readonly ControlType Edit = new ControlType(50004, "Edit");
        public static readonly ControlType ListItem = new ControlType(50007, "ListItem");
        public static readonly ControlType List = new ControlType(50008, "List");
        public static readonly ControlType Menu = new ControlType(50009, "Menu");
        public static readonly ControlType RadioButton = new ControlType(50013, "RadioButton");
        public static readonly ControlType Slider = new ControlType(50015, "Slider");
        public static readonly ControlType Spinner = new ControlType(50016, "Spinner");
        public static readonly ControlType TabItem = new ControlType(50019, "TabItem");
        public static readonly ControlType Text = new ControlType(50020, "Text");
        public static readonly ControlType Group = new ControlType(50026, "Group");
        public static readonly ControlType SplitButton = new ControlType(50031, "SplitButton");
        public static readonly ControlType Pane = new ControlType(50033, "Pane");
    }

    public static class AutomationElementIdentifiers
    {
        public static readonly AutomationProperty BoundingRectangleProperty = new AutomationProperty(30001, "AutomationElementIdentifiers.BoundingRectangleProperty");
        public static readonly AutomationProperty ControlTypeProperty = new AutomationProperty(30003, "AutomationElementIdentifiers.ControlTypeProperty");
        public static readonly AutomationProperty NameProperty = new AutomationProperty(30005, "AutomationElementIdentifiers.NameProperty");
        public static readonly AutomationProperty AcceleratorKeyProperty = new AutomationProperty(30006, "AutomationElementIdentifiers.AcceleratorKeyProperty");
        public static readonly AutomationProperty HasKeyboardFocusProperty = new AutomationProperty(30008, "AutomationElementIdentifiers.HasKeyboardFocusProperty");
        public static readonly AutomationProperty HelpTextProperty = new AutomationProperty(30013, "AutomationElementIdentifiers.HelpTextProperty");
        public static readonly AutomationProperty IsKeyboardFocusableProperty = new AutomationProperty(30009, "AutomationElementIdentifiers.IsKeyboardFocusableProperty");
        public static readonly AutomationProperty IsEnabledProperty = new AutomationProperty(30010, "AutomationElementIdentifiers.IsEnabledProperty");
        public static readonly AutomationProperty AutomationIdProperty = new AutomationProperty(30011, "AutomationElementIdentifiers.AutomationIdProperty");
        public static readonly AutomationProperty ClassNameProperty = new AutomationProperty(30012, "AutomationElementIdentifiers.ClassNameProperty");
        public static readonly AutomationProperty IsControlElementProperty = new AutomationProperty(30016, "AutomationElementIdentifiers.IsControlElementProperty");
        public static readonly AutomationProperty IsContentElementProperty = new AutomationProperty(30017, "AutomationElementIdentifiers.IsContentElementProperty");
        public static readonly AutomationProperty ItemTypeProperty = new AutomationProperty(30021, "AutomationElementIdentifiers.ItemTypeProperty");
        public static readonly AutomationProperty IsOffscreenProperty = new AutomationProperty(30022, "AutomationElementIdentifiers.IsOffscreenProperty");
        public static readonly AutomationEvent AutomationFocusChangedEvent = new AutomationEvent(20005, "AutomationElementIdentifiers.AutomationFocusChangedEvent");
        public static readonly AutomationEvent StructureChangedEvent = new AutomationEvent(20002, "AutomationElementIdentifiers.StructureChangedEvent");
    }

    public static class InvokePatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10000, "InvokePatternIdentifiers.Pattern");
        public static readonly AutomationEvent InvokedEvent = new AutomationEvent(20009, "InvokePatternIdentifiers.InvokedEvent");
    }

    public static class SelectionPatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10001, "SelectionPatternIdentifiers.Pattern");
    }

    public static class RangeValuePatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10003, "RangeValuePatternIdentifiers.Pattern");
    }

    public static class ExpandCollapsePatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10005, "ExpandCollapsePatternIdentifiers.Pattern");
        public static readonly AutomationProperty ExpandCollapseStateProperty = new AutomationProperty(30070, "ExpandCollapsePatternIdentifiers.ExpandCollapseStateProperty");
    }

    public static class ScrollPatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10004, "ScrollPatternIdentifiers.Pattern");
        public static readonly AutomationProperty VerticalScrollPercentProperty = new AutomationProperty(30055, "ScrollPatternIdentifiers.VerticalScrollPercentProperty");
        public static readonly AutomationProperty VerticalViewSizeProperty = new AutomationProperty(30056, "ScrollPatternIdentifiers.VerticalViewSizeProperty");
        public static readonly AutomationProperty VerticallyScrollableProperty = new AutomationProperty(30058, "ScrollPatternIdentifiers.VerticallyScrollableProperty");
    }

    public static class ScrollItemPatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10017, "ScrollItemPatternIdentifiers.Pattern");
    }

    public enum ScrollAmount
    {
        LargeDecrement,
        SmallDecrement,
        NoAmount,
        LargeIncrement,
        SmallIncrement
    }

    public enum ExpandCollapseState
    {
        Collapsed,
        Expanded,
        PartiallyExpanded,
        LeafNode
    }

    /// <summary>
    /// Only the parameterless constructor exists here, and it keeps InvalidOperationException's
    /// generic message, whereas the real exception has its own default message and constructors
    /// taking a message.
    /// </summary>
    public class ElementNotEnabledException : InvalidOperationException
    {
    }

    public static class ValuePatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10002, "ValuePatternIdentifiers.Pattern");
        public static readonly AutomationProperty ValueProperty = new AutomationProperty(30045, "ValuePatternIdentifiers.ValueProperty");
        public static readonly AutomationProperty IsReadOnlyProperty = new AutomationProperty(30046, "ValuePatternIdentifiers.IsReadOnlyProperty");
    }

    public static class SelectionItemPatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10010, "SelectionItemPatternIdentifiers.Pattern");
        public static readonly AutomationProperty IsSelectedProperty = new AutomationProperty(30079, "SelectionItemPatternIdentifiers.IsSelectedProperty");
        public static readonly AutomationEvent ElementAddedToSelectionEvent = new AutomationEvent(20010, "SelectionItemPatternIdentifiers.ElementAddedToSelectionEvent");
        public static readonly AutomationEvent ElementRemovedFromSelectionEvent = new AutomationEvent(20011, "SelectionItemPatternIdentifiers.ElementRemovedFromSelectionEvent");
        public static readonly AutomationEvent ElementSelectedEvent = new AutomationEvent(20012, "SelectionItemPatternIdentifiers.ElementSelectedEvent");
    }

    public static class TogglePatternIdentifiers
    {
        public static readonly AutomationPattern Pattern = new AutomationPattern(10015, "TogglePatternIdentifiers.Pattern");
        public static readonly AutomationProperty ToggleStateProperty = new AutomationProperty(30086, "TogglePatternIdentifiers.ToggleStateProperty");
    }

    public enum ToggleState
    {
        Off,
        On,
        Indeterminate
    }

    public class AutomationEventArgs : EventArgs
    {
        public AutomationEventArgs(AutomationEvent eventId)
        {
            EventId = eventId;
        }

        public AutomationEvent EventId { get; }
    }

    public sealed class AutomationPropertyChangedEventArgs : AutomationEventArgs
    {
        /// <summary>
        /// EventId is null here, whereas the real class sets it to
        /// AutomationElementIdentifiers.AutomationPropertyChangedEvent, so code that branches on
        /// EventId sees no event for a property change.
        /// </summary>
        public AutomationPropertyChangedEventArgs(AutomationProperty property, object oldValue, object newValue)
            : base(null)
        {
            Property = property;
            OldValue = oldValue;
            NewValue = newValue;
        }

        public AutomationProperty Property { get; }
        public object OldValue { get; }
        public object NewValue { get; }
    }
}
