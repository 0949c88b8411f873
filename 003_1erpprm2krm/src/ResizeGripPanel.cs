/*
 * Implements drag resizing for a combo box drop-down. A left-button press on the grip records the
 * popup form's top and height, the host view's height, the scroll bar panel's height and the press
 * point in screen coordinates. Each move applies the vertical mouse distance from that press to
 * all three heights at once, clamped so the host view never drops below the owner's MinimumHeight.
 * Release, or lost capture routed to the same handler, ends the drag and lets the popup rebuild
 * its region.
 */
using C1.Framework;
using C1.Win.Ribbon;
using System.Windows.Forms;

/// <summary>
/// Lightweight drag support for resizing a DropDownScrollPane
/// </summary>
class ResizeGripPanel : RowPanel
{
	DropDownScrollPane _Owner;
	System.Drawing.Point _DragStart;
	int _DragStartTop;
	int _DragStartHeight;
	int _DragStartScrollHeight;
	int _DragStartPanelHeight;
	bool _DragActive;

	internal ResizeGripPanel(DropDownScrollPane owner)
	{
		_Owner = owner;
		// Hit testing is enabled so the panel receives the mouse events handled below.
		HitTestable = true;
	}
	public override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
	{
		base.OnMouseDown(e);
		if (e.Button == System.Windows.Forms.MouseButtons.Left)
		{
			DropDownForm xr = _Owner.OwnerDropDown.PopupForm;
			// get the control relative start point
			XView xv = _Owner.HostControl as XView;
			// The drag starts only when the popup form exists and the host control is an XView.
			if (xr != null && xv != null)
			{
				// The region is cleared for the drag and rebuilt on release through
				// UpdateLayoutRegion.
				xr.Region = null;

				this._DragStart = xv.PointToScreen(e.Location);
				this._DragStartTop = xr.Top;
				this._DragStartHeight = xr.Height;
				this._DragStartScrollHeight = xv.Height;

				// save the initial heights
				this._DragStartPanelHeight = _Owner.ScrollBarPanel.Height;

				xr.IsRepositioning = true;

				this._DragActive = true;
			}
		}
	}

	public override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
	{
		base.OnMouseUp(e);
		if (e.Button == System.Windows.Forms.MouseButtons.Left)
		{
			DropDownForm xr = _Owner.OwnerDropDown.PopupForm;
			if (xr != null)
			{
				xr.IsRepositioning = false;
				xr.UpdateLayoutRegion();
			}

			this._DragActive = false;
		}
	}

	public override void OnMouseLostCapture(System.Windows.Forms.MouseEventArgs e)
	{
		OnMouseUp(e);
	}

	public override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
	{
		base.OnMouseMove(e);
		if (this._DragActive)
		{
			DropDownForm xr = _Owner.OwnerDropDown.PopupForm;
			XView xv = _Owner.HostControl as XView;
			if (xr != null && xv != null)
			{
				System.Drawing.Point location = xv.PointToScreen(e.Location);
				int mouseChange = location.Y - this._DragStart.Y;
				// if the grip is on top, dragging expands the top
				// otherwise, it expands downward.
				if (_Owner.GripOnTop)
				{
					if (_DragStartScrollHeight - mouseChange < _Owner.MinimumHeight)
					{
						mouseChange = _DragStartScrollHeight - _Owner.MinimumHeight;
					}
					xr.SetBounds(0, this._DragStartTop + mouseChange, 0, this._DragStartHeight - mouseChange, BoundsSpecified.Y | BoundsSpecified.Height);
					xv.Height = _DragStartScrollHeight - mouseChange;
					_Owner.ScrollBarPanel.Height = _DragStartPanelHeight - mouseChange;
					return;
				}

				// With the grip at the bottom, the top stays put and the heights change by the
				// delta. Dragging up 150 from a height of 200 with a minimum of 100 clamps the
				// delta to -100.
				if (_DragStartScrollHeight + mouseChange < _Owner.MinimumHeight)
				{
					mouseChange = _Owner.MinimumHeight - _DragStartScrollHeight;
				}

				xr.Height = _DragStartHeight + mouseChange;
				xv.Height = _DragStartScrollHeight + mouseChange;
				_Owner.ScrollBarPanel.Height = _DragStartPanelHeight + mouseChange;
			}
		}
	}
}
