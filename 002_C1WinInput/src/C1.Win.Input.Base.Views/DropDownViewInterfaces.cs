namespace C1.Win.Input.Base.Views
{
	/// <summary>
	/// The view of a drop-down control: an input editor view whose drop-down button shows whether the drop-down is open.
	/// </summary>
	public interface IDropDownControlViewBase : IInputEditorViewBase, C1.Framework.Accessibility.IAccessibleElementsHolder
	{
		bool IsDroppedDown { get; set; }
	}

	/// <summary>
	/// The view of a drop-down editor: a drop-down control view with a text box.
	/// </summary>
	public interface IDropDownEditorViewBase : IDropDownControlViewBase, ITextBoxBaseView
	{
	}
}
