using System;
using System.Collections;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using C1.Win.Input.Formating;
using C1.Win.Input.Validation;

namespace C1.Win.Input.Base
{
	/// <summary>
	/// The control that owns an editor's value pipeline: its formats, parse and validation rules, error settings,
	/// bindings and events, as the hosted text editor uses them.
	/// </summary>
	public interface EditorCore
	{
		ControlBindingsCollection DataBindings { get; }

		FormatInfo DisplayFormat { get; }

		FormatInfo EditFormat { get; }

		ParseInfo ParseInfo { get; }

		PreValidation PreValidation { get; }

		PostValidation PostValidation { get; }

		ErrorInfo ErrorInfo { get; }

		bool Enabled { get; set; }

		bool Visible { get; }

		bool IsDesignMode { get; }

		bool IsControlDisposed { get; }

		void OnDataTypeChanged(EventArgs e);

		void OnValueChanged(EventArgs e);

		void OnValidationError(ValidationErrorEventArgs e);

		void OnUpDownButtonClick(UpDownButtonClickEventArgs e);

		void OnModalButtonClick(EventArgs e);

		void OnCustomButtonClick(EventArgs e);

		void InternalWndProc(ref Message m);
	}

	/// <summary>
	/// The text editor hosted by a drop-down editor control: it holds the typed value and does the parsing,
	/// validation and formatting through its <see cref="EditorCore"/>.
	/// </summary>
	public interface DropDownEditorCore
	{
		void SetCore(EditorCore core);

		object Tag { get; set; }

		bool TabStop { get; set; }

		object Value { get; set; }

		Type DataType { get; set; }

		object DataSource { get; set; }

		string DataMember { get; set; }

		FormatType FormatType { get; set; }

		string CustomFormat { get; set; }

		string NullText { get; set; }

		bool EmptyAsNull { get; set; }

		bool TrimStart { get; set; }

		bool TrimEnd { get; set; }

		bool CaseSensitive { get; set; }

		CultureInfo CultureInfo { get; set; }

		bool AcceptsEscape { get; set; }

		bool DisableOnNoData { get; set; }

		LengthUnit MaxLengthUnit { get; set; }

		ExitOnLeftRightKey ExitOnLeftRightKey { get; set; }

		InitialSelection InitialSelection { get; set; }

		InitialSelection DefaultInitialSelection { get; }

		string PlaceHolder { get; set; }

		System.Drawing.Color PlaceHolderColor { get; set; }

		bool ErrorState { get; }

		bool IsImeCharComposition { get; }

		void BeginInit();

		void EndInit();

		void Initialize(object value, IDictionary attrs);

		bool HandleFinishEdit(KeyEventArgs e);

		void UpdateDataBinding(CollectionChangeEventArgs e);

		void UpdateSelection();

		void UpdateText();

		bool UpdateValueWithCurrentText();

		void ValidateText();

		ErrorReason ParseContent(out object parsedValue, ErrorInfo errorInfo);

		bool CheckValidationResult(ErrorReason reason, ref object parsedValue, ErrorInfo errorInfo);

		void VisibleStateUpdated();
	}

	/// <summary>
	/// Joins a hosted text editor to the control that owns it.
	/// </summary>
	internal static class DropDownEditorCoreExtensions
	{
		internal static void AttachOwner(this DropDownEditorCore editor, EditorCore owner)
		{
			editor.SetCore(owner);
		}
	}
}
