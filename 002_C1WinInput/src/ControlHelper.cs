using System.Windows.Forms;

static class ControlExtensions
{
    /// <summary>
    /// Returns the outermost container control in the uninterrupted chain of container parents.
    /// </summary>
    internal static ContainerControl GetParentContainer(this Control control)
    {
        object parent = control.Parent;
        ContainerControl container = null;
        ContainerControl current = parent as ContainerControl;
        // Stops at the first parent that is not a ContainerControl. A control whose direct parent
        // is a Panel gets null even when the Panel sits on a Form.
        while (current != null)
        {
            container = current;
            parent = container.Parent;
            current = parent as ContainerControl;
        }
        return container;
    }
}
