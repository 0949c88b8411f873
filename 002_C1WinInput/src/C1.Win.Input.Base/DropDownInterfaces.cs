using System;
using System.Windows.Forms;

namespace C1.Win.Input.Base
{
	/// <summary>
	/// A control that opens a drop-down.
	/// </summary>
	public interface IDropDownControlBase
	{
		bool DroppedDown { get; set; }

		int DropDownWidth { get; set; }

		event EventHandler DropDownOpened;

		event EventHandler DropDownClosed;
	}

	/// <summary>
	/// A drop-down control with a text editor.
	/// </summary>
	public interface IDropDownEditorBase
	{
		C1.Win.Input.DropDownStyle DropDownStyle { get; set; }

		string Text { get; set; }

		object Value { get; set; }
	}

	/// <summary>
	/// The control, window and state of a control that hosts a drop-down.
	/// </summary>
	public interface IDropDownHost
	{
		Control GetControl();

		Form GetForm();

		bool Visible { get; }

		bool IsDisposed { get; }
	}

	/// <summary>
	/// The drop-down editor as its text editor sees it: Escape closes an open drop-down before it undoes the edit.
	/// </summary>
	public interface DropDownEditorHost
	{
		bool DroppedDown { get; set; }
	}
}

namespace C1.Win.Input
{
	/// <summary>
	/// Specifies whether the text of a drop-down editor can be typed or is only picked from the drop-down.
	/// </summary>
	public enum DropDownStyle
	{
		/// <summary>The text can be typed.</summary>
		Default,
		/// <summary>The text is picked from the list; typing selects the matching item.</summary>
		DropDownList
	}
}
