/*
 * Toolbar ribbon element: non-draggable, accepts draggable items except ItemPanelElement, sized by
 * TabAreaHeight and styled as ConfigToolBar, and invalidates its parent whenever its hot state
 * changes.
 */
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;

internal class RibbonToolBarElement : XRibbonElement
{
	internal RibbonToolBarElement(IRibbonItem ri)
		: base(ri)
	{
	}

	public override bool IsDraggable
	{
		get { return false; }
	}

	public override bool CanAcceptDrop(XRibbonElement ri)
	{
		return ri.IsDraggable && !(ri is ItemPanelElement);
	}

	public override Element HitTest(Point pt)
	{
		// no custom hit test
		if (!DesignMode)
			return base.HitTest(pt);

		if (!Visible)
			return null;

		// calculate relative point
		pt.Offset(-Bounds.X, -Bounds.Y);

		for (int i = Children.Count - 1; i >= 0; i--)
		{
			var el = Children[i];
			if (el is XRibbonElement)
			{
				var hi = el.HitTest(pt);
				if (hi != null)
					return hi;
			}
		}

		return null;
	}

	internal override void ApplyStyle(XStyleSet ss)
	{
		Height = RibbonItem.LogicalToDeviceUnits(ss.CurrentRibbonStyle.ConstSet[StyleConst.TabAreaHeight]);
		Style = ss[XRibbonStyles.ConfigToolBar];
		base.ApplyStyle(ss);
	}

	protected override void OnStateChanged(ElementFlags oldFlags)
	{
		base.OnStateChanged(oldFlags);

		if ((IsHot == true) ^ ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot))
			InvalidateParent();
	}
}
