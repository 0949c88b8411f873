/*
 * Abstract base for ribbon drop-down panes. Each subclass reports its elements through GetItemList
 * by list type and returns null for lists it lacks. The base uses those lists to collect visible
 * items, and to push a style set onto every XRibbonElement in the Items, RightPaneItems and
 * ExtraItems lists, skipping null lists. Subclasses that override ApplyStyleSet take over styling
 * themselves.
 */
using C1.Framework;
using System.Collections;
using System.ComponentModel;

namespace C1.Win.Ribbon
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public abstract class XRibbonDropDownPane : StackPanel
	{
		private XRibbonDropDownBase _OwnerDropDown;

		internal abstract ElementList GetItemList(ItemListType listType);

		internal XRibbonDropDownPane(XRibbonDropDownBase owner)
		{
			_OwnerDropDown = owner;
		}

		internal IRibbonItem HostRibbonItem
		{
			get
			{
				return OwnerDropDown.RibbonItem;
			}
		}

		internal virtual ArrayList GetAllItems()
		{
			ArrayList res = new ArrayList();
			RibbonUtil.CollectVisibleElements(res, GetItemList(ItemListType.Items));
			return res;
		}

		[Browsable(false)]
		[EditorBrowsable(EditorBrowsableState.Never)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public XRibbonDropDownBase OwnerDropDown
		{
			get
			{
				return _OwnerDropDown;
			}
		}

		internal RibbonStyle CurrentRibbonStyle
		{
			get
			{
				return _OwnerDropDown.RibbonItem.RibbonControl.RibbonStyle;
			}
		}

		public override bool IsEnabled
		{
			get
			{
				// Disabled when this pane is switched off or has no owner; otherwise it follows
				// the owner.
				if (!Enabled || _OwnerDropDown == null)
				{
					return false;
				}
				return _OwnerDropDown.IsEnabled;
			}
		}

		internal void ApplyStyles()
		{
			RibbonUtil.ReserveMargin(6);
			// Style application runs while holding RibbonUtil.SyncRoot, using the style set of the
			// owner's ribbon control.
			lock (RibbonUtil.SyncRoot)
			{
				RibbonUtil.ReserveGutter(6);
				IRibbonControl ribbon = _OwnerDropDown.RibbonItem.RibbonControl;
				ApplyStyleSet(ribbon.XStyleSet);
			}
			RibbonUtil.ReservePadding(6);
		}

		internal virtual void ApplyStyleSet(XStyleSet styleSet)
		{
			ApplyStyleSetToItems(styleSet, GetItemList(ItemListType.Items));
			ApplyStyleSetToItems(styleSet, GetItemList(ItemListType.RightPaneItems));
			ApplyStyleSetToItems(styleSet, GetItemList(ItemListType.ExtraItems));
		}

		private static void ApplyStyleSetToItems(XStyleSet styleSet, ElementList items)
		{
			if (items != null)
			{
				for (int i = 0; i < items.Count; i++)
				{
					XRibbonElement element = items[i] as XRibbonElement;
					if (element != null)
					{
						element.SetStyle(styleSet);
					}
				}
			}
		}
	}
}
