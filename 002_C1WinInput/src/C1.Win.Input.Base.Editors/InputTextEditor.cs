using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Data;
using System.Collections;
using System.Globalization;
using System.Threading;
using System.Runtime.InteropServices;
using C1.Win.Input;
using C1.Util.Win;
using C1.Win.Input.Validation;

namespace C1.Win.Input.Base.Editors
{
	/// <summary>
	/// Text box editor that keeps a typed Value apart from the shown Text. Entering starts editing
	/// with a snapshot of the value, and Escape or a failed validation falls back to that snapshot.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	[ToolboxItem(false)]
	public class InputTextEditor : TextEditorBase, DropDownEditorCore
	{
		#region Fields
		/// <summary>
		/// Gets or sets a value indicating whether the editor handles the Escape key itself.
		/// </summary>
		public bool AcceptsEscape { get; set; } = true;
		private C1.Win.Input.Base.Views.ITextBoxBaseView _textBoxView;
		System.Type _dataType = typeof(string);
		object _nullValue;
		object _value = DBNull.Value;
		bool _trimStart = false;
		bool _trimEnd = true;
		CultureInfo _cultureInfo;
		int _tabDirection;
		/// <summary>
		/// Text seen at the last successful parse or assignment; null forces the next Value read to
		/// parse.
		/// </summary>
		string _text = null;
		object _valueBeforeEdit = null;
		bool _editMode = false;
		LengthUnit _maxLengthUnit;
		int _maxLength = 32767;
		FormatType _formatType;
		string _customFormat = string.Empty;
		string _nullText = string.Empty;
		bool _keepValueForParseError = false;
		bool _isSetDataBindingsValue;
		/// <summary>
		/// True while the editor is not entered; BindingEnter clears it and OnLeave sets it.
		/// </summary>
		bool _isEnabling = true;
		bool _restoreModified;
		bool _textSetMode;
		bool _changedValidated;
		bool _textChangedSuspended;
		bool _parsingValue;
		bool _valueChangedFiring;
		bool _internalModified = false;
		bool _innerModified;
		/// <summary>
		/// Incremented on WM_IME_CHAR and decremented on WM_CHAR, never below zero.
		/// </summary>
		int _imeCompositionDepth;
		readonly CharacterFilter _keyBehaviour;
		System.ComponentModel.PropertyDescriptor _fieldProperty;
		private EditorCore _core;
		/// <summary>
		/// WM_GETOBJECT lParam for the UI Automation root, compared in WndProc.
		/// </summary>
		private const int UiaRootObjectId = -25;
		#endregion Fields

		#region Constructors
		/// <summary>
		/// Initializes a new instance of the <see cref="InputTextEditor"/> class.
		/// </summary>
		public InputTextEditor()
		{
			this._disableOnNoData = true;
			this.AcceptsReturn = false;
			this.Multiline = false;
			this._keyBehaviour = new CharacterFilter(this);
		}
		#endregion Constructors

		private C1.Win.Input.Base.Views.ITextBoxBaseView TextBoxView
		{
			get
			{
				if (this._textBoxView == null)
				{
					// The view comes from Tag. A Tag of another type leaves this null and the
					// lookup repeats on each access.
					this._textBoxView = this.Tag as C1.Win.Input.Base.Views.ITextBoxBaseView;
				}
				return this._textBoxView;
			}
		}

		#region Typed editors
		internal EditorCore Core
		{
			get
			{
				return this._core;
			}
			private set
			{
				this._core = value;
			}
		}

		#endregion Typed editors

		internal virtual void SetCore(EditorCore core)
		{
			this.Core = core;
		}

		void DropDownEditorCore.SetCore(EditorCore core)
		{
			this.SetCore(core);
		}

		object DropDownEditorCore.Tag
		{
			get
			{
				return base.Tag;
			}
			set
			{
				base.Tag = value;
			}
		}

		bool DropDownEditorCore.TabStop
		{
			get
			{
				return base.TabStop;
			}
			set
			{
				base.TabStop = value;
			}
		}

		#region Properties (grid)

		/// <summary>
		/// Gets or sets how the text is selected when the editor is entered.
		/// </summary>
		public InitialSelection InitialSelection
		{
			get; set;
		}

		/// <summary>
		/// Gets the default value of <see cref="InitialSelection"/>.
		/// </summary>
		public InitialSelection DefaultInitialSelection
		{
			get
			{
				return InitialSelection.SelectAll;
			}
		}


		/// <summary>
		/// Gets or sets a value indicating whether EmptyAsNull.
		/// </summary>
		/// <value>
		///   <c>true</c> if [empty as null]; otherwise, <c>false</c>.
		/// </value>
		public bool EmptyAsNull
		{
			get; set;
		}

		#region CultureInfo
		/// <summary>
		/// Gets or sets the culture information used by this <see cref="InputTextEditor"/>.
		/// </summary>
		/// <value>The culture information.</value>
		/// <remarks>The default value is <see cref="CultureInfo.CurrentCulture"/>.</remarks>
		/// <exception cref="ArgumentNullException">If CultureInfo set to null.</exception>
		public CultureInfo CultureInfo
		{
			get
			{
				return _cultureInfo ?? CultureInfo.CurrentCulture;
			}
			set
			{
				if (!object.ReferenceEquals(this._cultureInfo, value))
				{
					// ReferenceEquals means an equal but distinct culture still reformats. Null
					// throws only when the reference differs, so assigning null while no culture
					// was ever set is ignored, and the getter keeps returning CurrentCulture.
					this._cultureInfo = value ?? throw new ArgumentNullException("CultureInfo");
					this.OnCultureInfoChanged(EventArgs.Empty);
					this.UpdateText();
				}
			}
		}
		#endregion CultureInfo

		#region DataSource
		object _dataSource;

		/// <summary>
		/// Gets or sets the data source that the <b>InputTextEditor</b> is bound to.
		/// </summary>
		/// <remarks>You can bind to either list or single data sources.</remarks>
		public object DataSource
		{
			get
			{
				return this._dataSource;
			}
			set
			{
				if (value != this._dataSource)
				{
					this.SetDataBinding(value, this._dataMember);
					if (value == null)
					{
						this._dataMember = string.Empty;
					}
				}
			}
		}
		#endregion DataSource

		#region DataMember

		string _dataMember = string.Empty;

		/// <summary>
		/// Gets or sets the name of the list in the data source that the control is bound to.
		/// </summary>
		public string DataMember
		{
			get
			{
				return this._dataMember;
			}
			set
			{
				// Without a source the member is only stored. With one, the editor rebinds and
				// returns to the previous member if binding fails.
				if (this._dataSource == null)
				{
					this._dataMember = value;
				}
				else
				{
					string orgValue = this._dataMember;
					try
					{
						this.SetDataBinding(this._dataSource, value);
					}
					catch (Exception)
					{
						this.SetDataBinding(this._dataSource, orgValue);
					}
				}
			}
		}
		#endregion DataMember

		#region DataType

		/// <summary>
		/// Gets or sets the Type of data contained in <see cref="InputTextEditor.Value"/> property.
		/// </summary>
		public virtual System.Type DataType
		{
			get
			{
				return this._dataType;
			}
			set
			{
				if (value != this._dataType)
				{
					// For typeof(object), the current value and _nullValue are kept unchanged.
					// Otherwise the value and the pre-edit snapshot are converted, and clearing
					// _text forces a re-parse. A conversion can throw; UpdateDataType clears Value
					// and retries.
					if (!value.Equals(typeof(object)))
					{
						if (!ValueHelpers.IsNullOrDbNull(this._value))
						{
							this._text = null;
							this._value = ObjectConversions.ConvertTo(this._value, value, CultureInfo);
							this._currentValue = this._value;
						}

						if (EditMode && !ValueHelpers.IsNullOrDbNull(_valueBeforeEdit))
						{
							this._valueBeforeEdit = ObjectConversions.ConvertTo(this._valueBeforeEdit, value, CultureInfo);
						}

						this._nullValue = null;
					}
					this.Core.ErrorInfo.ApplyDataType(value);
					this._dataType = value;

					// Post-validation uses widened types: Int32 keeps its own; Int64, byte, short,
					// sbyte, ushort and uint map to long; float maps to double; string, object and
					// Uri map to string. Any other type, ulong included, is passed as is.
					if (value.Equals(typeof(Int32)))
					{
						this.Core.PostValidation.ApplyDataType(typeof(Int32), this.Initialization);
					}
					else if (value.Equals(typeof(Int64)) || value.Equals(typeof(byte))
						 || value.Equals(typeof(short)) || value.Equals(typeof(sbyte))
						 || value.Equals(typeof(ushort)) || value.Equals(typeof(uint)))
					{
						this.Core.PostValidation.ApplyDataType(typeof(long), this.Initialization);
					}
					else if (value.Equals(typeof(double)) || value.Equals(typeof(float)))
					{
						this.Core.PostValidation.ApplyDataType(typeof(double), this.Initialization);
					}
					else if (value.Equals(typeof(string)) || value.Equals(typeof(object)) || value.Equals(typeof(Uri)))
					{
						this.Core.PostValidation.ApplyDataType(typeof(string), this.Initialization);
					}
					else
					{
						this.Core.PostValidation.ApplyDataType(value, this.Initialization);
					}

					this.Core.OnDataTypeChanged(EventArgs.Empty);

					this.UpdateText();
				}
			}
		}
		#endregion DataType

		#region Value

		object _currentValue = DBNull.Value;

