/*
 * Implements the drop-down arrow half of a ribbon split button. A left press opens the owner's
 * drop-down, and a completed click runs the owner's default action. Hot and pressed changes are
 * copied onto the owning split button, and becoming hot clears hover from the sibling items in the
 * owner's parent. Accessibility queries are answered as a push button whose name and states come
 * from the owner. The pressed-down flag set in OnMouseDown controls what OnMouseMove, OnMouseUp
 * and OnMouseLostCapture do.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	#region SplitButton elements

	#region internal SplitButton element

	internal class SplitButtonDropDown : ButtonElement, IAccessibleElement
	{
		private XRibbonSplitButton _owner;
		private ButtonAccessibleObject _accessibleObject;

		/// <summary>
		/// Set by a left press while enabled and hot. Cleared on any left release or on capture
		/// loss.
		/// </summary>
		private bool _isPressedDown = false;
		/// <summary>
		/// The setter repaints the owner only when the value actually changes.
		/// </summary>
		private bool _isForceFocused = false;

		internal SplitButtonDropDown(XRibbonSplitButton owner)
		{
			_owner = owner;
		}

		#region IAccessibleElement Members

		Element IAccessibleElement.Element => this;

		AccessibleObject IAccessibleElement.AccessibilityObject
		{
			get
			{
				if (_accessibleObject == null)
					_accessibleObject = new ButtonAccessibleObject(this);
				return _accessibleObject;
			}
		}

		AccessibleRole IAccessibleElement.AccessibleRole => AccessibleRole.PushButton;
		string IAccessibleElement.Name => ((IAccessibleElement)_owner).Name;
		string IAccessibleElement.Value
		{
			get { return string.Empty; }
			set { }
		}

		AccessibleStates IAccessibleElement.AccessibleStates => ((IAccessibleElement)_owner).AccessibleStates;
		ArrayList IAccessibleElement.ChildItems => null;
		string IAccessibleElement.Description => "Press";
		void IAccessibleElement.PerformDefaultAction()
		{
			if (IsEnabled && IsVisible)
				PerformClick();
		}

		void IAccessibleElement.Select()
		{
		}

		#endregion

		#region internal interface implementation

		internal bool IsLeftButtonDown
		{
			get { return _isPressedDown; }
		}

		internal bool IsSelected
		{
			get { return _isForceFocused; }
			set
			{
				if (value != _isForceFocused)
				{
					_isForceFocused = value;
					_owner.Invalidate();
				}
			}
		}

		#endregion

		protected override void OnClick()
		{
			_owner.ExecuteDefaultAction();
		}

		protected override void OnStateChanged(Element.ElementFlags flags)
		{
			base.OnStateChanged(flags);

			if (Parent != null)
			{
				// True exactly when the current IsHot value disagrees with the IsHot bit of flags,
				// for example IsHot true with the bit clear.
				if (IsHot ^ (flags & Element.ElementFlags.IsHot) == Element.ElementFlags.IsHot)
				{
					if (IsHot)
						_owner.IsHot = true;
					else if (!_owner.Button.IsHot)
						_owner.IsHot = false;

					_owner.OnHotStateChanged();

					if (IsHot)
					{
						// Clears hover on the other items so that only this split button shows as
						// hot.
						foreach (Element child in _owner.Parent.Children)
						{
							if (child is XRibbonButton)
								((XRibbonButton)child).Button.IsHot = false;
							else if (child is XRibbonDropDownBase)
							{
								// Skips the owner so that its own main button keeps its state.
								if (child != _owner)
								{
									((XRibbonDropDownBase)child).Button.IsHot = false;

									if (child is XRibbonSplitButton)
										((XRibbonSplitButton)child).ButtonPanel.IsHot = false;
								}
							}
							else if (child is CollapsibleGroupElement)
							{
								// The foreach casts each child of the group to
								// XRibbonToggleButton.
								foreach (XRibbonToggleButton group in ((CollapsibleGroupElement)child).Children)
									group.Button.IsHot = false;
							}
						}
					}
				}
				else if (IsPressed ^ (flags & Element.ElementFlags.IsPressed) == Element.ElementFlags.IsPressed)
				{
					_owner.IsPressed = IsPressed;
					_owner.OnIsPressedChanged();
				}
			}
		}

		public override void OnMouseDown(MouseEventArgs e)
		{
			if (IsEnabled && IsHot)
			{
				if (e.Button == MouseButtons.Left)
				{
					// The drop-down opens on press, not on release.
					_owner.ShowDropDownInternal();
					_isPressedDown = true;
				}

				base.OnMouseDown(e);
			}

			// Right-button presses go to the owner whether or not this element is enabled or hot.
			if (e.Button == MouseButtons.Right)
				_owner.OnRightMouseDown(e);
		}

		public override void OnMouseUp(MouseEventArgs e)
		{
			if (!IsEnabled)
			{
				// When disabled, the hot state goes to the nearest enabled ancestor instead.
				Element main = RibbonUtil.FindEnabledParent(this);
				if (main != null)
					main.IsHot = true;
			}
			else if (IsHot && IsPressed && e.Button == MouseButtons.Left && _isPressedDown)
			{
				// The click fires only if the release happens over this element, so releasing
				// elsewhere cancels it.
				if (RibbonUtil.IsUnderCursor(this))
					OnClick();

				IsPressed = false;
			}

			if (e.Button == MouseButtons.Left)
				_isPressedDown = false;
			else if (e.Button == MouseButtons.Right)
				_owner.OnRightMouseUp(e);
		}

		public override void OnMouseLostCapture(MouseEventArgs e)
		{
			if (IsPressed && _isPressedDown)
				IsPressed = false;
			_isPressedDown = false;
		}

		public override void OnMouseMove(MouseEventArgs e)
		{
			base.OnMouseMove(e);

			if (_isPressedDown)
			{
				bool isInside = RibbonUtil.IsUnderCursor(this);
				// While dragging with the button held, leaving the element clears both hot and
				// pressed, and moving back sets them again.
				IsHot = IsPressed = isInside;
			}
		}

		public override void OnMouseLeaveHover(EventArgs e)
		{
			IsPressed = false;
		}

		public override void OnLostFocus(EventArgs e)
		{
			RaiseLostFocus(e);

			// Clicking outside the element must clear its hot state
			IsHot = false;
		}

		#region UiAutomation

		[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public override string UiaName
		{
			get
			{
				// Falls back to the owner's ribbon item Name when the base name is null or empty.
				if (string.IsNullOrEmpty(base.UiaName))
					return ((RibbonItem)_owner.RibbonItem).Name;
				else
					return base.UiaName;
			}
		}

		#endregion
	}

	#endregion

	#endregion
}
