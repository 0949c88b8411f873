/*
 * Drop-down editor view whose editor element is a DropDownTextBoxElement; the button settings go
 * straight to the base view.
 */
using C1.Win.Input;
using C1.Win.Input.Base.Views;
using System.Windows.Forms;

internal class DropDownEditorView : DropDownEditorViewBase
{
    public DropDownEditorView(ButtonsSettings settings = null) : base(settings)
    {
    }

    protected override IInputEditorElement GetEditorElement()
    {
        return new DropDownTextBoxElement(this);
    }
}
