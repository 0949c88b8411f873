using System;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using C1.Framework;
using C1.Win.Themes;

namespace C1.Win.Input.Base.Views
{
	/// <summary>
	/// The view of an input editor: the element tree around its editor element, with its icons, placeholder and
	/// extra buttons.
	/// </summary>
	public interface IInputEditorViewBase
	{
		IInputEditorElement EditorElement { get; }

		ButtonsSettings ButtonsSettings { get; }

		string PlaceHolder { get; set; }

		bool FloatingPlaceHolderEnabled { get; set; }

		HorizontalAlignment HorizontalAlignment { get; set; }

		VerticalAlignment VerticalAlignment { get; set; }

		C1Icon Icon { get; set; }

		System.Drawing.ContentAlignment ImageAlign { get; set; }

		ObservableCollection<C1Icon> ExtraIcons { get; }

		bool IsEnabled { get; }

		event EventHandler<UpDownButtonClickEventArgs> UpDownButtonClick;

		event EventHandler ModalButtonClick;

		event EventHandler CustomButtonClick;

		event EventHandler DropDownButtonClick;

		Element GetElement();

		void ApplyStyle(BaseStyle style);

		void ChangeEnabledButtonState(bool isEnabled);
	}

	/// <summary>
	/// The view of a text box editor: the editor element hosts a <see cref="TextBox"/>.
	/// </summary>
	public interface ITextBoxBaseView : IInputEditorViewBase
	{
		TextBox GetTextBox();

		bool MarkEmpty { get; set; }

		bool ReadOnly { get; set; }

		BorderStyle BorderStyle { get; set; }

		bool Focused { get; }

		void OnGotFocus(EventArgs e);

		void OnLostFocus(EventArgs e);

		void OnMouseEnter(EventArgs e);

		void OnMouseLeave(EventArgs e);
	}

	/// <summary>
	/// The element of a view that edits the value.
	/// </summary>
	public interface IInputEditorElement
	{
		Style Style { get; set; }

		Rectangle Bounds { get; }

		Element GetElement();

		void ApplyStyle();
	}

	/// <summary>
	/// An editor element that hosts a <see cref="System.Windows.Forms.TextBox"/>.
	/// </summary>
	public interface IInputTextBoxElement : IInputEditorElement
	{
		TextBox TextBox { get; }

		bool ReadOnly { get; set; }

		bool IsReadOnlyStyle { get; }

		Color PlaceHolderColor { get; set; }
	}
}

namespace C1.Win.Input.Base
{
	/// <summary>
	/// A text box control that can be read-only.
	/// </summary>
	public interface ITextBoxBase
	{
		bool ReadOnly { get; }
	}
}

namespace C1.Win.Input
{
	/// <summary>
	/// An input control that gives the styles it is drawn with.
	/// </summary>
	public interface IInputEditor
	{
		C1.Win.Themes.BaseStyle GetStyles();
	}

	/// <summary>
	/// An input control whose text is typed through an edit mask.
	/// </summary>
	public interface IMaskInputControl
	{
		Formating.MaskInfo MaskInfo { get; }

		string EditMask { get; set; }
	}
}
