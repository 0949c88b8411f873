using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input.Base.Views;
using C1.Win.Input.Formating;
using C1.Win.Input.Localization;
using C1.Win.Input.Validation;
using C1.Win.Themes;
using C1.Win.Input.UIAutomation;

namespace C1.Win.Input.Base
{
	/// <summary>
	/// The base of the text box controls: a view that hosts a single-line text editor, whose text is the
	/// <see cref="Value"/> formatted for display or edit, parsed back and validated when the user leaves it.
	/// </summary>
	[ToolboxItem(false)]
	public abstract class C1TextBoxBase : C1InputHost, ITextBoxBase, IErrorTextUpdater, IErrorTextSource,
		IInputHost, ITypedValueEditor, ILabelHost, EditorCore, IView
	{
		private ITextBoxBaseView _view;
		private bool _layingOut;

		/// <summary>
		/// Initializes a new instance of the <see cref="C1TextBoxBase"/> class by using the specified rendering engine.
		/// </summary>
		/// <param name="provider">The <see cref="BaseThemeProvider"/> that encapsulates a rendering engine.</param>
		protected C1TextBoxBase(BaseThemeProvider provider)
			: base(provider)
		{
			DataBindings.CollectionChanged += (s, e) => InputEditor?.UpdateDataBinding(e);
			PreValidation = new PreValidation(this);
			PreValidation.Validating += (s, e) => OnPreValidating(e);
			PreValidation.Validated += (s, e) => OnPreValidated(e);
			ErrorInfo = new ErrorInfo(this);
			PostValidation = new PostValidation(this);
			PostValidation.Validating += (s, e) => OnPostValidating(e);
			PostValidation.Validated += (s, e) => OnPostValidated(e);
			ParseInfo = new ParseInfo(this);
			ParseInfo.Parsing += (s, e) => OnParsing(e);
			ParseInfo.Parsed += (s, e) => OnParsed(e);
			DisplayFormat = new FormatInfo(this, FormatTarget.ForDisplay);
			DisplayFormat.Formatting += (s, e) => OnFormatting(e);
			DisplayFormat.FormatError += (s, e) => OnFormatError(e);
			EditFormat = new FormatInfo(this, FormatTarget.ForEdit);
			EditFormat.Formatting += (s, e) => OnFormatting(e);
			EditFormat.FormatError += (s, e) => OnFormatError(e);
		}

		/// <summary>
		/// Uses the view an editor behavior makes.
		/// </summary>
		protected void Impl(EditorBehavior behavior)
		{
			Template(behavior.CreateView());
		}

		/// <summary>
		/// Uses a view: its element tree is shown by the control and its text box becomes the hosted editor.
		/// </summary>
		protected void Template(ITextBoxBaseView view)
		{
			_view = view;
			Element = view.GetElement();
			view.UpDownButtonClick += (s, e) => OnUpDownButtonClick(e);
			view.ModalButtonClick += (s, e) => OnModalButtonClick(e);
			view.CustomButtonClick += (s, e) => OnCustomButtonClick(e);
			((DropDownEditorCore)view.GetTextBox()).AttachOwner(this);
			HostedControl = view.GetTextBox();
			HostedControl.Parent = this;
		}

		/// <summary>
		/// Gets the hosted editor that holds the value.
		/// </summary>
		protected DropDownEditorCore InputEditor
		{
			get { return HostedControl as DropDownEditorCore; }
		}

		internal TextBox HostedTextBox
		{
			get { return HostedControl as TextBox; }
		}

		/// <inheritdoc />
		protected override void ApplyStyle()
		{
			base.ApplyStyle();
			if (_view == null)
				return;
			_view.ApplyStyle(ThemeProvider.CurrentTheme);
			PerformLayout();
		}

		/// <inheritdoc />
		protected override void BeginInit()
		{
			base.BeginInit();
			InputEditor.BeginInit();
		}

		/// <inheritdoc />
		protected override void EndInit()
		{
			InputEditor.EndInit();
			base.EndInit();
		}

		#region value, type and formats

		/// <summary>
		/// Gets or sets the typed value: the text parsed to <see cref="DataType"/>.
		/// </summary>
		[C1Category("Data")]
		[C1Description("C1TextBox.Value", "The current DataType representation of the visual information contained in the control.")]
		[Bindable(true)]
		[TypeConverter(typeof(MultitypeValueConverter))]
		[Editor("C1.Win.Input.Design.MultitypeValueEditor", typeof(UITypeEditor))]
		public virtual object Value
		{
			get { return InputEditor.Value; }
			set { InputEditor.Value = value; }
		}

		/// <summary>
		/// Gets or sets the type of <see cref="Value"/>.
		/// </summary>
		[C1Category("Data")]
		[C1Description("C1TextBox.DataType", "The type of the Value property.")]
		[RefreshProperties(RefreshProperties.All)]
		[TypeConverter(typeof(DataTypeConverter))]
		[DefaultValue(typeof(string))]
		public virtual Type DataType
		{
			get { return InputEditor.DataType; }
			set { InputEditor.DataType = value; }
		}

		/// <summary>
		/// Gets or sets the data source the value is bound to.
		/// </summary>
		[C1Category("Data")]
		[C1Description("C1TextBox.DataSource", "The data source object to which the control is bound.")]
		[DefaultValue(null)]
		[TypeConverter(typeof(DataSourceConverter))]
		public virtual object DataSource
		{
			get { return InputEditor.DataSource; }
			set { InputEditor.DataSource = value; }
		}

		/// <summary>
		/// Gets or sets the member of the data source the value is bound to.
		/// </summary>
		[C1Category("Data")]
		[C1Description("C1TextBox.DataMember", "The data member to which the control is bound.")]
		[DefaultValue("")]
		public virtual string DataMember
		{
			get { return InputEditor.DataMember; }
			set { InputEditor.DataMember = value; }
		}

		/// <summary>
		/// Gets or sets how the value is formatted and parsed.
		/// </summary>
		[C1Category("Format")]
		[C1Description("C1TextBox.FormatType", "The formatting method.")]
		[TypeConverter(typeof(FormatTypeConverter))]
		[DefaultValue(FormatType.DefaultFormat)]
		public virtual FormatType FormatType
		{
			get { return InputEditor.FormatType; }
			set { InputEditor.FormatType = value; }
		}

		/// <summary>
		/// Gets or sets the format specifier used when <see cref="FormatType"/> is CustomFormat.
		/// </summary>
		[C1Category("Format")]
		[C1Description("C1TextBox.CustomFormat", "Custom format specifier.")]
		[DefaultValue("")]
		public string CustomFormat
		{
			get { return InputEditor.CustomFormat; }
			set { InputEditor.CustomFormat = value; }
		}

		/// <summary>
		/// Gets or sets the text shown for a null value.
		/// </summary>
		[C1Category("Format")]
		[C1Description("C1TextBox.NullText", "The string representing a DbNull value.")]
		[DefaultValue("")]
		public string NullText
		{
			get { return InputEditor.NullText; }
			set { InputEditor.NullText = value; }
		}

		/// <summary>
		/// Gets or sets whether an empty text is parsed to DBNull.
		/// </summary>
		[C1Category("Format")]
		[C1Description("C1TextBox.EmptyAsNull", "Determines whether an empty string is interpreted as DbNull.")]
		[DefaultValue(false)]
		public bool EmptyAsNull
		{
			get { return InputEditor.EmptyAsNull; }
			set { InputEditor.EmptyAsNull = value; }
		}

		/// <summary>
		/// Gets or sets whether leading spaces are removed before parsing and formatting.
		/// </summary>
		[C1Category("Format")]
		[C1Description("C1TextBox.TrimStart", "Determines whether leading spaces are removed.")]
		[DefaultValue(false)]
		public bool TrimStart
		{
			get { return InputEditor.TrimStart; }
			set { InputEditor.TrimStart = value; }
		}

		/// <summary>
		/// Gets or sets whether trailing spaces are removed before parsing and formatting.
		/// </summary>
		[C1Category("Format")]
		[C1Description("C1TextBox.TrimEnd", "Determines whether trailing spaces are removed.")]
		[DefaultValue(true)]
		public bool TrimEnd
		{
			get { return InputEditor.TrimEnd; }
			set { InputEditor.TrimEnd = value; }
		}

		/// <summary>
		/// Gets or sets the culture the value is formatted and parsed with.
		/// </summary>
		[C1Category("Format")]
		[C1Description("C1TextBox.CultureInfo", "The culture used for formatting and parsing.")]
		public virtual CultureInfo CultureInfo
		{
			get { return InputEditor.CultureInfo; }
			set { InputEditor.CultureInfo = value; }
		}

		/// <summary>Gets the format used while the control is not edited.</summary>
		[C1Category("Format")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public FormatInfo DisplayFormat { get; }

		/// <summary>Gets the format used while the control is edited.</summary>
		[C1Category("Format")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public FormatInfo EditFormat { get; }

		/// <summary>Gets the settings used to parse the text.</summary>
		[C1Category("Format")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ParseInfo ParseInfo { get; }

		/// <summary>Gets the validation of the text before it is parsed.</summary>
		[C1Category("Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public PreValidation PreValidation { get; }

		/// <summary>Gets the validation of the value after it is parsed.</summary>
		[C1Category("Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public PostValidation PostValidation { get; }

		/// <summary>Gets what is done on a validation error.</summary>
		[C1Category("Behavior")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ErrorInfo ErrorInfo { get; }

		#endregion

		#region text editing

		/// <summary>Gets or sets whether the text can be changed.</summary>
		[C1Category("Behavior")]
		[DefaultValue(false)]
		public bool ReadOnly
		{
			get { return _view.ReadOnly; }
			set { _view.ReadOnly = value; }
		}

		/// <summary>Gets or sets the maximum number of characters of the text.</summary>
		[C1Category("Behavior")]
		[DefaultValue(32767)]
		public int MaxLength
		{
			get { return HostedTextBox.MaxLength; }
			set { HostedTextBox.MaxLength = value; }
		}

		/// <summary>Gets or sets whether the user changed the text.</summary>
		[Browsable(false)]
		public bool Modified
		{
			get { return HostedTextBox.Modified; }
			set { HostedTextBox.Modified = value; }
		}

		/// <summary>Gets or sets the alignment of the text.</summary>
		[C1Category("Appearance")]
		[DefaultValue(HorizontalAlignment.Left)]
		public HorizontalAlignment TextAlign
		{
			get { return _view.HorizontalAlignment; }
			set { _view.HorizontalAlignment = value; }
		}

		/// <summary>Gets or sets the text shown while the control is empty.</summary>
		[C1Category("Appearance")]
		[DefaultValue("")]
		public string Placeholder
		{
			get { return InputEditor.PlaceHolder; }
			set { InputEditor.PlaceHolder = value; }
		}

		/// <summary>Selects a range of the text.</summary>
		public void Select(int start, int length)
		{
			HostedTextBox.Select(start, length);
		}

		/// <summary>Selects the whole text.</summary>
		public void SelectAll()
		{
			HostedTextBox.SelectAll();
		}

		/// <summary>Scrolls the text to the caret.</summary>
		public void ScrollToCaret()
		{
			HostedTextBox.ScrollToCaret();
		}

		/// <summary>Shows the value again and repaints the control.</summary>
		public new void Update()
		{
			InputEditor?.UpdateText();
			base.Update();
		}

		/// <summary>Parses and validates the text, applying <see cref="ErrorInfo"/> on an error.</summary>
		public void ValidateText()
		{
			InputEditor.ValidateText();
		}

		/// <summary>Sets <see cref="Value"/> from the text; returns false when the text is refused.</summary>
		public bool UpdateValueWithCurrentText()
		{
			return InputEditor.UpdateValueWithCurrentText();
		}

		/// <summary>Applies the error settings to a validation result; returns whether the value may be used.</summary>
		public bool CheckValidationResult(ErrorReason reason, ref object parsedValue, ErrorInfo errorInfo)
		{
			return InputEditor.CheckValidationResult(reason, ref parsedValue, errorInfo);
		}

		/// <summary>Parses and validates the text without changing the value.</summary>
		public ErrorReason ParseContent(out object parsedValue, ErrorInfo errorInfo)
		{
			return InputEditor.ParseContent(out parsedValue, errorInfo);
		}

		#endregion

		#region events

		/// <summary>Occurs when <see cref="DataType"/> changed.</summary>
		public event EventHandler DataTypeChanged;

		/// <summary>Raises <see cref="DataTypeChanged"/>.</summary>
		protected virtual void OnDataTypeChanged(EventArgs e) => DataTypeChanged?.Invoke(this, e);

		/// <summary>Occurs when <see cref="Value"/> changed.</summary>
		public event EventHandler ValueChanged;

		/// <summary>Raises <see cref="ValueChanged"/>.</summary>
		protected virtual void OnValueChanged(EventArgs e) => ValueChanged?.Invoke(this, e);

		/// <summary>Occurs when a typed text or value is refused.</summary>
		public event EventHandler<ValidationErrorEventArgs> ValidationError;

		/// <summary>Raises <see cref="ValidationError"/>.</summary>
		protected virtual void OnValidationError(ValidationErrorEventArgs e) => ValidationError?.Invoke(this, e);

		/// <summary>Occurs before the text is validated.</summary>
		public event EventHandler<PreValidationEventArgs> PreValidating;

		/// <summary>Raises <see cref="PreValidating"/>.</summary>
		protected virtual void OnPreValidating(PreValidationEventArgs e) => PreValidating?.Invoke(this, e);

		/// <summary>Occurs after the text is validated.</summary>
		public event EventHandler<PreValidationEventArgs> PreValidated;

		/// <summary>Raises <see cref="PreValidated"/>.</summary>
		protected virtual void OnPreValidated(PreValidationEventArgs e) => PreValidated?.Invoke(this, e);

		/// <summary>Occurs before the parsed value is validated.</summary>
		public event EventHandler<PostValidationEventArgs> PostValidating;

		/// <summary>Raises <see cref="PostValidating"/>.</summary>
		protected virtual void OnPostValidating(PostValidationEventArgs e) => PostValidating?.Invoke(this, e);

		/// <summary>Occurs after the parsed value is validated.</summary>
		public event EventHandler<PostValidationEventArgs> PostValidated;

		/// <summary>Raises <see cref="PostValidated"/>.</summary>
		protected virtual void OnPostValidated(PostValidationEventArgs e) => PostValidated?.Invoke(this, e);

		/// <summary>Occurs before the text is parsed.</summary>
		public event EventHandler<ParseEventArgs> Parsing;

		/// <summary>Raises <see cref="Parsing"/>.</summary>
		protected virtual void OnParsing(ParseEventArgs e) => Parsing?.Invoke(this, e);

		/// <summary>Occurs after the text is parsed.</summary>
		public event EventHandler<ParseEventArgs> Parsed;

		/// <summary>Raises <see cref="Parsed"/>.</summary>
		protected virtual void OnParsed(ParseEventArgs e) => Parsed?.Invoke(this, e);

		/// <summary>Occurs when the value is formatted with a custom format handler.</summary>
		public event EventHandler<FormatEventArgs> Formatting;

		/// <summary>Raises <see cref="Formatting"/>.</summary>
		protected virtual void OnFormatting(FormatEventArgs e) => Formatting?.Invoke(this, e);

		/// <summary>Occurs when the value cannot be formatted.</summary>
		public event EventHandler<FormatErrorEventArgs> FormatError;

		/// <summary>Raises <see cref="FormatError"/>.</summary>
		protected virtual void OnFormatError(FormatErrorEventArgs e) => FormatError?.Invoke(this, e);

		/// <summary>Occurs when an up or down button is clicked (or the Up or Down key pressed).</summary>
		public event EventHandler<UpDownButtonClickEventArgs> UpDownButtonClick;

		/// <summary>Raises <see cref="UpDownButtonClick"/>.</summary>
		protected virtual void OnUpDownButtonClick(UpDownButtonClickEventArgs e) => UpDownButtonClick?.Invoke(this, e);

		/// <summary>Occurs when the modal button is clicked.</summary>
		public event EventHandler ModalButtonClick;

		/// <summary>Raises <see cref="ModalButtonClick"/>.</summary>
		protected virtual void OnModalButtonClick(EventArgs e) => ModalButtonClick?.Invoke(this, e);

		/// <summary>Occurs when the custom button is clicked.</summary>
		public event EventHandler CustomButtonClick;

		/// <summary>Raises <see cref="CustomButtonClick"/>.</summary>
		protected virtual void OnCustomButtonClick(EventArgs e) => CustomButtonClick?.Invoke(this, e);

		/// <summary>Creates the UI Automation provider: an Edit whose value is the text.</summary>
		protected override UiaControl CreateUiaControl()
		{
			return new TextBoxUiaControl(this);
		}

		/// <summary>Processes the messages of the hosted editor.</summary>
		protected virtual void InternalWndProc(ref Message m)
		{
		}

		#endregion

		#region embedded editor

		/// <summary>Initializes the control as the cell editor of a grid.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual void Initialize(object value, IDictionary attrs)
		{
			if (attrs.Contains("HorizontalAlignment"))
				TextAlign = (HorizontalAlignment)attrs["HorizontalAlignment"];
			ApplyStyle();
			InputEditor.Initialize(value, attrs);
		}

		/// <summary>Places the control over a grid cell.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void UpdateBounds(Rectangle bounds)
		{
			Bounds = bounds;
			(_view.EditorElement as ControlHostElement)?.UpdateControlBounds();
		}

		/// <summary>Gets whether the text gives a valid value.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public virtual bool IsValueValid()
		{
			return UpdateValueWithCurrentText() && PostValidation.Validate(Value, ErrorInfo);
		}

		/// <summary>Gets the value.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object GetValue()
		{
			return Value;
		}

		/// <summary>Sets the value.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public object SetValue(object value)
		{
			return Value = value;
		}

		/// <summary>Gets whether a key ends the editing in a grid cell.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public bool HandleFinishEdit(KeyEventArgs e)
		{
			return InputEditor.HandleFinishEdit(e);
		}

		/// <summary>Sets the custom format of display and edit.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public void SetFormat(string format)
		{
			FormatType = FormatType.CustomFormat;
			CustomFormat = format;
		}

		/// <summary>Gets the edit style in a grid: none, as the text is edited in place.</summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public UITypeEditorEditStyle GetEditStyle()
		{
			return UITypeEditorEditStyle.None;
		}

		#endregion

		#region overrides

		/// <inheritdoc />
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			InputEditor?.VisibleStateUpdated();
		}

		/// <summary>
		/// Gives the focus to the text editor: the text is typed there.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			if (HostedControl != null && HostedControl.CanFocus && !HostedControl.Focused)
				HostedControl.Focus();
			base.OnGotFocus(e);
		}

		/// <summary>
		/// Lays the view out over the client area, which places the text editor; a layout the editor asks for
		/// meanwhile (as its font is set) is part of this one.
		/// </summary>
		protected override void OnLayout(LayoutEventArgs e)
		{
			base.OnLayout(e);
			if (Element == null || _view == null || _layingOut)
				return;
			_layingOut = true;
			try
			{
				using (Graphics g = CreateGraphics())
				{
					Element.SetDirty(true, false);
					Element.SetBounds(g, ClientRectangle);
				}
			}
			finally
			{
				_layingOut = false;
			}
		}

		#endregion

		#region interfaces

		bool ITextBoxBase.ReadOnly => ReadOnly;

		string IErrorTextUpdater.GetErrorMessage() => ErrorInfo.ErrorMessage;

		void IErrorTextUpdater.Update() => InputEditor.UpdateText();

		string IErrorTextSource.GetErrorMessage() => ErrorInfo.ErrorMessage;

		MaskInfo ILabelHost.MaskInfo => (this as IMaskInputControl)?.MaskInfo;

		bool ILabelHost.IsEmptyMask()
		{
			MaskInfo mask = ((ILabelHost)this).MaskInfo;
			return mask != null && !mask.IsEmpty && mask.GetContent(Text).Length == 0;
		}

		bool ILabelHost.GetErrorState() => InputEditor.ErrorState;

		ErrorProvider ILabelHost.GetErrorProvider() => ErrorInfo.ErrorProvider;

		Control ILabelHost.GetControl() => this;

		void ILabelHost.Update() => InputEditor.UpdateText();

		TypeRestriction ITypedValueEditor.GetDataType() => TypeRestriction.AnyType;

		string ITypedValueEditor.GetErrorMessage() => ErrorInfo.ErrorMessage;

		void ITypedValueEditor.Update() => InputEditor.UpdateText();

		bool EditorCore.IsDesignMode => DesignMode;

		bool EditorCore.Visible => Visible;

		bool EditorCore.IsControlDisposed => IsDisposed;

		void EditorCore.OnDataTypeChanged(EventArgs e) => OnDataTypeChanged(e);

		void EditorCore.OnValueChanged(EventArgs e) => OnValueChanged(e);

		void EditorCore.OnValidationError(ValidationErrorEventArgs e) => OnValidationError(e);

		void EditorCore.OnUpDownButtonClick(UpDownButtonClickEventArgs e) => OnUpDownButtonClick(e);

		void EditorCore.OnModalButtonClick(EventArgs e) => OnModalButtonClick(e);

		void EditorCore.OnCustomButtonClick(EventArgs e) => OnCustomButtonClick(e);

		void EditorCore.InternalWndProc(ref Message m) => InternalWndProc(ref m);

		Rectangle IView.GetBounds(Element element, bool includeMargins, bool includeBorder)
		{
			return element.GetBounds(null, includeMargins, includeBorder);
		}

		bool IView.IsInputKey(Control control, Keys keyData) => IsInputKey(keyData);

		#endregion
	}
}
