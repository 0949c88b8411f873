using System;
using System.ComponentModel;
using System.Drawing;
using C1.Framework;
using System.Drawing.Design;
using System.Windows.Forms;
using C1.Win.Input.Localization;
using C1.Win.Input.Styles;
using C1.Win.Input.UIAutomation;
using C1.Win.Input.Base;
using C1.Win.Input.Base.Views;

namespace C1.Win.Input.Base
{
	/// <summary>
	/// Defines the base class that is used for C1 input controls combined with normal Windows Forms control.
	/// </summary>
	[ToolboxItem(false)]
	public abstract class C1InputHost : C1InputControl
	{
		#region ** fields
		private Control _hostedControl;
		private bool _isTextChanged;
		private bool _isValidating;
		private int _prevDesignHeight;
		private bool _isChangingAutoSize;
		private bool _autoSize;
		#endregion

		#region ** ctor, dtor
		/// <summary>
		/// Contructor.
		/// </summary>
		protected C1InputHost(Themes.BaseThemeProvider provider) : base(provider)
		{
		}

		/// <summary>
		/// Disposes resources if disposing.
		/// </summary>
		/// <param name="disposing">Indicates whether to dispose managed resources.</param>
		protected override void Dispose(bool disposing)
		{
			// A second Dispose call returns here, so the hosted control is never unhooked or
			// disposed twice.
			if (IsDisposed) return;

			if (disposing && HostedControl != null && !HostedControl.IsDisposed)
				DisposeHostedControl();

			base.Dispose(disposing);
		} 
		#endregion

		#region ** hosted control
		/// <summary>
		/// Control that is hosted.
		/// </summary>
		protected Control HostedControl
		{
			get { return _hostedControl; }
			set
			{
				// Setting the same instance again is ignored, so the current control is not
				// disposed.
				if (_hostedControl != value)
					SetHostedControl(value);
			}
		}

		/// <summary>
		/// Sets hosted control.
		/// </summary>
		protected virtual void SetHostedControl(Control hostedControl)
		{
			// The previous control is unhooked and disposed before it is replaced. The new control
			// must not be null, since its events are subscribed at once.
			if (_hostedControl != null)
				DisposeHostedControl();

			_hostedControl = hostedControl;

			_hostedControl.TextChanged += _HostedControl_TextChanged;
			_hostedControl.KeyDown += _HostedControl_KeyDown;
			_hostedControl.KeyPress += _HostedControl_KeyPress;
			_hostedControl.KeyUp += _HostedControl_KeyUp;
			_hostedControl.Validating += _HostedControl_Validating;
			_hostedControl.Validated += _HostedControl_Validated;
			_hostedControl.Click += _HostedControl_Click;
			_hostedControl.MouseDown += _HostedControl_MouseDown;
			_hostedControl.MouseUp += _HostedControl_MouseUp;
			_hostedControl.GotFocus += _HostedControl_GotFocus;
			_hostedControl.LostFocus += _HostedControl_LostFocus;
		}

		/// <summary>
		/// Disposes a hosted control.
		/// </summary>
		protected virtual void DisposeHostedControl()
		{
			if (HostedControl != null && !HostedControl.IsDisposed)
			{
				HostedControl.TextChanged -= _HostedControl_TextChanged;
				HostedControl.KeyDown -= _HostedControl_KeyDown;
				HostedControl.KeyPress -= _HostedControl_KeyPress;
				HostedControl.KeyUp -= _HostedControl_KeyUp;
				HostedControl.Validating -= _HostedControl_Validating;
				HostedControl.Validated -= _HostedControl_Validated;
				HostedControl.Click -= _HostedControl_Click;
				HostedControl.MouseDown -= _HostedControl_MouseDown;
				HostedControl.MouseUp -= _HostedControl_MouseUp;
				HostedControl.GotFocus -= _HostedControl_GotFocus;
				HostedControl.LostFocus -= _HostedControl_LostFocus;
				HostedControl.Dispose();
			}
		}

		// Handlers
		private void _HostedControl_LostFocus(object sender, EventArgs e)
		{
			OnLostFocus(e);
		}

		private void _HostedControl_GotFocus(object sender, EventArgs e)
		{
			OnGotFocus(e);
		}

		private void _HostedControl_Click(object sender, EventArgs e)
		{
			OnClick(e);
		}

		private void _HostedControl_MouseDown(object sender, MouseEventArgs e)
		{
			OnMouseDown(e);
		}

		private void _HostedControl_MouseUp(object sender, MouseEventArgs e)
		{
			OnMouseUp(e);
		}
		private void _HostedControl_KeyDown(object sender, KeyEventArgs e)
		{
			OnKeyDown(e);
		}

		private void _HostedControl_KeyPress(object sender, KeyPressEventArgs e)
		{
			OnKeyPress(e);
		}

