/*
 * Styles a menu header item: the element takes the header-panel style, and its HasCustomImage part
 * takes the header-text style with a height inflated from the menu header row.
 */
using C1.Framework;
using C1.Win.Ribbon;

internal class GroupHeaderButton : RibbonItemElement
{
	internal GroupHeaderButton(IRibbonItem item)
		: base(item) { }

	internal override void ApplyStyle( XStyleSet ss )
	{
		Style = ss[XMenuStyles.HeaderPanel];

		HasCustomImage.Style = ss[XMenuStyles.HeaderText];
		HasCustomImage.Height = HasCustomImage.Style.InflateHeight(ss.MenuHeaderRowHeight);
	}
}
