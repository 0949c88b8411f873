/*
 * Combines a repeat button with the mouse rules of its owning ribbon element. A left press is
 * reported to the owner before the base handling, and right presses and releases are forwarded to
 * the owner's right-click handlers. Clicks raised by the base repeat logic go through OnClick,
 * which lets them through only during a mouse-down, while the button is pressed, or when
 * ForceClick is set. Accessible states come from the owner. The accessible default action calls
 * the base click directly, bypassing those checks.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;

using C1.Framework;

namespace C1.Win.Ribbon
{
	internal class PressRepeatButton : RepeatButtonElement, IAccessibleElement
	{
		/// <summary>
		/// When it has subscribers, a left release raises this event in place of any owner
		/// handling.
		/// </summary>
		public event MouseEventHandler PrimaryMouseUp;
		
		private XRibbonElement owner;
		
		private string name;
		private ButtonAccessibleObject accessibleObject;
		
		/// <summary>
		/// True only while base.OnMouseDown runs, so a click raised from inside the press is
		/// recognized by OnClick.
		/// </summary>
		private bool inMouseDown;
		
		/// <summary>
		/// Lets the next OnClick through whatever the mouse state. OnClick clears it again after
		/// use.
		/// </summary>
		private bool forceClick;
		
		internal bool ForceClick
		{
			get { return this.forceClick; }
			set { this.forceClick = value; }
		}
		
		internal PressRepeatButton(XRibbonElement owner, string name)
		{
			this.owner = owner;
			this.name = name;
		}
		
		C1.Framework.Element IAccessibleElement.Element
		{
			get { return this; }
		}
		
		AccessibleObject IAccessibleElement.AccessibilityObject
		{
			get
			{
				if (this.accessibleObject == null)
				{
					this.accessibleObject = new ButtonAccessibleObject(this);
				}
				return this.accessibleObject;
			}
		}
		
		AccessibleRole IAccessibleElement.AccessibleRole
		{
			get { return AccessibleRole.PushButton; }
		}
		
		string IAccessibleElement.Name
		{
			get { return this.name; }
		}
		
		string IAccessibleElement.Value
		{
			get { return string.Empty; }
			set {}
		}
		
		AccessibleStates IAccessibleElement.AccessibleStates
		{
			get { return ((IAccessibleElement) (this.owner)).AccessibleStates; }
		}
		
		ArrayList IAccessibleElement.ChildItems
		{
			get { return null; }
		}
		
		String IAccessibleElement.Description
		{
			get { return "Press"; }
		}
		
		void IAccessibleElement.PerformDefaultAction()
		{
			// Allowed when enabled and visible, or when hidden if the owner is accessible when
			// hidden. It calls the base click, so the mouse checks in OnClick do not apply.
			if (this.IsEnabled && (base.IsVisible || this.owner.IsAccessibleWhenHidden))
			{
				base.OnClick();
			}
		}
		
		void IAccessibleElement.Select() {}
		
		public override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				this.owner.MarkLeftButtonDown();
			}
			this.inMouseDown = true;
			base.OnMouseDown(e);
			this.inMouseDown = false;
			if (e.Button == MouseButtons.Right)
			{
				this.owner.OnMouseDownRClick(e);
			}
		}
		
		public override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp(e);
			if (e.Button == MouseButtons.Left)
			{
				if (PrimaryMouseUp != null)
				{
					PrimaryMouseUp(this, e);
					return;
				}
			}
			else if (e.Button == MouseButtons.Right)
			{
				this.owner.ProcessRightButtonUp(e);
			}
		}
		
		public override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);
			if (e.Button == MouseButtons.Left)
			{
				// While the left button is dragged, the button stays hot and pressed only while
				// the pointer is over it, so moving off it cancels the pressed look.
				base.IsHot = base.IsPressed = RibbonUtil.IsUnderCursor(this);
			}
		}
		
		protected override void OnClick()
		{
			// Clicks outside a press, a pressed state or a forced click are dropped. Otherwise the
			// click needs the left button held with the pointer over the button. If that fails,
			// the pressed state is cleared so a repeat stops when the pointer leaves.
			if (this.inMouseDown || base.IsPressed || this.ForceClick)
			{
				if ((Control.MouseButtons & MouseButtons.Left) == MouseButtons.Left && RibbonUtil.IsUnderCursor(this) || this.ForceClick)
				{
					base.OnClick();
				}
				else
				{
					base.IsPressed = false;
				}
				this.ForceClick = false;
			}
		}
		
		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string UiaName
		{
			get
			{
				// The element's text wins. The constructor name is used only when the text is null
				// or empty.
				if (!string.IsNullOrEmpty(base.Text))
				{
					return base.Text;
				}
				return this.name;
			}
		}
	}
}
