using System.Collections;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;

namespace C1.Win.Input
{
	/// <summary>
	/// A control whose value is shown as text through a FormatInfo: the format settings its formats inherit.
	/// </summary>
	public interface ILabelHost
	{
		FormatType FormatType { get; }

		string CustomFormat { get; }

		string NullText { get; }

		bool TrimStart { get; }

		bool TrimEnd { get; }

		CultureInfo CultureInfo { get; }

		/// <summary>
		/// The edit mask of the value, null when the control has none.
		/// </summary>
		Formating.MaskInfo MaskInfo { get; }

		/// <summary>
		/// Gets whether the text is an edit mask with nothing typed in it.
		/// </summary>
		bool IsEmptyMask();

		/// <summary>
		/// Gets whether the value was refused by the last validation.
		/// </summary>
		bool GetErrorState();

		ErrorProvider GetErrorProvider();

		Control GetControl();

		/// <summary>
		/// Shows the value again after a format setting changed.
		/// </summary>
		void Update();
	}

	/// <summary>
	/// An editor of a typed value: the parse settings its ParseInfo inherits.
	/// </summary>
	public interface ITypedValueEditor
	{
		CultureInfo CultureInfo { get; }

		FormatType FormatType { get; }

		string CustomFormat { get; }

		string NullText { get; }

		bool EmptyAsNull { get; }

		bool TrimStart { get; }

		bool TrimEnd { get; }

		TypeRestriction GetDataType();

		string GetErrorMessage();

		void Update();
	}

	/// <summary>
	/// The text box of a masked editor, as its mask and editor drive it.
	/// </summary>
	public interface IMaskedTextBoxHost
	{
		int GetMaxTextLength();

		void Select(int start, int length);

		string GetErrorMessage();

		void SetErrorMessage(string value);

		bool IsFocused();

		void UpdateUIState();

		void SetText(string value);

		void OnValueChanged();

		void TabToNextControl(bool forward, bool auto);

		/// <summary>
		/// Shows the value again through the mask.
		/// </summary>
		void Update();
	}

	/// <summary>
	/// A control hosting input: the culture its values are converted with.
	/// </summary>
	public interface IInputHost
	{
		CultureInfo CultureInfo { get; }
	}

	/// <summary>
	/// A control that gives the error message shown for its value and can show its value again.
	/// </summary>
	public interface IErrorTextUpdater
	{
		string GetErrorMessage();

		void Update();
	}

	/// <summary>
	/// A control that gives the error message shown for its value.
	/// </summary>
	public interface IErrorTextSource
	{
		string GetErrorMessage();
	}

	/// <summary>
	/// An input control used as the cell editor of a grid: the grid initializes it with the cell's value and
	/// settings, places it, and reads the value back when editing ends.
	/// </summary>
	public interface IEmbeddedEditor
	{
		void Initialize(object value, IDictionary attrs);

		void UpdateBounds(Rectangle bounds);

		bool IsValueValid();

		object GetValue();

		object SetValue(object value);

		bool HandleFinishEdit(KeyEventArgs e);

		void SetFormat(string format);

		UITypeEditorEditStyle GetEditStyle();
	}
}