		/// <summary>
		/// Gets or sets the currently entered value of the <see cref="InputTextEditor"/>.
		/// </summary>
		/// <exception cref="ValidationException">If <see cref="UpdateValueWithCurrentText"/> throws an exception</exception>
		public virtual object Value
		{
			get
			{
				// Text is parsed only while editing with unsaved changes. _parsingValue stops a
				// read of Value during parsing from parsing again.
				if (this.EditMode && this.InternalModified && !this._parsingValue)
				{
					if (base.IsDisposed)
					{
						throw new ObjectDisposedException(base.GetType().Name);
					}
					this._parsingValue = true;
					try
					{
						var text = this.Text;
						// Parsing is skipped when the text equals the text recorded at the last
						// successful parse or assignment.
						if (this._text == null || text == null || this._text != text)
						{
							var ue = this.Core.ErrorInfo.CreateCopy();
							ErrorReason reason = ParseContent(out var parsedValue, ue);
							// A successful parse does not write _value. It only records the text
							// and keeps the pre-edit value as the null fallback, so the getter
							// returns the last committed value.
							if (reason == ErrorReason.None)
							{
								this._text = text;
								if (ValueHelpers.IsNullOrDbNull(parsedValue) && !ValueHelpers.IsNullOrDbNull(_valueBeforeEdit))
								{
									this._nullValue = _valueBeforeEdit;
								}
							}
							else if (ue.ErrorAction == ErrorAction.ThrowException)
							{
								throw new ValidationException(
									this, reason, text, parsedValue, ue.ErrorMessage, null);
							}
						}
					}
					finally
					{
						this._parsingValue = false;
					}
				}
				return this._value;
			}
			set
			{
				bool isNull = ValueHelpers.IsNullOrDbNull(value) ||
					(this.EmptyAsNull && value.ToString().Length == 0);

				// In design mode with a Value binding, non-null assignments are ignored and only
				// clearing gets through.
				if (this._isSetDataBindingsValue && !isNull)
				{
					return;
				}

				object tmpValue = value;
				if (!isNull)
				{
					// The value is converted to DataType and may throw if conversion fails.
					// Null-like values are never converted.
					tmpValue = this.ChangeType(value);
				}

				bool valueChanged = ValueHelpers.AreValuesDifferent(this._value, tmpValue);
				bool curValueIsNull = ValueHelpers.IsNullOrDbNull(this._currentValue);
				// `!=` compares object references here, so an equal value in a different box still
				// takes this branch; only the same instance, or null on both sides, falls to the
				// else branch. Whether ValueChanged fires is decided by valueChanged, which
				// compares against _value.
				if (isNull ^ curValueIsNull
				 || !isNull && (tmpValue != this._currentValue
					|| !tmpValue.ToString().Equals(this._currentValue.ToString())))
				{
					if (!isNull)
					{
						this._value = tmpValue;
					}
					else
					{
						// Before clearing, the last real value is kept in _nullValue: the pre-edit
						// value while editing, otherwise the current value.
						if (EditMode)
						{
							if (!ValueHelpers.IsNullOrDbNull(_valueBeforeEdit))
							{
								this._nullValue = _valueBeforeEdit;
							}
						}
						else if (!ValueHelpers.IsNullOrDbNull(this._value))
						{
							this._nullValue = this._value;
						}
						this._value = DBNull.Value;
					}

					this._currentValue = this._value;
					if (EditMode)
					{
						// Restarting editing reformats with the edit format and makes the new
						// value the pre-edit snapshot. StartEditing returns early for a read-only
						// editor, so that editor leaves edit mode here.
						this.StopEditing();
						this.StartEditing(true, true);

						if (valueChanged)
						{
							this.OnValueChanged(EventArgs.Empty);
						}
					}
					else
					{
						if (!valueChanged)
						{
							this.InternalModified = false;
						}
						this.UpdateText();
						if (valueChanged)
						{
							this.OnValueChanged(EventArgs.Empty);
						}
					}

					// Records the shown text so the getter does not re-parse text the setter just
					// produced.
					this._text = base.Text;

				}
				else
				{
					// The same value assigned again is applied only if the user edited the text,
					// which reverts the text to the formatted value.
					if (this.InternalModified)
					{
						this._value = value;
						if (EditMode)
						{
							this.StopEditing();
							this.StartEditing(true, true);
						}
						else
						{
							this.UpdateText();
						}
						if (valueChanged)
						{
							this.OnValueChanged(EventArgs.Empty);
						}

						this._text = base.Text;
						if (!valueChanged)
						{
							this.InternalModified = false;
						}
					}
				}
			}
		}
		#endregion Value

		#region DisableOnNoData
		bool _disableOnNoData;

		/// <summary>
		/// Gets or sets whether the editor should be disabled when there is no data.
		/// </summary>
		public bool DisableOnNoData
		{
			get
			{
				return this._disableOnNoData;
			}
			set
			{
				if (this._disableOnNoData != value)
				{
					this._disableOnNoData = value;
					if (this.Core.Visible && !this.Core.IsDesignMode)
					{
						this.TryBindingDisablePositionChangedEvent();
					}
				}
			}
		}
		#endregion DisableOnNoData

		#region ExitOnLeftRightKey
		/// <summary>
		/// Gets or sets a value indicating whether the editor should exit on 
		/// left or right keyboard when moving out of boundaries.
		/// </summary>
		public ExitOnLeftRightKey ExitOnLeftRightKey { get; set; }
		#endregion ExitOnLeftRightKey

		#region ErrorState
		/// <summary>
		/// Gets a value indicating whether editor value has data validation error detected by validation settings.
		/// </summary>
		public bool ErrorState { get; protected set; }
		#endregion ErrorState

		#region TrimStart
		/// <summary>
		/// Gets or sets a value indicating whether leading spaces should be allowed when value is a string.
		/// </summary>
		public bool TrimStart
		{
			get
			{
				return this._trimStart;
			}
			set
			{
				this._trimStart = value;
				this.UpdateText();
			}
		}
		#endregion TrimStart

		#region TrimEnd
		/// <summary>
		/// Gets or sets a value indicating whether the trailing spaces should be allowed when value is a string.
		/// </summary>
		public bool TrimEnd
		{
			get
			{
				return this._trimEnd;
			}
			set
			{
				this._trimEnd = value;
				this.UpdateText();
			}
		}
		#endregion TrimEnd

		#region MaxLength
		/// <summary>
		/// Indicates the maximum number of characters allowed in the editor portion of the <see cref="InputTextEditor"/>.
		/// </summary>
		/// <exception cref="ArgumentOutOfRangeException">If MaxLength is a negative value</exception>
		public override int MaxLength
		{
			get
			{
				return this._maxLength;
			}
			set
			{
				if (value < 0)
				{
					throw new ArgumentOutOfRangeException("MaxLength",
						Localization.Strings.ExceptionMessages.MaxLengthCantBeLess0);
				}
				this._maxLength = value;
				this.SetMaxLength();
			}
		}
		#endregion MaxLength

		#region MaxLengthUnit
		/// <summary>
		/// Gets or sets the unit used in calculating the maximum number of characters allowed in the editor portion of the <see cref="InputTextEditor"/>.
		/// </summary>
		public LengthUnit MaxLengthUnit
		{
			get
			{
				return this._maxLengthUnit;
			}
			set
			{
				this._maxLengthUnit = value;
				this.SetMaxLength();
			}
		}
		#endregion MaxLengthUnit

		#region MaxLineCount
		/// <summary>
		/// Gets or sets the maximum number of the lines allowed in the editor portion of the <see cref="InputTextEditor"/>.
		/// </summary>
		/// <remarks>
		///		<para>When set 0, it doesn't check the number of the lines. This is the default value.</para>
		/// </remarks>
		public int MaxLineCount { get; set; }
		#endregion MaxLineCount


		#region CaseSensitive
		/// <summary>
		/// Gets or sets whether the case-sensitive search or not.
		/// </summary>
		public bool CaseSensitive { get; set; }


		#endregion CaseSensitive

		#region FormatType
		/// <summary>
		/// Gets or sets the type of formatting to apply to the contained text.
		/// </summary>
		public FormatType FormatType
		{
			get
			{
				return this._formatType;
			}
			set
			{
				this._formatType = value;
				this.UpdateText();
			}
		}
		#endregion FormatType

		#region Format
		/// <summary>
		/// Gets or sets custom format string.
		/// </summary>
		public string CustomFormat
		{
			get
			{
				return this._customFormat;
			}
			set
			{
				this._customFormat = value ?? string.Empty;
				this.UpdateText();
			}
		}
		#endregion Format

		#region NullText
		/// <summary>
		/// Gets or sets the string to be displayed in place of a null value.
		/// </summary>
		public string NullText
		{
			get
			{
				return this._nullText;
			}
			set
			{
				this._nullText = value ?? string.Empty;
				this.UpdateText();
			}
		}
		#endregion NullText

		#region Modified

		/// <summary>
		/// Gets or sets a value indicating whether contents of <see cref="InputTextEditor"/> have modified or not.
		/// </summary>
		public bool InternalModified
		{
			get
			{
				return this._internalModified;
			}
			set
			{
				// Writes are ignored while the text is changed internally. Clearing also clears
				// TextBoxBase.Modified.
				if (!InternalTextChanging && this._innerModified != value)
				{
					this._innerModified = value;
				}

				if (!InternalTextChanging && this._internalModified != value)
				{
					this._internalModified = value;
					if (!value)
					{
						this.Modified = false;
					}
				}
			}
		}

		#endregion Modified

		#region IsImeCompsition
		/// <summary>
		/// The flag whether it is between start of IME composition and end of it.
		/// </summary>
		public bool IsImeCharComposition
		{
			get
			{
				return this._imeCompositionDepth != 0;
			}
		}
		#endregion

		#region CharCategories
		/// <summary>
		/// Gets or sets the valid character categories.
		/// </summary>
		public CharCategories CharCategories { get; set; }

		#endregion

		#endregion Properties

		#region MethodsP (public)

		/// <summary>
		/// Signals the object that initialization is starting.
		/// </summary>
		/// <remarks>Should not be called explicitly, you could use the environment designer to edit the value.</remarks>
		public virtual void BeginInit()
		{
			this.Initialization = true;
		}

		/// <summary>
		/// Signals the object that initialization is complete.
		/// </summary>
		/// <remarks>Should not be called explicitly, you could use the environment designer to edit the value.</remarks>
		public virtual void EndInit()
		{
			this.Initialization = false;
			// A bound editor validates on focus loss so edits reach the data source.
			if (!ValueHelpers.IsNullOrDbNull(this._dataSource))
			{
				this.CausesValidation = true;
			}

			this.UpdateText();
		}

		/// <summary>
		/// Check whether the <see cref="InputTextEditor.Text"/> of the <see cref="InputTextEditor"/> is valid or not and assign to <paramref name="parsedValue"/>.
		/// </summary>
		/// <remarks>If control passing validation, the new value will be assigned to <paramref name="parsedValue"/> 
		/// and <see cref ="ErrorReason.None"/> will return, otherwise the <see cref="ErrorInfo"/> and information for 
		/// reasons of being not valid will be assigned to <paramref name="errorInfo"/> and appropriate ErrorReason will be returned.</remarks>
		/// <param name="parsedValue">The parsed value.</param>
		/// <param name="errorInfo">Information for the reasons of being not valid.</param>
		/// <returns>The <see cref="ErrorReason"/> of the value.</returns>
		public ErrorReason ParseContent(out object parsedValue, ErrorInfo errorInfo)
		{
			return this.ParseContent(this.Text, out parsedValue, errorInfo, true);
		}

		/// <summary>
		/// Perform text validation.
		/// </summary>
		public virtual void ValidateText()
		{
			// The pre-edit snapshot is taken first because validation may overwrite it.
			// ValidatedText restores it when validation is cancelled.
			CancelEventArgs e = new CancelEventArgs();
			object prevValue = this._valueBeforeEdit;
			bool oldCancel = this.ValidatingText(e);
			this.ValidatedText(oldCancel, e, prevValue);
		}

