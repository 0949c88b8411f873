/*
 * Defines a check button that must sit inside a BackstageTabItem, and a control host. The button
 * tracks a left press begun on itself, mirrors its pressed and hot states to the parent tab item,
 * activates that tab on click and routes right-button events to the parent. The host creates a
 * Panel on demand and copies the hosted control's enabled state and colors into its style.
 */
using System;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using System.Collections;
using V = System.Drawing.Imaging;
using G = C1.Util;
using C1.Framework;
using C1.Win.Ribbon.Localization;
namespace C1.Win.Ribbon {
	#region RibbonCheckButton class
	internal class RibbonCheckButton : CheckButtonElement {
		#region Fields
		/// <summary>
		/// Set by a left press on an enabled, hot button and cleared on left release or lost
		/// capture; moves and clicks act on it only while set.
		/// </summary>
		private bool isMouseDownRecieved;
		#endregion
		#region Overrides
		protected override void OnClick() {
			((BackstageTabItem)Parent).ActivateTab();
		}
		protected override void OnCheckedChanged() {
			((BackstageTabItem)Parent).InvalidateElement();
		}
		public override void OnMouseLeaveHover(EventArgs e) {
			IsPressed = false;
		}
		public override void OnMouseMove(MouseEventArgs e) {
			base.OnMouseMove(e);
			// During a press, hot and pressed both follow whether the pointer is still over the
			// button, so dragging off and back toggles them.
			if (isMouseDownRecieved) {
				bool isHit = RibbonUtil.IsUnderCursor(this);
				IsHot = IsPressed = isHit;
			}
		}
		protected override void OnStateChanged(ElementFlags oldStates) {
			base.OnStateChanged(oldStates);
			BackstageTabItem parent = (BackstageTabItem)Parent;
			if (IsPressed ^ ((oldStates & ElementFlags.Pressed) == ElementFlags.Pressed)) {
				parent.IsPressed = IsPressed;
				parent.RefreshPressedState();
			}
			if (IsHot ^ ((oldStates & ElementFlags.Hot) == ElementFlags.Hot)) {
				parent.IsHot = IsHot;
				parent.RefreshContent();
				// A newly hot button clears the hot state of every other XRibbonButton among the
				// parent's siblings, leaving one hot tab item.
				if (IsHot)
					foreach (Element e in ((ArrayList)parent.Parent.Children)) {
						if (!(e is XRibbonButton)) continue;
						if (e != parent)
							((XRibbonButton)e).Button.IsHot = false;
					}
			}
		}
		public override void OnMouseDown(MouseEventArgs e) {
			BackstageTabItem parent = (BackstageTabItem)Parent;
			if (IsEnabled && IsHot) {
				if (e.Button == MouseButtons.Left) {
					parent.CancelShowingPopup();
					isMouseDownRecieved = true;
				}
				base.OnMouseDown(e);
			}
			if (e.Button == MouseButtons.Right)
				parent.MaintainTaskList(e);
		}
		public override void OnMouseUp(MouseEventArgs e) {
			if (!IsEnabled) {
				Element p = RibbonUtil.FindEnabledParent(this);
				if (p != null)
					p.IsHot = true;
			} else if (IsHot && e.Button == MouseButtons.Left && isMouseDownRecieved) {
				// The click fires only if the pointer is still over the button at release.
				if (RibbonUtil.IsUnderCursor(this))
					OnClick();
				IsPressed = false;
			}
			if (e.Button == MouseButtons.Left)
				isMouseDownRecieved = false;
			else if (e.Button == MouseButtons.Right)
				((XRibbonElement)Parent).ProcessRightButtonUp(e);
		}
		public override void OnMouseLostCapture(MouseEventArgs e) {
			if (isMouseDownRecieved) {
				IsPressed = false;
				isMouseDownRecieved = false;
			}
		}
		#endregion
    }
	#endregion
	#region ControlHostPanel class
	internal class ControlHostPanel : ControlHostElement, IDisposable {
		#region Fields
		private Control panel;
		#endregion
		#region Constructor
		public ControlHostPanel() {
			Style = new C1.Framework.Style();
		}
		#region Implementation of IDisposable
		public void Dispose() {
			Dispose(true);
			GC.SuppressFinalize(this);
		}
		protected virtual void Dispose(bool disposing) {
			if (disposing && panel != null) {
				panel.Dispose();
				panel = null;
			}
		}
		#endregion
		#endregion
		#region Overrides
		protected override Control HostPanel {
			get {
				// Created on first access with Tag pointing back to this host; Dispose releases
				// it.
				if (panel == null) panel = new Panel { Tag = this, Margin = Padding.Empty };
				return panel;
			}
		}
		public override void ApplyStyle() {
			if (Control == null) return;
			Control.Enabled = IsEnabled;
			Style.ForeColor = Control.ForeColor;
			Style.BackColor = Control.BackColor;
		}
		#endregion
	}
	#endregion
}
