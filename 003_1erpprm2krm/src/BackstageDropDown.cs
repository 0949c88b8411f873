/*
 * Puts together and drives the backstage drop-down pane: a top strip with the caption and window
 * buttons, and below it a scroll host whose single target holds the left column and the right
 * content. The right side shows either the default right panel or the host element of the selected
 * tab, which is swapped in at index 1 of the content panel. Layout measures the top strip, lays
 * out the scroll host twice (before and after deriving the content size), then splits the pane's
 * bounds between them. ApplyStyleSet spreads styles to the panels and items, rebuilds the app
 * button arrow image, and shows the caption only when the ribbon has an active form.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;
using C1.Win.Util;

#region BackstageDropDown

internal partial class BackstageDropDown : XRibbonDropDownPane
{
	#region Fields

	private AppButtonDropDown _dropDown;
	private DockPanel _pnlTopArea;
	private RowPanel _pnlLeftTopPane;
	private CaptionTextPanel _pnlCaption;
	private CaptionButtonsElement _windowButtons;
	private BackstageLeftPanel _pnlLeft;
	private StackPanel _pnlRight;
	private ScrollHost _scrollHost;
	private DockPanel _pnlContent;
	private BackstageTabItem _selectedTab;
	private int _backstageWidth;

	#endregion Fields

	#region Constructor

	/// <summary>
	/// Builds the tree: the top area docks the left-top pane, the caption and the window buttons;
	/// the content panel docks the left column and fills with the right panel; the scroll host
	/// scrolls the content panel.
	/// </summary>
	internal BackstageDropDown(AppButtonDropDown dropDown)
		: base(dropDown)
	{
		_dropDown = dropDown;

		_pnlTopArea = new DockPanel();
		_pnlLeftTopPane = new RowPanel();
		_pnlCaption = new CaptionTextPanel(dropDown);
		_windowButtons = new CaptionButtonsElement(dropDown.RibbonItem);
		_pnlTopArea.AddChild(_pnlLeftTopPane, DockStyle.Left);
		_pnlTopArea.AddChild(_pnlCaption, DockStyle.Fill);
		_pnlTopArea.AddChild(_windowButtons, DockStyle.Right);

		_pnlLeft = new BackstageLeftPanel(16);
		_pnlLeft.AppButton.Click += new EventHandler(AppButton_Click);
		_pnlRight = new ColumnPanel();

		_pnlContent = new DockPanel();
		_pnlContent.HitTestable = true;
		_pnlContent.AddChild(_pnlLeft, DockStyle.Left);
		_pnlContent.AddChild(_pnlRight, DockStyle.Fill);

		_scrollHost = new ScrollHost();
		_scrollHost.ScrollTarget = _pnlContent;

		this.Children.Add(_pnlTopArea);
		this.Children.Add(_scrollHost);
		// The width starts at 0, so this assignment always runs UpdateWidth and sizes both left
		// panes to 150 logical units.
		this.PaneWidth = 150;
	}

	#endregion Constructor

	#region Properties

	internal bool AppButtonEnabled
	{
		get { return _pnlLeft.AppButton.Enabled; }
		set { _pnlLeft.AppButton.Enabled = value; }
	}

	internal int PaneWidth
	{
		get { return _backstageWidth; }
		set
		{
			if (_backstageWidth != value)
			{
				_backstageWidth = value;
				UpdateWidth();
			}
		}
	}

	internal BackstageTabItem SelectedTab
	{
		get
		{
			// A tab whose content has been disposed is dropped here, so callers see null instead
			// of a stale tab.
			if (_selectedTab != null && _selectedTab.IsTabDisposed)
				_selectedTab = null;
			return _selectedTab;
		}
	}

	internal ButtonElement AppButton
	{
		get { return _pnlLeft.AppButton; }
	}

	internal CaptionButtonsElement SystemButtons
	{
		get { return _windowButtons; }
	}

	internal StackPanel LeftItems
	{
		get { return _pnlLeft.LeftItems; }
	}

	internal StackPanel LeftExtraItems
	{
		get { return _pnlLeft.LeftBottomItems; }
	}

	internal RowPanel CaptionRow
	{
		get { return _pnlCaption; }
	}

	#endregion Properties

	#region Methods

	/// <summary>
	/// Reports true only when the vertical offset changed. A purely horizontal scroll returns
	/// false.
	/// </summary>
	internal bool ScrollElementIntoView(Element element)
	{
		ScrollContentPanel content = _scrollHost.ScrollContent;
		int oldY = content.ScrollOffset.Y;
		content.ScrollIntoView(element);
		return oldY != content.ScrollOffset.Y;
	}

	internal void SelectTab(BackstageTabItem tab)
	{
		_selectedTab = tab;
		UnselectOtherTabs(tab);
		if (this.SelectedTab != null)
		{
			_pnlRight.Visible = false;
			// Index 0 of the content panel is the left column, so index 1 holds whatever fills the
			// right side, such as a previous tab's host. That child is removed before the new host
			// is docked.
			_pnlContent.Children.Remove(_pnlRight);
			if (_pnlContent.Children.Count > 1)
				_pnlContent.Children.RemoveAt(1);
			_pnlContent.AddChild(tab.HostElement, DockStyle.Fill);
			return;
		}

		// With no selected tab, the right panel goes back into the fill slot and is made visible
		// again.
		if (_pnlContent.Children.Count > 1)
			_pnlContent.Children.RemoveAt(1);
		_pnlContent.AddChild(_pnlRight, DockStyle.Fill);
		_pnlRight.Visible = true;
	}

	internal bool IsCaptionPanel(Element element)
	{
		return element is CaptionTextPanel;
	}

	internal void ApplyWindowState(FormWindowState state)
	{
		_windowButtons.UpdateWindowState(state);
	}

	private void UnselectOtherTabs(BackstageTabItem tab)
	{
		foreach (object o in _pnlLeft.LeftItems.Children)
		{
			BackstageTabItem item = o as BackstageTabItem;
			if (item != null && item != tab)
				item.BackstageTab.Selected = false;
		}
		foreach (object o in _pnlLeft.LeftBottomItems.Children)
		{
			BackstageTabItem item = o as BackstageTabItem;
			if (item != null && item != tab)
				item.BackstageTab.Selected = false;
		}
	}

	/// <summary>
	/// Clicking the app button closes the drop-down and then passes the click on for double-click
	/// detection.
	/// </summary>
	private void AppButton_Click(object sender, EventArgs e)
	{
		_dropDown.IsDroppedDown = false;
		_dropDown.CheckDoubleClick();
	}

	#endregion Methods

	#region Layout

	public override void Layout(Graphics g)
	{
		if (this.IsDirty)
		{
			_pnlLeftTopPane.Width = _pnlLeft.Width + _scrollHost.ScrollContent.ScrollOffset.X;
			UpdateWidth();
			base.SizeToParent();
			this.LayoutChildren(g);
			base.SetDirty(false);
		}
	}

	protected override void LayoutChildren(Graphics g)
	{
		Size size = Size.Empty;
		if (_pnlTopArea.Visible)
		{
			_pnlTopArea.Layout(g);
			size.Height += _pnlTopArea.Height;
			size.Width = Math.Max(size.Width, _pnlTopArea.Width);
		}

		// The scroll host is laid out twice. The first pass gives the left panel its width, which
		// the content size below depends on; the second pass uses that size to decide scroll bars
		// and ranges.
		if (_scrollHost.Visible)
		{
			_scrollHost.SetDirty();
			_scrollHost.Layout(g);
			int contentHeight = _pnlLeft.GetContentHeight();
			if (this.SelectedTab != null && this.SelectedTab.HostedControl != null)
			{
				// Example: left width 150, hosted control minimum 600x400 and left content height
				// 520 give a content size of 750x520.
				_scrollHost.ContentSize = new Size(_pnlLeft.Width + _selectedTab.HostedControl.MinimumSize.Width,
					Math.Max(_selectedTab.HostedControl.MinimumSize.Height, contentHeight));
			}
			else
			{
				_scrollHost.ContentSize = new Size(_pnlLeft.Width, contentHeight);
			}
			_scrollHost.SetDirty();
			_scrollHost.ScrollContent.SetDirty();
			_scrollHost.Layout(g);
			size.Width = Math.Max(size.Width, _scrollHost.Width);
			size.Height = Math.Max(size.Height, _scrollHost.Height);
		}

		base.SizeToContent(g, false, size);
		Rectangle bounds = base.ContentBounds;
		if (_pnlTopArea.Visible)
		{
			Rectangle topBounds = bounds;
			// The top strip gets its own height, capped by the available height, and the scroll
			// host gets the rest below it.
			int topHeight = Math.Min(_pnlTopArea.Height, bounds.Height);
			topBounds.Height = topHeight;
			bounds.Y += topHeight;
			bounds.Height -= topHeight;
			_pnlTopArea.SetBounds(g, topBounds);
		}
		if (_scrollHost.Visible)
			_scrollHost.SetBounds(g, bounds);
	}

	internal override ArrayList GetAllItems()
	{
		// Holds the app button and the two list panels themselves, not their children.
		ArrayList items = new ArrayList();
		items.Add(_pnlLeft.AppButton);
		items.Add(_pnlLeft.LeftItems);
		items.Add(_pnlLeft.LeftBottomItems);
		return items;
	}

	internal override ElementList GetItemList(ItemListType type)
	{
		switch (type)
		{
			case ItemListType.Items:
				return _pnlLeft.LeftItems.Children;
			case ItemListType.ExtraItems:
				return _pnlLeft.LeftBottomItems.Children;
			default:
				return null;
		}
	}

	#endregion Layout

	#region Styles

	protected override bool UpdateStyle(DynamicStyle dynStyle, Element e)
	{
		RibbonStyle s = ((XStyleSet)dynStyle.Owner).CurrentRibbonStyle;
		switch (dynStyle.Name)
		{
			case "TopArea":
				dynStyle.BackBrushProvider = s.BrushSet.CreateProvider(StyleBrush.FormBackstageTitle);
				return true;
			case "LeftTopPane":
				dynStyle.BackBrushProvider = s.BrushSet.CreateProvider(StyleBrush.BackstageTopPanelBackground);
				return true;
			case "LeftPane":
				dynStyle.BackBrushProvider = s.BrushSet.CreateProvider(StyleBrush.AppMenuBackground);
				return true;
			case "RightPane":
				dynStyle.BackBrushProvider = s.BrushSet.CreateProvider(StyleBrush.TabBackground2);
				return true;
			case "AppPaneButton":
				// For the app pane button, hot wins over selected. The cast requires the element
				// to implement IItemSelector, as AppMenuButton does.
				if (e.IsHot)
				{
					dynStyle.BackBrushProvider = s.BrushSet.CreateProvider(StyleBrush.AppMenuHotItem);
				}
				else
				{
					IItemSelector selector = (IItemSelector)e;
					if (selector.IsSelected)
					{
						dynStyle.BackBrushProvider = s.BrushSet.CreateProvider(StyleBrush.AppMenuPressedItem);
					}
					else
					{
						dynStyle.BackBrushProvider = s.BrushSet.CreateProvider(StyleBrush.AppMenuBackground);
					}
				}
				return true;
			case "AppButtonText":
				dynStyle.ForeColor = s.ColorSet[StyleColor.AppMenuItemText];
				return true;
			default:
				return false;
		}
	}

	internal override void ApplyStyleSet(XStyleSet styleSet)
	{
		RibbonStyle vs = styleSet.CurrentRibbonStyle;
		base.Style = styleSet[XBackStageViewStyles.BackstageView];
		this._pnlLeft.Style = styleSet[XBackStageViewStyles.LeftPane];
		this._pnlLeft.LeftItems.Style = styleSet[XBackStageViewStyles.LeftPane];
		foreach (object o in _pnlLeft.LeftItems.Children)
		{
			XRibbonElement xe = o as XRibbonElement;
			if (xe != null)
				xe.ApplyStyleSet(styleSet); // the items' own style sets (ApplyStyle is further down the chain)
		}
		this._pnlLeft.LeftBottomItems.Style = styleSet[XBackStageViewStyles.LeftPane];
		foreach (object o in _pnlLeft.LeftBottomItems.Children)
		{
			XRibbonElement xe = o as XRibbonElement;
			if (xe != null)
				xe.ApplyStyleSet(styleSet); // the items' own style sets (ApplyStyle is further down the chain)
		}

		this._pnlTopArea.Style = styleSet[XBackStageViewStyles.TopArea];
		this._pnlTopArea.Height = -1;
		this._pnlRight.Style = styleSet[XBackStageViewStyles.RightPane];

		this._pnlLeftTopPane.Style = styleSet[XBackStageViewStyles.LeftTopPane];

		var pnlAppButton = this._pnlLeft.AppButton;
		pnlAppButton.Style = styleSet[XBackStageViewStyles.AppPaneButton];
		pnlAppButton.Width = -1;
		pnlAppButton.Height = -1;

		var rib = _dropDown.RibbonOwner.Ribbon;
		// The previous arrow image is disposed before a cloned one replaces it, so each style
		// change owns exactly one image.
		this._pnlLeft.AppButtonImage.Image?.Dispose();
		// The arrow image need to adapt with the backstage color.
		Image arrow;
		// A white arrow is used when the item text color is light and a black one otherwise; it is
		// mirrored for right-to-left and then scaled to device DPI.
		if (UiHelper.IsLightColor(vs.ColorSet[StyleColor.AppMenuItemText]))
		{
			arrow = (Image)ImageUtil.BackStageArrowWhite.Clone();
		}
		else
		{
			arrow = (Image)ImageUtil.BackStageArrowBlack.Clone();
		}

		if (this.RightToLeft)
			arrow.RotateFlip(RotateFlipType.RotateNoneFlipX);

		var bitmap = (Bitmap)arrow;
		rib?.ScaleBitmapLogicalToDevice(ref bitmap);
		this._pnlLeft.AppButtonImage.Image = bitmap;

		var frm = (C1RibbonForm)rib.ActiveForm;
		// The caption and window buttons show only when the ribbon has an active form, and then
		// take its button visibility and enabled states.
		if (frm != null)
		{
			this._pnlCaption.Visible = true;
			this._windowButtons.Visible = true;

			this._windowButtons.SetButtonFlags(frm.HelpButton,
					frm.MinimizeButtonState.Visible, frm.MinimizeButtonState.Enabled,
					frm.MaximizeButtonState.Visible, frm.MaximizeButtonState.Enabled,
					frm.CloseButtonState.Visible, frm.CloseButtonState.Enabled);

			this._windowButtons.ApplyStyleSet(styleSet);
		}
		else
		{
			this._pnlCaption.Visible = false;
			this._windowButtons.Visible = false;
		}
	}

	#endregion Styles

	#region DpiChange

	protected override void RescaleConstantsForDpi(int oldDpi, int newDpi)
	{
		base.RescaleConstantsForDpi(oldDpi, newDpi);
		UpdateWidth();
	}

	private void UpdateWidth()
	{
		// The logical pane width is converted to device units and given to both the left column
		// and the left-top pane, which keeps them the same width after a DPI change.
		_pnlLeftTopPane.Width = _pnlLeft.Width = HostRibbonItem.LogicalToDeviceUnits(PaneWidth);
	}

	#endregion DpiChange
}

#endregion BackstageDropDown
