using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Input;
using C1.Framework;
using C1.Win.Input.Localization;
using System.Drawing.Design;
using System.Collections.ObjectModel;
using C1.Win.Input.Base.Views;
using C1.Win.Input.Base;
using C1.Win.Input.UIAutomation;
using C1.Win.Input.Styles;

namespace C1.Win.Input.Base
{
	#region ** C1DropDownControlBase
	/// <summary>
	/// Defines the base control for C1 input controls that use dropdown.
	/// </summary>
	[ToolboxItem(false)]
	public abstract class C1DropDownControlBase : C1InputHost, IDropDownOwner, IDropDownControlBase, IDropDownHost
	{
		#region ** fields
		private bool _useDefaultWidth;
		private int _width;
		private IDropDownForm _form;
		private readonly DropDownHelper _dropDownHelper;
		/// <summary>
		/// UTC ticks of the last dropdown close; 0 until the first close.
		/// </summary>
		private long			_lastclosed;
		private IDropDownControlViewBase _view;
		/// <summary>
		/// Always this instance. Members call the explicit IDropDownOwner implementation through
		/// this field.
		/// </summary>
		private readonly IDropDownOwner _owner;
		private readonly IconBinding _iconController;
		#endregion

		#region ** ctor, dtor
		/// <summary>
		/// Initializes a new instance of the <see cref="C1.Win.Input.Base.C1DropDownControlBase"/> class.
		/// </summary>
		/// <param name="themeProvider"></param>
		protected C1DropDownControlBase(Themes.BaseThemeProvider themeProvider) : base(themeProvider)
		{
			// define fields
			_useDefaultWidth = true;

			// define controller
			AutoSize = true;
			SetAutoSizeMode(AutoSizeMode.GrowAndShrink);
			base.ResizeRedraw = true;

			_owner = this;
			_dropDownHelper = new DropDownHelper(this);
			_iconController = new IconBinding();
			_iconController.IconChanged += IconController_IconChanged;
			_iconController.Invalidated += IconController_IconRefreshRequired;
		}

		/// <summary>
		/// ApplyStyle, ExtraIcons, ButtonsSettings and others read _view without a null check, so
		/// derived classes must call this before those members are used. Any previous view is
		/// disposed first.
		/// </summary>
		protected virtual void InitilizeView(IDropDownControlViewBase view)
		{
			// dispose old view
			(_view as IDisposable)?.Dispose();

			// set new view
			_view = view;
			Element = (Element)_view;
			_view.UpDownButtonClick += _View_UpDownButtonClick;
			_view.ModalButtonClick += _View_ModalButtonClick;
			_view.CustomButtonClick += _View_CustomButtonClick;
			_view.DropDownButtonClick += _View_DropDownButtonClick;
		}
		/// <summary>
		/// Disposes <see cref="C1.Win.Input.Base.C1DropDownControlBase"/> object and clears memory.
		/// </summary>
		/// <param name="disposing">Indicates whether to dispose managaed recourses.</param>
		protected override void Dispose(bool disposing)
		{
			if (IsDisposed) return;

			if (disposing)
			{
				// destroy form
				DestroyForm();

				// do cleaning...
				_iconController.Dispose();
				(_view as IDisposable)?.Dispose();
				_dropDownHelper.Dispose();
			}

			base.Dispose(disposing);
		}
		/// <summary>
		/// Gets the dropdown owner of the control.
		/// </summary>
		internal IDropDownOwner OwnerInterface
		{
			get { return _owner; }
		}

		internal IDropDownControlViewBase DropDownView
		{
			get { return _view; }
		}

		internal bool HasDropDownForm
		{
			get { return _form != null; }
		}
		#endregion

		#region ** dropdown form
		/// <summary>
		/// Gets the control's <see cref="C1.Framework.IDropDownForm"/>.
		/// </summary>
		/// <value>The <see cref="C1.Framework.IDropDownForm"/> class that is used a form in the control.</value>
		protected IDropDownForm Form
		{
			get
			{
				// The form is created on first access. DroppedDown's getter reads _form directly,
				// so checking state never creates a form.
				if (_form == null)
					_form = CreateDropDownForm();

				return _form;
			}
		}
		/// <summary>
		/// Creates a 'dropdown form' object.
		/// </summary>
		/// <returns>An instance of <see cref="C1.Framework.IDropDownForm"/> that is declared in the control.</returns>
		protected abstract IDropDownForm CreateDropDownForm();
		#endregion

