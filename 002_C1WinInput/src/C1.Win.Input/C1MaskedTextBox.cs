using System;
using System.ComponentModel;
using System.Drawing;
using C1.Win.Input.Localization;

namespace C1.Win.Input
{
	/// <summary>
	/// Represents a Windows textbox control with a mask to distinguish between proper and improper user input.
	/// </summary>
	[C1Description("C1MaskedTextBox", "Represents a Windows textbox control with a mask to distinguish between proper and improper user input."), ToolboxItem(true)]
	[ToolboxBitmap(typeof(C1MaskedTextBox), "C1MaskedTextBox.png")]
	[Designer("C1.Win.Input.Design.C1MaskedTextBoxDesigner")]
	public class C1MaskedTextBox : Base.C1TextBoxBase, IMaskedTextBoxHost, IMaskInputControl, IInputEditor, IEmbeddedEditor
	{
		private readonly MaskedTextEditor _editor;
		private readonly Base.Views.ITextBoxBaseView _template;

		public C1MaskedTextBox() : base(new MaskedTextBoxRenderer())
		{
			C1.Util.Licensing.ProviderInfo.b(typeof(C1MaskedTextBox), this);

			MaskInfo = new C1.Win.Input.Formating.MaskInfo(this, false);

			_template = new TextBoxEditor();
			Template(_template);
			// "as" yields null if InputEditor is not a MaskedTextEditor. EditMask and the host
			// callbacks dereference _editor without a check, so they rely on Template having
			// installed a MaskedTextEditor.
			_editor = InputEditor as MaskedTextEditor;
			ApplyStyle();
		}

		/// <summary>
		/// Gets the instance of the <see cref="TextBoxStyles"/> used by this editor, which
		/// defines the appearance of the editor.
		/// </summary>
		/// <remarks>
		/// The type of style depends on the type of themes assigned to the control. Key style tags are
		/// the keys to properties of the style.
		/// </remarks>
		[C1Category("Appearance")]
		[C1Description("C1MaskedTextBox.Styles", "The C1MaskedTextBox styles.")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public Styles.TextBoxStyles Styles
		{
			get
			{
				// This returns null when the current theme is not a TextBoxStyles.
				return ThemeProvider.CurrentTheme as Styles.TextBoxStyles;
			}
			set
			{ 
				// The setter copies values into the current theme instead of replacing it, so the
				// getter keeps returning the same instance. Copying is skipped when the same
				// object is assigned back.
				if (ThemeProvider.CurrentTheme != value)
				{
					ThemeProvider.CurrentTheme.Copy(value);
				}
			}
		}
		#region Mask editing support
		/// <summary>
		/// Gets the settings of edit mask.
		/// </summary>
		[C1Category("Format")]
		[C1Description("C1MaskedTextBox.MaskInfo", "The settings of edit mask.")]
		[DesignerSerializationVisibility (DesignerSerializationVisibility.Content)]
		public C1.Win.Input.Formating.MaskInfo MaskInfo { get; }

		protected bool ShouldSerializeMaskInfo()
		{
			return ObjectConversions.HasSerializableValues(MaskInfo);
		}

		protected void ResetMaskInfo()
		{
			MaskInfo.Reset();
		}

		/// <summary>
		/// The value indicating whether the next control should be focused
		/// when the last symbol of the mask is typed.
		/// </summary>
		[C1Category("Behavior")]
		[C1Description("C1MaskedTextBox.ExitOnLastChar", "Determines if the next control in the tab order receives the focus as soon as the control is filled at the last character.")]
		[DefaultValue(false)]
		public bool ExitOnLastChar
		{
			get { return MaskInfo.AutoTabWhenFilled; }
			set { MaskInfo.AutoTabWhenFilled = value; }
		}

		/// <summary>
		/// The edit mask restricting user input.
		/// </summary>
		[C1Category("Format")]
		[C1Description("C1MaskedTextBox.EditMask", "The edit mask string restricting user input.")]
		[DefaultValue(null)]
		public string EditMask
		{
			set
			{
				MaskInfo.EditMask = value;
				// This re-renders the current text under the new mask.
				_editor.UpdateText();
			}
			get
			{
				return MaskInfo.EditMask;
			}
		}

		protected override void OnDataTypeChanged(EventArgs e)
		{
			base.OnDataTypeChanged(e);
			// MaskInfo is only assigned in this class's constructor body, so a call from the base
			// constructor would see null. The null-conditional skips it then.
			MaskInfo?.ObjectDataTypeChanged();
		}

		#endregion

		#region Editor support

		int IMaskedTextBoxHost.GetMaxTextLength()
		{
			// MaxLength of zero or less means no limit. For example, 0 yields int.MaxValue and 20
			// yields 20.
			return MaxLength <= 0 ? int.MaxValue : MaxLength;
		}

		void IMaskedTextBoxHost.Select(int start, int length)
		{
			Select(start, length);
			ScrollToCaret();
		}

		string IMaskedTextBoxHost.GetErrorMessage()
		{
			return ErrorInfo.ErrorMessage;
		}

		void IMaskedTextBoxHost.SetErrorMessage(string value)
		{
			_editor.SetErrorMessage(value);
		}

		bool IMaskedTextBoxHost.IsFocused()
		{
			return true;
		}

		void IMaskedTextBoxHost.UpdateUIState()
		{
			Invalidate();
		}

		void IMaskedTextBoxHost.SetText(string value)
		{
			_editor.SetText(value);
		}

		void IMaskedTextBoxHost.OnValueChanged()
		{
			// Modified is set before the event is raised, so handlers already see it as true.
			Modified = true;
			OnValueChanged(EventArgs.Empty);
		}

		void IMaskedTextBoxHost.TabToNextControl(bool forward, bool auto)
		{
			_editor.TabToNextControl(forward, auto);
		}
		#endregion
		/// <summary>
		/// This method can be called within your implementation of InitializeComponent to set up the various display settings.
		/// This method is not intended to be accessed from user code. Instead, it is called by code in InitializeComponent.
		/// </summary>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Initialize(object value, System.Collections.IDictionary attrs)
		{
			this.Styles.Border = C1.Framework.Thickness.Empty;
			if (attrs.Contains("BackColor"))
			{
				// An entry of the wrong type throws InvalidCastException.
				this.Styles.Default.BackColor = (Color)attrs["BackColor"];
			}
			if (attrs.Contains("ForeColor"))
			{
				this.Styles.Default.ForeColor = (Color)attrs["ForeColor"];
			}
			if (attrs.Contains("Font"))
			{
				this.Styles.Font = (System.Drawing.Font)attrs["Font"];
			}
			// The base runs after the style values are applied.
			base.Initialize(value, attrs);
		}

		C1.Win.Themes.BaseStyle IInputEditor.GetStyles()
		{
			return this.Styles;
		}

		void IMaskedTextBoxHost.Update()
		{
			// Control.Update repaints invalidated areas synchronously.
			base.Update();
		}
	}
}
