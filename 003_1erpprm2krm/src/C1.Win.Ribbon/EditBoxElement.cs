/*
 * Provides the single-line text box used inside ribbon items and connects it to the owning
 * focusable item. Accessibility name, value and states come from that owner. A cue banner set
 * before the native handle exists is held as pending and sent during ApplyStyle. The nested text
 * box recreates that pending state whenever its handle is rebuilt, so ApplyStyle must run again
 * after a handle is created for the banner to appear. The nested text box also sends clipboard
 * messages to a SpinEditor owner, records where focus came from, and serves a UI Automation
 * provider.
 */
using C1.Framework;
using C1.Util.Win;
using C1.Win.Accessibility;
using C1.Win.Accessibility.Items;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Automation.Provider;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
	internal class EditBoxElement : TextBoxElement, IAccessibleElement
	{
		private const int EM_SETCUEBANNER = 0x1501;
		
		private IFocusableItem owner;
		
		private ButtonAccessibleObject accessibleObject;
		
		private bool readOnly;
		
		private bool cueBannerPending;
		
		/// <summary>
		/// Width in logical units. Layout scales it to device units, so at a scale factor of 1.5
		/// the default of 80 becomes 120 before style padding is added.
		/// </summary>
		private int maxWidth = 80;
		
		/// <summary>
		/// Measured only to get a text height for Layout; the measured width is replaced by
		/// maxWidth.
		/// </summary>
		private static readonly string SampleText = "00000000";
		
		private string cueText = string.Empty;
		
		internal EditBoxElement(IFocusableItem owner)
		{
			this.owner = owner;
			// The control is created through CreateTextBoxControl, so at run time it is an
			// EditBoxTextBox.
			TextBox textBox = (TextBox) base.Control;
			textBox.MaxLength = 250;
			textBox.Multiline = false;
			textBox.AcceptsReturn = false;
			textBox.AcceptsTab = false;
			textBox.TabStop = false;
			base.HitTestable = true;
		}
		
		protected override TextBox CreateTextBoxControl()
		{
			return new EditBoxTextBox();
		}
		
		C1.Framework.Element IAccessibleElement.Element
		{
			get { return this; }
		}
		
		AccessibleObject IAccessibleElement.AccessibilityObject
		{
			get
			{
				if (accessibleObject == null)
				{
					accessibleObject = new ButtonAccessibleObject(this);
				}
				return accessibleObject;
			}
		}
		
		AccessibleRole IAccessibleElement.AccessibleRole
		{
			get { return AccessibleRole.Text; }
		}
		
		string IAccessibleElement.Name
		{
			get { return ((IAccessibleElement) owner).Name; }
		}
		
		string IAccessibleElement.Value
		{
			get { return ((IAccessibleElement) owner).Value; }
			set { ((IAccessibleElement) owner).Value = value; }
		}
		
		AccessibleStates IAccessibleElement.AccessibleStates
		{
			// Adds Focusable to the owner's states because the text box can take keyboard focus
			// even when the owner does not report that itself.
			get { return ((IAccessibleElement) owner).AccessibleStates | AccessibleStates.Focusable; }
		}
		
		ArrayList IAccessibleElement.ChildItems
		{
			get { return null; }
		}
		
		String IAccessibleElement.Description
		{
			get { return string.Empty; }
		}
		
		void IAccessibleElement.PerformDefaultAction() {}
		
		/// <summary>
		/// Selection focuses the box and selects all its text, but only when the element is enabled
		/// and visible.
		/// </summary>
		void IAccessibleElement.Select()
		{
			if (this.IsEnabled && base.IsVisible)
			{
				this.FocusAndSelectAll();
			}
		}
		
		internal IFocusableItem Owner
		{
			get { return this.owner; }
		}
		
		internal string CueText
		{
			get { return this.cueText; }
			// If the native handle exists, the banner is sent at once. Otherwise it is marked
			// pending and ApplyStyle sends it once a handle exists. Setting the same text again
			// does nothing.
			set
			{
				if (this.cueText != value)
				{
					this.cueText = value;
					global::System.Windows.Forms.Control control = base.Control;
					if (control != null && control.IsHandleCreated)
					{
						Win32.SendMessage(control.Handle, EM_SETCUEBANNER, IntPtr.Zero, this.cueText);
						return;
					}
					this.cueBannerPending = true;
				}
			}
		}
		
		/// <summary>
		/// Called after a new handle is created, because the new native control does not carry over
		/// the earlier banner; ApplyStyle then sends it again.
		/// </summary>
		internal void MarkTextDirty()
		{
			this.cueBannerPending = true;
		}
		
		internal int MaxWidth
		{
			get { return this.maxWidth; }
			set
			{
				// Zero and negative widths are ignored, and a real change marks the element dirty
				// so the next Layout recomputes its size.
				if (this.maxWidth != value && value > 0)
				{
					this.maxWidth = value;
					base.SetDirty();
				}
			}
		}
		
		internal bool ReadOnly
		{
			get { return this.readOnly; }
			set
			{
				if (this.readOnly != value)
				{
					this.readOnly = value;
					// When the owner is disabled the control stays read-only whatever this flag
					// says; ApplyStyle later combines both conditions.
					if (
						this.owner == null || 
						((XRibbonElement) this.owner).IsEnabled)
					{
						base.TextBox.ReadOnly = value;
					}
				}
			}
		}
		
		internal void SelectAllText()
		{
			if (base.Visible)
			{
				base.TextBox.SelectAll();
			}
		}
		
		internal void FocusAndSelectAll()
		{
			if (base.Visible)
			{
				if (!base.TextBox.Focused)
				{
					base.TextBox.Focus();
				}
				base.TextBox.SelectAll();
			}
		}
		
		/// <summary>
		/// Only recomputes when dirty. With AutoSize on, the height comes from the measured sample
		/// text and the width from the DPI-scaled maxWidth, then the style inflates both by its
		/// padding.
		/// </summary>
		public override void Layout(Graphics graphics)
		{
			if (base.IsDirty)
			{
				if (base.AutoSize)
				{
					global::C1.Framework.Style style = this.RenderStyle;
					Rectangle rectangle = Rectangle.Empty;
					rectangle.Size = base.Measure(style, graphics, SampleText, -1);
					rectangle.Width = ((ISupportDpi)this.owner.RibbonItem).LogicalToDeviceUnits(this.maxWidth);
					rectangle = style.Inflate(rectangle);
					base.SetSize(rectangle.Size);
				}
				base.SetDirty(false);
			}
		}
		
		public override void UpdateControlBounds()
		{
			// Records whether the control had a parent before the base call, so a newly parented
			// control can get focus back if the owner item was focused.
			bool hadParent = base.Control.Parent != null;
			base.UpdateControlBounds();
			if (this.owner.Focused && !hadParent && base.Control.Parent != null)
			{
				base.Control.Focus();
			}
		}
		
		public override void ApplyStyle()
		{
			TextBox textBox = base.TextBox;
			if (this.owner != null && textBox != null)
			{
				bool enabled = ((XRibbonElement) this.owner).IsEnabled;
				// A disabled box must not keep focus. Clearing focus on the ribbon view and then
				// focusing the view itself moves the focus away from the text box.
				if (!enabled && textBox.Focused)
				{
					XView xview = ((IRibbonItem) this.owner.RibbonItem).RibbonControl as XView;
					if (xview != null)
					{
						xview.Focus(null);
						xview.Focus();
					}
				}
				textBox.ReadOnly = (!enabled || this.readOnly);
				// Alpha is forced to 255 because the text box cannot show translucent colors.
				textBox.ForeColor = Color.FromArgb(255, GetForeColor(this, false));
				textBox.BackColor = Color.FromArgb(255, GetBackColor(this));
				// The SettingFont flag stops re-entry while the font is being set, since changing
				// the font can cause this method to run again.
				if (!base.SettingFont)
				{
					base.SettingFont = true;
					textBox.Font = GetFont(this);
					base.SettingFont = false;
				}
				if (this.cueBannerPending && textBox.IsHandleCreated)
				{
					Win32.SendMessage(textBox.Handle, EM_SETCUEBANNER, IntPtr.Zero, this.cueText);
					this.cueBannerPending = false;
				}
				base.UpdateAlignment();
			}
		}
		
		public override void OnGotFocus(EventArgs e)
		{
			base.RaiseGotFocus(e);
		}
		
		public override void OnLostFocus(EventArgs e)
		{
			base.RaiseLostFocus(e);
		}
		
		public override void OnMouseLeave(EventArgs e)
		{
			base.IsHot = false;
		}

		private class EditBoxTextBox : TextBoxWithTabHandling
		{
		    private const int UiaRootObjectId = -25;

		    private UiaEdit uiaEdit;

		    /// <summary>
		    /// Reaches the owner through the Tag, which is expected to hold the EditBoxElement; it
		    /// returns null when the Tag is anything else.
		    /// </summary>
		    private IFocusableItem OwnerItem
		    {
		        get
		        {
		            EditBoxElement element = this.Tag as EditBoxElement;
		            if (element == null) return null;
		            return element.owner;
		        }
		    }

		    protected override void CreateHandle()
			{
				RibbonUtil.ReserveMargin(15);
				// The base handle is created while RibbonUtil.SyncRoot is held, between the
				// reserve calls made before and after it.
				lock (RibbonUtil.SyncRoot)
				{
					RibbonUtil.ReserveGutter(15);
					base.CreateHandle();
				}
				RibbonUtil.ReservePadding(15);
				// A new handle has no cue banner, so the element marks it pending to be sent again
				// in ApplyStyle.
				EditBoxElement element = base.Tag as EditBoxElement;
				if (element != null)
				{
					element.MarkTextDirty();
				}
			}
			
			/// <summary>
			/// Passes mouse enter and leave to the ribbon control, so the ribbon keeps its hover
			/// tracking while the pointer is over this child window.
			/// </summary>
			protected override void OnMouseEnter(EventArgs e)
			{
				base.OnMouseEnter(e);
				XRibbonElement xribbonelement = this.OwnerItem as XRibbonElement;
				if (xribbonelement != null)
				{
					IRibbonControl rc = xribbonelement.RibbonItem.RibbonControl;
					if (rc != null)
					{
						rc.EnsureMouseEntered();
					}
				}
			}
			
			protected override void OnMouseLeave(EventArgs e)
			{
				base.OnMouseLeave(e);
				XRibbonElement xribbonelement = this.OwnerItem as XRibbonElement;
				if (xribbonelement != null)
				{
					IRibbonControl rc = xribbonelement.RibbonItem.RibbonControl;
					if (rc != null)
					{
						rc.EnsureMouseLeaved();
					}
				}
			}
			
			protected override void WndProc(ref Message m)
			{
				switch (m.Msg)
				{
				// Each clipboard case returns without calling the base when its handler has dealt
				// with the message. Otherwise the default text-box behavior runs.
				case 7:
					this.RememberPreviousFocus(ref m);
					break;
				case 770:
					if (this.HandlePaste())
					{
						return;
					}
					break;
				case 771:
					if (this.HandleClear())
					{
						return;
					}
					break;
				case 768:
					if (this.HandleCut())
					{
						return;
					}
					break;
				case 769:
					if (this.HandleCopy())
					{
						return;
					}
					break;
				case 61:
					// Only the request for the root UI Automation object, outside design mode, is
					// answered with this control's UiaEdit provider. Every other request goes to
					// the base.
					if (m.LParam.ToInt64() == UiaRootObjectId && !base.DesignMode)
					{
						this.EnsureUiaProvider();
						if (this.uiaEdit != null)
						{
							m.Result = AutomationInteropProvider.ReturnRawElementProvider(
								base.Handle, 
								m.WParam, 
								m.LParam, 
								this.uiaEdit);
							return;
						}
					}
					break;
				}
				base.WndProc(ref m);
			}
			
			private void RememberPreviousFocus(ref Message m)
			{
				// WParam holds the handle of the window that had focus. It is stored as the
				// ribbon's PreviousFocus unless it is zero or unknown, a form, a ribbon, a status
				// bar, a drop-down form, or another element-hosted text box.
				if (!m.WParam.Equals(IntPtr.Zero))
				{
					Control control = Control.FromHandle(m.WParam);
					if (control == null || control is Form || control is C1Ribbon || control is C1StatusBar || control is DropDownForm || (control is TextBox && ((TextBox) control).Tag is C1.Framework.Element))
					{
						return;
					}
					IFocusableItem item = this.OwnerItem;
					if (item != null && item.RibbonItem != null)
					{
						IRibbonControl rc = ((IRibbonItem) item.RibbonItem).RibbonControl;
						if (rc != null)
						{
							rc.PreviousFocus = control;
						}
					}
				}
			}
			
			private bool HandlePaste()
			{
				// Only a SpinEditor owner takes over paste, and only when the box is not
				// read-only; otherwise the native paste runs.
				SpinEditor editor = this.OwnerItem as SpinEditor;
				if (editor != null && !base.ReadOnly)
				{
					editor.PasteText();
					return true;
				}
				return false;
			}
			
			private bool HandleClear()
			{
				SpinEditor editor = this.OwnerItem as SpinEditor;
				if (editor != null && !base.ReadOnly)
				{
					editor.DeleteSelection();
					return true;
				}
				return false;
			}
			
			private bool HandleCut()
			{
				// Cut is done as a copy followed by deleting the selection, and it is blocked when
				// the box is read-only.
				SpinEditor editor = this.OwnerItem as SpinEditor;
				if (editor != null && !base.ReadOnly)
				{
					editor.CopySelection();
					editor.DeleteSelection();
					return true;
				}
				return false;
			}
			
			private bool HandleCopy()
			{
				// Copy is taken over even when the box is read-only, because copying does not
				// change the text.
				SpinEditor editor = this.OwnerItem as SpinEditor;
				if (editor != null)
				{
					editor.CopySelection();
					return true;
				}
				return false;
			}
			
			internal void EnsureUiaProvider()
			{
				// The provider is created once, only after the ribbon item has a UIA peer, and is
				// registered with that peer's container. Initialize runs on every call made while
				// the peer is initialized.
				if (this.uiaEdit == null && this.OwnerItem.RibbonItem.UiaPeer != null)
				{
					UiaItemContainer uiaitemContainer = (UiaItemContainer) this.OwnerItem.RibbonItem.UiaPeer;
					this.uiaEdit = new UiaEdit(uiaitemContainer, this.Tag as ISupportUia, this, "Value", this);
					uiaitemContainer.AddUiaItem(this.uiaEdit);
				}
				if (this.uiaEdit != null && this.OwnerItem.RibbonItem.UiaPeer.Initialized)
				{
					this.uiaEdit.Initialize();
				}
			}
		}
	}
}