		/// <summary>
		/// Updates the value from the text and raises the <see cref="Control.Validating"/> event.
		/// </summary>
		/// <param name="e">A <see cref="CancelEventArgs"/> that contains the event data.</param>
		/// <returns>The cancel state before the event was raised.</returns>
		protected bool ValidatingText(CancelEventArgs e)
		{
			if (!this.UpdateValueWithCurrentText())
			{
				e.Cancel = true;
			}

			// Cancel is read before handlers run. ValidatedText uses it to report a cancel set
			// only by a handler through the error pipeline.
			bool cancel = e.Cancel;
			base.OnValidating(e);
			return cancel;
		}

		/// <summary>
		/// Completes text validation and raises the <see cref="Control.Validated"/> event when not cancelled.
		/// </summary>
		/// <param name="oldcancel">The cancel state before the <see cref="Control.Validating"/> event was raised.</param>
		/// <param name="e">A <see cref="CancelEventArgs"/> that contains the event data.</param>
		/// <param name="beforeEdit">The value before editing.</param>
		protected void ValidatedText(bool oldcancel, CancelEventArgs e, object beforeEdit)
		{
			if (e.Cancel && !oldcancel)
			{
				object parsedValue = this.Value;
				ErrorInfo errorInfo = this.Core.ErrorInfo.CreateCopy();
				CheckValidationResult(ErrorReason.PreValidationError, ref parsedValue, errorInfo);
			}

			if (e.Cancel)
			{
				this._valueBeforeEdit = beforeEdit;
				return;
			}

			base.OnValidated(EventArgs.Empty);
		}

		/// <summary>
		/// Update <see cref="InputTextEditor.Value"/> using the <see cref="InputTextEditor.Text"/>
		/// </summary>
		/// <returns>
		///  <c>true</c> succeed to update the <see cref="InputTextEditor.Value"/> using the Text; otherwise, <c>false</c>.
		/// </returns>
		public virtual bool UpdateValueWithCurrentText()
		{
			var errorInfo = this.Core.ErrorInfo.CreateCopy();
			ErrorReason errorReason = this.ParseContent(this.Text, out var parsedValue, errorInfo, true);
			object nullValue;
			bool curEditMode;
			// Each pass checks the current result. After a DataSourceException the loop runs again
			// with ErrorReason.DataSourceError, and CheckValidationResult may swap in ValueOnError
			// or the pre-edit value to try, return false, or throw.
			while (true)
			{
				bool targetMatched = CheckValidationResult(errorReason, ref parsedValue, errorInfo);
				if (!targetMatched)
				{
					return false;
				}

				nullValue = null;
				curEditMode = this.EditMode;
				// Edit mode is left before the assignment so the Value setter takes its non-edit
				// path: it formats with DisplayFormat and does not restart editing or replace the
				// pre-edit snapshot.
				if (curEditMode == true)
				{
					if (ValueHelpers.IsNullOrDbNull(parsedValue) && !ValueHelpers.IsNullOrDbNull(this._valueBeforeEdit))
					{
						nullValue = this._valueBeforeEdit;
					}
					else
					{
						nullValue = this._nullValue;
					}

					StopEditing();
				}
				try
				{
					if (!Equals(this.Value, parsedValue))
					{
						this.Value = parsedValue;
					}

					break;
				}
				catch (DataSourceException ex)
				{
					// When the data source rejects the value, edit mode and the modified flag are
					// restored so the user's text stays on screen for correction.
					if (curEditMode == true)
					{
						this._nullValue = nullValue;
						StartEditing(true, true);
						this.InternalModified = true;
					}
					errorReason = ErrorReason.DataSourceError;
					parsedValue = ex.Value;

					errorInfo = this.Core.ErrorInfo.CreateCopy();
					if (string.IsNullOrEmpty(errorInfo.ErrorMessage))
					{
						errorInfo.ErrorMessage = ex.Message;
					}
					errorInfo.InnerException = ex.InnerException;
				}
			}


			// Editing is re-entered without updating ValueBeforeEdit, so Escape still reverts to
			// the value from before this edit session. Modified is cleared only if
			// InternalModified is already false.
			if (curEditMode == true)
			{
				this._nullValue = nullValue;
				StartEditing(!InternalModified, false);
			}
			return true;
		}


