/*
 * Ties a hit-testable row panel's hover changes to its owning ribbon element by asking the owner
 * to turn its hot state on.
 */
using System.Windows.Forms;

using C1.Framework;

namespace C1.Win.Ribbon
{
	internal class HoverRowPanel : RowPanel
	{
		private XRibbonElement owner;
		
		internal HoverRowPanel(XRibbonElement owner)
		{
			this.owner = owner;
			HitTestable = true;
		}
		
		protected override void OnStateChanged(Element.ElementFlags flags)
		{
			base.OnStateChanged(flags);
			// Because == binds tighter than ^, this compares two bools. It is true when the panel
			// is hot and the flags lack MouseOver, or when the panel is not hot and the flags
			// include MouseOver.
			if (base.IsHot ^ (flags & Element.ElementFlags.MouseOver) == Element.ElementFlags.MouseOver)
			{
				this.owner.SetHotState(true);
			}
		}
	}
}
