using System.Windows.Forms;
using C1.Win.Input.Base.Views;

/// <summary>
/// Text box element used by drop-down editors.
/// </summary>
internal class DropDownTextEditorElement : InputTextBoxElement
{
    internal DropDownTextEditorElement(IDropDownEditorViewBase owner)
        : base(owner)
    {
    }

    /// <summary>
    /// A plain DropDownTextEditor, without the ComboTextBox members of EditorTextBox.
    /// </summary>
    protected override TextBox CreateTextBoxControl()
    {
        return new DropDownTextEditor();
    }
}
