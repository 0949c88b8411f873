/*
 * Hosts a single calendar panel, built from the owning calendar ribbon item, inside a ribbon
 * drop-down. It exposes no regular item list, styles only that panel, and reports the owner
 * drop-down's content panel as its sole item.
 */
using System.Collections;
using C1.Framework;
using C1.Win.Ribbon;

class AppMenuContentPane : XRibbonDropDownPane
{
	private CalendarPanel _CalendarPanel;

	internal AppMenuContentPane(CalendarRibbonItem owner) : base(owner)
	{
		_CalendarPanel = new CalendarPanel(owner);
		Children.Add(_CalendarPanel);
	}

	/// <summary>
	/// Returns the panel that holds the calendar
	/// </summary>
	internal CalendarPanel ContentPanel
	{
		get
		{
			return _CalendarPanel;
		}
	}

	internal override ElementList GetItemList(ItemListType listType)
	{
		switch (listType)
		{
			case ItemListType.Items:
				return RibbonUtil.EmptyElements;
			default:
				return null;
		}
	}

	internal override void ApplyStyleSet(XStyleSet styleSet)
	{
		_CalendarPanel.ApplyStyles(styleSet);
	}

	internal override ArrayList GetAllItems()
	{
		ArrayList res = new ArrayList();
		res.Add(((AppMenuContentPane)OwnerDropDown.DropDownPane).ContentPanel);
		return res;
	}
}
