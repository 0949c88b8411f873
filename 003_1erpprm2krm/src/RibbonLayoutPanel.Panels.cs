/*
 * Nested panel types for the ribbon layout. One is a row that paints a nine-slice background image
 * stretched to another element's height and mirrors it for right-to-left. One is a column that
 * lays out tab pages, pins a trailing arrow panel to its bottom corner, and sizes the first
 * visible page from its groups' widths. One is a dock area whose border thickness comes from a
 * settable property. TabPagesPanel and BottomToolBarArea draw a content shadow after their base
 * content, but only when the ribbon style's ContentAreaShadow flag is set.
 */
using System.Drawing;
using System.Linq;

using C1.Framework;
using C1.Win.Ribbon;

partial class RibbonLayoutPanel
{
	#region class RibbonImagePanel

	/// <summary>
	/// Row panel whose background image spans the height of a separate element rather than its own
	/// bounds.
	/// </summary>
	internal class RibbonImagePanel : RowPanel
	{
		/// <summary>
		/// Element whose Height sets the vertical extent of the painted background; this panel
		/// reads it and does not hold it as a child.
		/// </summary>
		private Element _heightSource;
		private Image _backgroundImage;

		internal RibbonImagePanel(Element heightSource)
		{
			_heightSource = heightSource;
		}

		internal Image BackgroundImage
		{
			get
			{
				return _backgroundImage;
			}
			set
			{
				_backgroundImage = value;
			}
		}

		/// <summary>
		/// In right-to-left mode the image is drawn from a temporary horizontally flipped copy, so
		/// the stored image is never flipped in place; the copy is disposed after drawing. Children
		/// render afterwards, on top of the background.
		/// </summary>
		public override void Render(Graphics gfx, Rectangle rc)
		{
			Image image = _backgroundImage;
			if (image != null)
			{
				if (RightToLeft)
				{
					image = new Bitmap(image);
					image.RotateFlip(RotateFlipType.RotateNoneFlipX);
				}
				UiHelper.DrawNineSlice(gfx, image, rc.Left, rc.Top, rc.Width, _heightSource.Height);
				if (RightToLeft)
				{
					image.Dispose();
				}
			}
			base.Render(gfx, rc);
		}
	}
	#endregion class RibbonImagePanel

	#region class TabPagesPanel

	/// <summary>
	/// Column holding one content page per tab plus, as its last child, the arrow panel; it
	/// overrides the column sizing of both.
	/// </summary>
	internal class TabPagesPanel : ColumnPanel
	{
		private readonly C1Ribbon _ribbon;

		public TabPagesPanel(C1Ribbon ribbon)
		{
			this._ribbon = ribbon;
		}

		// placed by its parent: its own layout (the arrow panel and the page), not only the column's
		public override void SetBounds(Graphics gfx, Rectangle bounds)
		{
			Bounds = bounds;
			SetDirty();
			Layout(gfx);
		}

		/// <summary>
		/// Runs the column layout, then fixes two children. If the last child is a TabArrowPanel,
		/// it is re-laid at its own size and placed at the bottom-right, inset by the TabPagesArea
		/// margins (bottom-left in right-to-left). Then the first visible RibbonTabStackPanel is
		/// given its natural width: the sum of each group's largest SizeCounts value.
		/// </summary>
		public override void Layout(Graphics gfx)
		{
			if (!IsDirty) return;

			LayoutChildren(gfx);

			Thickness margins = _ribbon.Root.RibbonStyleSet[XRibbonStyles.TabPagesArea].Margins;
			int wPrtcWidth = 0;
			TabArrowPanel prtcTabGrp = this.Children.Last as TabArrowPanel;
			if (prtcTabGrp != null)
			{
				prtcTabGrp.SetDirty(); // the column gave it the width of the pages: back to its own
				prtcTabGrp.Layout(gfx);
				wPrtcWidth = prtcTabGrp.Width;
				Rectangle bounds = prtcTabGrp.Bounds;
				bounds.Location = new Point(RightToLeft ? 0 : Width - prtcTabGrp.Width - margins.Right,
					Height - prtcTabGrp.Height - margins.Bottom);
				prtcTabGrp.SetBounds(gfx, bounds);
			}

			// search first visible tab page
			int wGrp4Min = 0;
			int wGrp4Nat = 0;
			int firstTbgrp = -1;
			// The loop stops before the last child, which is the arrow panel slot.
			for (int tabPanelIndex = 0; tabPanelIndex < Children.Count - 1; tabPanelIndex++)
			{
				if (Children[tabPanelIndex].Visible)
				{
					RibbonTabStackPanel tabGroup = Children[tabPanelIndex] as RibbonTabStackPanel;
					if (tabGroup != null)
					{
						// Groups with no size counts are skipped, so Min and Max never run on an
						// empty set.
						var e = tabGroup.OwnerTab.Groups.Where(group => group.SizeCounts.Count > 0);
						wGrp4Min = e.Sum(group => group.SizeCounts.Min(info => info.Value));
						wGrp4Nat = e.Sum(group => group.SizeCounts.Max(info => info.Value));
						firstTbgrp = tabPanelIndex;
						break;
					}
				}
			}
			// With no page, or while the ribbon measures tabs without adjusting group sizing, the
			// plain column layout is kept and only the dirty flag is cleared.
			if (firstTbgrp == -1 || (_ribbon.IsMeasuringTabs && !_ribbon.IsAdjustingGroupSizing))
			{
				SetDirty(false);
				return;
			}

			Element targetElem = Children[firstTbgrp];
			Rectangle realBounds = targetElem.Bounds;
			// If the room beside the arrow panel is below the minimum sum, the page is clipped to
			// that room. Example: Width 500, arrow 40, minimum 480 gives 460 < 480, so the page
			// width is 460.
			if (Width - wPrtcWidth < wGrp4Min)
			{
				realBounds.Width = Width - wPrtcWidth;
			}
			else if (realBounds.Width != wGrp4Nat)
			{
				realBounds.Width = wGrp4Nat;
			}
			if (RightToLeft)
			{
				// In right-to-left mode the page is aligned to the right edge.
				realBounds.X = Width - realBounds.Width;
			}
			targetElem.SetBounds(gfx, realBounds);
			SetDirty(false);
		}