		/// <summary>
		/// Checks the validation result.
		/// </summary>
		/// <param name="reason">The reason.</param>
		/// <param name="parsedValue">The parsed value.</param>
		/// <param name="errorInfo">The error info.</param>
		/// <returns>
		/// <c>true</c> if no validation error; otherwise, <c>false</c>.
		/// </returns>
		/// <exception cref="ValidationException">If error action is ThrowException</exception>
		public bool CheckValidationResult(
			ErrorReason reason, ref object parsedValue, ErrorInfo errorInfo)
		{
			// ErrorState is reset on every call and is set again only when an error provider shows
			// the error.
			ErrorState = false;

			if (errorInfo == null)
			{
				errorInfo = this.Core.ErrorInfo.CreateCopy();
			}

			ErrorProviderHolder providerHolder = errorInfo.ProviderHolder;

			if (reason == ErrorReason.None)
			{
				if (providerHolder.HasProvider)
				{
					providerHolder.SetError(this, string.Empty);
				}
				return true;
			}

			if (string.IsNullOrEmpty(errorInfo.ErrorMessage))
			{
				errorInfo.ErrorMessage =
					string.Format(CultureInfo.CurrentCulture,
					Localization.Strings.ExceptionMessages.ValidationError, reason);
			}

			ValidationErrorEventArgs errEventArgs =
				new ValidationErrorEventArgs(reason, this.Text, parsedValue, errorInfo);

			// The ValidationError event is raised before the beep, the error provider and the
			// message box.
			this.Core.OnValidationError(errEventArgs);

			if (errorInfo.BeepOnError)
			{
				// The beep is followed by a 200 ms sleep that blocks the UI thread.
				Win32.MessageBeep(-1);
				Thread.Sleep(200);
			}

			if (providerHolder.HasProvider)
			{
				providerHolder.SetError(this, errorInfo.ErrorMessage);
				ErrorState = true;
			}

			if (errorInfo.ShowErrorMessage)
			{
				var caption = errorInfo.ErrorMessageCaption;

				if (caption.Length == 0)
				{
					caption = Localization.Strings.ExceptionMessages.ValidatonErrorCaption;
				}

				MessageBox.Show(errorInfo.ErrorMessage, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}

			// RaiseEvent reports failure and ThrowException throws. Every other action substitutes
			// a value, either ValueOnError or the pre-edit value.
			if (errorInfo.ErrorAction == ErrorAction.RaiseEvent)
			{
				return false;
			}
			else if (errorInfo.ErrorAction == ErrorAction.ThrowException)
			{
				throw new ValidationException(
					this, errEventArgs.Reason, errEventArgs.Text, errEventArgs.Value, errorInfo.ErrorMessage, errorInfo.InnerException);
			}
			else
			{
				// Where focus may not leave, the editor reverts itself. The Value setter restarts
				// editing and overwrites the snapshot, so the snapshot is put back afterwards, and
				// false keeps the caller from committing.
				if (this.EditMode && !errorInfo.CanLoseFocus)
				{
					object valueBeforeEdit = _valueBeforeEdit;
					if (errorInfo.ErrorAction == ErrorAction.SetValueOnError)
					{
						this.Value = errorInfo.ValueOnError;
					}
					else
					{
						this.Value = this._valueBeforeEdit;
					}
					this._valueBeforeEdit = valueBeforeEdit;
					this.Select(0, this.Text.Length);
					return false;
				}
				else
				{
					// Otherwise the substitute goes back through parsedValue and true tells the
					// caller to commit it.
					if (errorInfo.ErrorAction == ErrorAction.SetValueOnError)
					{
						parsedValue = errorInfo.ValueOnError;
					}
					else
					{
						parsedValue = this._valueBeforeEdit;
					}
					return true;
				}
			}
		}

		/// <summary>
		/// Update the dataBinding according to <see cref="CollectionChangeEventArgs"/>.
		/// </summary>
		/// <param name="e">A <see cref="CollectionChangeEventArgs"/> that contains the change.</param>
		public void UpdateDataBinding(CollectionChangeEventArgs e)
		{
			BindingManagerBase oldBindingManager;
			Binding binding;

			// When a binding is removed, the handlers are unhooked in the same way
			// DataBindingEnablePositionChangedEvent hooked them: ItemChanged for a
			// CurrencyManager, PositionChanged otherwise.
			if (e.Action == CollectionChangeAction.Remove)
			{
				binding = e.Element as Binding;
				if (binding != null)
				{
					oldBindingManager = binding.BindingManagerBase;
					if (!this.Core.IsDesignMode && oldBindingManager != null)
					{
						CurrencyManager cm = oldBindingManager as CurrencyManager;
						if (cm != null)
						{
							cm.ItemChanged -= this.BindingManager_ItemChanged;
						}
						else
						{
							oldBindingManager.PositionChanged -= this.BindingManager_PositionChanged;
						}
					}
				}
			}

			this._fieldProperty = null;
			binding = this.Core.DataBindings["Value"];

			if (binding != null)
			{
				// Changes to bindings other than the Value binding are ignored.
				if (e.Element != null && !e.Element.Equals(binding))
				{
					return;
				}

				// In design mode this flag makes the Value setter ignore non-null values.
				this._isSetDataBindingsValue = this.Core.IsDesignMode;

				this._dataSource = binding.DataSource;
				this._dataMember = binding.BindingMemberInfo.BindingMember;

				// At run time the binding manager's events are hooked. In the designer only
				// DataType is synced from the bound field.
				var bm = TryBindingDisablePositionChangedEvent();
				if (bm != null)
				{
					if (!this.Core.IsDesignMode)
					{
						this.DataBindingEnablePositionChangedEvent(bm);
					}
					else if (this.FieldProperty != null)
					{
						UpdateDataType(this.FieldProperty.PropertyType);
					}
				}
			}
			else
			{
				this._isSetDataBindingsValue = false;
				this._dataMember = "";
			}
		}

		/// <summary>
		/// Updates the current text displayed in the <see cref="InputTextEditor"/> using the display or edit format
		/// depending on whether the value has entered edit mode.
		/// </summary>
		public virtual void UpdateText()
		{
			// Skipped during initialization; EndInit calls it afterwards.
			if (!this.Initialization)
			{
				bool orgInternalTextChanging = this.InternalTextChanging;
				// InternalTextChanging keeps OnTextChanged from marking the editor modified.
				this.InternalTextChanging = true;
				try
				{
					string text = this.EditMode ?
						this.Core.EditFormat.Format(this._value) :
						this.Core.DisplayFormat.Format(this._value);

					if (text != this.Text)
					{
						if (text == "0" && Text == "-")
						{
							return;
						}
						base.Text = text;
					}
				}
				finally
				{
					this.InternalTextChanging = orgInternalTextChanging;
				}
			}
		}

		/// <summary>
		/// Tabs to next listed control according to the value of forward and postpone.
		/// </summary>
		/// <param name="forward">if set to <c>true</c> move to next control; otherwise, move to previous control.</param>
		/// <param name="postpone">if set to <c>true</c> only remember the direction, do not move now.</param>
		public void TabToNextControl(bool forward, bool postpone)
		{
			if (postpone)
			{
				// Postponing stores +1 or -1 in TabDirection without moving focus.
				this._tabDirection = forward ? 1 : -1;
			}
			else
			{
				this.ProcessDialogKey(Keys.Tab | (forward ? 0 : Keys.Shift));
			}
		}


		/// <summary>
		///  Updates validation states info when control is visible
		/// </summary>
		public void VisibleStateUpdated()
		{
			if (base.Visible && !base.DesignMode)
			{
				var bm = TryBindingDisablePositionChangedEvent();
				if (bm!=null)			
				{
					DataBindingEnablePositionChangedEvent(bm);
				}
			}
		}

		/// <summary>
		/// Applies <see cref="InitialSelection"/> to the editor.
		/// </summary>
		public virtual void UpdateSelection()
		{
			if (!string.IsNullOrEmpty(this.Text))
			{
				switch (this.InitialSelection)
				{
					case InitialSelection.SelectAll:
						this.SelectAll();
						break;

					case InitialSelection.CaretAtStart:
						// Right-to-left mirrors caret start and end.
						if (this.RightToLeft != RightToLeft.Yes)
						{
							this.Select(0, 0);
						}
						else
						{
							this.Select(this.Text.Length, 0);
						}
						break;

					case InitialSelection.CaretAtEnd:
						if (this.RightToLeft != RightToLeft.Yes)
						{
							this.Select(this.Text.Length, 0);
						}
						else
						{
							this.Select(0, 0);
						}
						break;

					case InitialSelection.Default:
						break;
				}

				// Scroll the caret into view if it is multiline editor
				if ((this.Multiline) && (this.InitialSelection != InitialSelection.Default))
				{
					this.ScrollToCaret();
				}
			}
		}

		/// <summary>
		/// Initialize <see cref="InputTextEditor"/>
		/// </summary>
		/// <param name="value">Initial editor value</param>
		/// <param name="attrs">Attributes</param>
		public void Initialize(object value, IDictionary attrs)
		{
			this.AutoSize = false;
			this.TabStop = false;

			if (attrs.Contains("AcceptEscape"))
			{
				this.AcceptsEscape = (bool)attrs["AcceptEscape"];
			}
			if (attrs.Contains("AcceptReturn"))
			{
				this.AcceptsReturn = (bool)attrs["AcceptReturn"];
			}
			if (attrs.Contains("AcceptTab"))
			{
				this.AcceptsTab = (bool)attrs["AcceptTab"];
			}
			if (attrs.Contains("DataType"))
			{
				// DataType is applied before Format and Value so both use the new type. A mistyped
				// attribute throws InvalidCastException.
				this.DataType = (Type)attrs["DataType"];
			}

			if (attrs.Contains("Format"))
			{
				this.CustomFormat = (string)attrs["Format"];
				// An empty format falls back to DefaultFormat unless formatting is done by event.
				if (this.CustomFormat != null && this.CustomFormat.Length > 0)
				{
					this.FormatType = FormatType.CustomFormat;
				}
				else if (this.FormatType != FormatType.UseEvent)
				{
					this.FormatType = FormatType.DefaultFormat;
				}
			}

			if (attrs.Contains("MaxLength"))
			{
				this.MaxLength = (int)attrs["MaxLength"];
			}
			if (attrs.Contains("ReadOnly"))
			{
				this.ReadOnly = (bool)attrs["ReadOnly"];
			}
			if (attrs.Contains("WordWrap"))
			{
				this.WordWrap = (bool)attrs["WordWrap"];
			}
			if (attrs.Contains("EmptyAsNull"))
			{
				this.EmptyAsNull = (bool)attrs["EmptyAsNull"];
			}

			this.InitialSelection = InitialSelection.CaretAtEnd;
			this._keepValueForParseError = true;

			this.Value = value;
		}

		/// <summary>
		/// Determines whether the key finishes cell editing.
		/// </summary>
		/// <param name="e">KeyEventArgs.</param>
		/// <returns>
		/// <c>true</c> if should finish cell edit; otherwise, <c>false</c>.
		/// </returns>
		public bool HandleFinishEdit(KeyEventArgs e)
		{
			// Returns true when the key should end cell editing.
			switch (e.KeyCode)
			{
				case Keys.Tab:
					if (!this.AcceptsTab)
					{
						return true;
					}

					// With the base CanGoLeft and CanGoRight, a tab argument of true always yields
					// false, so Tab ends editing unless an override decides otherwise.
					if (e.Modifiers == Keys.None)
					{
						return !this.CanGoRight(true, true);
					}

					if (e.Modifiers == Keys.Shift)
					{
						return !this.CanGoLeft(true, true);
					}

					return true;

				case Keys.PageUp:
				case Keys.PageDown:
					return true;

				case Keys.Enter:
					if (this.Multiline && (e.Modifiers == Keys.Control || e.Modifiers == Keys.Shift))
					{
						// Ctrl+Enter or Shift+Enter in a multiline editor inserts a line instead
						// of finishing.
						break;
					}
					return true;

				case Keys.Escape:
					return true;

				case Keys.Left:
					// Shift extends the selection and never finishes. Otherwise Left finishes only
					// with the caret at 0 and no selection.
					return !e.Shift && !this.CanGoLeft(false, false);

				case Keys.Right:
					return !e.Shift && !this.CanGoRight(false, false);

				case Keys.Up:
					if (!this.Multiline)
					{
						// With a visible up-down button, arrow keys spin the value instead of
						// leaving the cell.
						if (this.TextBoxView.ButtonsSettings.UpDownButton.Visible)
						{
							return false;
						}
						return true;
					}
					return (int)Win32.SendMessage(
						this.Handle, 0xC9,
						(IntPtr)this.SelectionStart, IntPtr.Zero) == 0;

				case Keys.Down:
					if (!this.Multiline)
					{
						if (this.TextBoxView.ButtonsSettings.UpDownButton.Visible)
						{
							return false;
						}
						return true;
					}
					return (int)Win32.SendMessage(
						this.Handle, 0xC9,
						(IntPtr)this.SelectionStart, IntPtr.Zero) >= this.GetLineCount() - 1;

				default:
					return false;
			}

			return false;
		}
		#endregion MethodsP

		void BindingManager_ItemChanged(object sender, ItemChangedEventArgs e)
		{
			this.TryBindingDisablePositionChangedEvent();
		}

		void BindingManager_PositionChanged(object sender, EventArgs e)
		{
			this.TryBindingDisablePositionChangedEvent();
		}


		#region MethodsI

		#region MethodsI (protected)


		/// <summary>
		/// Gets or sets the pending tab direction.
		/// </summary>
		protected int TabDirection
		{
			get
			{
				return this._tabDirection;
			}
			set
			{
				this._tabDirection = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether in the initialization phase or not.
		/// </summary>
		protected bool Initialization { get; private set; }

		/// <summary>
		/// Gets or sets a value indicating whether the editor was disabled because the bound data is empty.
		/// </summary>
		protected bool DisabledAfterBinding
		{
			get; set;
		}

		/// <summary>
		/// Gets a value indicating whether the <see cref="InputTextEditor"/> is in edit mode or not.
		/// </summary>
		protected virtual bool EditMode
		{
			get { return this._editMode; }
			private set { this._editMode = value; }
		}

		/// <summary>
		/// Gets or sets the value before editing started.
		/// </summary>
		protected object ValueBeforeEdit
		{
			get
			{
				return this._valueBeforeEdit;
			}
			set
			{
				this._valueBeforeEdit = value;
			}
		}

		PropertyDescriptor FieldProperty
		{
			get
			{
				if (this._fieldProperty == null)
				{
					Binding binding = this.Core.DataBindings["Value"];
					if (binding != null)
					{
						CurrencyManager cm = binding.BindingManagerBase as CurrencyManager;

						if (cm != null)
						{
							PropertyDescriptorCollection props = cm.GetItemProperties();
							this._fieldProperty = props[binding.BindingMemberInfo.BindingField];
						}
					}
				}
				return this._fieldProperty;
			}
		}

		/// <summary>
		/// Gets or sets a value that indicates whether the Text property is changed by this class or not.
		/// </summary>
		protected internal bool InternalTextChanging { get; set; }

		/// <summary>
		/// Set proposed value to <see cref="InputTextEditor"/> while in edit mode.
		/// </summary>
		/// <param name="value">Value you want to set as entered the edit mode.</param>
		public virtual void SetProposedValue(object value)
		{
			if (this.EditMode)
			{
				object orgValueBeforeEdit = this._valueBeforeEdit;
				bool orgInternalTextChanging = this.InternalTextChanging;

				this.InternalTextChanging = true;
				try
				{
					this.Value = value;
				}
				finally
				{
					this._valueBeforeEdit = orgValueBeforeEdit;
					this.InternalTextChanging = orgInternalTextChanging;
				}

				if (!Equals(orgValueBeforeEdit, this._value))
				{
					this.Modified = true;
				}
			}

		}

		/// <summary>
		/// Determines whether cursor can go left.
		/// </summary>
		/// <param name="tab">if set to <c>true</c> cursor is moved by pressing tab key.</param>
		/// <param name="endWhenAllSelected">if set to <c>true</c> return true when all text is selected.</param>
		/// <returns>
		/// <c>true</c> if this instance can go left; otherwise, <c>false</c>.
		/// </returns>
		protected virtual bool CanGoLeft(bool tab, bool endWhenAllSelected)
		{
			// If the whole text is selected, the answer is !endWhenAllSelected. Example: "abc"
			// fully selected and Left with false returns true, so the key collapses the selection
			// instead of leaving.
			if (this.SelectionLength > 0 && this.SelectionLength == this.TextLength)
			{
				return !endWhenAllSelected;
			}

			return (!tab && (this.SelectionStart > 0 || this.SelectionLength > 0));
		}

		/// <summary>
		/// Determines whether cursor can go right.
		/// </summary>
		/// <param name="tab">if set to <c>true</c> cursor is moved by pressing tab key.</param>
		/// <param name="endWhenAllSelected">if set to <c>true</c> return true when all text is selected.</param>
		/// <returns>
		/// <c>true</c> if this instance can go right; otherwise, <c>false</c>.
		/// </returns>
		protected virtual bool CanGoRight(bool tab, bool endWhenAllSelected)
		{
			if (this.SelectionLength > 0 && this.SelectionLength == this.TextLength)
			{
				return !endWhenAllSelected;
			}

			return (!tab && (this.SelectionStart < this.TextLength || this.SelectionLength > 0));
		}


		/// <summary>
		/// Enter edit mode.
		/// </summary>
		/// <param name="clearModified"><c>true</c> to clear the Modified property.</param>
		/// <param name="updateValueBeforeEdit"><c>true</c> to update <see cref="InputTextEditor.ValueBeforeEdit"/> with the current value.</param>
		protected virtual void StartEditing(bool clearModified = true, bool updateValueBeforeEdit = true)
		{
			// No-op while already editing or when read-only.
			if (this.EditMode || this.ReadOnly)
			{
				return;
			}

			if (updateValueBeforeEdit)
			{
				this.ValueBeforeEdit = this._value;
			}

			this.EditMode = true;
			bool orgTextChanging = this.InternalTextChanging;
			this.InternalTextChanging = true;
			try
			{
				// The base UpdateValue returns false, so the text is reformatted with the edit
				// format. An override that returns true skips the reformat.
				if (!this.UpdateValue())
				{
					this.UpdateText();
				}
			}
			finally
			{
				this.InternalTextChanging = orgTextChanging;
			}

			if (clearModified)
			{
				this.Modified = false;
			}
		}

		/// <summary>
		/// Gets the value of the <see cref="InputTextEditor"/> control.
		/// </summary>
		/// <returns>The object which is stored in the control.</returns>
		protected object GetInnerValue()
		{
			return this._value;
		}

		/// <summary>
		/// Changes value to <see cref="DataType"/>.
		/// </summary>
		/// <param name="value">Current value.</param>
		/// <returns>The changed value.</returns>
		protected object ChangeType(object value)
		{
			if (value == null)
			{
				return null;
			}
			else if (value.GetType() == this.DataType || this.DataType == typeof(object))
			{
				return value;
			}
			else if (this.DataType == typeof(string) && this.FormatType != FormatType.NativeFormat)
			{
				// For a string DataType, non-native formats store the formatted text of the value
				// rather than ToString(), using the current mode's format.
				if (this.EditMode)
				{
					return this.Core.EditFormat.Format(value);
				}
				return this.Core.DisplayFormat.Format(value);
			}
			return ObjectConversions.ConvertTo(value, this.DataType, this.CultureInfo);
		}
		#endregion MethodsI (protected)

		#region MethodsI (private)

		/// <summary>
		/// Enters edit mode when focus is received.
		/// </summary>
		private void BindingEnter()
		{
			// Clearing _isEnabling stops OnGotFocus from entering a second time. Modified is kept
			// but the snapshot is refreshed.
			this._isEnabling = false;
			this.StartEditing(false, true);

			if (!this._restoreModified)
			{
				this._innerModified = false;
			}

			this._restoreModified = false;
			this.UpdateSelection();
		}

		/// <summary>
		/// Leaves edit mode without validation.
		/// </summary>
		private void BindingLeaveFinishEditWithoutValidation()
		{
			// Edit mode stops before UpdateText so the display format is applied.
			this.StopEditing();
			this.UpdateText();
			this.ErrorState = false;
		}


		/// <summary>
		/// Sets DataBinding.
		/// </summary>
		/// <param name="source">The target to be bound.</param>
		/// <param name="dataMemberValue">Name of the bound property.</param>
		private void SetDataBinding(object source, string dataMemberValue)
		{
			this._fieldProperty = null;
			Binding oldBinding = this.Core.DataBindings["Value"];

			if (oldBinding != null)
			{
				this.Core.DataBindings.Remove(oldBinding);
			}

			// A binding is added only for a non-null source and a non-empty member. Otherwise the
			// source is only stored and Value stays unbound.
			if (!ValueHelpers.IsNullOrDbNull(source) && !string.IsNullOrEmpty(dataMemberValue))
			{
				this.Core.DataBindings.Add(new Binding("Value", source, dataMemberValue));

				this.TryBindingDisablePositionChangedEvent();
			}
			else
			{
				this._dataSource = source;
			}
		}

		void SetMaxLength()
		{
			// In Byte unit each full-width character already typed lowers the native character
			// limit by one, because it counts two. Example: MaxLength 10 with three full-width
			// characters gives a native limit of 7. The loop stops once the limit falls below 2.
			int length = this.MaxLength;
			if (this.MaxLengthUnit == LengthUnit.Byte)
			{
				string text = this.Text;
				for (int i = 0; i < text.Length; i++)
				{
					if (CharHelper.IsFullWidth(text[i]))
					{
						length--;
					}
					if (length < 2)
						break;
				}

			}
			base.MaxLength = length;
		}


		/// <summary>
		/// Disables or re-enables the editor depending on whether the binding has data.
		/// </summary>
		private BindingManagerBase TryBindingDisablePositionChangedEvent()
		{
			Binding binding = this.Core.DataBindings["Value"];
			if (binding != null)
			{
				var bm = binding.BindingManagerBase;
				if (bm != null)
				{
					var isParentEnabled = (this.Core.Enabled);
					if (this.DisableOnNoData)
					{
						if (bm.Count == 0
						|| bm.Position == -1)
						{
							if (!this.Core.IsDesignMode)
							{
								if (isParentEnabled)
								{
									this.DisabledAfterBinding = true;
									this.Core.Enabled = false;
								}
								return bm;
							}
						}
					}

					if (!isParentEnabled && this.DisabledAfterBinding)
					{
						this.DisabledAfterBinding = false;
						this.Core.Enabled = true;
					}

					return bm;
				}
			}

			return null;
		}

		private void DataBindingEnablePositionChangedEvent(BindingManagerBase bm)
		{
			if (bm is CurrencyManager)
			{
				CurrencyManager cm = (CurrencyManager)bm;
				// Removing before adding keeps exactly one subscription however often this is
				// called.
				cm.ItemChanged -= this.BindingManager_ItemChanged;
				cm.ItemChanged += this.BindingManager_ItemChanged;
			}
			else
			{
				bm.PositionChanged -= this.BindingManager_PositionChanged;
				bm.PositionChanged += this.BindingManager_PositionChanged;
				
			}
		}

		private void TextSetMode()
		{
			this._textSetMode = true;
			this._changedValidated = false;
		}

		private void TextCommonMode()
		{
			this._textSetMode = false;
			if (_changedValidated)
				OnValueChanged(EventArgs.Empty);
		}

		private bool CheckMaxLineCount()
		{
			// Zero disables the line limit.
			if (this.MaxLineCount == 0)
			{
				return false;
			}
			return this.Lines.Length >= this.MaxLineCount;
		}

		private int GetLineCount()
		{
			return (int)Win32.SendMessage(this.Handle, 0x00BA, IntPtr.Zero, IntPtr.Zero);
		}
		#endregion MethodsI (private)
		#endregion MethodsI


		/// <summary>
		/// Called when [culture information changed].
		/// </summary>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		protected virtual void OnCultureInfoChanged(EventArgs e)
		{
		}

		/// <summary>
		/// Called when [value changed].
		/// </summary>
		/// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
		protected virtual void OnValueChanged(EventArgs e)
		{
			// The change is recorded even when raising is deferred. _valueChangedFiring keeps a
			// handler's own change from raising the event again.
			this._changedValidated = true;
			if (!this._valueChangedFiring && !this._textSetMode)
			{
				this._valueChangedFiring = true;
				this.Core.OnValueChanged(e);
				this._valueChangedFiring = false;
			}
		}

		/// <summary>
		/// Updates the data type of the <see cref="InputTextEditor"/> control.
		/// </summary>
		/// <param name="propertyType">The data type.</param>
		protected virtual void UpdateDataType(Type propertyType)
		{
			// Converting the existing value to the new type can throw. Clearing Value first leaves
			// nothing to convert, so the retry only changes the type.
			try
			{
				DataType = propertyType;
			}
			catch (Exception)
			{
				Value = DBNull.Value;
				DataType =  propertyType;
			}
		}

		/// <summary>
		/// Initializes <paramref name="empty"/>, 
		/// <paramref name="setDbNull"/> and the error reason.
		/// </summary>
		/// <param name="text">Current text.</param>
		/// <param name="empty"><c>true</c> when <paramref name="text"/> is <see cref="String.Empty"/> including the one that has only spaces according to <see cref="InputTextEditor.TrimStart"/> or <see cref="InputTextEditor.TrimEnd"/>.</param>
		/// <param name="setDbNull"><c>true</c> to set <see cref="DBNull.Value"/>.</param>
		/// <returns>A tuple groups <paramref name="empty"/>, 
		/// <paramref name="setDbNull"/> and the error reason</returns>
		protected virtual (bool, bool, ErrorReason) InitEmptyAndReset(string text, bool empty, bool setDbNull)
		{
			// Whitespace-only text counts as empty only when setDbNull is true and either trim
			// option is on. Example: "   " with TrimEnd on is empty. The base always returns
			// setDbNull false and no error.
			empty |= (setDbNull && ((TrimStart || TrimEnd) && text.TrimEnd().Length == 0));
			return (empty, false, ErrorReason.None);
		}

		/// <summary>
		/// Indicates whether the default parsing logic may be used in <see cref="ParseContent(string, out object, ErrorInfo, bool)"/>.
		/// </summary>
		/// <returns><c>true</c> when the default logic may be used; otherwise, <c>false</c></returns>
		protected virtual bool IsDefaultPasing()
		{
			return true;
		}

		/// <summary>
		/// Handling the content in case <see cref="IsDefaultPasing"/> returns <c>false</c>.
		/// </summary>
		/// <param name="parsedValue">parsed value.</param>
		/// <param name="errorInfo">ErrorInfo.</param>
		/// <param name="raiseEvents"><c>true</c> to raise events.</param>
		/// <returns>
		///   A tuple includes both RequestStop and RequestReturn of <see cref="ParseContent(string, out object, ErrorInfo, bool)" />
		/// </returns>
		protected virtual (bool, ErrorReason) TypedParsing(ref object parsedValue, ErrorInfo errorInfo, bool raiseEvents)
		{
			return (false, ErrorReason.None);
		}

		/// <summary>
		/// Checks whether the content of <see cref="InputTextEditor"/> is valid or not.
		/// </summary>
		/// <param name="text">Text you want to validate.</param>
		/// <param name="parsedValue">Typed value that is parsed.</param>
		/// <param name="errorInfo">ErrorInfo.</param>
		/// <param name="raiseEvents"><c>true</c> to raise events.</param>
		/// <returns>Reason why <paramref name="text"/> is not valid.</returns>
		/// <exception cref="ObjectDisposedException">Parsing after dispose the <see cref="InputTextEditor"/>.</exception>
		protected virtual ErrorReason ParseContent(string text, out object parsedValue, ErrorInfo errorInfo, bool raiseEvents = true)
		{
			if (this.Core.IsControlDisposed)
			{
				throw new ObjectDisposedException(this.Core.GetType().Name);
			}
			parsedValue = null;

			// Order: empty check, null text, pre-validation on the raw text, parse, then
			// post-validation on the typed value. Each stage first sets its own message so a
			// failure reports it.
			bool emptyAsNull = this.Core.ParseInfo.EmptyAsNull;
			var (empty, setDbNull, outErrorReason) = InitEmptyAndReset(text, string.IsNullOrEmpty(text), emptyAsNull);
			if (outErrorReason != ErrorReason.None)
			{
				return outErrorReason;
			}

			if (empty && (emptyAsNull || setDbNull))
			{
				if (emptyAsNull)
				{
					parsedValue = DBNull.Value;
				}
				else
				{
					// Reachable only when an override returns setDbNull true.
					parsedValue = this._valueBeforeEdit;
				}
			}
			else if (IsDefaultPasing())
			{
				if (this.Core.ParseInfo.IsTextDbNull(text, CultureInfo))
				{
					parsedValue = DBNull.Value;
				}
				else
				{
					errorInfo.ErrorMessage = this.Core.PreValidation.ErrorMessage;
					// With raiseEvents false, pre- and post-validation are skipped but parsing
					// still runs.
					if (raiseEvents && !this.Core.PreValidation.Validate(text, errorInfo))
					{
						return ErrorReason.PreValidationError;
					}

					errorInfo.ErrorMessage = this.Core.ParseInfo.ErrorMessage;
					try
					{
						var dataType = this.DataType;
						text = ParseTypedContent(dataType, text);
						if (!this.Core.ParseInfo.Parse(text, dataType, out parsedValue, errorInfo))
						{
							return ErrorReason.ParsingError;
						}
					}
					catch (FormatException ex)
					{
						errorInfo.ErrorMessage = ex.Message;
						return ErrorReason.ParsingError;
					}
					catch (InvalidCastException ex)
					{
						// A cast failure keeps the configured message and appends the exception
						// text.
						errorInfo.ErrorMessage = errorInfo.ErrorMessage
							+ " (" + ex.Message + ")";
						return ErrorReason.ParsingError;
					}
				}
			}
			else
			{
				var (flag, errorReasonRetVal) = TypedParsing(ref parsedValue, errorInfo, raiseEvents);
				if (flag)
				{
					return errorReasonRetVal;
				}
			}

			errorInfo.ErrorMessage = this.Core.PostValidation.ErrorMessage;
			if (raiseEvents && !this.Core.PostValidation.Validate(parsedValue, errorInfo))
			{
				return ErrorReason.PostValidationError;
			}
			return ErrorReason.None;
		}

		/// <summary>
		/// Prepares the text to parse for the <see cref="DataType"/>
		/// </summary>
		/// <param name="dataType">Data type</param>
		/// <param name="text">Content will be parsed</param>
		/// <returns>The text to parse.</returns>
		protected virtual string ParseTypedContent(Type dataType, string text)
		{
			if (dataType.Equals(typeof(DateTime))
				&& this.Core.ParseInfo.FormatType == FormatType.CustomFormat)
			{
				return this.Text;
			}
			return text;
		}

		/// <summary>
		/// Exit from edit mode.
		/// </summary>
		protected virtual void StopEditing()
		{
			this.EditMode = false;
		}

		/// <summary>
		/// Updates binding data to <see cref="InputTextEditor.Value"/> using <see cref="InputTextEditor.Text"/>.
		/// </summary>
		/// <returns> <c>true</c> if data binding succeeds; otherwise, <c>false</c>.</returns>
		protected virtual bool UpdateValue()
		{
			return false;
		}


		#region ProcessKeyDown
		/// <summary>
		/// Determines whether the escape key should be handled or not.
		/// </summary>
		/// <returns><c>true</c> when escape should handle; otherwise, <c>false</c>.</returns>
		protected virtual bool ShouldHandleEscape()
		{
			return true;
		}


		/// <summary>
		/// Processes the key down.
		/// </summary>
		/// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
		protected virtual void ProcessKeyDown(KeyEventArgs e)
		{
			if (e.Handled)
			{
				return;
			}

			if (!e.Handled && !this.ReadOnly)
			{
				var buttonsSettings = this.TextBoxView.ButtonsSettings;
				var bUpDown = buttonsSettings.UpDownButton.Visible;
				var bModal = buttonsSettings.ModalButton.Visible;
				var bCustom = buttonsSettings.CustomButton.Visible;
				bool bIntercept = buttonsSettings.UpDownButton.InterceptKeys;
				// With interception on, Up and Down raise spin clicks. Without it they return
				// early and never reach the exit logic or the character filter.
				if (bIntercept && bUpDown)
				{
					if (e.KeyData == Keys.Up)
					{
						this.Core.OnUpDownButtonClick(new UpDownButtonClickEventArgs(1,false));
						e.Handled = true;
					}
					else if (e.KeyData == Keys.Down)
					{
						this.Core.OnUpDownButtonClick(new UpDownButtonClickEventArgs(-1, false));
						e.Handled = true;
					}
				}
				if (!bIntercept && bUpDown)
				{
					if (e.KeyData == Keys.Up ||
						e.KeyData == Keys.Down)
					{
						return;
					}
				}

				if (bModal && e.KeyData == (Keys.Control | Keys.Enter))
				{
					this.Core.OnModalButtonClick(EventArgs.Empty);
					e.Handled = true;
				}

				if (bCustom && e.KeyData == (Keys.Control | Keys.Alt | Keys.Enter))
				{
					this.Core.OnCustomButtonClick(EventArgs.Empty);
					e.Handled = true;
				}
			}


			#region ExitOnLeftRightKey

			if (!e.Handled && !base.IsDisposed)
			{

				// Left exits only at position 0 with no selection. Right exits at the end of the
				// text.
				if (e.KeyCode == Keys.Left && base.SelectionStart == 0 && this.SelectionLength == 0)
				{
					if (this.ExitOnLeftRightKey == ExitOnLeftRightKey.Both ||
						this.ExitOnLeftRightKey == ExitOnLeftRightKey.Left)
					{
						this.TabToNextControl(false, false);
						e.Handled = true;
					}
				}

				if (e.KeyCode == Keys.Right && base.SelectionStart == this.Text.Length)
				{
					if (this.ExitOnLeftRightKey == ExitOnLeftRightKey.Both ||
						this.ExitOnLeftRightKey == ExitOnLeftRightKey.Right)
					{
						this.TabToNextControl(true, false);
						e.Handled = true;
					}
				}

				if (e.Handled)
				{
					return;
				}

				this._keyBehaviour.HandleKeyDown(e);
			}
			#endregion ExitOnLeftRightKey
		}

		#endregion ProcessKeyDown

		/// <summary>
		/// Handles the logic associated with key pressed.
		/// </summary>
		/// <param name="e">The <see cref="KeyPressEventArgs"/> instance containing the event data.</param>
		protected virtual void ProcessKeyPress(KeyPressEventArgs e)
		{
			// In Byte unit a full-width character is refused when one width unit remains. Example:
			// MaxLength 10, display width 9, no selection leaves 1, and a full-width character
			// needs 2.
			int maxLen = this.MaxLength - this.SelectionLength;
			if (this.MaxLengthUnit == LengthUnit.Byte &&
				(maxLen) - TextWidthHelper.GetDisplayWidth(this.Text) == 1
				&& TextWidthHelper.IsFullWidth(e.KeyChar))
			{
				e.Handled = true;
			}

			int keyChar = e.KeyChar;

			if (!e.Handled)
			{
				switch (keyChar)
				{
					// Character 1 selects all. Character 27, the Escape code also handled in
					// PreProcessMessage, is consumed.
					case 1:
						this.SelectAll();
						e.Handled = true;
						break;
					case 27:
						e.Handled = true;
						break;
				}
			}
		}

		/// <summary>
		/// Raises the <see cref="Control.KeyUp"/> event.
		/// </summary>
		/// <param name="e">A <see cref="KeyEventArgs"/> that contains the event data.</param>
		protected virtual void ProcessKeyUp(KeyEventArgs e)
		{
			this._keyBehaviour.HandleKeyUp(e);
		}

		#region ImeComposition
		/// <summary>
		/// Called when [start IME composition].
		/// </summary>
		protected virtual void StartImeComposition()
		{
			this._imeCompositionDepth = 0;
		}

		/// <summary>
		/// Called when [end IME composition].
		/// </summary>
		protected virtual void EndImeComposition()
		{
		}
		#endregion ImeComposition

		#region SetText
		/// <summary>
		/// Sets base text.
		/// </summary>
		/// <param name="text">The text.</param>
		/// <param name="raiseTextChanged">if set to <c>true</c> [raise text changed].</param>
		protected void SetBaseText(string text, bool raiseTextChanged)
		{
			if (base.Text == text)
			{
				return;
			}

			var tempSuspended = this._textChangedSuspended;
			if (!raiseTextChanged)
			{
				// Suppression nests: the flag is cleared only if this call set it.
				this._textChangedSuspended = true;
			}

			base.Text = text;

			if (!raiseTextChanged && !tempSuspended)
			{
				this._textChangedSuspended = false;
			}
		}
		#endregion SetText

		#region Text
		/// <summary>
		/// Gets or sets the text of the editor.
		/// </summary>
		public override string Text
		{
			get
			{
				return base.Text;
			}

			set
			{
				if (this.Core == null || this.InternalTextChanging || this.Initialization)
				{
					base.Text = value;
				}
				// Outside text goes through ValidateText, so it is parsed and committed, then
				// reformatted.
				if (base.Text != value)
				{
					base.Text = value;
					this.ValidateText();
					this.UpdateText();
				}
			}
		}
		#endregion Text

		#region SelectedText
		/// <summary>
		/// Gets or sets the value of seleted text of the <see cref="InputTextEditor"/> editor.
		/// </summary>
		public override string SelectedText
		{
			get
			{
				return base.SelectedText;
			}
			set
			{
				base.SelectedText = value;
				this.ValidateText();
			}
		}
		#endregion SelectedText

		#region OnTextChanged
		/// <summary>
		/// Handles the TextChanged event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnTextChanged(System.EventArgs e)
		{
			// Only user edits during edit mode mark the editor modified.
			if (!this.InternalTextChanging && this.EditMode)
			{
				base.Modified = true;
				this._innerModified = true;
			}

			if (!this._textChangedSuspended)
			{
				base.OnTextChanged(e);
			}
			// The byte limit is recomputed because the number of full-width characters may have
			// changed.
			this.SetMaxLength();
		}
		#endregion

		#region PreProcessMessage
		/// <summary>
		/// Controls preprocessing the messsage.
		/// </summary>
		/// <param name="m">a <see cref="Message"/>.</param>
		/// <returns><c>true</c> if the message is successfully processed the message; otherwise, the <c>false</c>.</returns>
		public override bool PreProcessMessage(ref Message m)
		{
			if (!this.IsDisposed && this.ShouldHandleEscape()
				&& m.Msg == NativeConstants.WM_KEYDOWN
				&& ((int)m.WParam) == 27
				&& Control.ModifierKeys == Keys.None)
			{
				// Escape reverts when the value differs from the snapshot, the text was edited, or
				// a null value is shown with text. Editing stops before the assignment so the
				// value is formatted, then restarts with a fresh snapshot.
				if (ValueHelpers.AreValuesDifferent(Value, this._valueBeforeEdit) || this._innerModified ||
					(ValueHelpers.IsNullOrDbNull(Value) && !string.IsNullOrEmpty(this.Text)))
				{
					this.ErrorState = false;
					if (EditMode)
					{
						this.StopEditing();
						this.Value = this._valueBeforeEdit;
						this.StartEditing(true, true);
					}

					this.SelectAll();
				}

				// With AcceptsEscape, Escape is consumed here. Otherwise it continues to the base
				// class, for example to a form's cancel button.
				if (AcceptsEscape)
				{
					return true;
				}
			}

			return base.PreProcessMessage(ref m);
		}
		#endregion

		#region OnEnabledChanged
		/// <summary>
		/// Handles the <see cref="Control.EnabledChanged"/> event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnEnabledChanged(EventArgs e)
		{
			base.OnEnabledChanged(e);
			// Any enabled change clears DisabledAfterBinding.
			this.DisabledAfterBinding = false;

			if (!this.Enabled && this.EditMode)
			{
				this.BindingLeaveFinishEditWithoutValidation();
			}
			// Re-enabled while still entered, editing restarts.
			if (this.Enabled && !this.EditMode && !this._isEnabling)
			{
				this.StartEditing(true, true);
			}
		}
		#endregion OnEnabledChanged

		#region OnEnter
		/// <summary>
		/// Handles the <see cref="Control.Enter"/> event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnEnter(EventArgs e)
		{
			base.OnEnter(e);
			this.BindingEnter();
		}
		#endregion OnEnter

		#region OnLeave
		/// <summary>
		/// Handles the <see cref="Control.Leave"/> event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnLeave(EventArgs e)
		{
			base.OnLeave(e);
			this._isEnabling = true;
		}
		#endregion OnLeave

		#region OnGotFocus
		/// <summary>
		/// Handles the <see cref="Control.GotFocus"/> event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnGotFocus(EventArgs e)
		{
			// Focus returning without an Enter event, after OnLeave set _isEnabling, still starts
			// editing.
			if (this._isEnabling)
			{
				this.BindingEnter();
			}

			base.OnGotFocus(e);

			var anc = this.TextBoxView;
			anc.OnGotFocus(e);
		}
		#endregion OnGotFocus

		#region OnValidating


		/// <summary>
		/// Raises the <see cref="Control.Validating"/> event.
		/// </summary>
		/// <param name="e">A <see cref="CancelEventArgs"/> that contains the event data.</param>
		/// <remarks>
		/// Raises the <see cref="Control.Validating"/> event and validates the data after user finishes inputting.
		/// </remarks>
		protected override void OnValidating(CancelEventArgs e)
		{
			// While the editor is disabled for lack of bound data, validation and the Validating
			// event are skipped entirely.
			if (!this.DisabledAfterBinding)
			{
				object blankValue = this._valueBeforeEdit;
				// Commit if not cancelled and we are in edit mode
				if (!e.Cancel && this.EditMode && this.InternalModified)
				{
					// A lone "-" over a zero pre-edit value is treated as a negative number being
					// started, so it is not committed. UpdateText keeps that "-" on screen for the
					// same reason.
					if (!(0.Equals(this._valueBeforeEdit) && this.Text == "-"))
					{
						if (!this.UpdateValueWithCurrentText())
						{
							// _restoreModified makes the next BindingEnter keep _innerModified, so
							// the failed text still counts as edited.
							this._restoreModified = true;
							e.Cancel = true;
						}
					}
				}

				// Cancel is captured before the Validating handlers run, so a cancel set only by a
				// handler can be told apart from a failed commit and reported as
				// PreValidationError.
				bool orgCancel = e.Cancel;

				base.OnValidating(e);

				bool bChecked = false;
				var parsedValue = this.Value;
				var errorInfo = this.Core.ErrorInfo.CreateCopy();

				if (e.Cancel && !orgCancel)
				{
					bChecked = CheckValidationResult(ErrorReason.PreValidationError, ref parsedValue, errorInfo);
				}

				if (e.Cancel)
				{
					// When focus may leave, the checked result decides the cancel and the
					// substituted value is committed. A failed commit (orgCancel) leaves bChecked
					// false, so Cancel stays set.
					if (errorInfo.CanLoseFocus)
					{
						e.Cancel = !bChecked;
						this.Value = parsedValue;
					}
					// On cancel the pre-edit snapshot is restored and the editor stays entered,
					// since focus stays here.
					this._valueBeforeEdit = blankValue;
					this._isEnabling = false;

					// Another editor hosted in the form's active C1TextBoxBase that is still
					// editing is taken out of edit mode without validation, because focus is kept
					// by this one.
					var form = base.FindForm();
					if (form != null)
					{
						var activeControl = form.ActiveControl as C1TextBoxBase;
						if (activeControl != null)
						{
							var ntxt = activeControl.Controls[0] as InputTextEditor;
							if (ntxt != null && ntxt.EditMode && ntxt != this)
							{
								ntxt.BindingLeaveFinishEditWithoutValidation();
							}
						}
					}
				}
			}
		}
		#endregion


		#region OnValidated

		/// <summary>
		/// Raises the <see cref="Control.Validated"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnValidated(EventArgs e)
		{
			if (!this.DisabledAfterBinding)
			{
				base.OnValidated(e);
				// Edit mode ends only once OnLeave has set _isEnabling, meaning focus really left.
				// A cancelled validation clears that flag and keeps editing.
				if (this._isEnabling && EditMode)
				{
					BindingLeaveFinishEditWithoutValidation();
					if (this.HideSelection)
					{
						this.UpdateSelection();
					}
				}
			}
		}
		#endregion

		#region OnReadOnlyChanged
		/// <summary>
		/// Raises the <see cref="TextBoxBase.ReadOnlyChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnReadOnlyChanged(EventArgs e)
		{
			base.OnReadOnlyChanged(e);

			if (base.ReadOnly)
			{
				if (EditMode)
				{
					this.BindingLeaveFinishEditWithoutValidation();
				}
				else
				{
					this.StopEditing();
				}
			}
			else if (this.Focused)
			{
				this.StartEditing(true, true);
			}
		}
		#endregion

		#region OnModifiedChanged
		/// <summary>
		/// Raises the <see cref="TextBoxBase.ModifiedChanged"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnModifiedChanged(EventArgs e)
		{
			this.InternalModified = this.Modified;
			base.OnModifiedChanged(e);
		}
		#endregion

		#region OnMouseEnter (Control)
		/// <summary>
		/// Raises the <see cref="Control.MouseEnter"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnMouseEnter(EventArgs e)
		{
			base.OnMouseEnter(e);

			var anc = this.TextBoxView;
			anc.OnMouseEnter(e);
		}
		#endregion OnMouseEnter (Control)

		#region OnMouseLeave (Control)
		/// <summary>
		/// Raises the <see cref="Control.MouseLeave"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);

			var anc = this.TextBoxView;
			anc.OnMouseLeave(e);

		}
		#endregion OnMouseLeave (Control)

		#region OnLostFocus

		/// <summary>
		/// Raises the <see cref="Control.LostFocus"/> event.
		/// </summary>
		/// <param name="e">Event arguments.</param>
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);

			var anc = this.TextBoxView;
			anc.OnLostFocus(e);
		}
		#endregion

