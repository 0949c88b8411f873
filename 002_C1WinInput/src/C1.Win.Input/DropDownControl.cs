using System;
using System.ComponentModel;
using System.Collections;
using System.Windows.Forms;
using C1.Util.Licensing;
namespace C1.Win.Input
{
	/// <summary>
	/// Represents a drop-down control for custom control that hosted on drop down.
	/// </summary>
	[C1.Win.Input.Localization.C1Description("C1DropDownControl", "Represents a drop-down control for custom control that hosted on drop down.")]
	[System.ComponentModel.ToolboxItem(true)]
	[System.Drawing.ToolboxBitmapAttribute(typeof(C1DropDownControl), "C1DropDownControl.png")]	
	[Designer("C1.Win.Input.Design.C1DropDownControlDesigner")]
	public class C1DropDownControl : C1.Win.Input.Base.C1DropDownEditorBase,
		IInputEditor
		, IEmbeddedEditor
		, ElementOwner
	{
		private Control _control;
		/// <summary>
		/// Creates the drop down forms.
		/// </summary>
		/// <returns>A new instance of <see cref="IDropDownForm"/>.</returns>
		protected override C1.Framework.IDropDownForm CreateDropDownForm()
		{
			// Each new form takes the hosted control. The control must be made visible here
			// because the Control setter hides it while no form exists.
			DropDownForm form = new DropDownForm(this);
			form.Control = _control;
			if (_control != null)
				_control.Visible = true;
			return form;
		}

		internal DropDownForm OwnerForm { get { return Form as DropDownForm; } }

		/// <summary>
		/// Initializes a new instance of the <see cref="C1DropDownControl"/> class.
		/// </summary>
		public C1DropDownControl() : base(new DropDownEditorSettings())
		{
            ProviderInfo.Validate(typeof(C1DropDownControl), this);
			InitilizeView(new C1.Win.Input.Base.Views.DropDownEditorViewBase(null));
            ApplyStyle();
		}
		/// <summary>
		/// Gets or sets the styles of the <see cref="C1DropDownControl"/>.
		/// </summary>
		[C1.Win.Input.Localization.C1Category("Appearance")]
		[C1.Win.Input.Localization.C1Description("C1DropDownControl.Styles", "The C1DropDownControl styles.")]
		[TypeConverter(typeof(ExpandableObjectConverter))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]		
		public C1.Win.Input.Styles.DropDownControlStyles Styles
		{
			get
			{
				// This is null when the current theme is not DropDownControlStyles, and Initialize
				// would then fail on its first line.
				return ThemeProvider.CurrentTheme as C1.Win.Input.Styles.DropDownControlStyles;
			}
			set
			{
				// The given styles are copied into the current theme object rather than replacing
				// it. Copying the theme onto itself is skipped.
				if (ThemeProvider.CurrentTheme != value)
				{
					ThemeProvider.CurrentTheme.Copy(value);
				}
			}
		}

		/// <summary>
		/// Gets or sets the control that hosted on drop down form.
		/// </summary>
		[C1.Win.Input.Localization.C1Category("Behavior")]
		[C1.Win.Input.Localization.C1Description("C1DropDownControl.Control", "The control that hosted on drop down form.")]
		[DefaultValue(null)]
		public Control Control
		{
			get
			{
				return _control;
			}
			set
			{
				// Assigning the same instance again does nothing, so visibility is not touched.
				if (_control != value)
				{
					_control = value;
					// With a live form, the new control moves into it and is shown at once.
					// Otherwise it stays hidden until CreateDropDownForm hosts it.
					if (HasDropDownForm)
					{
						DropDownForm form = Form as DropDownForm;
						if (form != null)
						{
							form.Control = value;
							if (_control != null)
								_control.Visible = true;
							return;
						}
					}
					if (_control != null)
						_control.Visible = false;
				}
			}
		}

		/// <summary>
		/// Initializes this editor for use inside the VS designer.
		/// </summary>
		/// <param name="value">Current property value.</param>
		/// <param name="attrs">Attributes supplied by the control developer.</param>
		[EditorBrowsable(EditorBrowsableState.Never)]
		public override void Initialize(object value, IDictionary attrs)
		{
			// The border is always cleared. The other style values change only for keys present in
			// attrs, and each value must have the cast type.
			this.Styles.Border = C1.Framework.Thickness.Empty;
			
			if (attrs.Contains("BackColor"))
			{
				this.Styles.Default.BackColor = (System.Drawing.Color)attrs["BackColor"];
			}
			if (attrs.Contains("ForeColor"))
			{
				this.Styles.Default.ForeColor = (System.Drawing.Color)attrs["ForeColor"];
			}
			if (attrs.Contains("Font"))
			{
				this.Styles.Font = (System.Drawing.Font)attrs["Font"];
			}

			
			// The styles are set before the base call receives the value and attributes.
			base.Initialize(value, attrs);
		}

		C1.Win.Themes.BaseStyle IInputEditor.GetStyles()
		{
			return this.Styles;
		}

        /// <summary>
        /// Creates the UIA control
        /// </summary>
        protected override UIAutomation.UiaControl CreateUiaControl()
        {
            return new DropDownEditorProvider(this);
        }
    }
}