		public override void RenderContent(Graphics gfx, Rectangle client)
		{
			base.RenderContent(gfx, client);

			//  render host type shadow
			if (!_ribbon.RibbonStyle.FlagSet[StyleFlag.ContentAreaShadow])
			{
				return;
			}
			// The shadow is drawn inside the style margins, using the right-to-left-aware margins.
			client = Style.MarginsRtl.Deflate(client);
			RibbonUtil.DrawShadow(Style, gfx, client, _ribbon.RibbonStyle.ColorSet[StyleColor.TabBorder]);
		}
	}
	#endregion class TabPagesPanel

	#region class BottomToolBarArea

	/// <summary>
	/// Dock panel for the bottom toolbar and a bottom-placed quick access toolbar; the owner sets
	/// Border according to how it joins the tab pages.
	/// </summary>
	internal class BottomToolBarArea : DockPanel
	{
		private C1Ribbon _ribbon;
		private Thickness _tabsBorder;

		internal BottomToolBarArea(C1Ribbon ribbon)
		{
			this._ribbon = ribbon;
		}

		internal Thickness Border
		{
			get
			{
				return _tabsBorder;
			}
			set
			{
				_tabsBorder = value;
			}
		}

		public override void RenderContent(Graphics gfx, Rectangle client)
		{
			base.RenderContent(gfx, client);

			//  render host type shadow
			if (!_ribbon.RibbonStyle.FlagSet[StyleFlag.ContentAreaShadow])
			{
				return;
			}
			client = Style.MarginsRtl.Deflate(client);
			RibbonUtil.DrawShadow(Style, gfx, client, _ribbon.RibbonStyle.ColorSet[StyleColor.TabBorder]);
		}

		/// <summary>
		/// Only the RibbonBottomArea style is filled here. Its border thickness comes from Border,
		/// and its border brush and background come from the current ribbon style; every other
		/// style name goes to the base.
		/// </summary>
		protected override bool UpdateStyle(DynamicStyle style, Element elem)
		{
			XStyleSet ss = (XStyleSet)style.Owner;
			RibbonStyle current = ss.CurrentRibbonStyle;
			StyleBrushSet bSet = current.BrushSet;
			StyleColorSet cSet = current.ColorSet;
			if (style.Name == "RibbonBottomArea")
			{
				style.Border = Border;
				style.BorderBrush = cSet.GetBrush(StyleColor.TabBorder);
				style.BackBrushProvider = bSet.CreateProvider(StyleBrush.BottomToolBarBackground);
				return true;
			}
			else
				return base.UpdateStyle(style, elem);
		}
	}

	#endregion class BottomToolBarArea

	#region class TabContentPanel

	internal class TabContentPanel : ColumnPanel
	{
		private RibbonLayoutPanel _owner;

		internal TabContentPanel(RibbonLayoutPanel owner)
		{
			_owner = owner;
		}
	}
	#endregion class TabContentPanel
}
#pragma warning restore 618