		#region OnMouseWheel
		/// <summary>
		/// Handles the <see cref="Control.MouseWheel"/> event.
		/// </summary>
		/// <param name="anEvent">Event arguments.</param>
		protected override void OnMouseWheel(MouseEventArgs anEvent)
		{
			if (!this.TextBoxView.ButtonsSettings.UpDownButton.Visible || this.ReadOnly)
			{
				base.OnMouseWheel(anEvent);
				return;
			}

			// A negative wheel delta steps down and a positive one steps up, instead of scrolling.
			if (anEvent.Delta < 0)
			{
				this.Core.OnUpDownButtonClick(new UpDownButtonClickEventArgs(-1, false));
			}
			else
			{
				this.Core.OnUpDownButtonClick(new UpDownButtonClickEventArgs(1, false));
			}
		}
		#endregion

		/// <summary>
		/// Passes the message to the window procedure of the editor.
		/// </summary>
		/// <param name="m">The message.</param>
		public void RaiseWndProc(ref Message m)
		{
			this.WndProc(ref m);
		}

		/// <summary>
		/// Calls callback functions given the specified window message.
		/// </summary>
		/// <param name="m">message that indicates control events.</param>
		protected override void WndProc(ref Message m)
		{
			// Core sees every message first, including those this method handles and returns on.
			this.Core.InternalWndProc(ref m);

			switch (m.Msg)
			{
				case 0x010D:	// WM_IME_STARTCOMPOSITION 
					this.StartImeComposition();
					break;

				case 0x010E:	// WM_IME_ENDCOMPOSITION 
					this.EndImeComposition();
					break;

				case 0x0286:	// WM_IME_CHAR 
					this._imeCompositionDepth++;
					break;

				case 0x102:		// WM_CHAR 
					if (this._imeCompositionDepth > 0)
						this._imeCompositionDepth--;
					break;

				// The native paste never runs; WmPaste inserts filtered text itself.
				case 0x0302:	// WM_PASTE 
					this.WmPaste();
					return;

				case 0xC2:		// EM_REPLACESEL
					this.OnCallBackMessagePosted(ref m);
					break;

				case 0x3D:	// WM_GETOBJECT 
					// The UI Automation root request is answered with the parent's provider, so
					// automation sees the composite control rather than the inner text box.
					if (m.LParam == (IntPtr)UiaRootObjectId
						&& !base.DesignMode
						&& this.Parent is C1TextBoxBase)
					{
						var cb = (C1TextBoxBase)this.Parent;
						m.Result = System.Windows.Automation.Provider.AutomationInteropProvider.ReturnRawElementProvider(
							this.Handle, m.WParam, m.LParam, cb.UiaElement);
						return;
					}
					break;

				default:
					break;
			}

			base.WndProc(ref m);
		}