		#region ** handlers
		private void IconController_IconChanged(object sender, IconHolder e)
		{
			UpdateIcon();
		}

		private void IconController_IconRefreshRequired(object sender, EventArgs e)
		{
			Invalidate();
		}

		private void _View_DropDownButtonClick(object sender, EventArgs e)
		{
			OnDropDownButtonClick(e);
			DropDownClicked();
		}

		private void _View_CustomButtonClick(object sender, EventArgs e)
		{
			OnCustomButtonClick(e);
		}

		private void _View_ModalButtonClick(object sender, EventArgs e)
		{
			OnModalButtonClick(e);
		}

		private void _View_UpDownButtonClick(object sender, UpDownButtonClickEventArgs e)
		{
			OnUpDownButtonClick(e);
		}
		#endregion

		#region ** dropdown
		/// <summary>
		/// Opens the dropdown form using a default implementation.
		/// </summary>
		protected virtual void DropDownFormOpening()
		{
			// show form
			_view.IsDroppedDown = true;
			// Style and DPI are applied on every open, so theme or DPI changes since the last open
			// take effect.
			Form.ApplyStyle(ThemeProvider.CurrentTheme, DeviceDpi);
			Form.OpenForm();
		}

		/// <summary>
		/// Occurs when a user click on a dropdown button.
		/// </summary>
		protected virtual void DropDownClicked()
		{
			if (DroppedDown)
			{
				DroppedDown = false;
				return;
			}

			// The window is 15 × 10,000,000 × 0.01 = 1,500,000 ticks, which is 150 ms. A click
			// this soon after a close is ignored so the same click does not reopen the dropdown.
			// Abs also covers a clock that moved backwards.
			if (Math.Abs(DateTime.UtcNow.Ticks - _lastclosed) <= (15 * TimeSpan.TicksPerSecond) * .01f)
				return; // ignore mouse down on button if combo is dropping over the button 

			DroppedDown = true;
		}

		/// <summary>
		/// When overridden in a derived class, posts changes that were made to a
		/// <see cref="C1.Framework.IDropDownForm"/> from its current control.
		/// </summary>
		/// <param name="clickedElement">The element that was clicked.</param>
		protected virtual void OnPostChanges(Element clickedElement)
		{
		}
		#endregion

		#region ** rendering
		/// <summary>
		/// Updates the control icons.
		/// </summary>
		protected virtual void UpdateIcon()
		{
			if (IsDisposed||_view==null) return;

			_view.Icon = _iconController.Icon;
		}

		/// <summary>
		/// Destroy form.
		/// </summary>
		protected virtual void DestroyForm()
		{
			if (_form != null)
			{
				// The form is closed before it is disposed.
				_form.Close();
				_form.Dispose();
			}
		}
		#endregion

		#region ** overrides
		/// <summary>
		/// Gets or sets a value indicating whether the control is automatically resized.
		/// </summary>
		[Browsable(true), EditorBrowsable(EditorBrowsableState.Always), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), DefaultValue(true)]
		public override bool AutoSize
		{
			get { return base.AutoSize; }
			set { base.AutoSize = value; }
		}

		/// <summary>
		/// Control's foreground color.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override Color ForeColor
		{
			get { return base.ForeColor; }
			set
			{
				base.ForeColor = value;
				TextBoxStyles style = ThemeProvider.CurrentTheme as TextBoxStyles;
				if (style != null)
					style.Default.ForeColor = value;
			}
		}

		/// <summary>
		/// Control's background color.
		/// </summary>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public override Color BackColor
		{
			get { return base.BackColor; }
			set
			{
				base.BackColor = value;
				TextBoxStyles style = ThemeProvider.CurrentTheme as TextBoxStyles;
				if (style != null)
					style.Default.BackColor = value;
			}
		}

		/// <summary>
		/// Occurs when a key is pressed while the editor has focus.
		/// </summary>
		/// <param name="e"><see cref="System.Windows.Forms.KeyEventArgs"/> that contains the event data.</param>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			if (!e.Handled && e.KeyCode == Keys.F4)
			{
				DroppedDown = !DroppedDown;
				e.Handled = true;
			}