		private void _HostedControl_KeyUp(object sender, KeyEventArgs e)
		{
			OnKeyUp(e);
		}

		private void _HostedControl_TextChanged(object sender, EventArgs e)
		{
			OnTextChanged(e);
		}

		/// <summary>
		/// A Validated coming from the hosted control always reaches base, because the flag is
		/// false. The flag is then left true, so the next OnValidated that does not come through
		/// this handler skips base once and clears the flag.
		/// </summary>
		private void _HostedControl_Validated(object sender, EventArgs e)
		{
			_isTextChanged = false;
			OnValidated(e);
			_isTextChanged = true; // to reset flag will use in OnValidated
		}
		/// <summary>
		/// Handles validated event.
		/// </summary>
		protected override void OnValidated(EventArgs e)
		{
			if (!_isTextChanged)
			{
				base.OnValidated(e);
				return;
			}

			_isTextChanged = false;
		}

		/// <summary>
		/// Same pattern as the Validated handler. A Validating from the hosted control always
		/// reaches base. The next direct OnValidating is skipped once and clears the flag.
		/// </summary>
		private void _HostedControl_Validating(object sender, System.ComponentModel.CancelEventArgs e)
		{
			_isValidating = false;
			OnValidating(e);
			_isValidating = true; // to reset flag will use in OnValidating
		}
		/// <summary>
		/// Handles validating event.
		/// </summary>
		/// <param name="e">An <see cref="System.ComponentModel.CancelEventArgs"/> that contains the event data.</param>
		protected override void OnValidating(System.ComponentModel.CancelEventArgs e)
		{
			if (!_isValidating)
			{
				base.OnValidating(e);
				return;
			}
			_isValidating = false;
		}
		#endregion

		#region ** overrides
		/// <summary>
		/// Control's text.
		/// </summary>
		[Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design.Core", typeof(UITypeEditor))]
		[SettingsBindable(true)]
		public override string Text
		{
			// Text is stored only in the hosted control, so HostedControl must be set before Text
			// is read or written.
			get { return HostedControl.Text; }
			set { HostedControl.Text = value; }
		}

		/// <summary>
		/// Indicates whether a control will cause a <see cref="System.Windows.Forms.Control.Validating" /> event and a <see cref="System.Windows.Forms.Control.Validated" /> event to occur when the user tries to change the focus from the control to another control that has the <see cref="System.Windows.Forms.Control.CausesValidation" /> property set to true.
		/// </summary>
		[DefaultValue(true)]
		public bool CausesValidation
		{
			get { return HostedControl.CausesValidation; }
			set
			{
				// Both flags are set so that validation follows the setting whichever control
				// holds the focus.
				HostedControl.CausesValidation = value;
				base.CausesValidation = value;
			}
		}

		/// <summary>
		/// Gets a value indicating whether the input focus is on the control or on one of its child controls.
		/// </summary>
		public override bool Focused
		{
			get { return base.Focused || (HostedControl != null && HostedControl.Focused); }
		}
		#endregion

		#region ** protected
		/// <summary>
		/// Handles focus event.
		/// </summary>
		/// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
		protected override void OnGotFocus(EventArgs e)
		{
			// hosted control may be not yet initialized 
			// if we go to the very first focus control in C1InputBox
			if (!HostedControl.Visible)
			{
                (Element.Parent ?? Element).Layout();

                // Bounds and visibility are updated only when the editor element is a
                // ControlHostElement; otherwise the control stays hidden.
                IInputEditorViewBase view = Element as IInputEditorViewBase;
                if (view != null)
                {
                    ControlHostElement host = view.EditorElement as ControlHostElement;
                    if (host != null)
                    {
                        host.ApplyStyle();
                        host.UpdateControlBounds();
                        HostedControl.Visible = true;
                    }
                }
			}

			// Base focus handling runs only once the hosted control holds the focus. OnLostFocus
			// likewise runs it only when focus left the hosted control.
			if (HostedControl.Focused)
				base.OnGotFocus(e);

			// style must change on GotFocus
			// if we click on button inside the contol
			if (!HostedControl.Focused)
				Invalidate();
		}

		/// <summary>
		/// Handles the lost focus event.
		/// </summary>
		/// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
		protected override void OnLostFocus(EventArgs e)
		{
			if (!HostedControl.Focused)
				base.OnLostFocus(e);
		}

		/// <summary>
		/// Handles tab stop changed event.
		/// </summary>
		/// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
		protected override void OnTabStopChanged(EventArgs e)
		{
			base.OnTabStopChanged(e);
			if (HostedControl != null)
				HostedControl.TabStop = TabStop;
		}

		/// <summary>
		/// Processes dialog key (e.g. Tab).
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			// Only plain Tab takes this path; Shift+Tab and Ctrl+Tab go straight to base. The
			// ContainerControl style is off while base handles the key, then set back to its
			// earlier value.
			if ((keyData & (Keys.Shift | Keys.Control)) == 0 && (keyData & Keys.KeyCode) == Keys.Tab)
			{
				bool isParentProcessKey = GetStyle(ControlStyles.ContainerControl);
				SetStyle(ControlStyles.ContainerControl, false);

				bool isHandled = base.ProcessDialogKey(keyData);

				SetStyle(ControlStyles.ContainerControl, isParentProcessKey);

				return isHandled;
			}

			return base.ProcessDialogKey(keyData);
		}

