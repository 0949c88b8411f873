/*
 * Lets the user drag the grip panel to resize the combo drop-down vertically. A left-button press
 * records the start point in screen coordinates and the starting heights of the drop-down form,
 * the host view and the scroll stack, then marks the form as repositioning. Each mouse move
 * applies the distance from the start point to all three heights, clamped so the view stays at
 * least at the pane's MinimumHeight. Releasing the button, or losing capture, ends the drag and
 * recomputes the form's layout region.
 */
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

#region Resizable Drop-down pane classes

internal class ComboResizeGripPanel : RowPanel
{
	internal ComboResizeGripPanel(ComboDropDownPane cdp)
	{
		_pane = cdp;
		// Hit-testing must be on for this panel to receive the mouse overrides below.
		HitTestable = true;
	}

	public override void OnMouseDown(MouseEventArgs e)
	{
		base.OnMouseDown(e);
		if (e.Button == MouseButtons.Left)
		{
			DropDownForm cdp = _pane.OwnerDropDown.RibbonDropDown;
			var root = _pane.HostControl as XView;

			if (cdp != null && root != null)
			{
				// The form's region is cleared for the drag; UpdateLayoutRegion recomputes it on
				// mouse-up.
				cdp.Region = null;

				_absYStart = root.PointToScreen(e.Location);
				_dropDownTop = cdp.Top;
				_dropDownHeight = cdp.Height;
				_rootHeightStart = root.Height;
				_eletHeightStart = _pane.ScrollStack.Height;
				cdp.IsRepositioning = true;

				_isResizing = true;
			}
		}
	}

	public override void OnMouseUp(MouseEventArgs e)
	{
		base.OnMouseUp(e);
		if (e.Button == MouseButtons.Left)
		{
			DropDownForm cdp = _pane.OwnerDropDown.RibbonDropDown;
			if (cdp != null)
			{
				cdp.IsRepositioning = false;
				cdp.UpdateLayoutRegion();
			}
			_isResizing = false;
		}
	}

	public override void OnMouseLostCapture(MouseEventArgs e)
	{
		OnMouseUp(e);
	}

	public override void OnMouseMove(MouseEventArgs e)
	{
		base.OnMouseMove(e);
		if (_isResizing)
		{
			DropDownForm cdp = _pane.OwnerDropDown.RibbonDropDown;
			var root = _pane.HostControl as XView;

			if (cdp != null && root != null)
			{
				Point yCurr = root.PointToScreen(e.Location);
				int delta = yCurr.Y - _absYStart.Y;

				// With the grip on top, dragging upward (a negative delta) grows the form, and its
				// top moves by delta. For example, with a start view height of 300, a minimum of
				// 100 and a delta of 250, 300-250 gives 50, so delta is clamped to 200 and the
				// view becomes 100.
				if (_pane.GripOnTop)
				{
					if (_rootHeightStart - delta < _pane.MinimumHeight)
						delta = _rootHeightStart - _pane.MinimumHeight;
					cdp.SetBounds(0, _dropDownTop + delta, 0, _dropDownHeight - delta, BoundsSpecified.Y | BoundsSpecified.Height);
					root.Height = _rootHeightStart - delta;
					_pane.ScrollStack.Height = _eletHeightStart - delta;
				}
				else
				{
					// With the grip at the bottom, the top stays fixed. For example, with a start
					// view height of 300, a minimum of 100 and a delta of -250, delta is clamped
					// to -200.
					if (_rootHeightStart + delta < _pane.MinimumHeight)
						delta = _pane.MinimumHeight - _rootHeightStart;
					cdp.Height = _dropDownHeight + delta;
					root.Height = _rootHeightStart + delta;
					_pane.ScrollStack.Height = _eletHeightStart + delta;
				}
			}
		}
	}

	#region Private Fields

	private readonly ComboDropDownPane _pane;

	// for resizing
	private Point _absYStart;
	private int _dropDownTop;
	private int _dropDownHeight;
	private int _rootHeightStart;
	private int _eletHeightStart;
	private bool _isResizing;

	#endregion
}
#endregion