		#region IsInputKey
		/// <summary>
		/// Determines whether the specified key is a regular input key or a special key that requires preprocessing.
		/// </summary>
		/// <param name="keyData">One of the <see cref="Keys" /> values. </param>
		/// <returns>true if the specified key is a regular input key; otherwise, false.</returns>
		protected override bool IsInputKey(Keys keyData)
		{
			var anc = this.Parent as C1.Framework.IView;
			if (anc != null)
			{
				switch (keyData)
				{
					case Keys.Tab:
					case (Keys.Shift | Keys.Tab):
						if (!this.AcceptsTab)
						{
							// Without AcceptsTab, Tab is an input key if the parent view or the
							// base class claims it.
							return anc.IsInputKey(this, keyData) || base.IsInputKey(keyData);
						}
						break;

					case Keys.Enter:
						if (!this.AcceptsReturn)
						{
							// Without AcceptsReturn, Enter is an input key only when the parent
							// view does not claim it and the base class does.
							return !anc.IsInputKey(this, keyData) && base.IsInputKey(keyData);
						}
						break;

					case (Keys.Control | Keys.Enter):
						if (this.Multiline)
						{
							return true;
						}
						break;

					case Keys.Escape:
						if (this.AcceptsEscape)
						{
							return anc.IsInputKey(this, keyData) || base.IsInputKey(keyData);
						}
						break;
				}
			}

			return base.IsInputKey(keyData);
		}
		#endregion IsInputKey