			base.OnKeyDown(e);
		}

		/// <summary>
		/// Occurs when the <see cref="System.Windows.Forms.Control.Visible" /> property value changes.
		/// </summary>
		/// <param name="e">An <see cref="System.EventArgs" /> that contains the event data.</param>
		protected override void OnVisibleChanged(EventArgs e)
		{
			base.OnVisibleChanged(e);
			// Hiding the control also closes its dropdown.
			if (!Visible)
				DroppedDown = false;
		}

		/// <summary>
		/// Called when the style is applied to the control.
		/// </summary>
		protected override void ApplyStyle()
		{
			// apply form style
			_view.ApplyStyle(ThemeProvider.CurrentTheme);

			// apply margins
			InputStyles style = ThemeProvider.CurrentTheme as InputStyles;
			if (style != null)
				SetBaseMargin(ThicknessExtensions.ToPadding(style.Margins));

		}

		/// <summary>
		/// Gives the focus to the text editor (a click on the drop-down button focuses the control): keys reach the editor, not the form's dialog keys.
		/// </summary>
		protected override void OnGotFocus(EventArgs e)
		{
			if (HostedControl != null && HostedControl.CanFocus && !HostedControl.Focused)
				HostedControl.Focus();
			base.OnGotFocus(e);
		}

		/// <summary>
		/// Occurs when the input focus of the editor is lost.
		/// </summary>
		/// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
		protected override void OnLostFocus(EventArgs e)
		{
			base.OnLostFocus(e);

			// The dropdown closes only for a non-focusable form, and only when the editor has also
			// lost focus. A focusable form takes focus while in use, so closing it here would
			// close it on every interaction.
			if (_form != null && !_form.Focusable && HostedControl != null && !HostedControl.Focused)
			{
				DroppedDown = false;
			}
		}
		#endregion

		#region ** Accessibility
		/// <summary>
		/// Returns a new instance of the <see cref="System.Windows.Forms.AccessibleObject"/> class for accessibility.
		/// </summary>
		/// <returns>An instance of the <see cref="System.Windows.Forms.AccessibleObject"/> class.</returns>
		protected override AccessibleObject CreateAccessibilityInstance()
		{
			return new DropDownControlAccessibleObject(this);
		}
		#endregion

		#region ** properties
		/// <summary>
		/// Gets or sets the member of the data source object to which the control is bound.
		/// </summary>
		[C1Category("Data"), C1Description("C1CheckBox.DataMember", "The member of the data source object to which the control is bound.")]
		[DefaultValue("")]
		[Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design.Core", typeof(UITypeEditor))]
		[MergableProperty(false)]
		public abstract string DataMember
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets the data source object to which the control is bound.
		/// </summary>
		[C1Category("Data"), C1Description("C1CheckBox.DataSource", "The data source object to which the control is bound.")]
		[DefaultValue(null)]
		[TypeConverter(typeof(DataSourceConverter))]
		[RefreshProperties(RefreshProperties.Repaint)]
		[MergableProperty(false)]
		public abstract object DataSource
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets AutoOpen property.
		/// </summary>
		/// <value>Indicating whether to open the drop down control when the control receives the focus.</value>
		[DefaultValue(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), C1Description("C1DropDownControlBase.AutoOpen", "Indicating whether to open the drop down control when the control receives the focus.")]
		public bool AutoOpen
		{
			get;
			set;
		}

		/// <summary>
		/// Gets or sets a value indicating whether a static <see cref="C1.Framework.DropDownAlignment"/> property. 
		/// </summary>
		/// <value>The alignment of the drop down form relative to the control.</value>
		[DefaultValue(DropDownAlignment.Left), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), C1Description("C1DropDownControlBase.DropDownAlign", "The alignment of the drop down form relative to the control.")]
		public DropDownAlignment DropDownAlign { get; set; }

		/// <summary>
		/// Gets or sets a value indicating whether the drop-down portion of the control is visible or hidden.
		/// </summary>
		/// <value>A boolean value where true indicates that the drop down window is visible and false
		/// indicates that the drop down window is hidden.</value>
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden), Browsable(false)]
		public bool DroppedDown
		{
			get { return _form != null && _form.Visible; }
			set
			{
				// show dropdown form
				if (value)
				{
					// Reading Form creates the form if needed. Opening a form that is disposed or
					// already visible does nothing.
					if (Form.IsDisposed || Form.Visible)
						return;

					// fire opening event
					CancelEventArgs arg = new CancelEventArgs();
					// Handlers can cancel before any state changes.
					OnDropDownOpening(arg);
					if (arg.Cancel)
						return;

					// default behavior
					DropDownFormOpening();

					// If opening produced no form, the owner is handled as closed. The view's
					// dropped-down flag is reset and DropDownClosed is raised, so state stays
					// consistent.
					if (_form == null)
					{
						OwnerInterface.HandleDropDownClosed();
						return;
					}
				}
				else
				{
					// close dropdown form
					if (OwnerInterface != null && !OwnerInterface.IsClosing)
					{
						if (_form != null && _form.Visible)
							_form.CloseForm();
					}
				}
			}
		}

		/// <summary>
		/// Gets or sets DropDownWidth property. 
		/// </summary>
		/// <value>The width of the drop down form.</value>
		[C1Category("Appearance"), C1Description("C1DropDownControlBase.DropDownWidth", "The width of the drop down form.")]
		public virtual int DropDownWidth
		{
			get
			{
				// The width follows the control's Width until a different value is set. Example:
				// with Width 120, setting 120 keeps following, while setting 200 stays 200 even
				// after a resize.
				if (_useDefaultWidth)
					return Width;

				return _width;
			}
			set
			{
				_width = value;
				// Setting a value equal to the current Width never clears the flag. Only
				// ResetDropDownWidth sets it back.
				if (!_width.Equals(Width))
					_useDefaultWidth = false;
			}
		}

		/// <summary>
		/// Determines whether DropDownWidth should be persisted.
		/// </summary>
		/// <returns><b>true</b> if DropDownWidth that should be persisted; otherwise, <b>false</b>.</returns>
		protected virtual bool ShouldSerializeDropDownWidth()
		{
			// Only a width that differs from the control's Width is persisted.
			return !DropDownWidth.Equals(Width);
		}

		/// <summary>
		/// Reset DropDownWidth to default value when designer reset DropDownWidth.
		/// </summary>
		protected virtual void ResetDropDownWidth()
		{
			DropDownWidth = Width;
			// The flag is set after the assignment, so the width follows Width again whatever the
			// setter decided.
			_useDefaultWidth = true;
		}

		/// <summary>
		/// Gets or sets GapHeight property. 
		/// </summary>
		/// <value>The distance in pixels between the control edge and the dropdown.</value>
		[C1Category("Appearance"), C1Description("C1DropDownControlBase.GapHeight", "The distance in pixels between the control edge and the dropdown."), DefaultValue(0)]
		public int GapHeight { get; set; }

		/// <summary>
		/// Gets or sets the C1Icon displayed on the control.
		/// </summary>
		/// <value>The C1Icon that is displayed on a drop down control.</value>
		[C1Category("Appearance"), C1Description("C1DropDownControlBase.Icon", "The C1Icon that is displayed on a drop down control."), DefaultValue(null)]
		public C1Icon Icon
		{
			get { return _iconController.Icon; }
			set { _iconController.Icon = value; }
		}
		/// <summary>
		/// Gets the editor extra Icons.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ObservableCollection<C1Icon> ExtraIcons
		{
			get { return _view.ExtraIcons; }
		}
		/// <summary>
		/// Specifies the position of the image that appears on the editor.
		/// </summary>
		/// <value>The alignment of the image.</value>
		[C1Category("Appearance"), C1Description("C1TextBox.ImageAlign", "The alignment of the image.")]
		[DefaultValue(ContentAlignment.MiddleCenter)]
		public ContentAlignment ImageAlign
		{
			get { return _view.ImageAlign; }
			set { _view.ImageAlign = value; }
		}

		/// <summary>
		/// Gets or sets the DefaultIconSize property.
		/// </summary>
		/// <value>The default icon size of control.</value>
		[C1Category("Appearance"), C1Description("C1ButtonBase.DefaultIconSize", "The default icon size of control.")]
		[DefaultValue(typeof(Size), "16, 16")]
		public Size DefaultIconSize
		{
			get { return _iconController.ImageSize; }
			set { _iconController.ImageSize = value; }
		}

		/// <summary>
		/// Gets or sets the image displayed on the control.
		/// </summary>
		/// <value>The image that is displayed on a drop down control.</value>
		[C1Category("Appearance"), C1Description("C1DropDown.Image", "The image that is displayed on a drop down control."), DefaultValue(null)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public Image Image
		{
			get { return _iconController.Image; }
			set { _iconController.Image = value; }
		}

		/// <summary>
		/// Gets or sets the image list index of the image displayed on the control.
		/// </summary>
		/// <value>The image list index value of the image displayed n a drop down control.</value>
		[C1Category("Appearance"), C1Description("C1DropDown.Image", "The image list index value of the image displayed n a drop down control."), DefaultValue(-1)]
		[Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design.Core", typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[TypeConverter(typeof(ImageIndexConverter))]
		[RefreshProperties(RefreshProperties.Repaint)]
		public int ImageIndex
		{
			get { return _iconController.ImageIndex; }
			set { _iconController.ImageIndex = value; }
		}

		/// <summary>
		/// Gets or sets the key accessor for the image in the <see cref="ImageList"/> property.
		/// </summary>
		/// <value>The key accessor for the image in the ImageList property.</value>
		[C1Category("Appearance"), C1Description("C1ButtonBase.ImageKey", "The key accessor for the image in the ImageList property."), DefaultValue("")]
		[Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design.Core", typeof(UITypeEditor))]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		[TypeConverter(typeof(ImageKeyConverter))]
		[RefreshProperties(RefreshProperties.Repaint)]
		public string ImageKey
		{
			get { return _iconController.ImageKey; }
			set { _iconController.ImageKey = value; }
		}

		/// <summary>
		/// Gets or sets the images displayed on the control.
		/// </summary>
		/// <value>The ImageList that contains the Image displayed on a drop down control.</value>
		[C1Category("Appearance"), C1Description("C1DropDown.ImageList", "The ImageList that contains the Image displayed on a drop down control."), DefaultValue(null)]
		[RefreshProperties(RefreshProperties.Repaint)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ImageList ImageList
		{
			get { return _iconController.ImageList; }
			set { _iconController.ImageList = value; }
		}

		/// <summary>
		/// Gets the properties of the buttons.
		/// </summary>
		[C1Category("Behavior"), C1Description("C1TextBox.ButtonsSettings", "The properties of buttons.")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
		public ButtonsSettings ButtonsSettings
		{
			get { return _view.ButtonsSettings; }
		}

		/// <summary>
		/// Determine whether ButtonsSetting should be serialize.
		/// </summary>
		protected bool ShouldSerializeButtonsSettings()
		{
			return ButtonsSettings.ShouldSerialize();
		}

		/// <summary>
		/// Reset ButtonsSetting.
		/// </summary>
		protected void ResetButtonsSettings()
		{
			ButtonsSettings.Reset();
		}
		#endregion

		#region ** Events
		/// <summary>
		/// Occurs before the dropdown is opened.
		/// </summary>
		[C1Category("Action"), C1Description("C1DropDownControlBase.DropDownOpening", "Occurs before the dropdown is opened.")]
		public event CancelEventHandler DropDownOpening;
		/// <summary>
		/// Raises the <see cref="C1DropDownControlBase.DropDownOpening"/> event.
		/// </summary>
		/// <param name="e">A <see cref="System.ComponentModel.CancelEventArgs"/> that contains the event data.</param>
		protected virtual void OnDropDownOpening(CancelEventArgs e)
		{
			DropDownOpening?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs after the dropdown is opened.
		/// </summary>
		[C1Category("Action"), C1Description("C1DropDownControlBase.DropDownOpened", "Occurs after the dropdown is opened.")]
		public event EventHandler DropDownOpened;
		/// <summary>
		/// Raises the <see cref="C1DropDownControlBase.DropDownOpened"/> event.
		/// </summary>
		/// <param name="e">A <see cref="System.EventArgs"/> that contains the event data.</param>
		protected virtual void OnDropDownOpened(EventArgs e)
		{
			DropDownOpened?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when the dropdown has been closed.
		/// </summary>
		[C1Category("Action"), C1Description("C1DropDownControlBase.DropDownClosed", "Occurs when the dropdown has been closed.")]
		public event EventHandler DropDownClosed;
		/// <summary>
		/// Raises the <see cref="C1DropDownControlBase.DropDownClosed"/> event.
		/// </summary>
		/// <param name="e">A <see cref="System.EventArgs" /> that contains the event data.</param>
		protected virtual void OnDropDownClosed(EventArgs e)
		{
			DropDownClosed?.Invoke(this, e);
		}

		/// <summary>
		/// Occurs when a UpDownButtonClick event occurs.
		/// </summary>
		[C1Category("Action"), C1Description("C1DropDownControl.UpDownButtonClick", "Occurs when Up or Down buttons are clicked.")]
		public event EventHandler<UpDownButtonClickEventArgs> UpDownButtonClick;
		/// <summary>
		/// Raises the <see cref="UpDownButtonClick"/> event.
		/// </summary>
		/// <param name="e">An <see cref="UpDownButtonClickEventArgs"/> that contains the event data.</param>
		protected virtual void OnUpDownButtonClick(UpDownButtonClickEventArgs e)
		{
			UpDownButtonClick?.Invoke(this, e);
		}
		/// <summary>
		/// Occurs when a ModalButtonClick event occurs.
		/// </summary>
		[C1Category("Action"), C1Description("C1DropDownControl.ModalButtonClick", "Occurs when Modal button is clicked.")]
		public event EventHandler ModalButtonClick;
		/// <summary>
		/// Raises the <see cref="ModalButtonClick"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnModalButtonClick(EventArgs e)
		{
			ModalButtonClick?.Invoke(this, e);
		}
		/// <summary>
		/// Occurs when a CustomButtonClick event occurs.
		/// </summary>
		[C1Category("Action"), C1Description("C1DropDownControl.CustomButtonClick", "Occurs when Custom button is clicked.")]
		public event EventHandler CustomButtonClick;
		/// <summary>
		/// Raises the <see cref="CustomButtonClick"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnCustomButtonClick(EventArgs e)
		{
			CustomButtonClick?.Invoke(this, e);
		}
		/// <summary>
		/// Occurs when a DropDownButtonClick event occurs.
		/// </summary>
		[C1Category("Action"), C1Description("C1DropDownControl.DropDownButtonClick", "Occurs when DropDown button is clicked.")]
		public event EventHandler DropDownButtonClick;
		/// <summary>
		/// Raises the <see cref="DropDownButtonClick"/> event.
		/// </summary>
		/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
		protected virtual void OnDropDownButtonClick(EventArgs e)
		{
			DropDownButtonClick?.Invoke(this, e);
		}
		#endregion

		#region ** IDropDownOwner implementation
		Control IDropDownOwner.HostControl { get { return this; } }
		bool IDropDownOwner.IsRightToLeft
		{
			get { return RightToLeft == RightToLeft.Yes; }
		}

		bool IDropDownOwner.IsClosing { get; set; }

		IDropDownForm IDropDownOwner.DropDownForm { get { return Form; } }
		bool IDropDownOwner.StickDropDownToSideBorder { get { return false; } }

		void IDropDownOwner.CloseForm()
		{
			DroppedDown = false;
		}

		Control IDropDownOwner.GetFocusableControl()
		{
			// Returning null means no particular control inside is named as the one to receive
			// focus.
			return null;
		}

		void IDropDownOwner.HandleDropDownClosed()
		{
			_view.IsDroppedDown = false;
			// This timestamp feeds the re-open window in DropDownClicked.
			_lastclosed = DateTime.UtcNow.Ticks;
			OnDropDownClosed(EventArgs.Empty);
		}

		void IDropDownOwner.HandleDropDownOpened()
		{
			OnDropDownOpened(EventArgs.Empty);
		}

		void IDropDownOwner.OnPostChanges(Element clickedElement)
		{
			OnPostChanges(clickedElement);
		}
		Control IDropDownHost.GetControl()
		{
			// Falls back to this control when nothing is hosted.
			if (HostedControl == null)
				return this;

			return HostedControl;
		}

		internal override bool SupportsUia
		{
			// UI Automation is turned off for dropdown controls, which matches CreateUiaControl
			// returning null.
			get { return false; }
		}

		protected override UiaControl CreateUiaControl()
		{
			return null;
		}

		bool IDropDownHost.Visible { get { return Visible; } }
		bool IDropDownHost.IsDisposed { get { return IsDisposed; } }
		Form IDropDownHost.GetForm()
		{
			return FindForm();
		}
		#endregion
	}
	#endregion
}