		#endregion

		#region ** render engine
		/// <summary>
		/// Gets a value specifying preferred size of the control.
		/// </summary>
		/// <param name="proposedSize">The preferred size.</param>
		/// <returns>Preferred size of the control.</returns>
		public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
		{
			System.Drawing.Size size = base.GetPreferredSize(proposedSize);

			if (!AutoSize || Element == null)
				return size;

			// The height is recomputed only when the element is dirty or the height differs from
			// the one last computed. Otherwise the cached element height is reused.
			if (Element.IsDirty || _prevDesignHeight != Height)
			{
				// ensure the control is compacted
				Element.Size = MinimumSize;

				// A nested call made while the style is being applied skips ApplyStyle, so the
				// style is never applied re-entrantly.
				if (!_isChangingAutoSize)
				{
					_isChangingAutoSize = true;
					ApplyStyle();
					_isChangingAutoSize = false;
				}

				// There are two layout passes: the first with the compacted size, the second after
				// switching the element to auto height and width.
				Element.SetDirty(true, false);
				Element.Layout();

				Element.AutoHeight = true;
				Element.AutoWidth = true;

				Element.SetDirty(true, false);
				Element.Layout();

				_prevDesignHeight = Element.Size.Height;
			}
			// Only the height follows the element; the width stays what base proposes.
			return new System.Drawing.Size(size.Width, Element.Size.Height);
		}

		/// <summary>
		/// Gets or sets a value indicating whether the control will be automatically resized to its text height.
		/// </summary>
		public override bool AutoSize
		{
			get { return _autoSize; }
			set
			{
				if (_autoSize != value)
				{
					_autoSize = value;
					// FixedHeight follows AutoSize, so the height is not user-resizable while it
					// is computed.
					SetStyle(ControlStyles.FixedHeight, value);
					AdjustSize();
					OnAutoSizeChanged(EventArgs.Empty);
				}
			}
		}

		private void AdjustSize()
		{
			// With both Top and Bottom anchors, the height is left to the parent's layout.
			if ((Anchor & (AnchorStyles.Top | AnchorStyles.Bottom)) == (AnchorStyles.Top | AnchorStyles.Bottom))
				return;

			if (AutoSize)
			{
				Height = GetPreferredSize(Size).Height;
			}
		}

		/// <summary>
		/// Provides the default size, in pixels, used to create the control. Overrides <see cref="System.Windows.Forms.Control.DefaultSize" />.
		/// </summary>
		protected override Size DefaultSize
		{
			get
			{
				return new Size(DefaultSizes.InputHost.Width, AutoSize ? GetPreferredSize(DefaultSizes.InputHost).Height : DefaultSizes.InputHost.Height);
			}
		}

		/// <summary>
		/// Performs the work of setting the specified bounds of this control using a specified bounds and a <see cref="BoundsSpecified"/>.
		/// </summary>
		/// <param name="x"></param>
		/// <param name="y"></param>
		/// <param name="width"></param>
		/// <param name="height"></param>
		/// <param name="specified"></param>
		protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
		{
			// Any height change clears the cached height, so the next GetPreferredSize recomputes
			// it.
			if (height != Height)
				_prevDesignHeight = 0;

			// With AutoSize on, the requested height is always replaced by the preferred height.
			if (AutoSize)
			{
				height = GetPreferredSize(new Size(width, height)).Height;
			}

			base.SetBoundsCore(x, y, width, height, specified);
		}

		internal override void UpdateAutoSize()
		{
			// Skipped during initialization; the height is computed once initialization ends.
			if (AutoSize && !IsInitializing)
			{
				Height = GetPreferredSize(DefaultSize).Height;
			}
		}
		#endregion

		#region ** hidden properties
		/// <summary>
		/// Gets or sets the background image for the control.
		/// </summary>
		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override System.Drawing.Image BackgroundImage
		{
			get { return base.BackgroundImage; }
			// Assignments are ignored.
			set { }
		}
		/// <summary>
		/// Gets or sets the background layout.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override ImageLayout BackgroundImageLayout
		{
			get { return base.BackgroundImageLayout; }
			set { }
		}
		#endregion
	}
}
