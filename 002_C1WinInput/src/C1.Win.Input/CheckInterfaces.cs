using System;
using System.Windows.Forms;

namespace C1.Win.Input
{
    /// <summary>
    /// A control whose Value can be bound to a data source.
    /// </summary>
    public interface IValueBindable
    {
        object DataSource { get; set; }
        string DataMember { get; set; }
        Type DataType { get; set; }
        object Value { get; set; }
    }

    /// <summary>
    /// A control clicked as a whole, whose double-click events are hidden.
    /// </summary>
    public interface IClickableControl
    {
        event MouseEventHandler MouseDoubleClick;
        event EventHandler DoubleClick;
    }
}

namespace C1.Win.Input
{
    /// <summary>
    /// A control that shows a value as text.
    /// </summary>
    public interface ILabelView
    {
        string Text { get; set; }
        object Value { get; set; }
    }
}
