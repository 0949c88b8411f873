/*
 * Makes a hit-testable row panel a mouse target for its owning ribbon element. A left press runs
 * the owner's default action immediately, on mouse down rather than on release. Right presses and
 * releases are forwarded to the owner's right-click handlers.
 */
using System.Windows.Forms;

using C1.Framework;

namespace C1.Win.Ribbon
{
	internal class ClickRowPanel : RowPanel
	{
		private XRibbonElement owner;
		
		internal ClickRowPanel(XRibbonElement owner)
		{
			this.owner = owner;
			// Without this flag the panel would not receive mouse events, so none of the handlers
			// below would run.
			HitTestable = true;
		}
		
		public override void OnMouseDown(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Left)
			{
				// The action fires on press, not on release, and the return means a left press
				// never reaches the right-button check.
				this.owner.ExecuteDefaultAction();
				return;
			}
			if (e.Button == MouseButtons.Right)
			{
				this.owner.OnMouseDownRClick(e);
			}
		}
		
		public override void OnMouseUp(MouseEventArgs e)
		{
			if (e.Button == MouseButtons.Right)
			{
				this.owner.ProcessRightButtonUp(e);
			}
		}
	}
}
