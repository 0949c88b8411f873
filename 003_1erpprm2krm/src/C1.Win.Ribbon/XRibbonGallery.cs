/*
 * Renders a ribbon gallery in two shapes. The scroll layout shows a strip of item cells next to a
 * column with up and down line buttons and a drop-down button. The button layout shows icon,
 * label, an optional second text line and an arrow, and is used when group sizing collapses the
 * gallery or when it sits in a menu, QAT, toolbar or status bar. ApplyLayoutMode swaps the child
 * tree, ApplyGroupSizing picks the mode and sizes inside a ribbon group, and ApplyStyleSet picks a
 * menu, plain or status sub-layout by host. One GalleryFlowPanel of items is shared: it moves into
 * the drop-down pane's scroll container in HookupDropDown and back in UnhookDropDown.
 * RelayoutPending defers regrouping and scrolling to the selection until the next Layout pass in
 * scroll layout.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
	///<exclude/>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class XRibbonGallery : XRibbonDropDownBase
	{
		#region Members
		// レイアウト用要素
		private DockPanel mainPage;
		/// <summary>
		/// Padded column that holds the inline scrollablePanel and fills the rest of mainPage. Its
		/// padding is reapplied in device units on a DPI change.
		/// </summary>
		private ColumnPanel scrollablePanelCell;
		/// <summary>
		/// Right-docked column in scroll layout: the line buttons' scroll bar sits above
		/// ObjectModelPanel, which acts as the drop-down button. It is emptied by every
		/// ApplyLayoutMode call.
		/// </summary>
		private ColumnPanel collectionPage;
		/// <summary>
		/// Only the line-up and line-down buttons are shown. Its Value is a pixel offset that
		/// ScrollBarElement_ValueChanged copies into scrollablePanel.ScrollPosition.Y.
		/// </summary>
		private ScrollBarElement scrollBarElement;
		/// <summary>
		/// Inline viewport for itemPanel while the drop-down is closed. It loses itemPanel to the
		/// drop-down pane between HookupDropDown and UnhookDropDown.
		/// </summary>
		private ScrollablePanel scrollablePanel;

		/// <summary>
		/// Read by ApplyGroupSizing. Under MediumToCG sizing, scroll layout is kept only when this
		/// is zero or below.
		/// </summary>
		private int _galleryIndex;

		// メニュー用レイアウト要素
		private DockPanel menuDockPanel;
		/// <summary>
		/// Menu, large-menu and status cells are created on demand by the Create*Layout methods.
		/// They stay null until the first such layout, which is why ClearLayout null-checks them.
		/// </summary>
		private RowPanel textCell;
		private RowPanel descriptionCell;
		private ParagraphElement descriptionElement;
		private RowPanel arrowCell;

		/// <summary>
		/// Starts hidden. SetVisibilityFromImageExistence shows it when a custom icon exists or the
		/// element is in a drop-down context.
		/// </summary>
		private IconElementWithStates iconElement;
		/// <summary>
		/// Holds the whole caption, or its first line when the text is wrapped across textlabel and
		/// textElement.
		/// </summary>
		private AccessibleWrapperElement textlabel;
		/// <summary>
		/// Second line of a wrapped caption, or the whole caption in the image-before/above-text
		/// branch of ApplyGroupSizing. The Text setter empties it.
		/// </summary>
		private TextElement textElement;
		private ImageElement zoomArrowElement;
		/// <summary>
		/// Row of textElement followed by zoomArrowElement, placed after textlabel in the plain
		/// button layout so the arrow follows the last text line.
		/// </summary>
		private RowPanel textelementpanel;

		private TextImageRelation textImageRelation;
		/// <summary>
		/// Backing value of IsTextWrapped. It is only set true in a ribbon group outside
		/// initialization.
		/// </summary>
		private bool useVerticalTextImageRelationLayout;

		/// <summary>
		/// Created by CreateDropDownPane. AddExtraItems, GetItemList, HookupDropDown and the
		/// drop-down event handlers dereference it, so the pane must exist before they run.
		/// </summary>
		private GalleryDropDownPane zoomGalleryItemsPanel;
		/// <summary>
		/// The Toggled state follows this field only while the item is a child of itemPanel. An
		/// item elsewhere is stored without being toggled.
		/// </summary>
		private XRibbonGalleryItem _selection;
		/// <summary>
		/// Last item passed to OnHoveredGalleryItemChanged. It keeps repeated hot notifications for
		/// the same item from raising the event again.
		/// </summary>
		private RibbonGalleryItem _hoveredInnerItem;
		/// <summary>
		/// Selection captured when the drop-down opens. OnItemSelected compares against it to
		/// decide whether to restore the inline scroll position.
		/// </summary>
		private XRibbonGalleryItem _defaultSelection;
		/// <summary>
		/// The one flow panel of gallery items. It is shown inline or inside the drop-down pane,
		/// never both at once.
		/// </summary>
		private GalleryFlowPanel itemPanel;
		private bool _isHighlighted;
		private RibbonControlHost hostedControl;
		/// <summary>
		/// Set when the drop-down closes and consumed by the next Render, which then tries once to
		/// move focus to FocusTarget.
		/// </summary>
		private bool _renderedCollection;
		/// <summary>
		/// Marks the ToolTip as generated from Text rather than set by the user. The next
		/// ApplyGroupSizing clears it, and sizings that hide the label regenerate it.
		/// </summary>
		private bool isForceUpdateTooltip;
		/// <summary>
		/// Requests that the next button-layout Layout or Render split itemText between textlabel
		/// and textElement. Splitting needs a Graphics, which only those passes have.
		/// </summary>
		private bool ForceNewWrapLayout;

		// プロパティ用変数
		private Size _minimumImageCellSize = RibbonConst.GroupSize;
		/// <summary>
		/// Logical spacing between cells. Together with _minimumImageCellSize above (the logical
		/// cell size behind ItemSize), it drives the column width and the scroll range.
		/// </summary>
		private Size _imageCellSpacing = RibbonConst.EmptySize;
		/// <summary>
		/// Last count requested through VisibleCount. ReapplyVisibleCount replays it after
		/// _itemColumns has been changed directly by SetVisibleCount.
		/// </summary>
		private int _counter = 3;
		/// <summary>
		/// Column count actually applied to the inline strip and returned by VisibleCount.
		/// </summary>
		private int _itemColumns = 3;
		/// <summary>
		/// Description last written into descriptionElement, so the paragraph is rebuilt only when
		/// Description changes.
		/// </summary>
		private string _lastDescription = string.Empty;
		private string itemText = string.Empty;

		// 内蔵HIGを表示中に使う一時変数
		private Point _scrollPosition = Point.Empty;
		/// <summary>
		/// Inline scroll offset saved in HookupDropDown. It is restored when the drop-down ends
		/// without choosing a new item.
		/// </summary>
		private bool _wrapEnabled = true;
		/// <summary>
		/// Group name used to filter the drop-down flow when GroupFilterActive. An empty string
		/// shows all groups.
		/// </summary>
		private string _groupFilter = string.Empty;
		/// <summary>
		/// Hosted control size saved on opening and restored on closing. Empty means there is
		/// nothing to restore.
		/// </summary>
		private Size _hostedPanelSize = Size.Empty;
		#endregion Members

		#region Constructor
		/// <summary>
		/// Creates the zoom popup and marks the element as having a drop-down button, then builds
		/// the scroll layout. The gallery starts in scroll mode until ApplyGroupSizing or
		/// ApplyStyleSet chooses otherwise.
		/// </summary>
		internal XRibbonGallery(IRibbonItem owner)
			: base(owner)
		{
			ZoomForm = new ZoomGalleryItemPopup(this);
			HasDropDownButton = true;
			ApplyLayoutMode(true);
		}
		#endregion Constructor

		#region Composite Generate
		/// <summary>
		/// Builds every element used by both layouts. itemPanel is created before base.Initialize
		/// runs. The method ends with ApplyLayoutMode(false), so the tree is in button layout when
		/// it returns.
		/// </summary>
		protected override void Initialize()
		{
			itemPanel = new GalleryFlowPanel(this);
			base.Initialize();
			((IElementToolTipSource)ObjectModelPanel).ToolTipRequested += OnZoomGalleryItemChildPanelMouseHover;
			mainPage = new DockPanel();
			collectionPage = new ColumnPanel();
			scrollBarElement = new ScrollBarElement();
			scrollBarElement.Orientation = Orientation.Vertical;
			ToolTipLineButton lineUpButton = new ToolTipLineButton();
			lineUpButton.ToolTipRequested += OnZoomGalleryItemChildPanelMouseHover;
			// Replaces the scroll bar's stock line buttons with ToolTipLineButton so they can ask
			// the gallery for tooltip text. The other slot replaced is index 4.
			scrollBarElement.Children[0] = lineUpButton;
			ToolTipLineButton lineDownButton = new ToolTipLineButton();
			lineDownButton.ToolTipRequested += OnZoomGalleryItemChildPanelMouseHover;
			scrollBarElement.Children[4] = lineDownButton;
			// With thumb and page buttons hidden, the strip moves only by SmallChange steps, one
			// cell row at a time (set in CalculateWidthAndHeight).
			scrollBarElement.Thumb.Visible = false;
			scrollBarElement.PageDownButton.Visible = false;
			scrollBarElement.PageUpButton.Visible = false;
			scrollBarElement.ButtonSize = 21;
			scrollBarElement.ValueChanged += ScrollBarElement_ValueChanged;
			mainPage.AddChild(collectionPage, DockStyle.Right);
			// The wheel is ignored by this panel, so every inline scroll goes through
			// scrollBarElement and keeps the button states in step.
			scrollablePanel = new NoWheelScrollablePanel();
			scrollablePanel.ContentElement = itemPanel;
			scrollablePanel.SmoothScrolling = true;

			scrollablePanelCell = new ColumnPanel();
			scrollablePanelCell.Style = new C1.Framework.Style();
			scrollablePanelCell.Style.Padding = new C1.Framework.Thickness(2, 2, 1, 0);
			scrollablePanelCell.Children.Add(scrollablePanel);
			mainPage.AddChild(scrollablePanelCell, DockStyle.Fill);

			iconElement = new IconElementWithStates(RibbonItem);
			iconElement.Visible = false;
			textlabel = new AccessibleWrapperElement(null);
			zoomArrowElement = new ImageElement();
			textElement = new TextElement();
			textelementpanel = new RowPanel();
			textelementpanel.Children.Add(textElement);
			textelementpanel.Children.Add(zoomArrowElement);
			// Leaves the plain button children (icon, label, text and arrow row) in
			// ObjectModelPanel.
			ApplyLayoutMode(false);
		}
		#endregion

		/// <summary>
		/// Popup showing an enlarged copy of a hovered item. It is closed whenever the gallery's
		/// hot state changes or the drop-down closes in scroll layout.
		/// </summary>
		public ZoomGalleryItemPopup ZoomForm { get; }

		/// <summary>
		/// Only forwards to the base. The hosted drop-down control is not disposed here.
		/// </summary>
		internal override void Dispose()
		{
			base.Dispose();
		}

		#region Overridden member
		public override bool CanBeAddedToQat
		{
			get { return true; }
		}
		internal override bool IsCompactCapable
		{
			get
			{
				return true;
			}
		}
		/// <summary>
		/// True while one of the menu dock layouts is built, i.e. after CreateMenuLayout or
		/// CreateLargeMenuLayout and before ClearLayout.
		/// </summary>
		internal override bool HasCustomLayout { get { return IsMenuLayout || IsLargeMenuLayout; } }

		public override bool SupportsImageProperty()
		{
			return true;
		}
		internal override bool SupportsGroupSpacing()
		{
			return true;
		}
		internal override bool SupportsSmallIconMode()
		{
			return true;
		}
		/// <summary>
		/// In scroll layout the popup opens 8 pixels right of the anchor, centred vertically on the
		/// anchor's bottom edge. For example, anchor X=200, Bottom=120 and popup height 300 give
		/// (208, -30). Button layout uses the base placement.
		/// </summary>
		internal override Point GetDropDownLocation(Size size, Rectangle anchor)
		{
			if (!ScrollLayout)
			{
				return base.GetDropDownLocation(size, anchor);
			}
			int x = anchor.X + 8;
			int y = anchor.Bottom - size.Height / 2;
			return new Point(x, y);
		}
		internal override void AddExtraItems(List<IPopupLocator> list)
		{
			// Adds the drop-down pane's visible extra items (for example menu items under the
			// gallery) to the popup locator list.
			RibbonUtil.CollectVisibleItems(list, zoomGalleryItemsPanel.GetItemList(ItemListType.ExtraItems));
		}
		#endregion Overridden member

		#region Gallery limit type
		/// <summary>
		/// Default drop-down height limit, in pixels, for callers of this property.
		/// </summary>
		internal int MaxDropDownHeight { get; set; } = 420;
		internal bool ItemsPanelHidden { get; set; }
		internal bool GroupFilterActive { get; set; }
		#endregion

		#region Gallery update
		/// <summary>
		/// True while mainPage (strip plus buttons) is the child tree; false in button layout. Only
		/// ApplyLayoutMode sets it.
		/// </summary>
		internal bool ScrollLayout { get; private set; } = true;
		/// <summary>
		/// Repaints only when the value actually changes.
		/// </summary>
		internal bool IsHighlighted
		{
			get
			{
				return _isHighlighted;
			}
			set
			{
				if (_isHighlighted != value)
				{
					_isHighlighted = value;
					Invalidate();
				}
			}
		}
		#endregion

		#region Other member
		/// <summary>
		/// Turning this off makes ApplyGroupSizing choose button layout on the next layout pass.
		/// </summary>
		internal bool WrapEnabled
		{
			get { return _wrapEnabled; }
			set
			{
				if (_wrapEnabled != value)
				{
					_wrapEnabled = value;
					UpdateLayout();
				}
			}
		}
		/// <summary>
		/// The full caption goes to textlabel and textElement is emptied, so the text is unwrapped
		/// until a layout pass with a Graphics splits it again. Button layout needs a relayout
		/// because its width depends on the text.
		/// </summary>
		internal string Text
		{
			get { return itemText; }
			set
			{
				if (itemText != value)
				{
					itemText = value;
					textlabel.Text = value;
					textElement.Text = string.Empty;
					RewrapText();
					if (!ScrollLayout)
					{
						UpdateLayout();
					}
				}
			}
		}
		/// <summary>
		/// True when the icon element holds something other than its default image.
		/// </summary>
		internal bool HasCustomIcon
		{
			get { return !iconElement.IsDefaultImage; }
		}
		/// <summary>
		/// Setting disposes the previous hosted control and its host, then stores a clone owned by
		/// this ribbon item. Setting null only clears.
		/// </summary>
		internal RibbonControlHost DropDownHost
		{
			get { return hostedControl; }
			set
			{
				hostedControl?.Control?.Dispose();
				hostedControl?.Dispose();
				hostedControl = (value?.Clone()) as RibbonControlHost;
				hostedControl?.SetOwner(RibbonItem, null);
			}
		}
		/// <summary>
		/// Direct cast that throws when the hosted control is not an IGalleryItemsPanel, and
		/// dereferences DropDownHost. Check HasItemsPanel first.
		/// </summary>
		internal IGalleryItemsPanel ItemsPanel
		{
			get
			{
				return (IGalleryItemsPanel)DropDownHost.Control;
			}
		}
		internal bool HasItemsPanel
		{
			get
			{
				return DropDownHost != null && DropDownHost.Control is IGalleryItemsPanel;
			}
		}
		internal object FocusTarget { get; set; }
		#endregion Other member

		#region Composite update
		/// <summary>
		/// A drop-down context shows the icon cell even without a custom icon, so menu rows keep
		/// their image column aligned.
		/// </summary>
		private void SetVisibilityFromImageExistence()
		{
			iconElement.Visible = HasCustomIcon || IsDropDownContext;
		}

		/// <summary>
		/// Icon cell of the menu layouts. It is null until CreateMenuLayout or
		/// CreateLargeMenuLayout runs.
		/// </summary>
		internal RowPanel ImageCell { get; private set; }

		#region Property
		/// <summary>
		/// Only a button layout inside a ribbon group reacts at once by re-running group sizing;
		/// otherwise the value waits for the next sizing pass.
		/// </summary>
		internal override TextImageRelation TextImageRelation
		{
			get { return textImageRelation; }
			set
			{
				if (textImageRelation != value)
				{
					textImageRelation = value;
					if (!ScrollLayout && IsInRibbonGroup)
					{
						ApplyGroupSizing(CurrentGroupSizing);
						UpdateLayout();
					}
				}
			}
		}
		/// <summary>
		/// Turning wrap off unwraps at once. Turning it on only flags ForceNewWrapLayout, because
		/// the split needs a Graphics, and is ignored while the ribbon item is initializing or
		/// outside a group.
		/// </summary>
		internal override bool IsTextWrapped
		{
			get { return useVerticalTextImageRelationLayout; }
			set
			{
				if (IsTextWrapped != value)
				{
					if (!value)
					{
						UnwrapText();
						if (!ScrollLayout)
						{
							ObjectModelPanel.Orientation = Orientation.Horizontal;
						}
						useVerticalTextImageRelationLayout = false;
						return;
					}
					if (!RibbonItem.Initializing && IsInRibbonGroup)
					{
						ForceNewWrapLayout = true;
						if (!ScrollLayout)
						{
							ObjectModelPanel.Orientation = Orientation.Vertical;
						}
						useVerticalTextImageRelationLayout = true;
					}
				}
			}
		}

		/// <summary>
		/// No equality check: setting it always resizes the cells, recomputes the scroll range and
		/// rescrolls to the selection in scroll layout.
		/// </summary>
		internal Size ItemSize
		{
			get
			{
				return _minimumImageCellSize;
			}
			set
			{
				_minimumImageCellSize = value;
				if (ScrollLayout)
				{
					CalculateWidthAndHeight();
					ScrollToSelected();
					UpdateLayout();
				}
			}
		}
		/// <summary>
		/// Spacing changes only trigger RefreshLayout in scroll layout. ApplyStyleSet writes the
		/// spacing into itemPanel's ChildSpacing.
		/// </summary>
		internal Size ItemSpacing
		{
			get
			{
				return _imageCellSpacing;
			}
			set
			{
				if (_imageCellSpacing != value)
				{
					_imageCellSpacing = value;
					if (ScrollLayout)
					{
						RefreshLayout();
					}
				}
			}
		}
		/// <summary>
		/// Width of one column in device pixels. For example ItemSize.Width 64 plus spacing 4 gives
		/// 68, or 102 at 150% scaling. A hosted items panel supplies its own width instead.
		/// </summary>
		internal int GetPreferredWidth()
		{
			int cellWidth = ScaleToDeviceDPI(ItemSize.Width + ItemSpacing.Width);
			if (HasItemsPanel)
			{
				cellWidth = ItemsPanel.GetItemWidth();
			}
			return cellWidth;
		}
		/// <summary>
		/// The getter returns the applied column count. The setter also records the request in
		/// _counter and relayouts.
		/// </summary>
		internal int VisibleCount
		{
			get { return _itemColumns; }
			set
			{
				_counter = value;
				SetVisibleCount(value, true);
			}
		}
		internal int GalleryIndex
		{
			get { return _galleryIndex; }
			set { _galleryIndex = value; }
		}
		#endregion /Property

		/// <summary>
		/// Reapplies the last VisibleCount request without forcing UpdateLayout.
		/// </summary>
		internal void ReapplyVisibleCount()
		{
			SetVisibleCount(_counter, false);
		}

		/// <summary>
		/// Does nothing when the count is unchanged. In button layout only the field changes; in
		/// scroll layout the hosted panel, the sizes and the scroll position are updated too.
		/// </summary>
		internal void SetVisibleCount(int count, bool requireUpdate = false)
		{
			if (_itemColumns != count)
			{
				_itemColumns = count;
				if (ScrollLayout)
				{
					if (HasItemsPanel)
					{
						ItemsPanel.SetVisibleItems(count);
					}

					CalculateWidthAndHeight();
					ScrollToSelected();

					if (requireUpdate)
					{
						UpdateLayout();
					}
				}
			}
		}
		/// <summary>
		/// Untoggles the old item and toggles the new one, but only for items that currently sit in
		/// itemPanel.
		/// </summary>
		internal XRibbonGalleryItem SelectedItem
		{
			get { return _selection; }
			set
			{
				if (_selection != value)
				{
					if (_selection != null && _selection.Parent == itemPanel)
					{
						_selection.SetToggled(false);
					}
					_selection = value;
					if (_selection != null && _selection.Parent == itemPanel)
					{
						_selection.SetToggled(true);
					}
				}
			}
		}
		/// <summary>
		/// -1 clears the selection; any other index outside ItemList throws. When the host control
		/// is hidden or missing, scrolling is deferred through RelayoutPending to the next Layout.
		/// </summary>
		internal void SelectItemAt(int index)
		{
			if (index == -1)
			{
				SelectedItem = null;
			}
			else if (index < 0 || index >= ItemList.Count)
			{
				throw new ArgumentOutOfRangeException();
			}
			else
			{
				SelectedItem = ItemList[index] as XRibbonGalleryItem;
			}

			if (ScrollLayout)
			{
				Control c = HostControl;
				if (c != null && c.Visible)
				{
					ScrollToSelected();
				}
				else
				{
					RelayoutPending = true;
				}
			}
		}

		/// <summary>
		/// Items in insertion order, independent of the grouped child order that RegroupItems
		/// builds.
		/// </summary>
		internal ElementList ItemList
		{
			get { return itemPanel.Items; }
		}

		internal int ContentHeight
		{
			get { return itemPanel.Height; }
		}
		internal int ContentWidth
		{
			get { return itemPanel.Width; }
		}
		internal ElementList GetItemList(ItemListType listType)
		{
			return zoomGalleryItemsPanel.GetItemList(listType);
		}
		/// <summary>
		/// Scrolls a single item rectangle into view, either in the drop-down or in the inline
		/// strip.
		/// </summary>
		internal void ScrollItemIntoView(Rectangle item)
		{
			if (IsDroppedDown)
			{
				// DropDown内では自動スクロールされないためこのメソッドをコール
				zoomGalleryItemsPanel.ItemScroller.ScrollPosition = Point.Empty;
				zoomGalleryItemsPanel.ItemScroller.ScrollIntoView(item);
			}
			else
			{
				// Converts the item's content rectangle to panel coordinates: it is offset by
				// ContentBounds and by minus the scroll offset. For example, with bounds at (2,2)
				// and ScrollPosition.Y 60, an item at y=80 lands at y=22. If it is already fully
				// visible, nothing moves.
				Rectangle rect = item;
				rect.Offset(scrollablePanel.ContentBounds.X - scrollablePanel.ScrollPosition.X, scrollablePanel.ContentBounds.Y - scrollablePanel.ScrollPosition.Y);
				if (scrollablePanel.ContentBounds.Contains(rect))
				{
					return;
				}

				// Smooth scrolling is off while jumping, so the scroll bar can read the final
				// position at once. Scrolling restarts from zero so ScrollIntoView aligns the item
				// the same way each time.
				scrollablePanel.SmoothScrolling = false;
				scrollablePanel.ScrollPosition = Point.Empty;
				scrollablePanel.ScrollIntoView(item);
				scrollBarElement.Value = scrollablePanel.ScrollPosition.Y;
				scrollablePanel.SmoothScrolling = true;
				EnableScrollButtons();
			}
		}
		/// <summary>
		/// While the selected item still needs layout, its bounds are not yet usable, so the scroll
		/// is postponed to the next Layout pass.
		/// </summary>
		internal void ScrollToSelected()
		{
			if (SelectedItem != null && SelectedItem.IsDirty)
			{
				RelayoutPending = true;
				return;
			}

			scrollablePanel.SmoothScrolling = false;
			if (SelectedItem != null)
			{
				scrollablePanel.ScrollIntoView(SelectedItem);
			}
			else
			{
				scrollablePanel.ScrollPosition = Point.Empty;
			}
			// Mirrors the panel's offset into the scroll bar, then refreshes which line buttons
			// are enabled.
			scrollBarElement.Value = scrollablePanel.ScrollPosition.Y;
			scrollablePanel.SmoothScrolling = true;
			EnableScrollButtons();
		}
		/// <summary>
		/// Starts true so the first Layout in scroll layout regroups the items and scrolls to the
		/// selection.
		/// </summary>
		internal bool RelayoutPending { get; set; } = true;
		/// <summary>
		/// Also pushes the new group name to the owning RibbonGallery's SelectedGroupName.
		/// </summary>
		internal string SelectedGroup
		{
			get { return _groupFilter; }
			set
			{
				if (_groupFilter != value)
				{
					_groupFilter = value;
					(RibbonItem as RibbonGallery).SelectedGroupName = value;
				}
			}
		}
		/// <summary>
		/// Resizes the hosted control to its host element, if an items panel is hosted.
		/// </summary>
		internal void UpdatePopupBounds()
		{
			if (HasItemsPanel)
			{
				DropDownHost.HostContainer.HostElement.UpdateControlBounds();
			}
		}
		/// <summary>
		/// Tooltip request from the drop-down button or the line buttons: the element's style name
		/// identifies which one, and the owning RibbonGallery fills in the text.
		/// </summary>
		private void OnZoomGalleryItemChildPanelMouseHover(object sender, ElementToolTipEventArgs e)
		{
			// 要素にマウスのホバー時にツールチップに表示する文を取得
			var element = sender as Element;
			if (element != null)
			{
				RibbonGallery r = RibbonItem as RibbonGallery;
				if (r != null)
				{
					e.ElementName = element.Style?.Name;
					r.GetGalleryToolTipText(e);
				}
			}
		}

		/// <summary>
		/// Tracks hover of inner items. When an item stops being hot, the hover is cleared unless
		/// the view's hovered element is still a gallery item (or its content button) inside this
		/// gallery. When an item becomes hot, the owner is told once per new item.
		/// </summary>
		internal void HandleItemHot(RibbonGalleryItem innerItem)
		{
			RibbonGallery ribbonGallery = RibbonItem as RibbonGallery;
			if (ribbonGallery != null)
			{
				if (innerItem.ChildPanel.IsHot == false)
				{
					bool isSameItemShowed = false;
					var mainView = HostControl as XView;
					if (mainView != null)
					{
						if (mainView.HoveredElement is XRibbonGalleryItem || mainView.HoveredElement is XRibbonGalleryItem.ItemContentButton)
						{
							var zoomGallery = mainView.HoveredElement.GetParentOfType(typeof(XRibbonGallery));
							if (zoomGallery == this)
							{
								isSameItemShowed = true;
							}
						}
					}
					if (isSameItemShowed == false)
					{
						_hoveredInnerItem = null;
						ribbonGallery.OnHoveredGalleryItemChanged(null);
						return;
					}
				}
				else
				{
					if (_hoveredInnerItem != innerItem)
					{
						_hoveredInnerItem = innerItem;
						ribbonGallery.OnHoveredGalleryItemChanged(innerItem);
					}
				}
			}
		}

		/// <summary>
		/// The drop-down counts as empty only when the base has nothing and no hosted control
		/// exists.
		/// </summary>
		public override bool DropDownIsEmpty
		{
			get
			{
				if (base.DropDownIsEmpty)
				{
					return DropDownHost?.Control == null;
				}
				return false;
			}
		}

		#endregion Composite update

		#region Element update
		/// <summary>
		/// Icon image is the rendered icon element. Caption text is the unsplit Text.
		/// </summary>
		internal override Image GetIconImage()
		{
			return iconElement.RenderToImage();
		}
		internal override string GetCaptionText()
		{
			return Text;
		}
		internal override XRibbonDropDownPane CreateDropDownPane()
		{
			zoomGalleryItemsPanel = new GalleryDropDownPane(this);
			return zoomGalleryItemsPanel;
		}
		/// <summary>
		/// Moves itemPanel from the inline panel into the drop-down pane's scroll container. It
		/// saves the inline scroll offset and the selection for a possible restore, and the popup
		/// either selects that element or simply opens.
		/// </summary>
		protected override void HookupDropDown()
		{
			zoomGalleryItemsPanel.ItemHost.PopupHost = DropDownForm;
			scrollablePanel.Children.Clear();
			zoomGalleryItemsPanel.ScrollContainer.ContentElement = itemPanel;

			this._scrollPosition = scrollablePanel.ScrollPosition;
			_defaultSelection = SelectedItem;
			var galleryLayout = (GalleryPopup)DropDownForm;
			if (_defaultSelection != null)
			{
				galleryLayout.SelectedElement = _defaultSelection;
			}
			else
			{
				galleryLayout.ShowDropDown();
			}
			base.HookupDropDown();
		}
		/// <summary>
		/// Reverses HookupDropDown: the pane's container is emptied before itemPanel goes back into
		/// the inline panel. Scroll layout then resizes the strip, and lays it out only when a host
		/// control exists.
		/// </summary>
		protected override void UnhookDropDown()
		{
			base.UnhookDropDown();
			zoomGalleryItemsPanel.ItemHost.PopupHost = null;
			zoomGalleryItemsPanel.ScrollContainer.ScrollablePanel.Children.Clear();
			scrollablePanel.ContentElement = itemPanel;
			if (ScrollLayout)
			{
				CalculateWidthAndHeight();
				if (HostControl != null)
				{
					scrollablePanel.Layout();
				}
			}
		}
		internal override DropDownForm CreateDropDownContent()
		{
			return new GalleryPopup(this);
		}
		/// <summary>
		/// Icon edge is 16 logical pixels here, 20 for the medium size and 32 for the large size,
		/// each scaled to device units.
		/// </summary>
		internal override void SetSmallIconSize()
		{
			int length = RibbonItem.LogicalToDeviceUnits(16);
			iconElement.UpdateSize(new Size(length, length));
			SetVisibilityFromImageExistence();
		}
		internal void SetMediumIconSize()
		{
			int length = RibbonItem.LogicalToDeviceUnits(20);
			iconElement.UpdateSize(new Size(length, length));
			SetVisibilityFromImageExistence();
		}
		internal void SetLargeIconSize()
		{
			int length = RibbonItem.LogicalToDeviceUnits(32);
			iconElement.UpdateSize(new Size(length, length));
			SetVisibilityFromImageExistence();
		}

		/// <summary>
		/// Rebuilds the child tree for one mode and marks a relayout. Button mode puts icon,
		/// textlabel and the text/arrow row in a horizontal ObjectModelPanel. Scroll mode docks
		/// collectionPage (scroll bar above the vertical drop-down button) beside the strip.
		/// </summary>
		internal void ApplyLayoutMode(bool scrollLayout)
		{
			RelayoutPending = true;
			if (!scrollLayout)
			{
				// ボタン領域(DropDownArrow付)
				ScrollLayout = false;
				Children.Clear();
				collectionPage.Children.Clear();
				ObjectModelPanel.Children.Clear();
				ObjectModelPanel.Children.Add(iconElement);
				ObjectModelPanel.Children.Add(textlabel);
				ObjectModelPanel.Children.Add(textelementpanel);
				ObjectModelPanel.Orientation = Orientation.Horizontal;
				Children.Add(ObjectModelPanel);
				SetFlags(ElementFlags.IgnoreFontChange, true);
				return;
			}
			ScrollLayout = true;
			Children.Clear();
			collectionPage.Children.Clear();
			ObjectModelPanel.Children.Clear();
			collectionPage.Children.Add(scrollBarElement);
			collectionPage.Children.Add(ObjectModelPanel);
			ObjectModelPanel.Orientation = Orientation.Vertical;
			Children.Add(mainPage);
		}

		/// <summary>
		/// Sizes the gallery for one group sizing step: it picks scroll or button layout, sets
		/// heights and styles, and chooses icon size and label visibility. It always returns true.
		/// </summary>
		internal override bool ApplyGroupSizing(GroupSizing galleryGroupLayout, XStyleSet xBorderRender)
		{
			// Large-image-only mode is possible when the sizing includes MediumToCG. A gallery
			// supporting only LargeImageOnly instead checks whether its biggest normal icon
			// reaches the large image size.
			bool canUseLargeImageOnlyMode = (galleryGroupLayout & GroupSizing.MediumToCG) != 0;
			bool hasLargeImageSizeIcon = false;

			if (SupportedGroupSizings == SupportedGroupSizing.LargeImageOnly)
			{
				canUseLargeImageOnlyMode = false;
				Size maxIconSize = iconElement.GetMaxSize(IconVisualState.Normal);
				Size largeImageSize = RibbonItem.LogicalToDeviceUnits(RibbonConst.Ribbon_LargeImageSize);
				hasLargeImageSizeIcon = maxIconSize.Width >= largeImageSize.Width && maxIconSize.Height >= largeImageSize.Height;
			}

			// A tooltip generated from Text by an earlier pass is dropped, so the sizing below
			// decides again whether one is needed.
			if (isForceUpdateTooltip)
			{
				ToolTip = string.Empty;
				isForceUpdateTooltip = false;
			}

			RibbonStyle ribbonStyle = xBorderRender.CurrentRibbonStyle;

			// Scroll layout needs wrap enabled, neither collapsed gallery sizing, a host outside
			// menus, and either no MediumToCG bit or a gallery index of zero or below.
			bool useScrollLayout = WrapEnabled && galleryGroupLayout != GroupSizing.CollapsedGalleries
				&& galleryGroupLayout != GroupSizing.ExtendedCollapsedGallery && !IsInMenu && ((galleryGroupLayout & GroupSizing.MediumToCG) == 0 || GalleryIndex <= 0);
			if (useScrollLayout != ScrollLayout)
			{
				// The icon set is reapplied after a mode change, because ApplyLayoutMode rebuilt
				// the child tree.
				ApplyLayoutMode(useScrollLayout);

				IconSet icon = GetIconSet();
				if (icon != null)
				{
					iconElement.SetIconSet(IconVisualState.Normal, icon);
					SetVisibilityFromImageExistence();
				}
			}

			textElement.Visible = false;
			if (ScrollLayout)
			{
				// Medium size: no line buttons, and the drop-down button fills the inner height.
				// For example, a gallery height constant of 40 and padding 3 give Height 40 and an
				// inner height of 34 at 100%.
				if (IsMediumSize)
				{
					scrollablePanel.Height = RibbonItem.LogicalToDeviceUnits(32);
					StyleConstSet constSet = xBorderRender.CurrentRibbonStyle.ConstSet;
					int contentHeight = RibbonItem.LogicalToDeviceUnits(constSet[StyleConst.ExpandedMediumGalleryHeight]);
					Height = contentHeight;
					contentHeight -= RibbonItem.LogicalToDeviceUnits(constSet[StyleConst.ExpandedGalleryPadding]) * 2;
					base.Style = xBorderRender[XGalleryStyles.OuterPanel];
					int buttonWidth = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.GalleryButtonWidth]);
					ObjectModelPanel.Style = xBorderRender[XGalleryStyles.DropDownButton];
					ObjectModelPanel.Width = buttonWidth;
					ObjectModelPanel.Height = contentHeight;
					textlabel.Style = xBorderRender[XCommonStyles.NormalText];
					textlabel.Height = textlabel.Style.InflateHeight(xBorderRender.TextRowHeight);
					scrollBarElement.Visible = false;
					collectionPage.Height = contentHeight;
				}
				else
				{
					scrollablePanel.Height = RibbonItem.LogicalToDeviceUnits(60);
					StyleConstSet constSet = xBorderRender.CurrentRibbonStyle.ConstSet;
					int galleryHeight = RibbonItem.LogicalToDeviceUnits(constSet[StyleConst.ExpandedGalleryHeight]);
					Height = galleryHeight + RibbonItem.LogicalToDeviceUnits(constSet[StyleConst.ExpandedGalleryPadding]) * 2;
					base.Style = xBorderRender[XGalleryStyles.OuterPanel];
					int rightSideWidth = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.GalleryButtonWidth]);

					// The right-hand column is split into thirds. With ExpandedGalleryHeight 66,
					// each line button is 22 high, the scroll bar 44, and the drop-down button
					// gets the remaining 22.
					int elementItemHalfSize = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.ExpandedGalleryHeight]);
					int dividedSize = elementItemHalfSize / 3;
					scrollBarElement.Visible = true;
					scrollBarElement.LineUpButton.Style = xBorderRender[XGalleryStyles.UpScrollButton];
					scrollBarElement.LineUpButton.Width = rightSideWidth;
					scrollBarElement.LineUpButton.Height = dividedSize;
					scrollBarElement.LineDownButton.Style = xBorderRender[XGalleryStyles.DownScrollButton];
					scrollBarElement.LineDownButton.Width = rightSideWidth;
					scrollBarElement.LineDownButton.Height = dividedSize;
					scrollBarElement.Height = dividedSize + dividedSize;
					scrollBarElement.Width = rightSideWidth;
					ObjectModelPanel.Style = xBorderRender[XGalleryStyles.DropDownButton];
					ObjectModelPanel.Width = rightSideWidth;
					ObjectModelPanel.Height = elementItemHalfSize - dividedSize - dividedSize;
					textlabel.Style = xBorderRender[XCommonStyles.NormalText];
					textlabel.Height = textlabel.Style.InflateHeight(xBorderRender.TextRowHeight);
					collectionPage.Height = elementItemHalfSize;
				}

				// The scroll range depends on the heights set above, so it is recomputed after
				// them.
				CalculateWidthAndHeight();
				EnableScrollButtons();
			}
			else
			{
				// Button layout: the branches below try medium size, then image beside or above
				// text, then a large wrapped button, and otherwise a small button.
				this.Style = xBorderRender[XCommonStyles.SpreadContents];

				ObjectModelPanel.SetFlags(ElementFlags.FitChildMask, true);
				ObjectModelPanel.SetFlags(ElementFlags.IgnoreFontChange, true);

				// The large-image test from the LargeImageOnly check is kept when true; otherwise
				// the icon itself is asked whether it has a large image.
				if (hasLargeImageSizeIcon == false)
				{
					hasLargeImageSizeIcon = iconElement.HasLargeImage(IconVisualState.Normal);
				}
				bool hasSmallImageSizeIcon = iconElement.HasSmallImage(IconVisualState.Normal);

				if (IsMediumSize)
				{
					IsTextWrapped = false;
					Height = xBorderRender.ContentAreaHeight;
					ObjectModelPanel.Style = xBorderRender[XElementStyles.MediumButton];
					ObjectModelPanel.Orientation = Orientation.Horizontal;
					textlabel.Style = xBorderRender[XCommonStyles.CenteredText];
					textlabel.Height = textlabel.Style.InflateHeight(xBorderRender.TextRowHeight);
					textElement.Style = xBorderRender[XCommonStyles.CenteredText];
					textElement.Height = textElement.Style.InflateHeight(xBorderRender.TextRowHeight);
					textlabel.Visible = true;
					textElement.Visible = true;
					iconElement.Style = xBorderRender[ShowPressedImage ? XCommonStyles.PressedBitmap : XCommonStyles.NormalBitmap];
					SetMediumIconSize();
				}
				else if (TextImageRelation != TextImageRelation.Overlay && HasCustomIcon
					&& (!hasSmallImageSizeIcon || (galleryGroupLayout & GroupSizing.SmallToCG) == 0 || SupportedGroupSizings != SupportedGroupSizing.ExceptLargeImageOnly))
				{
					// Custom-icon branch without overlay: the whole caption goes into textElement
					// and textlabel is hidden. The orientation follows TextImageRelation:
					// horizontal for ImageBeforeText, vertical for the rest.
					IsTextWrapped = false;
					SetFlags(ElementFlags.IgnoreFontChange, true, false);
					SetDirty(true, true);
					if (TextImageRelation == TextImageRelation.ImageBeforeText)
					{
						ObjectModelPanel.Orientation = Orientation.Horizontal;
						ObjectModelPanel.Style = xBorderRender[XElementStyles.SmallButton];
					}
					else
					{
						ObjectModelPanel.Orientation = Orientation.Vertical;
						ObjectModelPanel.Style = xBorderRender[XElementStyles.VerticalButton];
					}
					textElement.Text = itemText;
					textElement.Style = xBorderRender[XCommonStyles.NormalText];
					textElement.Height = textElement.Style.InflateHeight(xBorderRender.TextRowHeight);
					textElement.Visible = true;
					textlabel.Visible = false;
					iconElement.Style = xBorderRender[ShowPressedImage ? XCommonStyles.PressedLargeBitmap : XCommonStyles.NormalLargeBitmap];
					if (HasCustomIcon || !canUseLargeImageOnlyMode)
					{
						SetLargeIconSize();
					}
					else
					{
						SetSmallIconSize();
					}
				}
				else if (hasLargeImageSizeIcon && (!hasSmallImageSizeIcon || !canUseLargeImageOnlyMode))
				{
					// Large button: the caption may wrap across textlabel and textElement below a
					// 32-pixel icon, and the height comes from LargeItemHeight.
					IsTextWrapped = true;
					Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.LargeItemHeight]);
					ObjectModelPanel.Orientation = Orientation.Vertical;
					ObjectModelPanel.Style = xBorderRender[XElementStyles.LargeButton];
					textlabel.Style = xBorderRender[XCommonStyles.CenteredText];
					textlabel.Height = textlabel.Style.InflateHeight(xBorderRender.TextRowHeight);
					textElement.Style = xBorderRender[XCommonStyles.CenteredText];
					textElement.Height = textElement.Style.InflateHeight(xBorderRender.TextRowHeight);
					textlabel.Visible = true;
					textElement.Visible = true;
					iconElement.Style = xBorderRender[ShowPressedImage ? XCommonStyles.PressedBitmap : XCommonStyles.NormalBitmap];
					SetLargeIconSize();
				}
				else
				{
					// Small button with a 16-pixel icon. The label shows unless SmallToCG sizing
					// applies to a custom icon on a gallery supporting ExceptLargeImageOnly.
					IsTextWrapped = false;
					Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.SmallItemHeight]);
					ObjectModelPanel.Style = xBorderRender[XElementStyles.SmallButton];
					textlabel.Style = xBorderRender[XCommonStyles.NormalText];
					textlabel.Height = textlabel.Style.InflateHeight(xBorderRender.TextRowHeight);

					if ((galleryGroupLayout & GroupSizing.SmallToCG) == 0 || !HasCustomIcon || SupportedGroupSizings != SupportedGroupSizing.ExceptLargeImageOnly)
					{
						textlabel.Visible = true;
					}
					else
					{
						// With the label hidden, an empty ToolTip is filled with the mnemonic-free
						// Text and flagged so the next pass clears it again.
						textlabel.Visible = false;
						if (ToolTip.Length == 0)
						{
							ToolTip = UiHelper.RemoveMnemonics(Text);
							isForceUpdateTooltip = true;
						}
					}
					textElement.Visible = false;
					iconElement.Style = xBorderRender[ShowPressedImage ? XCommonStyles.PressedBitmap : XCommonStyles.NormalBitmap];
					SetSmallIconSize();
				}
			}

			// Lets RibbonControl handlers change the font of whichever text element is visible
			// after sizing.
			if (textlabel.Visible && textlabel.Style != null)
			{
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, textlabel) { IsHostedInGroup = true });
			}
			if (textElement.Visible && textElement.Style != null)
			{
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, textElement) { IsHostedInGroup = true });
			}
			return true;
		}

		/// <summary>
		/// Maps a dynamic style name to colours, brushes, borders or glyphs for the current state.
		/// It returns false for names it does not handle. Text styles pass their colour through
		/// RaiseUpdatingItemStyle so handlers can override ForeColor before it is applied.
		/// </summary>
		protected override bool UpdateStyle(DynamicStyle ds, Element te)
		{
			UpdatingItemStyleEventArgs argsOfElement = new UpdatingItemStyleEventArgs(RibbonItem as RibbonItem)
			{
				IsEnabled = IsEnabled,
				IsHot = IsHot,
				IsDroppedDown = IsDroppedDown
			};
			RibbonStyle ribbonStyle = ((XStyleSet)ds.Owner).CurrentRibbonStyle;
			StyleColorSet styleColorSet = ribbonStyle.ColorSet;
			string name = ds.Name;

			switch (name)
			{
				// ========================================================
				// Ribbon
				// ========================================================
				case "ButtonImage":
				case "ButtonImageFlip":
				case "InnerButtonImage":
				case "InnerButtonImageFlip":
					// Glyph colour depends on where the item is hosted, not on its state: QAT or
					// menu first, then the config toolbar, then the ribbon.
					if (IsInQuickAccessOrMenu)
					{
						ds.ForeColor = styleColorSet[StyleColor.DropDownText];
					}
					else if (IsInConfigToolBar)
					{
						ds.ForeColor = styleColorSet[StyleColor.FormActiveTitleText];
					}
					else
					{
						ds.ForeColor = styleColorSet[StyleColor.Text];
					}
					break;
				case "MenuButtonImage":
				case "MenuButtonImageFlip":
					if (IsAppMenu)
					{
						ds.ForeColor = styleColorSet[StyleColor.AppMenuItemText];
					}
					else
					{
						ds.ForeColor = styleColorSet[StyleColor.DropDownText];
					}
					break;
				case "AppSubButtonImage":
				case "AppSubButtonImageFlip":
					ds.ForeColor = styleColorSet[StyleColor.MenuBoldText];
					break;
				case "ConfigButtonImage":
				case "ConfigButtonImageFlip":
					if (IsInConfigToolBar)
					{
						ds.ForeColor = styleColorSet[StyleColor.FormActiveTitleText];
					}
					else
					{
						ds.ForeColor = styleColorSet[StyleColor.ToolBarText];
					}
					break;
				case "QatButtonImage":
				case "QatButtonImageFlip":
					if (IsInQuickAccessOrMenu)
					{
						ds.ForeColor = styleColorSet[StyleColor.DropDownText];
					}
					else if (IsInConfigToolBar)
					{
						ds.ForeColor = styleColorSet[StyleColor.FormActiveTitleText];
					}
					else
					{
						ds.ForeColor = styleColorSet[StyleColor.FormItemText];
					}
					break;
				case "OuterButtonImage":
				case "OuterButtonImageFlip":
					ds.ForeColor = styleColorSet[StyleColor.StatusBarText];
					break;
				case "UpScrollButton":
					ds.Border = RibbonItem.LogicalToDeviceUnits(1, 0, 0, 0);
					StyleColor colorTypeArrowButton;
					// State precedence for the scroll buttons: disabled, then pressed, then hot,
					// then normal. te is the button being styled, not the gallery.
					if (te.IsEnabled != true)
					{
						ds.BorderBrush = ribbonStyle.ColorSet.GetBrush(StyleColor.BoxDisabledBorder);
						colorTypeArrowButton = StyleColor.DropDownArrowDisabled;
					}
					else if (te.IsPressed == true)
					{
						ds.BorderBrush = styleColorSet.GetBrush(StyleColor.BoxHotBorder);
						ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.Pressed);
						colorTypeArrowButton = StyleColor.DropDownArrowPressed;
					}
					else if (te.IsHot == true)
					{
						ds.BorderBrush = ribbonStyle.ColorSet.GetBrush(StyleColor.BoxHotBorder);
						ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.Hot);
						colorTypeArrowButton = StyleColor.DropDownArrowHot;
					}
					else
					{
						ds.BorderBrush = ribbonStyle.ColorSet.GetBrush(StyleColor.BoxBorder);
						colorTypeArrowButton = StyleColor.DropDownArrow;
					}
					ds.BackImage = ribbonStyle.GlyphSet.GetColored(StyleGlyph.SmallArrowUp, styleColorSet[colorTypeArrowButton], ds.RightToLeft);
					break;
				case "DownScrollButton":
					ds.Border = RibbonItem.LogicalToDeviceUnits(1, 1, 0, 0);
					StyleColor colorTypeScrollButton;
					if (te.IsEnabled != true)
					{
						ds.BorderBrush = ribbonStyle.ColorSet.GetBrush(StyleColor.BoxDisabledBorder);
						colorTypeScrollButton = StyleColor.DropDownArrowDisabled;
					}
					else if (te.IsPressed == true)
					{
						ds.BorderBrush = styleColorSet.GetBrush(StyleColor.BoxHotBorder);
						ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.Pressed);
						colorTypeScrollButton = StyleColor.DropDownArrowPressed;
					}
					else if (te.IsHot == true)
					{
						ds.BorderBrush = ribbonStyle.ColorSet.GetBrush(StyleColor.BoxHotBorder);
						ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.Hot);
						colorTypeScrollButton = StyleColor.DropDownArrowHot;
					}
					else
					{
						ds.BorderBrush = ribbonStyle.ColorSet.GetBrush(StyleColor.BoxBorder);
						colorTypeScrollButton = StyleColor.DropDownArrow;
					}
					ds.BackImage = ribbonStyle.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, styleColorSet[colorTypeScrollButton], ds.RightToLeft);
					break;
				// The drop-down button has no pressed look, only disabled, hot and normal.
				case "DropDownButton":
					ds.Border = RibbonItem.LogicalToDeviceUnits(1, 1, 0, 0);
					StyleColor colorTypeDropDwonButton;
					if (te.IsEnabled != true)
					{
						ds.BorderBrush = ribbonStyle.ColorSet.GetBrush(StyleColor.BoxDisabledBorder);
						colorTypeDropDwonButton = StyleColor.DropDownArrowDisabled;
					}
					else if (te.IsHot == true)
					{
						ds.BorderBrush = ribbonStyle.ColorSet.GetBrush(StyleColor.BoxHotBorder);
						ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.Hot);
						colorTypeDropDwonButton = StyleColor.DropDownArrowHot;
					}
					else
					{
						ds.BorderBrush = ribbonStyle.ColorSet.GetBrush(StyleColor.BoxBorder);
						colorTypeDropDwonButton = StyleColor.DropDownArrow;
					}
					ds.BackImage = ribbonStyle.GlyphSet.GetColored(StyleGlyph.GalleryDropDownArrow, styleColorSet[colorTypeDropDwonButton], ds.RightToLeft);
					break;
				case "LargeButton":
				case "SmallButton":
				case "VerticalButton":
				case "MediumButton":
					// A button in the config toolbar, outside QAT and menus, uses the form
					// brushes. A hot button whose inner part is also hot gets its own brush.
					if (IsInConfigToolBar && IsInQuickAccessOrMenu == false)
					{
						if (IsDroppedDown)
						{
							ds.Border = (C1.Framework.Thickness)ScaleToDeviceDPI(ribbonStyle.ConstSet[StyleConst.ElementBorder]);
							ds.BorderBrush = styleColorSet.GetBrush(StyleColor.ToolBarToggledBorder);
							ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.FormPressedButton);
						}
						else if (IsHot)
						{
							ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(IsInnerHot ? StyleBrush.FormHotAndHotButton : StyleBrush.FormHotButton);
						}
					}
					else if (IsDroppedDown)
					{
						ds.Border = (C1.Framework.Thickness)ScaleToDeviceDPI(ribbonStyle.ConstSet[StyleConst.ElementBorder]);
						ds.BorderBrush = styleColorSet.GetBrush(StyleColor.ToggledBorder);
						ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.Pressed);
					}
					else if (IsHot)
					{
						ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.Hot);
					}
					break;
				case "ToolBarButton":
					if (IsDroppedDown)
					{
						ds.Border = (C1.Framework.Thickness)ScaleToDeviceDPI(ribbonStyle.ConstSet[StyleConst.ElementBorder]);
						ds.BorderBrush = styleColorSet.GetBrush(StyleColor.ToolBarToggledBorder);
						ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.ToolBarPressed);
					}
					else if (IsHot)
					{
						ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.ToolBarHot);
					}
					break;
				case "ConfigToolBarButton":
					// A border and background are set first, then replaced when the button is
					// dropped down or hot.
					ds.Border = (C1.Framework.Thickness)ScaleToDeviceDPI(ribbonStyle.ConstSet[StyleConst.ElementBorder]);
					ds.BorderBrush = styleColorSet.GetBrush(StyleColor.ConfigToolBarElementBorder);
					ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.TabBackground2);

					if (IsDroppedDown)
					{
						ds.Border = (C1.Framework.Thickness)ScaleToDeviceDPI(ribbonStyle.ConstSet[StyleConst.ElementBorder]);
						ds.BorderBrush = styleColorSet.GetBrush(StyleColor.ToolBarToggledBorder);
						ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.ToolBarPressed);
					}
					else if (IsHot)
					{
						ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.ToolBarHot);
					}
					break;
				case "MenuItem":
					if (IsDroppedDown)
					{
						ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.DropDownPressedItem);
					}
					else if (IsHot)
					{
						ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.DropDownHotItem);
					}
					break;
				case "SubmenuArrowElement":
					StyleColor submenuArrowColor;
					if (IsEnabled != true)
					{
						submenuArrowColor = StyleColor.DisabledSubmenuArrow;
					}
					else if (IsDroppedDown)
					{
						submenuArrowColor = StyleColor.PressedSubmenuArrow;
					}
					else if (IsHot)
					{
						submenuArrowColor = StyleColor.HotSubmenuArrow;
					}
					else
					{
						submenuArrowColor = StyleColor.SubmenuArrow;
					}
					ds.BackImage = ribbonStyle.GlyphSet.GetColored(StyleGlyph.SubmenuArrow, styleColorSet[submenuArrowColor], ds.RightToLeft);
					break;
				case "StatusButton":
					if (IsDroppedDown)
					{
						ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.StatusBarPressedItem);
					}
					else if (IsHot)
					{
						ds.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.StatusBarHotItem);
					}
					break;
				// ========================================================
				// Text
				// ========================================================
				case "BoldText":
					// Text colours follow the gallery's own state (IsEnabled, IsDroppedDown,
					// IsHot) in that order of precedence.
					if (IsEnabled != true)
					{
						argsOfElement.ForeColor = styleColorSet[StyleColor.DropDownDisabledText];
					}
					else if (IsDroppedDown)
					{
						argsOfElement.ForeColor = styleColorSet[StyleColor.DropDownPressedText];
					}
					else if (IsHot)
					{
						argsOfElement.ForeColor = styleColorSet[StyleColor.DropDownHotText];
					}
					else
					{
						argsOfElement.ForeColor = styleColorSet[StyleColor.MenuBoldText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(argsOfElement);
					ds.ForeColor = argsOfElement.ForeColor;
					break;
				case "DescriptionElement":
				case "LabelText":
					if (IsEnabled != true)
					{
						argsOfElement.ForeColor = styleColorSet[StyleColor.DropDownDisabledText];
					}
					else if (IsDroppedDown)
					{
						argsOfElement.ForeColor = styleColorSet[StyleColor.DropDownPressedText];
					}
					else if (IsHot)
					{
						argsOfElement.ForeColor = styleColorSet[StyleColor.DropDownHotText];
					}
					else
					{
						argsOfElement.ForeColor = styleColorSet[StyleColor.DropDownText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(argsOfElement);
					ds.ForeColor = argsOfElement.ForeColor;
					break;
				case "CenteredText":
				case "NormalText":
					if (IsEnabled != true)
					{
						argsOfElement.ForeColor = styleColorSet[StyleColor.DisabledText];
					}
					else if (IsDroppedDown)
					{
						argsOfElement.ForeColor = styleColorSet[StyleColor.PressedText];
					}
					else if (IsHot)
					{
						argsOfElement.ForeColor = styleColorSet[StyleColor.HotText];
					}
					else
					{
						argsOfElement.ForeColor = styleColorSet[StyleColor.Text];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(argsOfElement);
					ds.ForeColor = argsOfElement.ForeColor;
					break;
				// In the config toolbar only enabled or disabled matters; hot and pressed colours
				// apply elsewhere.
				case "ConfigText":
					if (IsInConfigToolBar)
					{
						argsOfElement.ForeColor = styleColorSet[IsEnabled ? StyleColor.FormToolBarText : StyleColor.FormToolBarDisabledText];
					}
					else if (IsEnabled != true)
					{
						argsOfElement.ForeColor = styleColorSet[StyleColor.ToolBarDisabledText];
					}
					else if (IsDroppedDown)
					{
						argsOfElement.ForeColor = styleColorSet[StyleColor.ToolBarPressedText];
					}
					else if (IsHot)
					{
						argsOfElement.ForeColor = styleColorSet[StyleColor.ToolBarHotText];
					}
					else
					{
						argsOfElement.ForeColor = styleColorSet[StyleColor.ToolBarText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(argsOfElement);
					ds.ForeColor = argsOfElement.ForeColor;
					break;
				// QAT text has three palettes: inside the QAT or a menu, in the config toolbar,
				// and the form palette otherwise.
				case "QatText":
					if (IsInQuickAccessOrMenu)
					{
						if (IsEnabled != true)
						{
							argsOfElement.ForeColor = styleColorSet[StyleColor.DropDownDisabledText];
						}
						else if (IsDroppedDown)
						{
							argsOfElement.ForeColor = styleColorSet[StyleColor.PressedText];
						}
						else if (IsHot)
						{
							argsOfElement.ForeColor = styleColorSet[StyleColor.HotText];
						}
						else
						{
							argsOfElement.ForeColor = styleColorSet[StyleColor.DropDownText];
						}
					}
					else if (IsInConfigToolBar)
					{
						argsOfElement.ForeColor = styleColorSet[IsEnabled ? StyleColor.FormToolBarText : StyleColor.FormToolBarDisabledText];
					}
					else
					{
						if (IsEnabled != true)
						{
							argsOfElement.ForeColor = styleColorSet[StyleColor.FormItemDisabledText];
						}
						else if (IsDroppedDown)
						{
							argsOfElement.ForeColor = styleColorSet[StyleColor.PressedText];
						}
						else if (IsHot)
						{
							argsOfElement.ForeColor = styleColorSet[StyleColor.HotText];
						}
						else
						{
							argsOfElement.ForeColor = styleColorSet[StyleColor.FormItemText];
						}
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(argsOfElement);
					ds.ForeColor = argsOfElement.ForeColor;
					break;
				case "OuterTextWithHotKey":
				case "OuterText":
					if (IsEnabled != true)
					{
						argsOfElement.ForeColor = styleColorSet[StyleColor.StatusBarDisabledText];
					}
					else if (IsDroppedDown)
					{
						argsOfElement.ForeColor = styleColorSet[StyleColor.StatusBarPressedText];
					}
					else if (IsHot)
					{
						argsOfElement.ForeColor = styleColorSet[StyleColor.StatusBarHotText];
					}
					else
					{
						argsOfElement.ForeColor = styleColorSet[StyleColor.StatusBarText];
					}
					RibbonItem.RibbonControl.RaiseUpdatingItemStyle(argsOfElement);
					ds.ForeColor = argsOfElement.ForeColor;
					break;
				// ========================================================
				// Other
				// ========================================================
				case "DropDownArrow":
					// Host placement wins over state: QAT or menu and the config toolbar pick form
					// colours before dropped-down or hot are checked.
					StyleColor styleColorOtherA;
					if (IsInQuickAccessOrMenu)
					{
						styleColorOtherA = IsEnabled ? StyleColor.FormDropDownArrow : StyleColor.FormDropDownArrowDisabled;
					}
					else if (IsInConfigToolBar)
					{
						styleColorOtherA = IsEnabled ? StyleColor.FormToolBarArrow : StyleColor.FormToolBarArrowDisabled;
					}
					else if (IsDroppedDown)
					{
						styleColorOtherA = StyleColor.DropDownArrowPressed;
					}
					else if (IsHot)
					{
						styleColorOtherA = StyleColor.DropDownArrowHot;
					}
					else
					{
						styleColorOtherA = IsEnabled ? StyleColor.ArrowButton : StyleColor.ArrowDisabledButton;
					}
					ds.BackImage = ribbonStyle.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, styleColorSet[styleColorOtherA], false);
					break;
				case "ToolBarArrow":
					if (IsInConfigToolBar)
					{
						ds.BackImage = ribbonStyle.GlyphSet.GetColored(
						   StyleGlyph.SmallArrowDown,
						   styleColorSet[IsEnabled ? StyleColor.FormToolBarGlyph : StyleColor.FormToolBarDisabledText],
						   false);
					}
					else
					{
						StyleColor styleColorOtherB;
						if (IsDroppedDown)
						{
							styleColorOtherB = StyleColor.ToolBarArrowPressed;
						}
						else if (IsHot)
						{
							styleColorOtherB = StyleColor.ToolBarArrowHot;
						}
						else
						{
							styleColorOtherB = IsEnabled ? StyleColor.ToolBarArrow : StyleColor.ToolBarDisabledArrow;
						}
						ds.BackImage = ribbonStyle.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, styleColorSet[styleColorOtherB], false);
					}
					break;
				case "OuterDropDownArrow":
					StyleColor statusDropDownArrowColor;
					if (IsEnabled != true)
					{
						statusDropDownArrowColor = StyleColor.StatusDropDownArrowDisabled;
					}
					else if (IsDroppedDown)
					{
						statusDropDownArrowColor = StyleColor.StatusDropDownArrowPressed;
					}
					else if (IsHot)
					{
						statusDropDownArrowColor = StyleColor.StatusDropDownArrowHot;
					}
					else
					{
						statusDropDownArrowColor = StyleColor.StatusDropDownArrow;
					}
					ds.BackImage = ribbonStyle.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, styleColorSet[statusDropDownArrowColor], false);
					break;
				// ========================================================
				default:
					return false;
			}

			return true;
		}

		/// <summary>
		/// QAT icons keep their own colours. Elsewhere the icon is drawn partly monochrome, tinted
		/// with the palette's image colour when that colour has non-zero alpha, and otherwise with
		/// a transparent fore colour. The icon set and image scaling are then reapplied.
		/// </summary>
		private void ReferRefineMentIconSet(RibbonStyle ribbonStyle, StyleImagePalette styleImagePalette = StyleImagePalette.RibbonItem)
		{
			if (IsHostedInQAT)
			{
				// QAT は原色のまま手を加えない
				iconElement.ShowAsMonochrome = ShowAsMonochrome.False;
			}
			else
			{
				System.Drawing.Color setRGB = System.Drawing.Color.Transparent;
				if (iconElement.Style == null) // in a group, the sizing styles the icon after this
					iconElement.Style = new Style();
				iconElement.Style.ForeColor = setRGB;
				if (ribbonStyle != null)
				{
					setRGB = ribbonStyle.GetImageColor(styleImagePalette);
				}
				if (setRGB.A != 0)
				{
					iconElement.Style.ForeColor = setRGB;
				}
				iconElement.ShowAsMonochrome = ShowAsMonochrome.Partial;
			}
			IconSet icon = GetIconSet();
			if (icon != null)
			{
				iconElement.SetIconSet(IconVisualState.Normal, icon);
				SetVisibilityFromImageExistence();
			}
			iconElement.AllowImageScaling = ImageScalingEnabled;
		}

		/// <summary>
		/// Styles the gallery for its host. The checks run in a fixed order, and the first match
		/// returns: medium size outside menus, menu, ribbon group, quick access, toolbar, large
		/// menu item, drop-down context, QAT-hosted, status bar.
		/// </summary>
		internal override void ApplyStyleSet(XStyleSet dstRender)
		{
			RibbonStyle theXRibbonBorderRenderer = dstRender.CurrentRibbonStyle;
			// The gallery style is cloned so that setting ChildSpacing does not change the shared
			// style set.
			itemPanel.Style = dstRender[XGalleryStyles.Gallery].Clone();
			itemPanel.Style.ChildSpacing = RibbonItem.LogicalToDeviceUnits(_imageCellSpacing);
			itemPanel.Orientation = Orientation.Horizontal;
			zoomArrowElement.Image = null;
			foreach (object element in ItemList)
			{
				var galleryItem = element as XRibbonElement;
				galleryItem?.ApplyStyleSet(dstRender);
			}
			foreach (MenuHeaderElement header in itemPanel.GroupHeaders)
			{
				header.ApplyStyles(dstRender);
			}
			if (ZoomForm.InnerItem != null)
			{
				ZoomForm.InnerItem.ApplyStyleSet(dstRender);
			}
			base.AutoWidth = true;
			// Medium size outside a menu only leaves any menu layout; Width 0 together with
			// AutoWidth lets the layout measure the width.
			if (IsMediumSize && !IsInMenu)
			{
				if (IsMenuLayout)
				{
					CreatePlainLayout();
				}
				this.Width = 0;
				return;
			}
			// Menu rows use a 16-pixel icon cell, the label cell and a submenu arrow cell.
			if (IsInMenu)
			{
				base.Style = dstRender[XCommonStyles.SpreadContents];
				textElement.Visible = false;
				if (!IsMenuLayout)
				{
					CreateMenuLayout();
				}
				ReferRefineMentIconSet(theXRibbonBorderRenderer, StyleImagePalette.DropDown);
				SetSmallIconSize();

				ObjectModelPanel.Style = dstRender[XMenuStyles.MenuItem];
				menuDockPanel.Style = dstRender[XCommonStyles.SpreadContents];
				this.Height = RibbonItem.LogicalToDeviceUnits(theXRibbonBorderRenderer.ConstSet[StyleConst.MoreMenuItemHeight]);
				// Row height is MoreMenuItemHeight plus the outer padding and margins. For example
				// 22 + 2 + 2 gives 26 at 100%.
				this.Height = this.Height + (base.Style.Padding.Height + base.Style.Margins.Height);

				ImageCell.Style = dstRender[XMenuStyles.MenuImageCell];

				int menuIconSize = RibbonItem.LogicalToDeviceUnits(16);
				ImageCell.Size = ImageCell.Style.Inflate(menuIconSize, menuIconSize);
				iconElement.Style = dstRender[ShowPressedImage ? XMenuStyles.PressedMenuImage : XMenuStyles.MenubitMap];
				iconElement.Size = iconElement.Style.Inflate(menuIconSize, menuIconSize);

				textCell.Style = dstRender[XMenuStyles.MenuLabelCell];
				textlabel.Style = dstRender[XMenuStyles.LabelText];
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, textlabel) { IsHostedInGroup = true });
				textlabel.Height = textlabel.Style.InflateHeight(dstRender.TextRowHeight);

				arrowCell.Style = dstRender[XMenuStyles.SubmenuArrowCell];
				zoomArrowElement.Style = dstRender[XMenuStyles.SubmenuArrowElement];
				zoomArrowElement.Size = theXRibbonBorderRenderer.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
				return;
			}
			// In a group, ApplyGroupSizing sets the heights, and the arrow then matches the last
			// visible text line.
			if (IsInRibbonGroup)
			{
				if (IsMenuLayout)
				{
					CreatePlainLayout();
				}
				ReferRefineMentIconSet(theXRibbonBorderRenderer, StyleImagePalette.RibbonItem);
				textelementpanel.Style = dstRender[XElementStyles.Text2ArrowCell];
				zoomArrowElement.Style = dstRender[XCommonStyles.DropDownArrow];
				zoomArrowElement.Width = zoomArrowElement.Style.InflateWidth(theXRibbonBorderRenderer.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
				ApplyGroupSizing(CurrentGroupSizing, dstRender);
				if (textElement.Visible)
				{
					zoomArrowElement.Height = textElement.Height;
					return;
				}
				zoomArrowElement.Height = textlabel.Height;
				return;
			}

			base.Style = dstRender[XCommonStyles.SpreadContents];
			textElement.Visible = false;
			// Quick access uses toolbar styles inside a form toolbar and QAT styles otherwise. The
			// arrow height follows the label.
			if (IsInQuickAccess)
			{
				if (IsMenuLayout)
				{
					CreatePlainLayout();
				}
				ReferRefineMentIconSet(theXRibbonBorderRenderer, StyleImagePalette.FormItem);
				this.Height = RibbonItem.LogicalToDeviceUnits(theXRibbonBorderRenderer.ConstSet[StyleConst.QatItemHeight]);
				if (IsInFormToolBar)
				{
					textlabel.Style = dstRender[XCommonStyles.ConfigText];
					ObjectModelPanel.Style = dstRender[XElementStyles.ToolBarButton];
					zoomArrowElement.Style = dstRender[XCommonStyles.ToolBarArrow];
					iconElement.Style = dstRender[ShowPressedImage ? XCommonStyles.PressedToolBarBitmap : XCommonStyles.NormalToolBarBitmap];
				}
				else
				{
					textlabel.Style = dstRender[XQatStyles.QatText];
					ObjectModelPanel.Style = dstRender[XElementStyles.SmallButton];
					zoomArrowElement.Style = dstRender[XCommonStyles.DropDownArrow];
					iconElement.Style = dstRender[ShowPressedImage ? XQatStyles.PressedQatBitmap : XQatStyles.QatBitmap];
				}
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, textlabel) { IsHostedInToolBar = true });
				textelementpanel.Style = dstRender[XElementStyles.Text2ArrowCell];
				textlabel.Height = textlabel.Style.InflateHeight(dstRender.TextRowHeight);
				zoomArrowElement.Width = zoomArrowElement.Style.InflateWidth(theXRibbonBorderRenderer.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
				zoomArrowElement.Height = textlabel.Height;

				SetSmallIconSize();
				return;
			}
			// Config toolbar items use form colours and config styles; other toolbars use the
			// ribbon palette.
			if (IsInToolBar)
			{
				if (IsMenuLayout)
				{
					CreatePlainLayout();
				}
				if (IsConfigToolBarItem)
				{
					ReferRefineMentIconSet(theXRibbonBorderRenderer, StyleImagePalette.FormItem);
					textlabel.Style = dstRender[XCommonStyles.ConfigText];
					ObjectModelPanel.Style = dstRender[XElementStyles.ConfigToolBarButton];
					zoomArrowElement.Style = dstRender[XCommonStyles.ToolBarArrow];
				}
				else
				{
					ReferRefineMentIconSet(theXRibbonBorderRenderer, StyleImagePalette.RibbonItem);
					textlabel.Style = dstRender[XCommonStyles.NormalText];
					ObjectModelPanel.Style = dstRender[XElementStyles.SmallButton];
					zoomArrowElement.Style = dstRender[XCommonStyles.DropDownArrow];
				}
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, textlabel) { IsHostedInToolBar = true });
				this.Height = RibbonItem.LogicalToDeviceUnits(theXRibbonBorderRenderer.ConstSet[StyleConst.SmallItemHeight]);
				iconElement.Style = dstRender[ShowPressedImage ? XCommonStyles.PressedBitmap : XCommonStyles.NormalBitmap];
				textelementpanel.Style = dstRender[XElementStyles.Text2ArrowCell];
				textlabel.Height = textlabel.Style.InflateHeight(dstRender.TextRowHeight);
				zoomArrowElement.Width = zoomArrowElement.Style.InflateWidth(theXRibbonBorderRenderer.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
				zoomArrowElement.Height = textlabel.Height;

				SetSmallIconSize();
				return;
			}
			// Large menu item: 32-pixel icon, bold title and description. Without a description,
			// the title cell fills the row instead of docking to the top.
			if (IsLargeMenuItem)
			{
				if (!IsLargeMenuLayout)
				{
					CreateLargeMenuLayout();
				}
				ReferRefineMentIconSet(theXRibbonBorderRenderer, StyleImagePalette.DropDown);
				iconElement.SetFlags(ElementFlags.FitChildMask, true, false);
				iconElement.SetFlags(ElementFlags.IgnoreFontChange, true, false);
				if (Description != _lastDescription)
				{
					descriptionElement.Children.Clear();
					descriptionElement.AddText(Description);
					_lastDescription = Description;
				}
				menuDockPanel.SetDock(textCell, string.IsNullOrEmpty(Description) ? DockStyle.Fill : DockStyle.Top);
				ObjectModelPanel.Style = dstRender[XMenuStyles.MenuItem];
				DropDownHostItem hostItem = RibbonItem.Owner as DropDownHostItem;
				// A host drop-down narrower than 100 logical pixels (150 at 150% scaling) does not
				// stretch the button to the parent column's width.
				bool isNarrowDropDown = hostItem != null && hostItem.LargeItemDropDownWidth < RibbonItem.LogicalToDeviceUnits(100);
				if (Parent is ColumnPanel && !isNarrowDropDown)
				{
					ObjectModelPanel.Width = Parent.Width;
				}
				menuDockPanel.Style = dstRender[XCommonStyles.SpreadContents];
				ImageCell.Style = dstRender[XMenuStyles.MenuImageCell];
				int largeIconSize = RibbonItem.LogicalToDeviceUnits(32);
				ImageCell.Size = ImageCell.Style.Inflate(largeIconSize, largeIconSize);
				iconElement.Style = dstRender[ShowPressedImage ? XMenuStyles.PressedLargeMenuImage : XMenuStyles.LargeMenuImage];
				iconElement.Size = iconElement.Style.Inflate(largeIconSize, largeIconSize);
				textCell.Style = dstRender[XMenuStyles.LargeLabelCell];
				textlabel.Style = dstRender[XMenuStyles.BoldText];
				textlabel.Height = textlabel.Style.InflateHeight(dstRender.MenuBoldRowHeight);
				descriptionCell.Style = dstRender[XMenuStyles.DescriptionCell];
				descriptionElement.Style = dstRender[XMenuStyles.DescriptionElement];
				arrowCell.Style = dstRender[XMenuStyles.SubmenuArrowCell];
				zoomArrowElement.Style = dstRender[XMenuStyles.SubmenuArrowElement];
				zoomArrowElement.Size = theXRibbonBorderRenderer.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
				SetLargeIconSize();
				return;
			}
			// Plain drop-down item laid out like a menu row with a small icon.
			if (IsDropDownContext)
			{
				if (!IsMenuLayout)
				{
					CreateMenuLayout();
				}
				ReferRefineMentIconSet(theXRibbonBorderRenderer, StyleImagePalette.DropDown);
				SetSmallIconSize();
				ObjectModelPanel.Style = dstRender[XMenuStyles.MenuItem];
				menuDockPanel.Style = dstRender[XCommonStyles.SpreadContents];
				ImageCell.Style = dstRender[XMenuStyles.MenuImageCell];
				int menuIconSize = RibbonItem.LogicalToDeviceUnits(16);
				ImageCell.Size = ImageCell.Style.Inflate(menuIconSize, menuIconSize);
				iconElement.Style = dstRender[ShowPressedImage ? XMenuStyles.PressedMenuImage : XMenuStyles.MenubitMap];
				iconElement.Size = iconElement.Style.Inflate(menuIconSize, menuIconSize);
				textCell.Style = dstRender[XMenuStyles.MenuLabelCell];
				textlabel.Style = dstRender[XMenuStyles.LabelText];
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, textlabel) { IsHostedInMenu = true });
				textlabel.Height = textlabel.Style.InflateHeight(dstRender.TextRowHeight);
				arrowCell.Style = dstRender[XMenuStyles.SubmenuArrowCell];
				zoomArrowElement.Style = dstRender[XMenuStyles.SubmenuArrowElement];
				zoomArrowElement.Size = theXRibbonBorderRenderer.GlyphSet.GetSize(StyleGlyph.SubmenuArrow);
				return;
			}
			if (IsHostedInQAT)
			{
				if (IsMenuLayout)
				{
					CreatePlainLayout();
				}
				ReferRefineMentIconSet(theXRibbonBorderRenderer, StyleImagePalette.FormItem);
				this.Height = RibbonItem.LogicalToDeviceUnits(theXRibbonBorderRenderer.ConstSet[StyleConst.QatItemHeight]);
				ObjectModelPanel.Style = dstRender[XElementStyles.SmallButton];
				iconElement.Style = dstRender[ShowPressedImage ? XQatStyles.PressedQatBitmap : XQatStyles.QatBitmap];
				textelementpanel.Style = dstRender[XElementStyles.Text2ArrowCell];
				SetSmallIconSize();
				textlabel.Style = dstRender[XQatStyles.QatText];
				textlabel.Height = textlabel.Style.InflateHeight(dstRender.TextRowHeight);
				// In the QAT the label shows only when there is no custom icon. The tooltip is
				// regenerated from Text when empty or previously generated.
				textlabel.Visible = !HasCustomIcon;
				zoomArrowElement.Style = dstRender[XCommonStyles.DropDownArrow];
				zoomArrowElement.Width = zoomArrowElement.Style.InflateWidth(theXRibbonBorderRenderer.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
				zoomArrowElement.Height = textlabel.Height;
				if (isForceUpdateTooltip || ToolTip.Length == 0)
				{
					ToolTip = UiHelper.RemoveMnemonics(Text);
					isForceUpdateTooltip = true;
				}
				return;
			}
			// Status bar item. The label uses the hot-key text style while the status bar is in
			// mnemonic mode.
			if (IsInStatusBar)
			{
				if (!IsStatusLayout)
				{
					CreateStatusLayout();
				}
				ReferRefineMentIconSet(theXRibbonBorderRenderer, StyleImagePalette.StatusBar);
				this.Height = RibbonItem.LogicalToDeviceUnits(theXRibbonBorderRenderer.ConstSet[StyleConst.StatusBarHeight]);
				ObjectModelPanel.Style = dstRender[XStatusBarStyles.StatusButton];
				iconElement.Style = dstRender[ShowPressedImage ? XCommonStyles.PressedOuterBitmap : XCommonStyles.NormalOuterBitmap];
				textCell.Style = dstRender[XCommonStyles.SpreadContents];
				textelementpanel.Style = dstRender[XCommonStyles.SpreadContents];
				C1StatusBar sb = RibbonItem.RibbonControl as C1StatusBar;
				if (sb != null && sb.MnemonicMode)
				{
					textlabel.Style = dstRender[XCommonStyles.OuterTextWithHotKey];
				}
				else
				{
					textlabel.Style = dstRender[XCommonStyles.OuterText];
				}
				RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, textlabel));
				textlabel.Height = textlabel.Style.InflateHeight(dstRender.TextRowHeight);
				zoomArrowElement.Style = dstRender[XCommonStyles.OuterDropDownArrow];
				zoomArrowElement.Width = zoomArrowElement.Style.InflateWidth(theXRibbonBorderRenderer.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
				zoomArrowElement.Height = textlabel.Height;

				SetSmallIconSize();
				return;
			}
		}

		// Hides the enlarged copy of a hovered item (the gallery's hot state changed or its drop-down closed).
		private void ClearZoomGalleryItemsPanel()
		{
			if (ZoomForm.Visible)
				ZoomForm.Close();
		}

		/// <summary>
		/// The XOR is true only when the hot flag actually toggled, so the zoom popup closes on
		/// entering or leaving the gallery, not on other state changes.
		/// </summary>
		protected override void OnStateChanged(ElementFlags oldFlags)
		{
			base.OnStateChanged(oldFlags);
			if (ScrollLayout && IsHot ^ ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot))
			{
				ClearZoomGalleryItemsPanel();
			}
		}

		/// <summary>
		/// With a hosted panel, its size is saved and the content is sized to it, capped at 420
		/// scaled pixels. For example, a 300x600 panel at 96 DPI gives content of 300x420. The
		/// items are then regrouped so headers exist before the filter check.
		/// </summary>
		internal override void OnDropDownOpening()
		{
			if (HasItemsPanel)
			{
				_hostedPanelSize = DropDownHost.Control.Size;
				ItemsPanel.OpeningGallery();
				int maxHeight = ScaleToDeviceDPI(420);
				scrollablePanel.ContentElement.Width = DropDownHost.Control.Width;
				scrollablePanel.ContentElement.Height = Math.Min(DropDownHost.Control.Height, maxHeight);
			}
			base.OnDropDownOpening();
			itemPanel.RegroupItems();
			GroupFilterActive = itemPanel.GroupHeaders.Any(); // items in groups: the drop-down filters them by group
			// Filter items are rebuilt only when group headers exist.
			if (GroupFilterActive)
				zoomGalleryItemsPanel.ItemHost.RebuildFilterItems();
			zoomGalleryItemsPanel.ApplyStyles();
		}

		/// <summary>
		/// Restores the hosted panel size saved on opening, closes the zoom popup and regroups the
		/// items for the inline strip. The next Render moves focus.
		/// </summary>
		internal override void OnDropDownClosing()
		{
			_renderedCollection = true;
			if (HasItemsPanel && !_hostedPanelSize.IsEmpty)
			{
				ItemsPanel.ClosingGallery();
				DropDownHost.Control.Size = _hostedPanelSize;
			}
			if (ScrollLayout)
			{
				ClearZoomGalleryItemsPanel();
			}
			base.OnDropDownClosing();
			ResetDropDownState();
			itemPanel.RegroupItems();
		}

		/// <summary>
		/// Choosing nothing, or the item that was selected when the drop-down opened, puts the
		/// inline strip back where it was before opening.
		/// </summary>
		internal override void OnItemSelected(Element element)
		{
			XRibbonGalleryItem item = element as XRibbonGalleryItem;
			if (ScrollLayout)
			{
				if (item == null || item == _defaultSelection)
				{
					scrollablePanel.SmoothScrolling = false;
					scrollablePanel.ScrollPosition = _scrollPosition;
					scrollablePanel.SmoothScrolling = true;
					EnableScrollButtons();
				}
			}
			base.OnItemSelected(element);
		}

		/// <summary>
		/// In scroll layout a reset of the items restores the inline offset saved when the
		/// drop-down opened.
		/// </summary>
		internal override void OnItemsReset()
		{
			if (ScrollLayout)
			{
				scrollablePanel.SmoothScrolling = false;
				scrollablePanel.ScrollPosition = _scrollPosition;
				scrollablePanel.SmoothScrolling = true;
				EnableScrollButtons();
			}
			base.OnItemsReset();
		}

		/// <summary>
		/// Scroll layout lays out twice when a relayout is pending: the second pass uses the
		/// regrouped children, then the strip scrolls to the selection. Button layout first
		/// performs any pending text split.
		/// </summary>
		public override void Layout(System.Drawing.Graphics g)
		{
			if (ScrollLayout)
			{
				base.Layout(g);
				if (RelayoutPending)
				{
					RelayoutPending = false;
					RefreshPopupContent();
					base.Layout(g);
					ScrollToSelected();
				}
				return;
			}
			if (ForceNewWrapLayout)
			{
				ForceNewWrapLayout = false;
				UiHelper.SplitTextIntoElements(g, itemText, textlabel, textElement);
			}
			if (!IsLargeMenuLayout)
			{
				base.Layout(g);
				return;
			}
			// After a layout pass changes the description's width, the description is marked dirty
			// so its paragraph can rewrap on the next pass.
			int descriptionWidth = descriptionElement.Width;
			base.Layout(g);
			if (descriptionWidth != 0 && descriptionWidth != descriptionElement.Width)
			{
				descriptionElement.SetDirty();
			}
		}
		/// <summary>
		/// The wrap split may also run here, since Render is the other pass that has a Graphics.
		/// The one-shot focus step tries the items panel first and falls back to focusing
		/// FocusTarget as a Control.
		/// </summary>
		public override void Render(Graphics g, Rectangle r)
		{
			if (!ScrollLayout && ForceNewWrapLayout)
			{
				ForceNewWrapLayout = false;
				UiHelper.SplitTextIntoElements(g, itemText, textlabel, textElement);
			}
			base.Render(g, r);
			if (_renderedCollection)
			{
				_renderedCollection = false;
				if (HasItemsPanel && FocusTarget != null && !ItemsPanel.FocusItem(FocusTarget))
				{
					var c = FocusTarget as Control;
					if (c != null)
					{
						c.Focus();
					}
				}
			}
		}
		/// <summary>
		/// Only button layout exposes a text area, and only while the label is visible.
		/// </summary>
		public override Rectangle GetTextRect(XView xView)
		{
			Rectangle textArea = Rectangle.Empty;
			if (!ScrollLayout && textlabel.Visible)
			{
				textArea = xView.GetBounds(textlabel);
			}
			return textArea;
		}
		/// <summary>
		/// The arrow is the drop-down spot in button layout; scroll layout has none.
		/// </summary>
		public override Element GetDropDownSpot()
		{
			if (!ScrollLayout)
			{
				return zoomArrowElement;
			}
			return null;
		}
		protected override void ProcessHotChanged()
		{
			if (IsMenuLayout)
			{
				ImageCell.IsHot = IsHot;
			}
		}
		protected override void ProcessPressedChanged()
		{
			if (IsMenuLayout)
			{
				ImageCell.IsPressed = IsPressed;
			}
		}

		/// <summary>
		/// Re-derives the pixel constants set in Initialize for the new DPI.
		/// </summary>
		protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
		{
			base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
			scrollBarElement.ButtonSize = RibbonItem.LogicalToDeviceUnits(21);
			scrollablePanelCell.Style.Padding = RibbonItem.LogicalToDeviceUnits(2, 2, 1, 0);
		}
		#endregion Element update

		#region Collection member

		internal void RefreshPopupContent()
		{
			itemPanel?.RegroupItems();
		}
		/// <summary>
		/// Sizes the strip and derives the scroll range; nothing happens without a host control.
		/// The range is whole cell rows minus the viewport. For example, a panel 206 high with
		/// cells 64 and spacing 4 gives (210/68)=3 rows, 3*68-4=200, minus viewport 60, so Maximum
		/// is 140 and each step is 68.
		/// </summary>
		private void CalculateWidthAndHeight()
		{
			Control c = HostControl;
			if (c != null)
			{
				if (!IsDroppedDown)
				{
					SizeItemsToFit();
				}

				using (var pg = c.CreateGraphics())
				{
					itemPanel.Layout(pg);
				}

				scrollBarElement.Minimum = 0;
				int spacing = RibbonItem.LogicalToDeviceUnits(_imageCellSpacing.Height);
				int height = RibbonItem.LogicalToDeviceUnits(_minimumImageCellSize.Height);
				int max;
				if (HasItemsPanel)
				{
					max = DropDownHost.Control.Height - scrollablePanel.Height;
				}
				else
				{
					max = (itemPanel.Height + spacing) / (height + spacing) * (height + spacing) - spacing - scrollablePanel.Height;
				}
				scrollBarElement.Maximum = max;
				scrollBarElement.SmallChange = height + spacing;
			}
		}

		/// <summary>
		/// Width of the strip: a hosted panel's size, or columns of scaled cells with spacing
		/// between them. For example, 3 columns of 64 with spacing 4 give 200. While dropped down,
		/// a group header wider than that widens the strip.
		/// </summary>
		internal void SizeItemsToFit()
		{
			int width;
			if (HasItemsPanel)
			{
				width = DropDownHost.Control.Width;
				itemPanel.Height = DropDownHost.Control.Height;
			}
			else
			{
				foreach (object e in ItemList)
				{
					var item = e as XRibbonGalleryItem;
					if (item != null)
					{
						// Every gallery item is forced to the scaled cell size before measuring.
						item.Size = RibbonItem.LogicalToDeviceUnits(_minimumImageCellSize);
					}
				}
				int columns = _itemColumns;
				width = RibbonItem.LogicalToDeviceUnits(_minimumImageCellSize.Width) * columns + RibbonItem.LogicalToDeviceUnits(_imageCellSpacing.Width) * (columns - 1);

				var headers = itemPanel.Children.OfType<MenuHeaderElement>();
				if (IsDroppedDown && headers.Any())
				{
					using (var pg = HostControl.CreateGraphics())
					{
						foreach (MenuHeaderElement header in headers)
						{
							Element element = header;
							element.Layout(pg);
							width = Math.Max(element.Width, width);
						}
					}
				}
			}
			scrollablePanel.Width = width;
			itemPanel.Width = width;
		}
		/// <summary>
		/// Keeps the panel's vertical offset equal to the scroll bar value and refreshes the button
		/// states.
		/// </summary>
		private void ScrollBarElement_ValueChanged(object sender, EventArgs e)
		{
			// C1.Framework's scroll position is the offset of the content shown (positive)
			scrollablePanel.ScrollPosition = new Point(0, scrollBarElement.Value);
			EnableScrollButtons();
		}
		/// <summary>
		/// Up is enabled above offset 0 and down below Maximum. A Maximum of 0 or less disables
		/// both.
		/// </summary>
		private void EnableScrollButtons()
		{
			int pos = scrollablePanel.ScrollPosition.Y;
			scrollBarElement.LineUpButton.Enabled = pos > 0;
			scrollBarElement.LineDownButton.Enabled = pos < scrollBarElement.Maximum;
		}

		/// <summary>
		/// Only flags a split when wrapping is on; the split happens in Layout or Render.
		/// </summary>
		public void RewrapText()
		{
			if (IsTextWrapped)
			{
				ForceNewWrapLayout = true;
			}
		}
		/// <summary>
		/// A pending split is cancelled instead. Otherwise wrapped text is merged back into
		/// textlabel.
		/// </summary>
		public void UnwrapText()
		{
			if (ForceNewWrapLayout)
			{
				ForceNewWrapLayout = false;
				return;
			}
			if (IsTextWrapped)
			{
				textlabel.Text = itemText;
				textElement.Text = string.Empty;
			}
		}

		/// <summary>
		/// Empties every layout container and resets the layout flags. The menu cells are kept for
		/// reuse but lose their children.
		/// </summary>
		private void ClearLayout()
		{
			ObjectModelPanel.Children.Clear();
			textelementpanel.Children.Clear();
			if (textCell != null)
			{
				textCell.Children.Clear();
			}
			if (menuDockPanel != null)
			{
				menuDockPanel.Children.Clear();
			}
			if (ImageCell != null)
			{
				ImageCell.Children.Clear();
			}
			if (textCell != null)
			{
				textCell.Children.Clear();
			}
			if (descriptionCell != null)
			{
				descriptionCell.Children.Clear();
			}
			if (arrowCell != null)
			{
				arrowCell.Children.Clear();
			}
			IsStatusLayout = false;
			IsLargeMenuLayout = false;
			IsMenuLayout = false;
		}
		/// <summary>
		/// Returns to the plain button layout; ApplyLayoutMode(false) re-adds icon, label and the
		/// text/arrow row.
		/// </summary>
		private void CreatePlainLayout()
		{
			ClearLayout();
			textelementpanel.Children.Add(textElement);
			textelementpanel.Children.Add(zoomArrowElement);
			ApplyLayoutMode(false);
		}
		/// <summary>
		/// Status layout: icon, a label cell and the text/arrow row in one row, with the icon
		/// hidden until SetVisibilityFromImageExistence shows it.
		/// </summary>
		private void CreateStatusLayout()
		{
			ClearLayout();
			textCell = new RowPanel();
			ObjectModelPanel.Children.Add(iconElement);
			ObjectModelPanel.Children.Add(textCell);
			ObjectModelPanel.Children.Add(textelementpanel);
			textCell.Children.Add(textlabel);
			textelementpanel.Children.Add(textElement);
			textelementpanel.Children.Add(zoomArrowElement);
			iconElement.Visible = false;
			IsStatusLayout = true;
		}
		/// <summary>
		/// Large menu layout docks the icon left and the arrow right. The title goes on top and the
		/// description fills the rest. Fresh cells are created on each call.
		/// </summary>
		private void CreateLargeMenuLayout()
		{
			ClearLayout();
			menuDockPanel = new DockPanel();
			ImageCell = new RowPanel();
			textCell = new RowPanel();
			arrowCell = new RowPanel();
			descriptionCell = new RowPanel();
			descriptionElement = new ParagraphElement();
			ObjectModelPanel.Children.Add(menuDockPanel);
			ImageCell.Children.Add(iconElement);
			textCell.Children.Add(textlabel);
			descriptionCell.Children.Add(descriptionElement);
			arrowCell.Children.Add(zoomArrowElement);
			menuDockPanel.AddChild(ImageCell, DockStyle.Left);
			menuDockPanel.AddChild(arrowCell, DockStyle.Right);
			menuDockPanel.AddChild(textCell, DockStyle.Top);
			menuDockPanel.AddChild(descriptionCell, DockStyle.Fill);
			iconElement.Visible = true;
			IsLargeMenuLayout = true;
		}
		/// <summary>
		/// Menu layout docks the icon left and the arrow right, and the label fills the middle.
		/// </summary>
		private void CreateMenuLayout()
		{
			ClearLayout();
			menuDockPanel = new DockPanel();
			ImageCell = new RowPanel();
			textCell = new RowPanel();
			arrowCell = new RowPanel();
			ObjectModelPanel.Children.Add(menuDockPanel);
			// メニューページのアイコン、テキスト、サブメニュー状態参照パネル
			ImageCell.Children.Add(iconElement);
			textCell.Children.Add(textlabel);
			arrowCell.Children.Add(zoomArrowElement);
			menuDockPanel.AddChild(ImageCell, DockStyle.Left);
			menuDockPanel.AddChild(arrowCell, DockStyle.Right);
			menuDockPanel.AddChild(textCell, DockStyle.Fill);
			iconElement.Visible = true;
			IsMenuLayout = true;
		}

		/// <summary>
		/// Scrollable panel that lets mouse wheel events pass through unhandled.
		/// </summary>
		private class NoWheelScrollablePanel : ScrollablePanel
		{
			internal NoWheelScrollablePanel()
				: base(new C1.Framework.Style())
			{
			}

			public override bool OnMouseWheel(MouseEventArgs e)
			{
				return false;
			}
		}

		/// <summary>
		/// Flow panel that keeps the gallery's item list separately from its children. The children
		/// are rebuilt as ungrouped items followed by group headers and their items.
		/// </summary>
		private class GalleryFlowPanel : FlowPanel
		{
			private XRibbonGallery _host;
			private readonly ElementList _items;

			internal GalleryFlowPanel(XRibbonGallery host)
			{
				_host = host;
				_items = new ElementList(this);
				HitTestable = true;
			}

			public ElementList Items
			{
				get { return _items; }
			}

			public IEnumerable<MenuHeaderElement> GroupHeaders
			{
				get { return Children.OfType<MenuHeaderElement>(); }
			}

			/// <summary>
			/// A hosted items panel replaces all items with the host element. Otherwise items with
			/// empty UserData come first in list order. Visible items sharing a UserData value
			/// follow under one header per value, in order of first appearance.
			/// </summary>
			public void RegroupItems()
			{
				Children.Clear();
				if (_host.HasItemsPanel)
				{
					Children.Add(_host.DropDownHost.XRibbonElement);
					return;
				}
				var items = Items.Cast<XRibbonGalleryItem>();
				var linkedItems = items.Where(x => x.RibbonItem.Visible && !String.IsNullOrEmpty(x.UserData)).GroupBy(x => x.UserData);
				var naturalItems = items.Where(x => String.IsNullOrEmpty(x.UserData));
				foreach (var item in naturalItems)
				{
					Children.Add(item);
				}
				foreach (var g in linkedItems)
				{
					MenuHeaderElement header = new MenuHeaderElement(_host.RibbonItem);
					header.Text = g.Key;
					Children.Add(header);
					if (((XRibbonElement)_host).Owner != null)
					{
						header.ApplyStyles(((XRibbonElement)_host).Owner.StyleSet);
					}
					foreach (var item in g)
					{
						Children.Add(item);
					}
				}
			}
			/// <summary>
			/// Lays children out left to right and wraps to a new row when the next one would pass
			/// the right edge. For example, with width 200, items 64 wide and spacing 4, items go
			/// at x=0, 68 and 136, and the fourth wraps to y=68. It runs only when the panel is
			/// dirty.
			/// </summary>
			protected override void LayoutChildren(Graphics g)
			{
				if (IsDirty)
				{
					Rectangle rc = this.ContentBounds;
					Point pt = rc.Location;
					C1.Framework.Style s = RenderStyle;
					int spacingW = s.ChildSpacing.Width;
					int spacingH = s.ChildSpacing.Height;
					bool rtl = RightToLeft;
					int height = 0;
					bool breaked = true;
					if (rtl)
						pt.X += rc.Width;
					foreach (Element e in Children)
					{
						// The group filter applies only while GroupFilterActive; otherwise the
						// group stays empty and nothing is filtered.
						string group = _host.GroupFilterActive ? _host.SelectedGroup : String.Empty;
						var header = e as MenuHeaderElement;
						if (header != null)
						{
							// Headers show only in the drop-down, and only for the selected group
							// when one is set.
							e.Visible = _host.IsDroppedDown;
							if (e.Visible && _host.GroupFilterActive && !String.IsNullOrEmpty(group) && group != header.Text)
							{
								e.Visible = false;
							}
						}
						XRibbonGalleryItem item = e as XRibbonGalleryItem;
						if (item != null && item.RibbonItem.Visible)
						{
							item.Visible = true;
						}
						// In the drop-down, items outside the selected group are hidden, including
						// ungrouped items whose UserData is empty.
						if (_host.IsDroppedDown && item != null && !String.IsNullOrEmpty(group) && group != item.UserData)
						{
							item.Visible = false;
						}
						if (e.Visible == false)
							continue;
						if (header != null && header.Width != rc.Width)
							header.SetDirty(); // the flow's measuring sized it to its text: it takes the whole row (below)
						if (e.IsDirty)
						{
							// A hosted control's element takes the full content area.
							var container = e as ControlHostContainer;
							if (container != null)
							{
								container.HostElement.Width = rc.Width;
								container.HostElement.Height = rc.Height;
							}
							if (e is MenuHeaderElement)
							{
								e.Width = rc.Width;
								e.Height = -1;
							}
							e.Layout(g);
						}
						if (rtl == false)
						{
							// The first element of a row is placed even when too wide, because
							// breaked is still true. A full-width header therefore fills its own
							// row, and the next element wraps.
							if (!breaked && (pt.X + e.Width) > rc.Right)
							{
								breaked = true;
								pt.Y += height + spacingH;
								pt.X = rc.X;
								height = 0;
							}
							e.Location = pt;
							// Zero-width elements neither advance the position nor count as the
							// start of a row.
							if (e.Width > 0)
							{
								breaked = false;
								height = Math.Max(height, e.Height);
								pt.X += e.Width + spacingW;
							}
						}
						else
						{
							// Right-to-left mirrors the flow: positions run leftward from the
							// right edge, and each element's location is its right edge minus its
							// width.
							if (!breaked && (pt.X - e.Width) < rc.X)
							{
								breaked = true;
								pt.Y += height + spacingH;
								pt.X = rc.Right;
								height = 0;
							}
							e.Location = new Point(pt.X - e.Width, pt.Y);
							if (e.Width > 0)
							{
								breaked = false;
								height = Math.Max(height, e.Height);
								pt.X -= e.Width + spacingW;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Line button whose tooltip text is asked from ToolTipRequested handlers on each read,
		/// starting from the stored text.
		/// </summary>
		internal class ToolTipLineButton : ScrollBarElement.ScrollBarLineButton, IElementToolTipSource, IToolTipElement
		{
			public override string ToolTipText
			{
				get
				{
					ElementToolTipEventArgs args = new ElementToolTipEventArgs(base.ToolTipText);
					ToolTipRequested?.Invoke(this, args);
					return args.Text;
				}
				set
				{
					base.ToolTipText = value;
				}
			}

			public event EventHandler<ElementToolTipEventArgs> ToolTipRequested;
		}
		#endregion Collection member
	}   // XRibbonGallery
}
