/*
 * Static helpers shared by ribbon elements and items. They flatten element lists, mark layout
 * dirty, and find enabled, hot or mnemonic ancestors. They also hit-test the cursor against an
 * element, look up a font through the owner chain, remove groups and item trees from the Quick
 * Access Toolbar, number QAT key tips and draw a soft drop shadow. Most methods recurse over
 * Element.Children or over the item collections returned by GetItems. DrawShadow builds its
 * outlines through GetShadowPath, which uses AddShadowPath and GetRect for rounded corners.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Globalization;
using System.Reflection;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	// utility class
	[EditorBrowsable(EditorBrowsableState.Never)]
	public static class RibbonUtil
	{
		internal static object SyncRoot = new object();
		internal static ElementList EmptyElements = new ElementList(null);
		internal static C1RibbonForm HostForm;
		internal static bool IsLoaded;

		/// <summary>
		/// Version of the assembly holding this class, read once when the type is initialized.
		/// </summary>
		private static Version ExecutingVersion = Assembly.GetExecutingAssembly().GetName().Version;

		#region padding helpers

		internal static void ReserveMargin(int v)
		{
		}

		internal static void ReserveGutter(int v)
		{
		}

		internal static void ReservePadding(int v)
		{
		}

		internal static Corners HorizontalCorners(int v)
		{
			return new Corners(v, 0, v, 0);
		}

		internal static Corners VerticalCorners(int v)
		{
			return new Corners(0, v, 0, v);
		}

		internal static Corners TopBottomCorners(int v, int vbottom)
		{
			return new Corners(0, v, 0, vbottom);
		}

		internal static Corners LeftTopCorners(int v)
		{
			return new Corners(v, v, 0, 0);
		}

		internal static Corners RightBottomCorners(int v)
		{
			return new Corners(0, 0, v, v);
		}

		#endregion

		/// <summary>
		/// Builds a diagnostic label from the item's Name, falling back to TextLabel, followed by
		/// the runtime type name in brackets. For example, an item of type MyItem named "btnSave"
		/// gives "btnSave [MyItem]". One with neither name nor text gives "[MyItem]", and a null
		/// item gives an empty string.
		/// </summary>
		internal static string DescribeItem(IRibbonItem item)
		{
			string s = string.Empty;
			if (item != null)
			{
				string name = item.Name;
				if (string.IsNullOrEmpty(name))
				{
					name = item.TextLabel;
				}
				if (string.IsNullOrEmpty(name))
				{
					s = string.Format("[{0}]", item.GetType().Name);
				}
				else
				{
					s = string.Format("{0} [{1}]", name, item.GetType().Name);
				}
			}
			return s;
		}

		/// <summary>
		/// Flattens an element list into result. Item panels and collapsible groups are descended
		/// into but not added themselves, and separators are dropped. Other ribbon elements are
		/// kept when Visible or KeepInLayout is true, and visible ribbon groups are added as they
		/// are. Elements of any other type are ignored.
		/// </summary>
		internal static void CollectVisibleElements(ArrayList result, ElementList childs)
		{
			if (childs != null)
			{
				foreach (Element elem in childs)
				{
					XRibbonElement item = elem as XRibbonElement;
					if (item != null)
					{
						if (item is ItemPanelElement || item is CollapsibleGroupElement)
						{
							CollectVisibleElements(result, item.Children);
						}
						else if (!(item is SeparatorItem) && (item.Visible || item.KeepInLayout))
						{
							result.Add(item);
						}
					}
					else if (elem is XRibbonGroup && elem.Visible)
					{
						result.Add(elem);
					}
				}
			}
		}

		/// <summary>
		/// Gathers visible IPopupLocator elements in list order, descending into item panels and
		/// collapsible groups that are not themselves locators. Each recursive call looks up its
		/// own scrolling ancestor from the owner of the list it is given.
		/// </summary>
		internal static void CollectVisibleItems(List<IPopupLocator> result, ElementList childs)
		{
			if (childs != null)
			{
				// handle scroll filter
				ScrollablePanel scroll = null;
				Rectangle rcScrollContent = Rectangle.Empty;
				if (childs.Owner != null)
				{
					scroll = (ScrollablePanel)childs.Owner.GetParentOfType(typeof(ScrollablePanel));
					if (scroll != null)
					{
						rcScrollContent = scroll.ContentBounds;
						rcScrollContent.Offset(-scroll.Bounds.X, -scroll.Bounds.Y); // (relative to the panel, as GetBounds(scroll) is)
					}
				}
				
				foreach (Element elem in childs)
				{
					IPopupLocator item = elem as IPopupLocator;
					if (item != null && elem.Visible)
					{
						// check scroll range
						if (scroll != null)
						{
							Rectangle rcItem = elem.GetBounds(scroll);
							// An item is kept only if at least 12 pixels of it overlap the scroll
							// content vertically. Example: with content spanning 0 to 100, an item
							// whose top is 90 gives 102 > 100 and is skipped, while one whose top
							// is 85 gives 97 and is kept.
							if (rcItem.Top + 12 > rcScrollContent.Bottom || rcItem.Bottom - 12 < rcScrollContent.Top)
							{
								continue;
							}
						}

						result.Add(item);
					}
					else if (elem is ItemPanelElement || elem is CollapsibleGroupElement)
					{
						CollectVisibleItems(result, elem.Children);
					}
				}
			}
		}

		/// <summary>
		/// True only when the element is visible and enabled, its host is an undisposed XView under
		/// the mouse, and the host's form, if any, is shown. The cursor, converted to client
		/// coordinates, must also lie inside the element's bounds after they are shrunk by
		/// RenderStyle.MarginsRtl.
		/// </summary>
		internal static bool IsUnderCursor(Element elem)
		{
			bool ret = false;
			XView xview = elem.HostControl as XView;
			if (xview != null && !xview.IsDisposed && elem.IsVisible && elem.IsEnabled
				&& UiHelper.IsMouseOverWindow(xview.Handle))
			{
				Form f = xview.FindForm();
				if (f == null || f.Visible)
				{
					Point p = Cursor.Position;

					// translate to client coordinate
					p = xview.PointToClient(p);

					// add some margin
					Rectangle rcElem = xview.GetBounds(elem);
					rcElem = elem.RenderStyle.MarginsRtl.Deflate(rcElem);

					ret = rcElem.Contains(p);
				}
			}
			return ret;
		}

		/// <summary>
		/// Sets the Dirty flag on the element, on every element below it, and on the context menu
		/// of any drop-down in that subtree. The upward walk stops at the first ancestor already
		/// marked dirty, so repeated calls on siblings do not climb the whole chain again.
		/// </summary>
		internal static void MarkDirty(Element elem)
		{
			// deep search
			for (Element parent = elem.Parent; parent != null && !parent.IsDirty; parent = parent.Parent)
			{
				parent.SetFlags(Element.ElementFlags.Dirty, true);
			}

			// current
			elem.SetFlags(Element.ElementFlags.Dirty, true);

			// propagate to children
			if (elem.HasChildren)
			{
				foreach (Element e in elem.Children)
				{
					MarkDirty(e);
				}
			}

			// propagate to popup items chain of the context menu
			if (elem is XRibbonDropDownBase)
			{
				MarkDirty(((XRibbonDropDownBase)elem).ContextMenu);
			}
		}

		/// <summary>
		/// Returns the nearest enabled ancestor, or null when there is none. It also returns null
		/// early when a disabled ancestor on the way carries the InSizeCalculation flag.
		/// </summary>
		internal static Element FindEnabledParent(Element elem)
		{
			Element parent = elem.Parent;
			while (parent != null && !parent.IsEnabled)
			{
				if (parent.GetFlags(Element.ElementFlags.InSizeCalculation))
				{
					return null;
				}
				parent = parent.Parent;
			}
			return parent;
		}

		/// <summary>
		/// True when some ancestor is both enabled and hot. The result is false once the walk meets
		/// a non-qualifying ancestor flagged InSizeCalculation, or when it runs out of parents.
		/// </summary>
		internal static bool HasHotEnabledParent(Element elem)
		{
			Element parent = elem.Parent;
			while (parent != null && (!parent.IsEnabled || !parent.IsHot))
			{
				if (parent.GetFlags(Element.ElementFlags.InSizeCalculation))
				{
					return false;
				}
				parent = parent.Parent;
			}
			return parent != null;
		}
		
		/// <summary>
		/// An element counts only if it is itself enabled and visible and has a host control. That
		/// control and every parent control up to the top must also be enabled and visible. Without
		/// a host control the result is false.
		/// </summary>
		internal static bool IsEffectivelyEnabled(XRibbonElement elem)
		{
			bool ret = false;
			if (elem.IsEnabled && elem.IsVisible)
			{
				Control ctl = elem.HostControl;
				if (ctl != null)
				{
					ret = true;
					while (ctl != null)
					{
						if (!ctl.Enabled || !ctl.Visible)
						{
							ret = false;
							break;
						}
						ctl = ctl.Parent;
					}
				}
			}
			return ret;
		}

		#region Control.Font

		/// <summary>
		/// Find the owner text properties.
		/// </summary>
		/// <remarks>
		/// It is unabled to inherit font property from ribbon item's ancestors.
		/// </remarks>
		public static Font GetFont(IRibbonItem item)
		{
			// The item itself is never examined, because the first step moves to its Owner. The
			// loop keeps climbing owners until it finds a ribbon or status bar with a non-null
			// Font, and otherwise returns the system message-box font.
			while (item != null)
			{
				item = item.Owner;

				C1.Win.Ribbon.C1Ribbon ribbon = item as C1.Win.Ribbon.C1Ribbon;
				if (ribbon != null)
				{
					if (ribbon.Font != null)
					{
						return ribbon.Font;
					}
				}

				C1.Win.Ribbon.C1StatusBar statusBar = item as C1.Win.Ribbon.C1StatusBar;
				if (statusBar != null)
				{
					if (statusBar.Font != null)
					{
						return statusBar.Font;
					}
				}
			}

			return SystemFonts.MessageBoxFont;
		}

		// Gets font trying various styles
		internal static Font CreateFont(FontFamily ff, float emSize)
		{
			// Falls back from regular to italic to bold, so only a style the family offers is
			// requested. Returns null when none of the three is available, and callers must handle
			// that.
			if (ff.IsStyleAvailable(FontStyle.Regular))
			{
				return new Font(ff, emSize);
			}
			if (ff.IsStyleAvailable(FontStyle.Italic))
			{
				return new Font(ff, emSize, FontStyle.Italic);
			}
			if (ff.IsStyleAvailable(FontStyle.Bold))
			{
				return new Font(ff, emSize, FontStyle.Bold);
			}

			return null;
		}

		#endregion

		/// <summary>
		/// Unregister tab group collection from the qat. When user remove the collection, please
		/// ensure call this method.
		/// </summary>
		/// <param name="qat">Quick Access Toolbar</param>
		/// <param name="tabGroup">Contextual tab group.</param>
		public static void RemoveFromQat(RibbonQat qat, RibbonContextualTabGroup tabGroup)
		{
			// Each tab of the contextual group goes through the tab overload, which hands every
			// group to its collection's RemoveGroupFromQat.
			foreach (RibbonTab tab in tabGroup.Tabs)
			{
				RemoveFromQat(qat, tab);
			}
		}

		/// <summary>
		/// Unregister tab from the qat. When user remove the tab, please
		/// ensure call this method.
		/// </summary>
		/// <param name="qat">Quick Access Toolbar</param>
		/// <param name="tab">Ribbon tab.</param> 
		public static void RemoveFromQat(RibbonQat qat, RibbonTab tab)
		{
			RibbonGroupCollection groups = tab.Groups;
			foreach (RibbonGroup g in groups)
			{
				groups.RemoveGroupFromQat(g);
			}
		}

		/// <summary>
		/// Child items are handled first through the group's own collection. Then any entry that
		/// the QAT's Items and MenuItems lists report for the group is detached, removed from that
		/// list and disposed. A list without such an entry (index -1) is skipped.
		/// </summary>
		internal static void RemoveGroupFromQat(RibbonQat qat, RibbonGroup g)
		{
			// item's child item
			RibbonItemCollection items = g.Items;

			foreach (RibbonItem item in items)
			{
				items.RemoveItemFromQat(item);
			}

			// group, removed from Items, MenuItems
			RibbonQatItemCollection list = qat.Items;
			int idx = list.IndexOf(g);
			if (idx >= 0)
			{
				RibbonItem exist = list[idx];
				exist.Detach();
				list.RemoveAt(idx);
				exist.Dispose();
			}

			list = qat.MenuItems;
			idx = list.IndexOf(g);
			if (idx >= 0)
			{
				RibbonItem exist = list[idx];
				exist.Detach();
				list.RemoveAt(idx);
				exist.Dispose();
			}
		}

		/// <summary>
		/// Same steps as for a group, but the children come from up to three lists: Items,
		/// RightPaneItems and ExtraItems. Any list that is null is skipped.
		/// </summary>
		internal static void RemoveItemTreeFromQat(RibbonQat qat, RibbonItem item)
		{
			// item's child item
			RibbonItemCollectionBase childItems = item.GetItems(ItemListType.Items);
			if (childItems != null)
			{
				foreach (RibbonItem child in childItems)
				{
					childItems.RemoveItemFromQat(child);
				}
			}

			childItems = item.GetItems(ItemListType.RightPaneItems);
			if (childItems != null)
			{
				foreach (RibbonItem child in childItems)
				{
					childItems.RemoveItemFromQat(child);
				}
			}

			childItems = item.GetItems(ItemListType.ExtraItems);
			if (childItems != null)
			{
				foreach (RibbonItem child in childItems)
				{
					childItems.RemoveItemFromQat(child);
				}
			}

			// item, removed from Items, MenuItems
			RibbonQatItemCollection list = qat.Items;
			int idx = list.IndexOf(item);
			if (idx >= 0)
			{
				RibbonItem exist = list[idx];
				exist.Detach();
				list.RemoveAt(idx);
				exist.Dispose();
			}

			list = qat.MenuItems;
			idx = list.IndexOf(item);
			if (idx >= 0)
			{
				RibbonItem exist = list[idx];
				exist.Detach();
				list.RemoveAt(idx);
				exist.Dispose();
			}
		}

		/// <summary>
		/// Every item of a list is compared by Name before any of its child lists is searched.
		/// Child lists are then searched recursively in the order Items, RightPaneItems,
		/// ExtraItems, item by item. On success result holds the first match and true is returned;
		/// on failure result is left unchanged. name must not be null because it is the receiver of
		/// Equals.
		/// </summary>
		internal static bool FindItemByName(string name, RibbonItemCollectionBase items, ref Component result)
		{
			ArrayList al = items.GetInnerList();
			for (int i = 0; i < al.Count; i++)
			{
				if (name.Equals(((RibbonItem)al[i]).Name))
				{
					result = (Component)al[i];
					return true;
				}
			}
			for (int i = 0; i < al.Count; i++)
			{
				IRibbonItem ri = (IRibbonItem)al[i];

				items = ri.GetItems(ItemListType.Items);
				if (items != null && FindItemByName(name, items, ref result))
				{
					return true;
				}

				items = ri.GetItems(ItemListType.RightPaneItems);
				if (items != null && FindItemByName(name, items, ref result))
				{
					return true;
				}

				items = ri.GetItems(ItemListType.ExtraItems);
				if (items != null && FindItemByName(name, items, ref result))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Collects the character after each single ampersand, upper-cased with the current
		/// culture. A doubled ampersand is treated as a literal and skipped, and a trailing
		/// ampersand is ignored. Example: "&amp;File" gives "F", "a&amp;&amp;b" gives "" and
		/// "&amp;&amp;x&amp;y" gives "Y".
		/// </summary>
		internal static string ExtractMnemonics(string text)
		{
			string ret = string.Empty;
			if (text != null)
			{
				for (int i = 0, count = text.Length; i < count; i++)
				{
					// Moves i just past the next ampersand. When none is left, IndexOf returns -1,
					// i becomes zero and the check below ends the loop; the loop's own i++ then
					// steps past the character just examined.
					i = text.IndexOf('&', i) + 1;

					if (i <= 0 || i >= count)
						break;

					if (text[i] != '&')
					{
						ret += text.Substring(i, 1).ToUpper(CultureInfo.CurrentCulture);
					}
				}
			}
			return ret;
		}

		/// <summary>
		/// Numbers the item by counting, from 1, the QAT items before it whose element is a visible
		/// IPopupLocator. Positions 1 to 9 are plain digits, and 10 to 18 map backwards to "09"
		/// down to "01". Positions 19 to 44 give "0A" to "0Z", and later ones get an empty label.
		/// Example: position 12 gives 19 - 12 = 7, shown as "07". The item's Owner must be a
		/// RibbonQat, since it is cast directly.
		/// </summary>
		internal static string GetKeyTipLabel(IRibbonItem item)
		{
			int index = 1;
			RibbonQatItemCollection qatItems = ((RibbonQat)item.Owner).Items;
			for (int i = 0; i < qatItems.Count; i++)
			{
				RibbonItem iq = qatItems[i];
				if (iq == item) break;
				XRibbonElement xre = iq.XRibbonElement;
				if (xre is IPopupLocator && xre.Visible)
				{
					index++;
				}
			}
			string s;
			if (index <= 9)
			{
				s = index.ToString();
			}
			else if (index <= 18)
			{
				s = (19 - index).ToString("00");
			}
			else if (index <= 44)
			{
				s = '0' + ((char)('A' + index - 19)).ToString();
			}
			else
			{
				s = string.Empty;
			}
			return s;
		}

		internal static bool IsVisibleControl(object elem)
		{
			Control ctl = elem as Control;
			return ctl != null && IsControlChainVisible(ctl);
		}

		/// <summary>
		/// Despite the name, both Enabled and Visible are required, on the control and recursively
		/// on each parent.
		/// </summary>
		internal static bool IsControlChainVisible(Control elem)
		{
			if (!elem.Enabled || !elem.Visible) return false;
			return (elem.Parent == null || IsControlChainVisible(elem.Parent));
		}

        /// <summary>
        /// Lazily checks each visible, enabled content element whose style shows hotkey prefixes
        /// and whose string value has mnemonicChar as its mnemonic. For each match it yields the
        /// IMnemonicElement found by GetParentOfType. Children are searched even when the element
        /// itself fails the test, and the same IMnemonicElement may be yielded once per matching
        /// descendant.
        /// </summary>
        internal static IEnumerable<IMnemonicElement> GetMnemonicElements(Element element, char mnemonicChar)
        {
            if (element.IsVisible && element.IsEnabled)
            {
                ContentElement ce = element as ContentElement;
                if (ce != null && ce.RenderStyle.HotkeyPrefix != HotkeyPrefix.None)
                {
                    string text = ce.GetValue() as string;
                    if (text != null && Control.IsMnemonic(mnemonicChar, text))
                    {
                        IMnemonicElement me = ce.GetParentOfType(typeof(IMnemonicElement)) as IMnemonicElement;
                        if (me != null)
                        {
                            yield return me;
                        }
                    }
                }
            }

            if (element.HasChildren)
            {
                foreach (Element child in element.Children)
                {
                    foreach (IMnemonicElement me in GetMnemonicElements(child, mnemonicChar))
                    {
                        yield return me;
                    }
                }
            }
        }

        /// <summary>
        /// Draws four bands, each shifted one pixel further down, with alpha 110, 80, 50 and 20
        /// (140 - 30 * i) over the given colour. Each band fills only the part of the shifted
        /// outline that lies outside the unshifted one, so nothing is painted inside the original
        /// shape.
        /// </summary>
        internal static void DrawShadow(Style element, Graphics g, Rectangle rc, Color color)
        {
            using (GraphicsPath path = GetShadowPath(element, rc))
            {
                for (int i = 1; i <= 4; i++)
                {
                    Rectangle rcShadow = rc;
                    rcShadow.Offset(0, i);
                    using (GraphicsPath path2 = GetShadowPath(element, rcShadow))
                    using (Region rgn = new Region(path2))
                    {
                        using (Brush br = new SolidBrush(Color.FromArgb(140 - (30 * i), color)))
                        {
                            rgn.Exclude(path);
                            g.FillRegion(br, rgn);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Builds a rounded outline when the style has corners and a plain rectangle otherwise; the
        /// caller owns and disposes the returned path.
        /// </summary>
        static GraphicsPath GetShadowPath(Style element, Rectangle rc)
        {
            GraphicsPath path = new GraphicsPath();

            if (!element.Corners.IsEmpty)
            {
                AddShadowPath(element, path, rc, Thickness.Empty);
            }
            else
            {
                path.AddRectangle(rc);
            }

            return path;
        }

        /// <summary>
        /// Corner radii are mirrored for right-to-left styles, and GetRect sizes each corner box.
        /// The right-hand and bottom boxes are then pushed against the rectangle's right and bottom
        /// edges, and the outline is traced clockwise from the top edge. An arc is added only when
        /// its box is large enough, so zero radii leave straight joins.
        /// </summary>
        static void AddShadowPath(Style element, GraphicsPath path, Rectangle rc, Thickness margins)
        {
            Corners rr = element.Corners;
            if (element.RightToLeft)
            {
                rr = rr.SwapLeftRight();
            }

            Rectangle rcLT = GetRect(rc, rr.LeftTop - margins.Left, rr.LeftTop - margins.Top);
            Rectangle rcRT = GetRect(rc, rr.RightTop - margins.Right, rr.RightTop - margins.Top);
            Rectangle rcLB = GetRect(rc, rr.LeftBottom - margins.Left, rr.LeftBottom - margins.Bottom);
            Rectangle rcRB = GetRect(rc, rr.RightBottom - margins.Right, rr.RightBottom - margins.Bottom);

            rcRT.X = rc.Right - rcRT.Width;
            rcRB.X = rc.Right - rcRB.Width;
            rcLB.Y = rc.Bottom - rcLB.Height;
            rcRB.Y = rc.Bottom - rcRB.Height;

            path.AddLine(rcLT.X + rcLT.Width / 2, rcLT.Y, rcRT.X + rcRT.Width / 2, rcRT.Y); // top
            if (rcRT.Width > 1 && rcRT.Height > 0)
                path.AddArc(rcRT.X, rcRT.Y, rcRT.Width - 1, rcRT.Height, 270, 90); // top-right
            path.AddLine(rcRT.Right, rcRT.Y + rcRT.Height / 2, rcRB.Right, rcRB.Bottom - rcRB.Height / 2); // right
            if (rcRB.Width > 1 && rcRB.Height > 1)
                path.AddArc(rcRB.X, rcRB.Y, rcRB.Width - 1, rcRB.Height - 1, 0, 90); // bottom-right
            path.AddLine(rcRB.Right - rcRB.Width / 2, rcRB.Bottom, rcLB.X + rcLB.Width / 2, rcLB.Bottom); // bottom
            if (rcLB.Width > 0 && rcLB.Height > 1)
                path.AddArc(rcLB.X, rcLB.Y, rcLB.Width, rcLB.Height - 1, 90, 90); // bottom-left
            path.AddLine(rcLB.X, rcLB.Bottom - rcLB.Height / 2, rcLT.X, rcLT.Y + rcLT.Height / 2); // left
            if (rcLT.Width > 0 && rcLT.Height > 0)
                path.AddArc(rcLT.X, rcLT.Y, rcLT.Width, rcLT.Height, 180, 90); // top-left
        }

        /// <summary>
        /// Clamps a corner box to half the rectangle's size and to twice the radius, never below
        /// zero. Example: a 100 by 20 rectangle with radius 4 gives an 8 by 8 box. With radius 8
        /// the height is capped at 10, giving 16 by 10.
        /// </summary>
        static Rectangle GetRect(Rectangle rc, int nextCorner, int curCorner)
        {
            rc.Width = Math.Max(0, Math.Min(rc.Width / 2, 2 * nextCorner));
            rc.Height = Math.Max(0, Math.Min(rc.Height / 2, 2 * curCorner));
            return rc;
        }
    }
}
