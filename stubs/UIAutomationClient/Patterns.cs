// Stand-in for UIAutomationClient (.NET Framework UI Automation): the pattern classes the providers name their
// changed properties by. Mono has no UI Automation.
namespace System.Windows.Automation
{
    public class ExpandCollapsePattern
    {
        public static readonly AutomationProperty ExpandCollapseStateProperty = ExpandCollapsePatternIdentifiers.ExpandCollapseStateProperty;
    }
}