		#region OnKeyDown
		/// <summary>
		/// Handler for a user press.
		/// </summary>
		/// <param name="e">KeyEventArgs.</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (this.IsDisposed)
			{
				return;
			}

			if (e.KeyData == Keys.Tab || e.KeyData == (Keys.Tab | Keys.Shift))
			{
				if (!this.AcceptsTab)
				{
					// The Tab character is suppressed so no tab is inserted, while KeyDown is
					// still raised.
					e.SuppressKeyPress = true;
				}
			}
			base.OnKeyDown(e);
			this.ProcessKeyDown(e);
		}
		#endregion OnKeyDown

		#region OnKeyPress
		/// <summary>
		/// Handles the KeyPress event.
		/// </summary>
		/// <param name="anEvent">Event arguments.</param>
		protected override void OnKeyPress(KeyPressEventArgs anEvent)
		{
			if (this.IsDisposed)
			{
				return;
			}

			// With MaxLineCount reached, Enter is swallowed. Example: limit 3 with 3 lines shown.
			if (anEvent.KeyChar == '\r' && this.CheckMaxLineCount())
			{
				anEvent.Handled = true;
				return;
			}

			this._keyBehaviour.HandleKeyPress(anEvent);

			if (anEvent.Handled)
			{
				return;
			}

			if (anEvent.KeyChar == '\t')
			{
				anEvent.Handled = this.HandleKeyPressTab();
			}

			if (!anEvent.Handled)
			{
				// Within TextSetMode, OnValueChanged only records the change; TextCommonMode
				// raises it once after the key is handled.
				this.TextSetMode();
				try
				{
					if (!this.IsDisposed)
					{
						base.OnKeyPress(anEvent);
					}

					if (!this.IsDisposed)
					{
						this.ProcessKeyPress(anEvent);
					}

					// Grid editors set by Initialize swallow Enter, Escape and Tab characters so
					// they are not typed. Shift+Enter in a multiline editor still inserts a line.
					if (!anEvent.Handled && this._keepValueForParseError)
					{
						if ((!this.Multiline || Control.ModifierKeys != Keys.Shift) && anEvent.KeyChar == '\r' ||
							(anEvent.KeyChar == '\x1b' || anEvent.KeyChar == '\t'))
						{
							anEvent.Handled = true;
						}
					}
				}
				finally
				{
					this.TextCommonMode();
				}
			}
		}

