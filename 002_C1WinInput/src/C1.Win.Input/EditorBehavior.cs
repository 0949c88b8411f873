using C1.Win.Input.Base.Views;

namespace C1.Win.Input
{
	/// <summary>
	/// What a text box control is made of: the view, with its editor element and text editor, that
	/// <see cref="Base.C1TextBoxBase"/> shows.
	/// </summary>
	public abstract class EditorBehavior
	{
		/// <summary>Creates the view of the control.</summary>
		public abstract ITextBoxBaseView CreateView();
	}

	/// <summary>
	/// The behavior of a plain text box: a text box view without buttons.
	/// </summary>
	public class DefaultEditorBehavior : EditorBehavior
	{
		/// <inheritdoc />
		public override ITextBoxBaseView CreateView()
		{
			return new TextBoxEditor();
		}
	}
}
