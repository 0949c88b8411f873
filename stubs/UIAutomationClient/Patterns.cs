// Stand-in for UIAutomationClient (.NET Framework UI Automation): AutomationElement and the pattern classes the
// providers name their properties and events by. Mono has no UI Automation.
namespace System.Windows.Automation
{
    public sealed class AutomationElement
    {
        public static readonly AutomationProperty BoundingRectangleProperty = AutomationElementIdentifiers.BoundingRectangleProperty;
        public static readonly AutomationProperty ControlTypeProperty = AutomationElementIdentifiers.ControlTypeProperty;
        public static readonly AutomationEvent StructureChangedEvent = AutomationElementIdentifiers.StructureChangedEvent;
    }

    public class ScrollPattern
    {
        public static readonly AutomationProperty VerticalScrollPercentProperty = ScrollPatternIdentifiers.VerticalScrollPercentProperty;
        public static readonly AutomationProperty VerticalViewSizeProperty = ScrollPatternIdentifiers.VerticalViewSizeProperty;
        public static readonly AutomationProperty VerticallyScrollableProperty = ScrollPatternIdentifiers.VerticallyScrollableProperty;
    }

    public class RangeValuePattern
    {
        public static readonly AutomationPattern Pattern = RangeValuePatternIdentifiers.Pattern;
    }

    public class SelectionItemPattern
    {
        public static readonly AutomationEvent ElementSelectedEvent = SelectionItemPatternIdentifiers.ElementSelectedEvent;
    }

    public class ExpandCollapsePattern
    {
        public static readonly AutomationProperty ExpandCollapseStateProperty = ExpandCollapsePatternIdentifiers.ExpandCollapseStateProperty;
    }
}
