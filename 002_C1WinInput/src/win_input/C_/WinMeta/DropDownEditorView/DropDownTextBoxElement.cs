using C1.Framework;
using C1.Win.Input.Base;
using C1.Win.Input.Base.Views;
using System.Windows.Forms;

internal class DropDownTextBoxElement : InputTextBoxElement
{
    internal DropDownTextBoxElement(IDropDownEditorViewBase a) : base(a)
    {
    }

    protected override TextBox CreateTextBoxControl()
    {
        return new EditorTextBox();
    }
}
