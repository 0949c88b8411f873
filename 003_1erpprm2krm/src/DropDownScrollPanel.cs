/*
 * Vertical scroll stack for drop-down panes that adds two fix-ups after the base layout: a
 * one-time scroll adjustment for an element set by SetPendingElement, and a re-marking of the
 * scroll button under the cursor as hot and pressed.
 */
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

#region Stack scroll for DropDownPane

internal class DropDownScrollPanel : ScrollableStackPanel
{
	private readonly XRibbonDropDownBase _owner;
	private Element _scrollToContent;

	internal DropDownScrollPanel(XRibbonDropDownBase owner)
	{
		_owner = owner;
	}

	internal void SetPendingElement(Element contentElement)
	{
		_scrollToContent = contentElement;
	}

	public override void Layout(Graphics g)
	{
		XView host = null;
		if (_owner.RibbonDropDown != null)
			host = _owner.RibbonDropDown.ContentView;

		// Visibility and hot state are read before base.Layout because the layout may change them.
		var sbhBefore = ButtonPrevious.Visible;
		var sbHot = ButtonPrevious.IsHot || ButtonNext.IsHot;

		base.Layout(g);

		if (_scrollToContent != null && host != null)
		{
			// The adjustment applies only when both buttons have just become visible. For example,
			// with Height 200 and ButtonSize 15, an element up to 170 high moves the scroll
			// position back by 15.
			if (!sbhBefore &&
				ButtonPrevious.Visible &&
				ButtonNext.Visible)
			{
				var fits = _scrollToContent.Height;
				var mayHave = Height - ButtonSize * 2;
				// doesn't quite fit? fit the button height regardless.
				if (fits <= mayHave)
				{
					var p = ScrollablePanel.ScrollPosition;
					p.Y -= ButtonSize;
					ScrollablePanel.ScrollPosition = p;
				}
			}
			// The pending element is cleared after any layout that has a host, so it acts at most
			// once.
			_scrollToContent = null;
		}

		// mouse over buttons
		if (sbHot && host != null)
		{
			var p = host.PointToClient(Control.MousePosition);
			StackHotFixHelper(host, ButtonPrevious, p);
			StackHotFixHelper(host, ButtonNext, p);
		}
	}

	/// <summary>
	/// The cursor must be in host client coordinates, the same space as host.GetBounds; hidden
	/// buttons are left unchanged.
	/// </summary>
	static void StackHotFixHelper(XView host, RepeatButtonElement re, Point cursor)
	{
		if (re.Visible)
		{
			var bounds = host.GetBounds(re);
			if (bounds.Contains(cursor))
			{
				re.IsHot = true;
				re.IsPressed = true;
			}
		}
	}

}
#endregion
