/*
 * Text box element for drop-down editors that hosts an EditorTextBox control in place of the
 * default text box.
 */
using C1.Framework;
using C1.Win.Input.Base;
using C1.Win.Input.Base.Views;
using System.Windows.Forms;

internal class DropDownTextBoxElement : InputTextBoxElement
{
    internal DropDownTextBoxElement(IDropDownEditorViewBase owner) : base(owner)
    {
    }

    protected override TextBox CreateTextBoxControl()
    {
        return new EditorTextBox();
    }
}
