using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using System.Drawing.Design;
using C1.Win.Input.Base;
using System.Drawing;
using C1.Framework;
using C1.Win.Input;
using C1.Win.Input.Formating;
using C1.Win.Input.Validation;
using C1.Win.Input.Localization;
using C1.Win.Themes;
using C1.Win.Input.Base.Views;
using AutoCompleteSource = System.Windows.Forms.AutoCompleteSource;
using VerticalAlignment = System.Windows.Forms.VisualStyles.VerticalAlignment;
using C1.Win.Input.UIAutomation;
#if (!UWP)
using AutoCompleteMode = System.Windows.Forms.AutoCompleteMode;
#endif

namespace C1.Win.Input.Base
{
	/// <summary>
	/// Represents the abstract class from which all labels with hosted single-line TextBox control derive.
	/// </summary>
	[ToolboxItem(false)]
	public abstract class C1DropDownEditorBase : C1DropDownControlBase, IDropDownEditorBase, IDropDownControlBase, IErrorTextUpdater, IErrorTextSource,
	IInputHost, ITypedValueEditor, ILabelHost, EditorCore, DropDownEditorHost, ElementOwner, IView
	{

		private IDropDownEditorViewBase _view;
		private DropDownStyle _dropDownStyle;
		private IInputTextBoxElement _element;

		/// <summary>
		/// Initializes a new instance of the <see cref="C1DropDownEditorBase"/> class by using the specified rendering engine.
		/// </summary>
		/// <param name="provider">The <see cref="BaseThemeProvider"/> that encapsulates a rendering engine.</param>
		protected C1DropDownEditorBase(BaseThemeProvider provider)
			: base(provider)
		{
			DataBindings.CollectionChanged += new CollectionChangeEventHandler(OnDataBindingsChanged);

			PreValidation = new PreValidation(this);
			PreValidation.Validating += new EventHandler<PreValidationEventArgs>(PreValidation_Validating);
			PreValidation.Validated += new EventHandler<PreValidationEventArgs>(PreValidation_Validated);
			ErrorInfo = new ErrorInfo(this);
			PostValidation = new PostValidation(this);
			PostValidation.Validating += new EventHandler<PostValidationEventArgs>(PostValidation_Validating);
			PostValidation.Validated += new EventHandler<PostValidationEventArgs>(PostValidation_Validated);

			ParseInfo = new ParseInfo(this);
			ParseInfo.Parsing += new EventHandler<ParseEventArgs>(ParseInfo_Parsing);
			ParseInfo.Parsed += new EventHandler<ParseEventArgs>(ParseInfo_Parsed);
			DisplayFormat = new FormatInfo(this, FormatTarget.ForDisplay);
			DisplayFormat.FormatError += new EventHandler<FormatErrorEventArgs>(DisplayFormat_FormatError);
			DisplayFormat.Formatting += new EventHandler<FormatEventArgs>(DisplayFormat_Formatting);
			EditFormat = new FormatInfo(this, FormatTarget.ForEdit);
			EditFormat.FormatError += new EventHandler<FormatErrorEventArgs>(FormatInfo_FormatError);
			EditFormat.Formatting += new EventHandler<FormatEventArgs>(FormatInfo_Formatting);
		}


		/// <summary>
		/// Initializes view object.
		/// </summary>
		/// <param name="view">Instance of the <see cref="IDropDownControlViewBase"/>.</param>
		protected override void InitilizeView(IDropDownControlViewBase view)
		{
			base.InitilizeView(view);
			_view = view as IDropDownEditorViewBase;

			HostedControl = _view.GetTextBox();
			EditorCore2.AttachOwner(this);
			_element = (IInputTextBoxElement)_view.EditorElement;
		}

		/// <summary>
		/// Called immediately after the hosted control is set.
		/// </summary>
		/// <param name="control">The control that hosts the editing element.</param>
		protected override void SetHostedControl(Control control)
		{
			base.SetHostedControl(control);

			HostedTextBox.TextAlignChanged += new EventHandler(InnerTextBox_TextAlignChanged);
		}

		/// <summary>
		/// Called immediately before the hosted control is disposed.
		/// </summary>
		protected override void DisposeHostedControl()
		{
			if (HostedTextBox != null && !HostedTextBox.IsDisposed)
			{
				HostedTextBox.TextAlignChanged -= new EventHandler(InnerTextBox_TextAlignChanged);
			}
			base.DisposeHostedControl();
		}

		// FormatInfo event handlers
		private void FormatInfo_Formatting(object sender, FormatEventArgs e)
		{
			OnFormatting(e);
		}

		private void FormatInfo_FormatError(object sender, FormatErrorEventArgs e)
		{
			OnFormatError(e);
		}

		private void DisplayFormat_Formatting(object sender, FormatEventArgs e)
		{
			OnFormatting(e);
		}

		private void DisplayFormat_FormatError(object sender, FormatErrorEventArgs e)
		{
			OnFormatError(e);
		}

		// ParseInfo event handlers
		private void ParseInfo_Parsed(object sender, ParseEventArgs e)
		{
			OnParsed(e);
		}

		private void ParseInfo_Parsing(object sender, ParseEventArgs e)
		{
			OnParsing(e);
		}

		// PostValidation event handlers
		private void PostValidation_Validated(object sender, PostValidationEventArgs e)
		{
			OnPostValidated(e);
		}

		private void PostValidation_Validating(object sender, PostValidationEventArgs e)
		{
			OnPostValidating(e);
		}

		// PreValidation event handlers
		private void PreValidation_Validating(object sender, PreValidationEventArgs e)
		{
			OnPreValidating(e);
		}

		private void PreValidation_Validated(object sender, PreValidationEventArgs e)
		{
			OnPreValidated(e);
		}

		private void OnDataBindingsChanged(object sender, CollectionChangeEventArgs e)
		{
			if (EditorCore2 != null)
			{
				EditorCore2.UpdateDataBinding(e);
			}
		}

		private void InnerTextBox_TextAlignChanged(object sender, EventArgs e)
		{
			OnTextAlignChanged(e);
		}
		/// <summary>
		/// Temporarily suspends the layout logic for the control until <see cref="EndInit"/> is called.
		/// </summary>
		protected override void BeginInit()
		{
			EditorCore2.BeginInit();
		}

		/// <summary>
		/// Resumes the layout logic for the control after it has been suspended by a call to <see cref="BeginInit"/>.
		/// </summary>
		protected override void EndInit()
		{
			EditorCore2.EndInit();
		}


		#region private properties

		internal TextBox HostedTextBox
		{
			get { return HostedControl as TextBox; }
		}

		internal DropDownEditorCore EditorCore2
		{
			get { return HostedControl as DropDownEditorCore; }
		}

		#endregion Private properties

		#region public properties for _dropDownStyle
		/// <summary>
		/// Gets or sets the style of the drop down control.
		/// </summary>
		/// <value>
		/// Збагачуючий один із <see cref="C1.Win.Input.DropDownStyle"/> значень. Значення за замовчуванням DropDownStyle.Default.
		/// </value>
		[C1Category("Behavior")]
		[C1Description("C1DropDownEditorBase.DropDownStyle", "The style of the drop down control.")]
		[DefaultValue(DropDownStyle.Default)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public C1.Win.Input.DropDownStyle DropDownStyle
		{
			get
			{
				return _dropDownStyle;
			}
			set
			{
				if (_dropDownStyle != value)
				{
					_dropDownStyle = value;

					if (value == DropDownStyle.Default)
					{
						HostedTextBox.Cursor = Cursors.IBeam;
						InitialSelection = InitialSelection.SelectAll;
						_element.ReadOnly = false;
					}
					else
					{
						InitialSelection = InitialSelection.CaretAtStart;
						HostedTextBox.Cursor = Cursors.Arrow;
						_element.ReadOnly = true;
					}
				}
			}
		}
		#endregion public properties for _dropDownStyle

		#region public properties for HostedTextBox

		/// <summary>
		/// Gets a value indicating whether the user can undo the previous operation in a drop down control.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool CanUndo
		{
			get
			{
				return HostedTextBox.CanUndo;
			}
		}

		/// <summary>
		/// Gets or sets a value indicating whether the selected text in the drop down control remains highlighted
		/// when the control loses focus.
		/// </summary>
		/// <value>
		/// Збагачуючий true, якщо вибраний текст у елементі керування завжди відображається виділеним.
		/// Значення за замовчуванням - true.
		/// </value>
		[C1Category("Behavior")]
		[C1Description("C1DropDownEditorBase.HideSelection", "Indicates whether the selected text in the drop down control remains highlighted" +
							" when the control loses focus.")]
		[DefaultValue(true)]
		public bool HideSelection
		{
			get
			{
				return HostedTextBox.HideSelection;
			}
			set
			{
				HostedTextBox.HideSelection = value;
			}
		}

		/// <summary>
		/// Gets or sets the maximum number of characters the user can type or paste into the drop down control.
		/// </summary>
		/// <value>
		/// Збагачуючий одне з таких значень:
		///		* Додатне ціле число, яке вказує максимальну довжину у символах, які приймає
		///		  елемент керування;
		///		* Якщо воно дорівнює 0, максимальна довжина визначається створенням для елемента дескриптора;
		///		* Не є припустимим для багаторядкового текстового поля.
		/// Значення за замовчуванням дорівнює 32767.
		/// </value>
		[C1Category("Behavior")]
		[C1Description("C1DropDownEditorBase.MaxLength", "The maximum number of characters the user can type or paste into the drop down control.")]
		[DefaultValue(32767)]
		public int MaxLength
		{
			get
			{
				return HostedTextBox.MaxLength;
			}
			set
			{
				HostedTextBox.MaxLength = value;
			}
		}

		/// <summary>
		/// Gets or sets the selected text in the drop down control.
		/// </summary>
		/// <value>
		/// Вибраний текст у елементі керування.
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public string SelectedText
		{
			get
			{
				return HostedTextBox.SelectedText;
			}
			set
			{
				HostedTextBox.SelectedText = value;
			}
		}

		/// <summary>
		/// Gets or sets the starting point of text selected in the drop down control.
		/// </summary>
		/// <value>
		/// Початкова позиція вибраного тексту, або, якщо жоден текст не вибрано, місце вставлення тексту. Значення
		/// за замовчуванням дорівнює 0.
		/// </value>
		[C1Category("Appearance")]
		[C1Description("C1DropDownEditorBase.SelectionStart", "The starting point of text selected in the drop down control.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionStart
		{
			get
			{
				return HostedTextBox.SelectionStart;
			}
			set
			{
				HostedTextBox.SelectionStart = value;
			}
		}


		/// <summary>
		/// Gets or sets the number of characters selected in the drop down control.
		/// </summary>
		/// <value>
		/// Кількість символів у виділеному фрагменті тексту. Значення за замовчуванням дорівнює 0.
		/// </value>
		/// <exception cref="T:System.ArgumentOutOfRangeException">
		/// Значення установки менше 0.
		/// </exception>
		[C1Category("Appearance")]
		[C1Description("C1DropDownEditorBase.SelectionLength", "The number of characters selected in the drop down control.")]
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int SelectionLength
		{
			get
			{
				return HostedTextBox.SelectionLength;
			}
			set
			{
				HostedTextBox.SelectionLength = value;
			}
		}

		/// <summary>
		/// Gets the length of the text in the control.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public int TextLength
		{
			get
			{
				return HostedTextBox.TextLength;
			}
		}

		/// <summary>
		/// Gets or sets a value determining whether the defined shortcuts are enabled.
		/// </summary>
		/// <value>
		/// Significant one of the next values: true, if defined shorcuts are enabled; otherwise false.
		/// Default value is true.
		/// </value>
		[C1Category("Behavior")]
		[C1Description("C1TextBox.ShortcutsEnabled", "Indicates whether the defined shortcuts are enabled.")]
		[DefaultValue(true)]
		public bool ShortcutsEnabled
		{
			get
			{
				return HostedTextBox.ShortcutsEnabled;
			}
			set
			{
				HostedTextBox.ShortcutsEnabled = value;
			}
		}

		/// <summary>
		/// Gets or sets a value that determines whether the text in the drop down control should appear as the default password character.
		/// </summary>
		/// <value>
		/// Significant one of the next values: true if the default password char should be used with drop down control;
		/// otherwise false, if normal text should be used.
		/// Default value is false.
		/// </value>
		[C1Category("Behavior")]
		[C1Description("C1DropDownEditorBase.UseSystemPasswordChar", "Indicates whether the text in the drop down control should appear as the default password character.")]
		[DefaultValue(false)]
		public bool UseSystemPasswordChar
		{
			get { return HostedTextBox.UseSystemPasswordChar; }
			set { HostedTextBox.UseSystemPasswordChar = value; }
		}


		/// <summary>
		/// Gets or sets a custom System.Windows.Forms.AutoCompleteStringCollection to use when the System.Windows.Forms.TextBox.AutoCompleteSource property is set to CustomSource.
		/// </summary>
		/// <value>
		/// A System.Windows.Forms.StringCollection to source System.Windows.Forms.AutoCompleteMode suggestions from.
		/// </value>
		/// <exception cref="T:System.ArgumentException">AutoCompleteMode assigned is not a defined member of the AutoCompleteMode enumeration.</exception>
		[C1Description("C1TextBox.AutoCompleteCustomSource", "A custom StringCollection to use when the AutoCompleteSource property is set to CustomSource.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design.Core", typeof(UITypeEditor))]
#if UWP
		public virtual AutoCompleteStringCollection AutoCompleteCustomSource
#else
		public virtual global::System.Windows.Forms.AutoCompleteStringCollection AutoCompleteCustomSource
#endif
		{
			get { return HostedTextBox.AutoCompleteCustomSource; }
			set { HostedTextBox.AutoCompleteCustomSource = value; }
		}

		/// <summary>
		/// This member overrides ShouldSerializeAutoCompleteCustomSource.
		/// </summary>
		/// <returns>
		/// True if should serialize; otherwise false.
		/// </returns>
		protected bool ShouldSerializeAutoCompleteCustomSource()
		{
#if WPF
			return AutoCompleteCustomSource != null && AutoCompleteCustomSource.Count > 0;
#else
			return AutoCompleteCustomSource?.Count > 0;
#endif
		}

		/// <summary>
		/// This member overrides ResetAutoCompleteCustomSource.
		/// </summary>
		protected void ResetAutoCompleteCustomSource()
		{
			AutoCompleteCustomSource?.Clear();
		}

		/// <summary>
		/// Gets or sets a value specifying the source of complete strings used for automatic completion.
		/// </summary>
		/// <value>
		/// One of the non-zero AutoCompleteSource values.
		/// The default value is AutoCompleteSource.CustomSource.
		/// </value>
		/// <exception cref="T:System.ArgumentException">value is not a valid value for the AutoCompleteSource enumeration.</exception>
		[C1Description("C1TextBox.AutoCompleteSource", "Specifies the source of complete strings used for automatic completion.")]
		[DefaultValue(AutoCompleteSource.CustomSource)]
		public virtual AutoCompleteSource AutoCompleteSource
		{
			get { return HostedTextBox.AutoCompleteSource; }
			set { HostedTextBox.AutoCompleteSource = value; }
		}
		#endregion public properties for HostedTextBox

		#region public properties for text editing

		/// <summary>
		/// Gets or sets an option that controls how automatic completion works for the control.
		/// </summary>
		/// <value>
		/// One of the System.Windows.Forms.AutoCompleteMode values. The default value is System.Windows.Forms.AutoCompleteMode.None.
		/// </value>
		/// <exception cref="T:System.ArgumentException">
		/// value is not a valid value for the AutoCompleteMode enumeration.
		/// </exception>
		[C1Description("C1DropDownTextControlBase.AutoCompleteMode", "An option that controls how automatic completion works for the control.")]
		[DefaultValue(AutoCompleteMode.None)]
		public virtual AutoCompleteMode AutoCompleteMode
		{
			get { return HostedTextBox.AutoCompleteMode; }
			set { HostedTextBox.AutoCompleteMode = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating if Escape key is handled by the control without passing it
		/// to the owner form. Changes the behavior of the drop down control, when its value was modified
		/// by the user and error has not occurred.
		/// </summary>
		/// <value>
		/// <see langword="true"/> if Escape key, or Cancel button (if any) in the owner form, cancels modified
		/// value; <see langword="false"/>, if modification of the value is not cancelled, but Escape key or
		/// Cancel button can close a form.
		/// The default value is <see langword="true"/>.
		/// </value>
		[C1Category("Behavior")]
		[C1Description("C1TextBox.AcceptsEscape", "Indicates if the Escape key that cancels modified value is handled by the control without passing it to the owner form (AcceptsEscape=True), or it is then passed to the form and can close it if the form has CancelButton (AcceptsEscape=False).")]
		[DefaultValue(true)]
		public bool AcceptsEscape
		{
			get { return EditorCore2.AcceptsEscape; }
			set { EditorCore2.AcceptsEscape = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating how text is aligned in a drop down control.
		/// </summary>
		/// <value>
		/// One of the System.Windows.Forms.HorizontalAlignment values. Default value is HorizontalAlignment.Left.
		/// </value>
		/// <exception cref="T:System.ComponentModel.InvalidEnumArgumentException">
		/// value is not a valid value of System.Windows.Forms.HorizontalAlignment.
		/// </exception>
		[C1Category("Behavior")]
		[C1Description("C1DropDownTextControlBase.TextAlign", "Indicates how text is aligned in a drop down control.")]
		[DefaultValue(HorizontalAlignment.Left)]
		public HorizontalAlignment TextAlign
		{
			get { return _view.HorizontalAlignment; }
			set { _view.HorizontalAlignment = value; }
		}

		/// <summary>
		/// Gets or sets the character used to mask characters of a password in a single-line drop down control.
		/// </summary>
		/// <value>
		/// The character used to display a text entry as a password character. '\0' if no such character exists.
		/// </value>
		[C1Category("Behavior")]
		[C1Description("C1DropDownTextControlBase.PasswordChar", "The character used to mask characters of a password in a single-line drop down control.")]
		[DefaultValue('\0')]
		public char PasswordChar
		{
			get { return HostedTextBox.PasswordChar; }
			set { HostedTextBox.PasswordChar = value; }
		}

		/// <summary>
		/// Gets or sets whether the control modifies the case of characters as they are typed.
		/// </summary>
		/// <value>
		/// One of the System.Windows.Forms.CharacterCasing values. The default is System.Windows.Forms.CharacterCasing.Normal,
		/// which does not change the case of characters as they are entered.
		/// </value>
		/// <exception cref="T:System.ComponentModel.InvalidEnumArgumentException">
		/// The assigned value is not one of the System.Windows.Forms.CharacterCasing values.
		/// </exception>
		[C1Category("Behavior")]
		[C1Description("C1DropDownTextControlBase.CharacterCasing", "Indicates whether the drop down control modifies the case of characters as they are typed.")]
		[DefaultValue(CharacterCasing.Normal)]
		public CharacterCasing CharacterCasing
		{
			get { return HostedTextBox.CharacterCasing; }
			set { HostedTextBox.CharacterCasing = value; }
		}

		#endregion

		#region public properties for OEMControl

		/// <summary>
		/// Gets or sets the <see cref="C1.Win.Input.Validation.PreValidation"/> object containing the validation rules
		/// applied before parsing, that is, before converting the string entered by the user to the DataType
		/// (raw string validation).
		/// </summary>
		[C1Category("Data")]
		[C1Description("C1TextBox.PreValidation", "The validation rules applied before parsing, that is, before converting the string entered by the user to the DataType (raw string validation).")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Localizable(true)]
		public PreValidation PreValidation { get; }

		/// <summary>
		/// This member overrides ShouldSerializePreValidation.
		/// </summary>
		/// <returns>True if should serialize; otherwise false.</returns>
		protected bool ShouldSerializePreValidation()
		{
			return ObjectConversions.HasSerializableValues(PreValidation);
		}

		/// <summary>
		/// This member overrides ResetPreValidation.
		/// </summary>
		protected void ResetPreValidation()
		{
			PreValidation.Reset();
		}

		/// <summary>
		/// Gets or sets the <see cref="C1.Win.Input.Validation.ErrorInfo"/> object, affecting error
		/// handling when an exception is thrown during validation, conversion, or formatting.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("C1TextBox.ErrorInfo", "The settings affecting error handling in the control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ErrorInfo ErrorInfo { get; }

		/// <summary>
		/// This member overrides ShouldSerializeErrorInfo.
		/// </summary>
		/// <returns>True if should serialize; otherwise false.</returns>
		protected bool ShouldSerializeErrorInfo()
		{
			return ObjectConversions.HasSerializableValues(ErrorInfo);
		}

		/// <summary>
		/// This member overrides ResetErrorInfo.
		/// </summary>
		protected void ResetErrorInfo()
		{
			ErrorInfo.Reset();
		}

		/// <summary>
		/// Gets or sets the <see cref="C1.Win.Input.Formating.FormatInfo"/> object that is used to display the value when the control is in display mode.
		/// </summary>
		[C1Category("Format")]
		[C1Description("C1TextBox.DisplayFormat", "The format used to display the value when the control is in display mode.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public FormatInfo DisplayFormat { get; }

		/// <summary>
		/// This member overrides ShouldSerializeDisplayFormat.
		/// </summary>
		/// <returns>True if should serialize; otherwise false.</returns>
		protected bool ShouldSerializeDisplayFormat()
		{
			return ObjectConversions.HasSerializableValues(DisplayFormat);
		}

		/// <summary>
		/// This member overrides ResetDisplayFormat.
		/// </summary>
		protected void ResetDisplayFormat()
		{
			DisplayFormat.Reset();
		}

		/// <summary>
		/// Gets or sets the <see cref="C1.Win.Input.Formating.FormatInfo"/> object that represents the format used when the control is in edit mode
		/// (has an input focus).
		/// </summary>
		[C1Category("Format")]
		[C1Description("C1TextBox.EditFormat", "The format used to display the value when the control is in edit mode (has input focus and is not read-only).")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public FormatInfo EditFormat { get; }
		/// <summary>
		/// This member overrides ShouldSerializeEditFormat.
		/// </summary>
		/// <returns>True if should serialize; otherwise false.</returns>
		protected bool ShouldSerializeEditFormat()
		{
			return ObjectConversions.HasSerializableValues(EditFormat);
		}

		/// <summary>
		/// This member overrides ResetEditFormat.
		/// </summary>
		protected void ResetEditFormat()
		{
			EditFormat.Reset();
		}


		/// <summary>
		/// Gets or sets the <see cref="C1.Win.Input.Validation.PostValidation"/> object, containing the validation rules
		/// applied after parsing, that is, after converting the string entered by the user to the DataType (typed validation).
		/// </summary>
		[C1Category("Data")]
		[C1Description("C1TextBox.PostValidation", "The validation rules applied after parsing, that is, after converting the string entered by the user to the DataType (typed validation).")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		[Localizable(true)]
		public PostValidation PostValidation { get; }

		/// <summary>
		/// This member overrides ShouldSerializePostValidation.
		/// </summary>
		/// <returns>True if should serialize; otherwise false.</returns>
		protected bool ShouldSerializePostValidation()
		{
			return ObjectConversions.HasSerializableValues(PostValidation);
		}

		/// <summary>
		/// This member overrides ResetPostValidation.
		/// </summary>
		protected void ResetPostValidation()
		{
			PostValidation.Reset();
		}


		/// <summary>
		/// Gets or sets the <see cref="C1.Win.Input.Validation.ParseInfo"/> object, affecting parsing, that is,
		/// converting the string entered by the user to the DataType.
		/// </summary>
		[C1Category("Format")]
		[C1Description("C1TextBox.ParseInfo", "The settings affecting parsing, that is, converting the string entered by the user to the data type.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ParseInfo ParseInfo { get; }
		/// <summary>
		/// This member overrides ShouldSerializeParseInfo.
		/// </summary>
		/// <returns>True if should serialize; otherwise false.</returns>
		protected bool ShouldSerializeParseInfo()
		{
			return ObjectConversions.HasSerializableValues(ParseInfo);
		}

		/// <summary>
		/// This member overrides ResetParseInfo.
		/// </summary>
		protected void ResetParseInfo()
		{
			ParseInfo.Reset();
		}

		#endregion public properties for OEMControl

		#region public properties for IConvertDataMapping

		/// <summary>
		/// Gets or sets, within the data source specified by the <see cref="DataSource"/> object,
		/// the member to which the control is bound.
		/// </summary>
		/// <value>
		/// Name of the property or field in the data source, to which the control is currently bound.
		/// The value may be a simple property name or period-separated names
		/// indicating a navigation path through the relations to the property of a child field of data source.
		/// </value>
		[C1Category("Data")]
		[C1Description("C1CheckBox.DataMember", "The member of the data source object to which the control is bound.")]
		[DefaultValue("")]
		[Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design.Core", typeof(UITypeEditor))]
		[MergableProperty(false)]
		#if (!UWP)
		public override string DataMember
		#else
		public virtual string DataMember
		#endif
		{
			get { return EditorCore2.DataMember; }
			set { EditorCore2.DataMember = value; }
		}

		/// <summary>
		/// Gets or sets the object that implements <see cref="IList"/>,
		/// <see cref="IListSource"/>, or <see cref="IBindingList"/> interface providing data for the control.
		/// </summary>
		/// <value>
		/// The object with members associated with the control. Default is a null reference.
		/// </value>
		[C1Category("Data")]
		[C1Description("C1CheckBox.DataSource", "The data source object to which the control is bound.")]
		[DefaultValue(null)]
		[TypeConverter(typeof(DataSourceConverter))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[MergableProperty(false)]
		#if (!UWP)
		public override object DataSource
		#else
		public virtual object DataSource
		#endif
		{
			get { return EditorCore2.DataSource; }
			set { EditorCore2.DataSource = value; }
		}

		#endregion

		#region public properties for OEMControl

		/// <summary>
		/// Gets or sets a value indicating the type of the <see cref="Value"/> property.
		/// </summary>
		/// <see cref="TypeRestriction"/>
		[C1Category("Data")]
		[C1Description("C1CheckBox.DataType", "The type of the Value property.")]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(DataTypeConverter))]
		[DefaultValue(typeof(string))]
		public virtual Type DataType
		{
			get { return EditorCore2.DataType; }
			set { EditorCore2.DataType = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating the current DataType representation of the visual information contained in the control.
		/// </summary>
		[C1Category("Data")]
		[C1Description("C1CheckBox.Value", "The current DataType representation of the visual information contained in the control.")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[Bindable(true)]
		[TypeConverter(typeof(MultitypeValueConverter))]
		[Editor("C1.Win.Input.Design.MultitypeValueEditor", typeof(UITypeEditor))]
		[Localizable(true)]
		public virtual object Value
		{
			get { return EditorCore2.Value; }
			set { EditorCore2.Value = value; }
		}

		/// <summary>
		/// This member overrides ShouldSerializeValue.
		/// </summary>
		/// <returns>True if should serialize; otherwise false.</returns>
		protected bool ShouldSerializeValue()
		{
			return !(Value == DBNull.Value);
		}

		/// <summary>
		/// This member overrides ResetValue.
		/// </summary>
		protected void ResetValue()
		{
			Value = DBNull.Value;
		}

		#endregion

		#region public properties for Text

		/// <summary>
		/// Gets or sets the text associated with this control.
		/// </summary>
		/// <value>
		/// The text to be displayed in the control. Defaults to the empty string ("").
		/// </value>
		[C1Category("Appearance")]
		[C1Description("C1ButtonBase.Text", "The text associated with this control.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		#if (!UWP)
		public override string Text
		#else
		public virtual string Text
		#endif
		{
			get { return HostedTextBox.Text; }
			set { HostedTextBox.Text = value; }
		}

		/// <summary>
		/// This member overrides ShouldSerializeText.
		/// </summary>
		/// <returns>True if should serialize; otherwise false.</returns>
		protected bool ShouldSerializeText()
		{
			return DataType == typeof(string) && Text != string.Empty;
		}

		/// <summary>
		/// This member overrides ResetText.
		/// </summary>
		protected void ResetText()
		{
			Text = string.Empty;
		}

		#endregion

		#region public properties for Format

		/// <summary>
		/// Gets or sets the enumeration value determining the formatting method, including standard .NET
		/// format specifies, custom and programmatic formatting.
		/// </summary>
		/// <value>
		/// The value of type <see cref="FormatType"/>, specifying the formatting method. Default value is DefaultFormat.
		/// </value>
		/// <remarks>
		/// Use FormatType to specify how the Value will be represented in the control while the control
		/// is not focused and how the user will enter data into the control while it has input focus.
		/// </remarks>
		/// <exception cref="T:System.ComponentModel.InvalidEnumArgumentException">
		/// The value being assigned is not one of <see cref="FormatType"/> enumeration values.
		/// </exception>
		[C1Category("Format")]
		[C1Description("C1TextBox.FormatType", "The enumeration value determining the formatting method, including standard .NET format specifies, custom and programmatic formatting.")]
		[DefaultValue(FormatType.DefaultFormat)]
		[TypeConverter(typeof(FormatTypeConverter))]
		[RefreshProperties(RefreshProperties.Repaint)]
		public virtual FormatType FormatType
		{
			get { return EditorCore2.FormatType; }
			set { EditorCore2.FormatType = value; }
		}

		/// <summary>
		/// Gets or sets a value specifying the custom format specefies used if FormatType property is CustomFormat.
		/// </summary>
		/// <value>
		/// The System.String that is set of characters, determining user defined custom format to use for the value
		/// formatting and displaying. Default value is an empty string "".
		/// </value>
		[C1Category("Format")]
		[C1Description("C1TextBox.CustomFormat", "Custom format specifies used if FormatType property is CustomFormat.")]
		[DefaultValue("")]
		public string CustomFormat
		{
			get { return EditorCore2.CustomFormat; }
			set { EditorCore2.CustomFormat = value; }
		}

		/// <summary>
		/// Gets or sets a value specifying the System.String that represents a DbNull value.
		/// </summary>
		/// <value>
		/// The System.String that represents a DbNull value. Default value is an empty string "".
		/// </value>
		[C1Category("Format")]
		[C1Description("C1TextBox.NullText", "The string representing a DbNull value.")]
		[DefaultValue("")]
		public string NullText
		{
			get { return EditorCore2.NullText; }
			set { EditorCore2.NullText = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether empty strings are interpreted as null values (System.DbNull).
		/// </summary>
		/// <value>True if empty strings will be interpreted as DbNull; otherwise false. Default value is
		/// false.</value>
		[C1Category("Format")]
		[C1Description("C1TextBox.EmptyAsNull", "Indicates whether empty strings are interpreted as null values (System.DbNull).")]
		[DefaultValue(false)]
		public bool EmptyAsNull
		{
			get { return EditorCore2.EmptyAsNull; }
			set { EditorCore2.EmptyAsNull = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether string comparisons are case-sensitive.
		/// </summary>
		/// <value>
		/// True if control validation and data conversion should be case sensitive; otherwise false.
		/// Default value is false which means that the case will be ignored during conversion.
		/// </value>
		[C1Category("Behavior")]
		[C1Description("C1TextBox.CaseSensitive", "Indicates whether string comparisons are case-sensitive.")]
		[DefaultValue(false)]
		public bool CaseSensitive
		{
			get { return EditorCore2.CaseSensitive; }
			set { EditorCore2.CaseSensitive = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether leading spaces are removed.
		/// </summary>
		/// <value>
		/// True, if leading spaces are removed; otherwise false. Default value is false.
		/// </value>
		[C1Category("Format")]
		[C1Description("C1TextBox.TrimStart", "Indicates whether leading spaces are removed.")]
		[DefaultValue(false)]
		public bool TrimStart
		{
			get { return EditorCore2.TrimStart; }
			set { EditorCore2.TrimStart = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether trailing spaces are removed.
		/// </summary>
		/// <value>
		/// True, if trailing spaces are removed; otherwise false.
		/// Default value is true.
		/// </value>
		[C1Category("Format")]
		[C1Description("C1TextBox.TrimEnd", "Indicates whether trailing spaces are removed.")]
		[DefaultValue(true)]
		public bool TrimEnd
		{
			get { return EditorCore2.TrimEnd; }
			set { EditorCore2.TrimEnd = value; }
		}

		#endregion

		#region public properties

		internal DropDownEditorViewBase DropDownEditorView
		{
			get { return _view as DropDownEditorViewBase; }
		}

		/// <summary>
		/// Gets or sets a value determining whether the text in the edit control can be changed or not.
		/// </summary>
		/// <value>
		/// True, if 'text entry' mode is OFF; false, if control text can be changed by the user.
		/// Default value is false.
		/// </value>
		[DefaultValue(false)]
		[C1Category("Behavior")]
		[RefreshProperties(RefreshProperties.Repaint)]
		[C1Description("C1TextBox.ReadOnly", "Controls whether the text in the edit control can be changed or not.")]
		public bool ReadOnly
		{
			get { return _view.ReadOnly; }
			set { _view.ReadOnly = value; }
		}

		/// <summary>
		/// Gets or sets the maximum length unit used to measure the maximum length of a single-line drop down control.
		/// </summary>
		/// <value>
		/// Significant one of the LengthUnit values. Default value is LengthUnit.Char.
		/// </value>
		[C1Category("Behavior")]
		[C1Description("C1TextBox.MaxLengthUnit", "Determines the unit for counting for the MaxLength property.")]
		[DefaultValue(LengthUnit.Char)]
		public LengthUnit MaxLengthUnit
		{
			get { return EditorCore2.MaxLengthUnit; }
			set { EditorCore2.MaxLengthUnit = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating whether the text box should be disabled when it is bound to an empty data source, i.e. CurrencyManager.Count = 0.
		/// </summary>
		/// <value>
		/// True, if text box should be disabled on empty data source; otherwise, false. Default value is true.
		/// </value>
		[C1Category("Behavior")]
		[C1Description("C1TextBox.DisableOnNoData", "Indicates whether the text box should be disabled when it is bound to an empty data source, i.e. CurrencyManager.Count = 0.")]
		[DefaultValue(true)]
		public bool DisableOnNoData
		{
			get
			{
				return EditorCore2.DisableOnNoData;
			}
			set
			{
				EditorCore2.DisableOnNoData = value;
			}
		}


		/// <summary>
		/// Gets or sets how text is vertically aligned in a control
		/// </summary>
		[C1Category("Appearance")]
		[C1Description("C1TextBox.VerticalAlign", "Specifies the vertical alignment of the content in the control.")]
		[DefaultValue(VerticalAlignment.Top)]
		public VerticalAlignment VerticalAlign
		{
			get { return _view.VerticalAlignment; }
			set
			{
				if (_view.VerticalAlignment != value)
				{
					_view.VerticalAlignment = value;
					OnVerticalAlignChanged(EventArgs.Empty);
				}
			}
		}

		/// <summary>
		/// Gets or sets the value that defines whether the focus automatically moves to the previous or next control
		/// depending on the key pressed: Left or Right arrow (with up/down numbers).
		/// </summary>
		/// <value>
		/// Significant one of the ExitOnLeftRightKey values : None - focus does not change, LeftRight - focus moves to
		/// another control, RightOnly - focus moves to another control with Right key only,
		/// LeftOnly - focus moves to another control with Left key only. Default value is ExitOnLeftRightKey.None.
		/// </value>
		[C1Category("Behavior")]
		[C1Description("C1TextBox.ExitOnLeftRightKey", "Defines whether the focus automatically moves to the previous or next control.")]
		[DefaultValue(ExitOnLeftRightKey.None)]
		public ExitOnLeftRightKey ExitOnLeftRightKey
		{
			get
			{
				return EditorCore2.ExitOnLeftRightKey;
			}
			set
			{
				EditorCore2.ExitOnLeftRightKey = value;
			}
		}


		/// <summary>
		/// Gets or sets the value that defines selection behavior of the control when it receives an input focus.
		/// </summary>
		/// <value>
		/// Significant one of the InitialSelection values : SelectAll - all text is selected,
		/// CaretAtStart - deselected with caret at the start the text in the control, CaretAtEnd - deselected with
		/// caret at the end of the text.
		/// </value>
		/// <remarks>
		/// If InitialSelection is <see langword="CaretAtEnd"/>, then input will be started from the end of an edit text.
		/// <para/>
		/// If InitialSelection is <see langword="CaretAtStart"/>, then input will be started from the begining of an edit text.
		/// <para/>
		/// If InitialSelection is <see langword="SelectAll"/>, then on getting focus all text in the edit mask will be selected
		/// automatically without any user actions.
		/// InitialSelection = CaretAtEnd by default for TextBox and
		/// MaskedTextBox controls, InitialSelection = SelectAll - for the NumericTextBox and DateTimeTextBox.
		/// </remarks>
		[C1Category("Behavior")]
		[C1Description("C1TextBox.InitialSelection", "The selection position when a control receives input focus.")]
		[DefaultValue(InitialSelection.SelectAll)]
		public InitialSelection InitialSelection
		{
			get
			{
				return EditorCore2.InitialSelection;
			}
			set
			{
				EditorCore2.InitialSelection = value;
			}
		}

		/// <summary>
		/// This member overrides ShouldSerializeInitialSelection.
		/// </summary>
		/// <returns>True if should serialize; otherwise false.</returns>
		protected bool ShouldSerializeInitialSelection()
		{
			return InitialSelection != EditorCore2.DefaultInitialSelection;
		}

		/// <summary>
		/// This member overrides ResetInitialSelection.
		/// </summary>
		protected void ResetInitialSelection()
		{
			InitialSelection = EditorCore2.DefaultInitialSelection;
		}

		/// <summary>
		/// Gets or sets the culture used when interpreting characters for this drop down control.
		/// </summary>
		/// <value>
		/// Current CultureInfo. Default value is CurrentCulture.
		/// </value>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public virtual System.Globalization.CultureInfo CultureInfo
		{
			get { return EditorCore2.CultureInfo; }
			set { EditorCore2.CultureInfo = value; }
		}

		/// <summary>
		/// Gets or sets a value indicating need draws a red dotted line if Value is empty or not.
		/// </summary>
		/// <value>
		/// True, if control should draw a red dotted line if Value is empty or not;
		/// otherwise false. Default value is false.
		/// </value>
		[C1Category("Behavior")]
		[C1Description("C1TextBox.MarkEmpty", "Indicates need draws a red dotted line if Value is empty or not.")]
		[DefaultValue(false)]
		public bool MarkEmpty
		{ 
			get => _view.MarkEmpty;
			set => _view.MarkEmpty = value;
		}

		/// <summary>
		/// Gets or sets the textual place holder, that is displayed by drop down control to prompt the user for information.
		/// </summary>
		/// <value>
		/// The textual place holder, that is displayed by drop down control to prompt the user for information.
		/// </value>
		[C1Category("Appearance")]
		[C1Description("C1DropDownTextControlBase.Placeholder", "The textual place holder, that is displayed by drop down control to prompt the user for information.")]
		[DefaultValue("")]
		public string Placeholder
		{
			get => EditorCore2.PlaceHolder;
			set => EditorCore2.PlaceHolder = value;
		}

		/// <summary>
		/// Gets or sets a value indicating whether the floating placeholder is enabled.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("C1DropDownTextControlBase.FloatingPlaceholderEnabled", "Indicates whether the floating placeholder is enabled.")]
		[DefaultValue(false)]
		public bool FloatingPlaceholderEnabled
		{
			get => _view.FloatingPlaceHolderEnabled;
			set => _view.FloatingPlaceHolderEnabled = value;
		}

		/// <summary>
		/// Gets or sets the border type of the text box control.
		/// </summary>
		/// <value>
		/// The enumeration value determining the border type of a control.
		/// </value>
		[C1Category("Appearance")]
		[C1Description("C1TextBox.BorderStyle", "The border type of the text box control.")]
		[DefaultValue(BorderStyle.FixedSingle)]
		public BorderStyle BorderStyle
		{
			get => _view.BorderStyle;
			set
			{
				if (_view.BorderStyle != value)
				{
					_view.BorderStyle = value;
					ApplyStyle();
				}
			}
		}

		#endregion

		#region Property Changed Events

		/// <summary>
		/// Occurs when the value of the <see cref="HideSelection"/> property changes.
		/// </summary>
		[C1Category("Property Changed")]
		[C1Description("C1TextBox.HideSelectionChanged", "Occurs when the value of the HideSelection property changes.")]
		public event EventHandler HideSelectionChanged;
		/// <summary>
		/// Raises the HideSelectionChanged event.
		/// </summary>
		/// <param name="e">A System.EventArgs containing data related to this event.</param>
		protected virtual void OnHideSelectionChanged(EventArgs e)
		{
			HideSelectionChanged?.Invoke(this, e);
		}


		/// <summary>
		/// Occurs when the value of the <see cref="TextAlign"/> property changes.
		/// </summary>
		[C1Category("Property Changed")]
		[C1Description("C1TextBox.TextAlignChanged", "Occurs when the value of the TextAlign property changes.")]
		public event EventHandler TextAlignChanged;
		/// <summary>
		/// Raises the TextAlignChanged event.
		/// </summary>
		/// <param name="e">A System.EventArgs containing data related to this event.</param>
		protected virtual void OnTextAlignChanged(EventArgs e)
		{
			TextAlignChanged?.Invoke(this, e);
		}


		/// <summary>
		/// Occurs when the value of the <see cref="VerticalAlign"/> property changes.
		/// </summary>
		[C1Category("Property Changed")]
		[C1Description("C1TextBox.VerticalAlignChanged", "Occurs when the value of the VerticalAlign property changes.")]
		public event EventHandler VerticalAlignChanged;
		/// <summary>
		/// Raises the VerticalAlignChanged event.
		/// </summary>
		/// <param name="e">A System.EventArgs containing data related to this event.</param>
		protected virtual void OnVerticalAlignChanged(EventArgs e)
		{
			VerticalAlignChanged?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when the value of the <see cref="DataType"/> property changes.
		/// </summary>
		[C1Category("Property Changed")]
		[C1Description("C1TextBox.DataTypeChanged", "Occurs when the value of the DataType property changes.")]
		public event EventHandler DataTypeChanged;
		/// <summary>
		/// Raises the DataTypeChanged event.
		/// </summary>
		/// <param name="e">A System.EventArgs containing data related to this event.</param>
		protected virtual void OnDataTypeChanged(EventArgs e)
		{
			DataTypeChanged?.Invoke(this, e);
		}


		/// <summary>
		/// Occurs when the value of the <see cref="Value"/> property changes.
		/// </summary>
		[C1Category("Property Changed")]
		[C1Description("C1TextBox.ValueChanged", "Occurs when the value of the Value property changes.")]
		public event EventHandler ValueChanged;
		/// <summary>
		/// Raises the ValueChanged event.
		/// </summary>
		/// <param name="e">A System.EventArgs containing data related to this event.</param>
		protected virtual void OnValueChanged(EventArgs e)
		{
			ValueChanged?.Invoke(this, e);
		}
		#endregion Property Changed Events

		#region Validation Events

		/// <summary>
		/// Occurs when programmatic input string validating.
		/// </summary>
		[C1Category("Data")]
		[C1Description("C1TextBox.PreValidating", "Occurs when programmatic input string validating.")]
		public event EventHandler<PreValidationEventArgs> PreValidating;
		/// <summary>
		/// Raises the <see cref="PreValidating"/> event.
		/// </summary>
		/// <param name="e">A <see cref="PreValidationEventArgs"/> containing data related to this event.</param>
		protected virtual void OnPreValidating(PreValidationEventArgs e)
		{
			PreValidating?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs after the input string value has been validated.
		/// </summary>
		[C1Category("Data")]
		[C1Description("C1TextBox.PreValidated", "Occurs after the input string value has been validated.")]
		public event EventHandler<PreValidationEventArgs> PreValidated;
		/// <summary>
		/// Raises the <see cref="PreValidated"/> event.
		/// </summary>
		/// <param name="e">A <see cref="PreValidationEventArgs"/> containing data related to this event.</param>
		protected virtual void OnPreValidated(PreValidationEventArgs e)
		{
			PreValidated?.Invoke(this, e);
		}


		/// <summary>
		/// Occurs when programmatic typed value validating.
		/// </summary>
		[C1Category("Data")]
		[C1Description("C1TextBox.PostValidating", "Occurs when programmatic typed value validating.")]
		public event EventHandler<PostValidationEventArgs> PostValidating;
		/// <summary>
		/// Raises then <see cref="PostValidating"/> event.
		/// </summary>
		/// <param name="e">A <see cref="PostValidationEventArgs"/> containing data related to this event.</param>
		protected virtual void OnPostValidating(PostValidationEventArgs e)
		{
			PostValidating?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs after the typed value has been validated.
		/// </summary>
		[C1Category("Data")]
		[C1Description("C1TextBox.PostValidated", "Occurs after the typed value has been validated.")]
		public event EventHandler<PostValidationEventArgs> PostValidated;
		/// <summary>
		/// Raises the <see cref="PostValidated"/> event.
		/// </summary>
		/// <param name="e">A <see cref="PostValidationEventArgs"/> containing data related to this event.</param>
		protected virtual void OnPostValidated(PostValidationEventArgs e)
		{
			PostValidated?.Invoke(this, e);
		}


		/// <summary>
		/// Occurs when parsing or validating the input string fails.
		/// </summary>
		[C1Category("Data")]
		[C1Description("C1TextBox.ValidationError", "Occurs when parsing or validating the input string fails.")]
		public event EventHandler<ValidationErrorEventArgs> ValidationError;
		/// <summary>
		/// Raises the ValidationError event.
		/// </summary>
		/// <param name="e">A ValidationErrorEventArgs containing data related to this event.</param>
		protected virtual void OnValidationError(ValidationErrorEventArgs e)
		{
			ValidationError?.Invoke(this, e);
		}

		#endregion Validation Events

		#region Format/Parse events

		/// <summary>
		/// Occurs when the input string is parsed programmatically.
		/// </summary>
		[C1Category("Format")]
		[C1Description("C1TextBox.Parsing", "Occurs when the input string is parsed programmatically.")]
		public event EventHandler<ParseEventArgs> Parsing;
		/// <summary>
		/// Raises the <see cref="Parsing"/> event.
		/// </summary>
		/// <param name="e">A <see cref="ParseEventArgs"/> containing data related to this event.</param>
		protected virtual void OnParsing(ParseEventArgs e)
		{
			Parsing?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs after the input string value has been converted to the DataType.
		/// </summary>
		[C1Category("Format")]
		[C1Description("C1TextBox.Parsed", "Occurs after the input string value has been converted to the DataType.")]
		public event EventHandler<ParseEventArgs> Parsed;
		/// <summary>
		/// Raises the <see cref="Parsed"/> event.
		/// </summary>
		/// <param name="e">A <see cref="ParseEventArgs"/> containing data related to this event.</param>
		protected virtual void OnParsed(ParseEventArgs e)
		{
			Parsed?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when the control receives data that cannot be formatted according to
		/// the current format and edit mask settings.
		/// </summary>
		[C1Description("FormatInfo.FormatError", "Occurs when the control receives data that cannot be formatted according to the current format and edit mask settings.")]
		public event EventHandler<FormatErrorEventArgs> FormatError;
		/// <summary>
		/// Raises the FormatError event.
		/// </summary>
		/// <param name="e">A FormatErrorEventArgs containing data related to this event.</param>
		protected virtual void OnFormatError(FormatErrorEventArgs e)
		{
			FormatError?.Invoke(this, e);
		}


		/// <summary>
		/// Formatting value programmatically.
		/// </summary>
		[C1Description("FormatInfo.Formatting", "Formatting the value programmatically.")]
		public event EventHandler<FormatEventArgs> Formatting;
		/// <summary>
		/// Raises the Formatting event.
		/// </summary>
		/// <param name="e">A <see cref="FormatEventArgs"/> containing data related to this event.</param>
		protected virtual void OnFormatting(FormatEventArgs e)
		{
			Formatting?.Invoke(this, e);
		}

		#endregion

		#region Public methods

		/// <summary>
		/// Validates text in the control.
		/// </summary>
		public void ValidateText()
		{
			EditorCore2.ValidateText();
		}

		/// <summary>
		/// Updates the value associated with the control, according to the text entered into control.
		/// </summary>
		/// <returns>
		/// True if associated current value has been updated; otherwise false.
		/// </returns>
		public bool UpdateValueWithCurrentText()
		{
			return EditorCore2.UpdateValueWithCurrentText();
		}
		#endregion Public methods


		#region validation and selection methods

		/// <summary>
		/// Test the validation result.
		/// </summary>
		/// <param name="reason">Parse result code.</param>
		/// <param name="parsedValue">Parsed vallue.</param>
		/// <param name="errorInfo">
		/// The <see cref="ErrorInfo" /> object, affecting error handling when an exception is thrown
		/// during validation, conversion and formatting.
		/// </param>
		/// <returns>
		/// True if this value is valid and no error (a message with error description) should be shown;
		/// False, if specified value is invalid or an error has occurred.
		/// </returns>
		public bool CheckValidationResult(ErrorReason reason, ref object parsedValue, ErrorInfo errorInfo)
		{
			return EditorCore2.CheckValidationResult(reason, ref parsedValue, errorInfo);
		}

		/// <summary>
		/// Parses the content using current parameters and returns resulting value.
		/// </summary>
		/// <param name="parsedValue">Resulting object, representing parsed and validated value.</param>
		/// <param name="errorInfo">The <see cref="ErrorInfo" /> object, to affect error handling
		/// when an exception is thrown during validation, conversion and formatting.</param>
		/// <returns>An <see cref="ErrorReason"/> value representing the parsing result.</returns>
		public ErrorReason ParseContent(out object parsedValue, ErrorInfo errorInfo)
		{
			return EditorCore2.ParseContent(out parsedValue, errorInfo);
		}

		/// <summary>
		/// Selects the specified text in the control.
		/// </summary>
		/// <param name="start">The position of the first character in the control to be selected.</param>
		/// <param name="length">The number of characters to be selected.</param>
		public void Select(int start, int length)
		{
			HostedTextBox.Select(start, length);
		}

		/// <summary>
		/// Selects all text in the control.
		/// </summary>
		public void SelectAll()
		{
			HostedTextBox.SelectAll();
		}

		#endregion

		#region Interface implementation

		#region IErrorTextUpdater Members

		/// <inheritdoc />
		string IErrorTextUpdater.GetErrorMessage()
		{
			return ErrorInfo.ErrorMessage;
		}

		/// <inheritdoc />
		void IErrorTextUpdater.Update()
		{
			EditorCore2.UpdateText();
		}
		#endregion

		#region IErrorTextSource Interface implementation

		string IErrorTextSource.GetErrorMessage()
		{
			return ErrorInfo.ErrorMessage;
		}

		#endregion

		#region ILabelHost Interface implementation

		MaskInfo ILabelHost.MaskInfo => (null);

		bool ILabelHost.IsEmptyMask() => false;

		bool ILabelHost.GetErrorState()
		{
			return EditorCore2.ErrorState;
		}

		ErrorProvider ILabelHost.GetErrorProvider()
		{
			return ErrorInfo.ErrorProvider;
		}

		Control ILabelHost.GetControl()
		{
			return this;
		}

		void ILabelHost.Update()
		{
			EditorCore2.UpdateText();
		}
		#endregion

		#region ITypedValueEditor Interface implementation

		TypeRestriction ITypedValueEditor.GetDataType()
		{
			return TypeRestriction.AnyType;
		}

		string ITypedValueEditor.GetErrorMessage()
		{
			return ErrorInfo.ErrorMessage;
		}

		void ITypedValueEditor.Update()
		{
			EditorCore2.UpdateText();
		}
		#endregion

		#region EditorCore Interface implementation

		bool EditorCore.IsDesignMode
		{
			get
			{
				return DesignMode;
			}
		}

		void EditorCore.OnDataTypeChanged(EventArgs e)
		{
			OnDataTypeChanged(e);
		}

		void EditorCore.OnValidationError(ValidationErrorEventArgs e)
		{
			OnValidationError(e);
		}

		void EditorCore.OnValueChanged(EventArgs e)
		{
			OnValueChanged(e);
		}

		void EditorCore.OnUpDownButtonClick(UpDownButtonClickEventArgs e)
		{
			OnUpDownButtonClick(e);
		}

		void EditorCore.OnModalButtonClick(EventArgs e)
		{
			OnModalButtonClick(e);
		}

		void EditorCore.OnCustomButtonClick(EventArgs e)
		{
			OnCustomButtonClick(e);
		}

		void EditorCore.InternalWndProc(ref Message m)
		{
			InternalWndProc(ref m);
		}


		#endregion

		#region IEditor interface implement

#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

		/// <inheritdoc />
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void Initialize(object value, IDictionary attrs)
		{
			if (HostedTextBox.Parent == null)
			{
				HostedTextBox.Parent = this;
			}

			if (attrs.Contains("HorizontalAlignment"))
				TextAlign = (HorizontalAlignment)attrs["HorizontalAlignment"];

			if (attrs.Contains("VerticalAlignment"))
				VerticalAlign = (VerticalAlignment)attrs["VerticalAlignment"];

			if (attrs.Contains("ContentAlignment"))
			{
				(TextAlign, VerticalAlign) = ValueHelpers.ToAlignments((ContentAlignment)attrs["ContentAlignment"]);
			}

			if (attrs.Contains("Margins"))
			{
				if (attrs["Margins"] is System.Drawing.Printing.Margins margin)
				{
					SetBaseMargin(new Padding(margin.Left, margin.Top, margin.Right, margin.Bottom));
				}
				if (attrs["Margins"] is Padding padding)
				{
					SetBaseMargin(padding);
				}
			}

			EditorCore2.Initialize(value, attrs);
		}

		/// <summary>
		/// Updates the boundary for a control. 
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void UpdateBounds(Rectangle bounds)
		{
			Bounds = bounds;
			if (Element == null)
				return;

			ApplyStyle();

			Element.Size = ClientSize;
			Element.Parent.Layout();
			if (_view.EditorElement is ControlHostElement ele)
			{
				ele.UpdateControlBounds();
			}
		}

		/// <summary>
		/// Test value in the control is valid.
		/// </summary>
		/// <returns>True if the value in the control is valid, otherwise false.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual bool IsValueValid()
		{
			return UpdateValueWithCurrentText() && PostValidation.Validate(Value, ErrorInfo);
		}

		/// <summary>
		/// Gets the current value of the control.
		/// </summary>
		/// <returns>An object representing the current value of the control.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object GetValue()
		{
			return Value;
		}

		/// <summary>
		/// Sets the current value of the control.
		/// </summary>
		/// <param name="value">The value to set the property to.</param>
		/// <returns>An object representing the value assigned to the control.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object SetValue(object value)
		{
			return Value = value;
		}

		/// <summary>
		/// Determines whether the editor should stop editing.
		/// </summary>
		/// <param name="e">A KeyEventArgs that represents the state of the keyboard keys.</param>
		/// <returns>true if the editor should stop editing; otherwise, false.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool HandleFinishEdit(KeyEventArgs e)
		{
			return EditorCore2.HandleFinishEdit(e);
		}

		/// <summary>
		/// Sets custom format to control.
		/// </summary>
		/// <param name="format">The custom format string.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetFormat(string format)
		{
			FormatType = FormatType.CustomFormat;
			EditFormat.CustomFormat = format;
		}

		/// <summary>
		/// Gets the editing style.
		/// </summary>
		/// <returns>UITypeEditorEditStyle member that indicates the visual style of the property value.</returns>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual UITypeEditorEditStyle GetEditStyle()
		{
			return UITypeEditorEditStyle.DropDown | UITypeEditorEditStyle.Modal;
		}

#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member

		#endregion

		#endregion Interface implementation




		#region Overrides

		#region Methods



#pragma warning disable CS1591 // Missing XML comment for publicly visible type or member

		/// <inheritdoc />
		protected override void OnTabIndexChanged(EventArgs e)
		{
			base.OnTabIndexChanged(e);
		}

		/// <inheritdoc />
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			EditorCore2?.VisibleStateUpdated();
		}

		/// <summary>
		/// Processes Windows messages.
		/// </summary>
		/// <param name="m">The Windows <see cref="T:System.Windows.Forms.Message" /> to process.</param>
		protected virtual void InternalWndProc(ref Message m)
		{
			return;
		}

#pragma warning restore CS1591 // Missing XML comment for publicly visible type or member

		#endregion Methods
		#region Private properties

		internal override bool SupportsUia => true;

		#endregion Private properties

		/// <inheritdoc />
		protected override UiaControl CreateUiaControl() => new DropDownEditorProvider(this);


		bool EditorCore.Visible => Visible;

		bool EditorCore.IsControlDisposed => IsDisposed;

		Rectangle IView.GetBounds(Element element, bool includeMargins, bool includeBorder) => element.GetBounds(null, includeMargins, includeBorder);

		bool IView.IsInputKey(Control control, Keys keyData) => IsInputKey(keyData);

		#endregion Overrides
	}
}