		/// <summary>
		/// Handles tab by key press.
		/// </summary>
		/// <returns>
		/// <c>true</c> if successfully handled; otherwise, <c>false</c>.
		/// </returns>
		protected virtual bool HandleKeyPressTab()
		{
			return false;
		}
		#endregion OnKeyPress

		#region OnKeyUp
		/// <summary>
		/// Handler for a user release.
		/// </summary>
		/// <param name="e">KeyEventArgs.</param>
		protected override void OnKeyUp(KeyEventArgs e)
		{
			if (this.IsDisposed)
			{
				return;
			}

			base.OnKeyUp(e);
			this.ProcessKeyUp(e);
		}
		#endregion OnKeyUp

		#region Copy/Paste

		#region MethodI
		/// <summary>
		/// Filters the text of a replace-selection message.
		/// </summary>
		/// <param name="m">The EM_REPLACESEL message.</param>
		private void OnCallBackMessagePosted(ref Message m)
		{
			// Only messages whose WParam is -1 are rewritten. The string goes through the
			// character filter, then the line and length limits.
			if ((int)m.WParam == -1)
			{
				if (!this.Focused)
				{
					this.Focus();
				}

				string text = Marshal.PtrToStringUni(m.LParam);
				text = this._keyBehaviour.FilterText(text);
				m.LParam = Marshal.StringToHGlobalUni(this.FilterClipboardText(text));
			}
		}

		/// <summary>
		/// Receives WmPaste control message.
		/// </summary>
		private void WmPaste()
		{
			System.Windows.Forms.IDataObject clipboard = System.Windows.Forms.Clipboard.GetDataObject();
			if (this.ReadOnly == false && clipboard != null)
			{
				if (!this.Focused)
				{
					this.Focus();
				}

				string out_szData = string.Empty;

				// Unicode text is preferred over ANSI text. When neither format is present, an
				// empty string is still passed on.
				if (clipboard.GetDataPresent(DataFormats.UnicodeText))
				{
					out_szData = (string)clipboard.GetData(DataFormats.UnicodeText);
				}
				else if (clipboard.GetDataPresent(DataFormats.Text))
				{
					out_szData = (string)clipboard.GetData(DataFormats.Text);
				}

				out_szData = this._keyBehaviour.FilterText(out_szData);

				this.SetClipboardText(out_szData);
			}
		}


		/// <summary>
		/// Sets proper text to the clipboard. 
		/// </summary>
		/// <param name="clipboardText">Text to be set to the clipboard.</param>
		/// <remarks>
		/// Overridden by derived classes.
		/// </remarks>
		protected virtual void SetClipboardText(string clipboardText)
		{
			if (this.IsSetTextPaste())
			{
				this.SetTextByEnterChar(clipboardText);
				return;
			}
			else
			{
				base.SelectedText = this.FilterClipboardText(clipboardText);
			}
		}

		/// <summary>
		/// Indicates whether Paste is executed by sending characters.
		/// </summary>
		/// <returns><c>true</c> when pasting sends characters; otherwise, <c>false</c>.</returns>
		protected virtual bool IsSetTextPaste()
		{
			// Non-string types paste by simulated typing, so each character goes through normal
			// key handling. Strings replace the selection directly after filtering.
			return this.DataType != typeof(string);
		}

		/// <summary>
		/// Pastes the text by sending character messages.
		/// </summary>
		/// <param name="text">The pasting text.</param>
		protected virtual void SetTextByEnterChar(string text)
		{
			// textChanged compares against the pasted string, not the resulting text. TextChanged
			// is raised once after the whole paste instead of once per character.
			bool textChanged = base.Text != text;

			if (text != null)
			{
				if (!this.Focused)
				{
					this.BindingEnter();
				}

				this._textChangedSuspended = true;
				this.HandleSettingText();
				try
				{
					for (int i = 0; i < text.Length; i++)
					{
						int c = text[i];
						// '\r' is skipped, so a CRLF pair arrives as a single LF.
						if (c != '\r')
						{
							Message m = Message.Create(this.Handle, NativeConstants.WM_CHAR, new IntPtr(c), (IntPtr)0);
							// Characters go to base.WndProc, bypassing this class's WndProc, so
							// Core.InternalWndProc and the IME counter do not see them.
							base.WndProc(ref m);
						}
					}
				}
				finally
				{
					this.HandleSetText();
					this._textChangedSuspended = false;
				}

				if (textChanged)
				{
					base.OnTextChanged(new EventArgs());
				}
			}
		}

		/// <summary>
		/// Provides the necessary work before calling the SetTextByEnterChar method.
		/// </summary>
		protected virtual void HandleSettingText()
		{
		}

		/// <summary>
		/// Provides the necessary work after calling the SetTextByEnterChar method.
		/// </summary>
		protected virtual void HandleSetText()
		{
		}

		/// <summary>
		/// Trims pasted text to the line and length limits of the editor.
		/// </summary>
		/// <param name="text">The pasted text.</param>
		/// <returns>The text that fits.</returns>
		private string FilterClipboardText(string text)
		{
			int nIndex = text.IndexOf(System.Environment.NewLine);
			// A single-line editor keeps only the text before the first newline.
			if (!this.Multiline && nIndex != -1)
			{   // Skip after Return KeyCode (when only 1 line)
				text = text.Substring(0, nIndex);
			}

			// When MaxLength is 0, the pasted text is not trimmed for length.
			if (this.MaxLength > 0)
			{
				int textLen = this.Text.Length;
				int selTextLen = this.SelectedText.Length;
				
				// Room is MaxLength minus the current length plus the selection it replaces. In
				// Byte unit display widths are used instead. Example: MaxLength 10, width 6,
				// selected width 2 leaves 6.
				int numLeft = TextWidthHelper.GetDisplayWidthRange(text, 0, this.MaxLength - textLen + selTextLen);

				if (this.MaxLengthUnit == LengthUnit.Byte)
				{
					textLen = TextWidthHelper.GetDisplayWidth(this.Text);
					selTextLen = TextWidthHelper.GetDisplayWidth(this.SelectedText);
					numLeft = this.MaxLength - textLen + selTextLen;
				}
				text = TextWidthHelper.TruncateToWidth(text, numLeft);
			}
			return text;
		}
		#endregion MethodI

		#endregion

	}
}
