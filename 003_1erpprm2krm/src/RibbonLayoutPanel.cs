/*
 * Builds and keeps the ribbon's element tree. The tree holds a header dock (application menu, a
 * title row with caption, form icon, top toolbar and quick access toolbar, and a tab row with tab
 * strip, configuration toolbar and window buttons), normal and simplified tab-content columns of
 * which only one is shown, a bottom area, and a hidden QAT context menu. The QAT panel moves
 * between the title row and the bottom area according to IsQatShown. Overflowing trailing QAT
 * items move into the dropdown of a "more" button and come back on CloseQatDropDown. Layout runs
 * the base column layout, then widens contextual tab groups and their tabs to line up with the
 * caption area and shrinks the QAT, rerunning once when items moved. Tabs are addressed by a flat
 * index over the main tab panel followed by each contextual group panel in order.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;

using C1.Framework;
using C1.Util.Win;
using C1.Win.Ribbon;

#region RibbonLayoutPanel

internal partial class RibbonLayoutPanel : ColumnPanel
{
	#region Fields

	private C1Ribbon _ribbon;
	private IRibbonControl _rbCtrl;
	private DockPanel _dpTopArea;
	/// <summary>
	/// Hosts the application menu button and, when attached, the backstage element; its background
	/// height follows the caption item.
	/// </summary>
	private RibbonImagePanel _pnlAppMenu;
	private AppMenuButton _appMenu;
	private AppButtonDropDown _pnlBackstageContent;
	private DockPanel _dpRightTopArea;
	private DockPanel _dpTopLeftArea;
	private RibbonCaptionItem _pnlQuickAccess;
	private DockPanel _dpRightCommandArea;
	private StackScrollPanel _scScrollableArea;
	private RibbonTabAreaPanel _rcCommandPanel;
	private RibbonToolBarElement _cfgConfigToolbar;
	private RowPanel _pnlTopLeftQat;
	private QuickAccessElement _tbTopLeftToolbar;
	private BottomToolBarElement _tbBottomToolBar;
	private CaptionButtonsElement _pnlTitleBar;
	private WindowButtonsElement _pnlWindowButtons;
	private ColumnPanel _pnlTabMain;
	private ColumnPanel _pnlSimpTabMain;
	private ColumnPanel _pnlNormalTabPages;
	private ColumnPanel _pnlSimpTabPages;
	/// <summary>
	/// Arrow panel appended as the last child of whichever tab-pages column is active;
	/// TabPagesPanel.Layout looks for it in that position.
	/// </summary>
	private TabArrowPanel _btnMinimize;
	private BottomToolBarArea _pnlBottomMain;
	private QatContextMenu _qatContextMenu;
	private DockPanel _dpQatBottom;
	private XRibbonQat _ribbonQat;
	private RowPanel _pnlQatTop;
	private RowPanel _pnlQatMain;
	private RowPanel _pnlQatIndentSpacer;
	private RowPanel _pnlQatSpacer;
	private QatCustomizeButton _tgQatToggleButton;
	private QatMoreControlsButton _btnQatMore;
	private RowPanel _pnlFormIconArea;
	private ImageElement _formIcon;
	private RowPanel _pnlAppMenuArea;
	private RowPanel _pnlTitleAppMenuArea;
	private XStyleSet _styleSet;
	private FormWindowState _formState;
	private FormBorderStyle _borderStyle;
	/// <summary>
	/// True while trailing QAT items sit in the more-button dropdown; set by
	/// MoveQatItemsToDropDown, cleared by CloseQatDropDown.
	/// </summary>
	private bool _qatOverflowed;
	/// <summary>
	/// Set when QAT items were moved, so that Layout runs itself once more.
	/// </summary>
	private bool _needReLayout;
	private bool _appMenuInTitle;
	/// <summary>
	/// True while both content columns are hidden and the ribbon is collapsed to its header.
	/// </summary>
	private bool _isMinimized;
	private bool _isExpanded = true;
	private bool _layoutEnabled = true;
	#endregion Fields

	#region Constructors

	/// <summary>
	/// Order matters. The caption item is created before _pnlAppMenu, which takes its height from
	/// it. Column children are added top to bottom: header, normal content, simplified content
	/// (hidden at first), bottom area, context menu. _btnMinimize is created after QAT placement
	/// and before UpdateMinimizeVisibility, which reads it.
	/// </summary>
	internal RibbonLayoutPanel(C1Ribbon theRibbon)
	{
		_ribbon = theRibbon;
		_rbCtrl = theRibbon;

		_dpTopArea = new DockPanel();
		//add application menu button
		_pnlQuickAccess = new RibbonCaptionItem(theRibbon);
		_pnlAppMenu = new RibbonImagePanel(_pnlQuickAccess);
		_appMenu = (AppMenuButton)theRibbon.ApplicationMenu.XRibbonElement;
		_pnlAppMenu.Children.Add(_appMenu);
		_dpTopArea.AddChild(_pnlAppMenu, DockStyle.Left);

		//title row
		_dpRightTopArea = new DockPanel();
		_pnlTitleBar = new CaptionButtonsElement(theRibbon);
		_dpRightTopArea.AddChild(_pnlTitleBar, DockStyle.Right);
		_pnlFormIconArea = new RowPanel();
		_dpRightTopArea.AddChild(_pnlFormIconArea, DockStyle.Left);
		_pnlFormIconArea.Visible = false;
		_formIcon = new ImageElement();
		_pnlFormIconArea.Children.Add(_formIcon);
		_pnlTitleAppMenuArea = new RowPanel();
		_dpRightTopArea.AddChild(_pnlTitleAppMenuArea, DockStyle.Left);
		_pnlTitleAppMenuArea.Visible = false;

		//fill up qat and toolbar
		_pnlTopLeftQat = new RowPanel();
		_dpRightTopArea.AddChild(_pnlTopLeftQat, DockStyle.Right);
		_tbTopLeftToolbar = (QuickAccessElement)theRibbon.TopToolBar.XRibbonElement;
		_pnlTopLeftQat.Children.Add(_tbTopLeftToolbar);
		_dpTopLeftArea = new DockPanel();
		_dpRightTopArea.AddChild(_dpTopLeftArea, DockStyle.Left);
		_dpRightTopArea.AddChild(_pnlQuickAccess, DockStyle.Fill);

		//dock title row into main panel
		_dpTopArea.AddChild(_dpRightTopArea, DockStyle.Top);

		//tab row
		_dpRightCommandArea = new DockPanel();
		_pnlWindowButtons = new WindowButtonsElement(theRibbon);
		_dpRightCommandArea.AddChild(_pnlWindowButtons, DockStyle.Right);
		_cfgConfigToolbar = (RibbonToolBarElement)theRibbon.ConfigToolBar.XRibbonElement;
		_dpRightCommandArea.AddChild(_cfgConfigToolbar, DockStyle.Right);
		_pnlAppMenuArea = new RowPanel();
		_dpRightCommandArea.AddChild(_pnlAppMenuArea, DockStyle.Left);
		_pnlAppMenuArea.Visible = false;

		// The tab strip comes from the ribbon's key-tip overlay and is wrapped in a scroll panel
		// that fills the rest of the tab row.
		_rcCommandPanel = theRibbon.KeyTipOverlay;
		_scScrollableArea = new StackScrollPanel(_rcCommandPanel, theRibbon);
		_dpRightCommandArea.AddChild(_scScrollableArea, DockStyle.Fill);
		_dpTopArea.AddChild(_dpRightCommandArea, DockStyle.Fill);
		Children.Add(_dpTopArea);

		//normal tab holders
		_pnlTabMain = new TabContentPanel(this);
		_pnlNormalTabPages = new TabPagesPanel(Ribbon);
		_pnlTabMain.Children.Add(_pnlNormalTabPages);
		Children.Add(_pnlTabMain);

		//simplified tab holders
		_pnlSimpTabMain = new TabContentPanel(this);
		_pnlSimpTabPages = new TabPagesPanel(Ribbon);
		_pnlSimpTabMain.Children.Add(_pnlSimpTabPages);
		_pnlSimpTabMain.Visible = false;
		Children.Add(_pnlSimpTabMain);

		//bottom area
		_pnlBottomMain = new BottomToolBarArea(_ribbon);
		_dpQatBottom = new DockPanel();
		_pnlBottomMain.AddChild(_dpQatBottom, DockStyle.Left);
		_tbBottomToolBar = (BottomToolBarElement)theRibbon.BottomToolBar.XRibbonElement;
		_pnlBottomMain.AddChild(_tbBottomToolBar, DockStyle.Right);
		ApplyToolBarAlignment(_tbBottomToolBar, theRibbon.BottomToolBar.HorizontalAlignment);
		_pnlBottomMain.AddChild(new RowPanel(), DockStyle.Fill);
		Children.Add(_pnlBottomMain);

		_qatContextMenu = new QatContextMenu(_ribbon);
		Children.Add(_qatContextMenu);
		_qatContextMenu.Visible = false;

		//qat holders
		_ribbonQat = (XRibbonQat)theRibbon.Qat.XRibbonElement;
		_pnlQatTop = new RowPanel();
		_pnlQatMain = new RowPanel();
		_pnlQatMain.Children.Add(_ribbonQat);
		_pnlQatIndentSpacer = new RowPanel();
		_pnlQatSpacer = new RowPanel();
		_tgQatToggleButton = new QatCustomizeButton(_ribbon);
		_btnQatMore = new QatMoreControlsButton(_ribbon);

		// With the QAT not at the bottom, it goes to the title row, and the bottom area shows only
		// if the bottom toolbar has visible children; otherwise the title-row QAT area is hidden
		// and the QAT is placed in the bottom area.
		if (!_ribbonQat.IsQatShown)
		{
			_pnlBottomMain.Visible = _tbBottomToolBar.HasVisibleChildren;
			ShowQatInTopArea();
		}
		else
		{
			_dpTopLeftArea.Visible = false;
			ShowQatAtBottom();
		}
		_btnMinimize = new TabArrowPanel(this);
		// An existing backstage view replaces the application menu button in the header.
		C1BackstageView backV = theRibbon.BackstageView;
		if (backV != null)
		{
			AttachBackstage(backV);
		}

		UpdateMinimizeVisibility();
	}

	#endregion Constructors

	#region Properties

	internal TabArrowPanel.TabArrowButton ActiveTabHost
	{
		get
		{
			// Returns null until _btnMinimize is assigned near the end of the constructor.
			return _btnMinimize?.ArrowButton;
		}
	}

	internal C1Ribbon Ribbon
	{
		get
		{
			return _ribbon;
		}
	}

	internal bool ShowsTitleBar
	{
		get
		{
			return _ribbon.IsFormManaged;
		}
	}

	internal bool IsDesignMode
	{
		get
		{
			return _rbCtrl.DesignMode;
		}
	}

	/// <summary>
	/// Creates the style set on first use and rebuilds its styles whenever the ribbon marks them
	/// dirty, clearing the flag so each change triggers one rebuild.
	/// </summary>
	internal XStyleSet RibbonStyleSet
	{
		get
		{
			if (_styleSet == null)
			{
				_styleSet = new XStyleSet(_ribbon);
			}
			if (_ribbon.IsStyleDirty)
			{
				_styleSet.CreateStyles();
				_ribbon.IsStyleDirty = false;
			}
			return _styleSet;
		}
	}

	internal int TabHostWidth
	{
		get
		{
			return _btnMinimize.Width;
		}
	}

	internal XRibbonDropDownBase AppMenuControl
	{
		get
		{
			return _appMenu;
		}
	}

	internal AppButtonDropDown BackstageView
	{
		get
		{
			return _pnlBackstageContent;
		}
	}

	internal bool IsBackstageOpen
	{
		get
		{
			if (_pnlBackstageContent == null)
				return false;
			return _pnlBackstageContent.IsDroppedDown;
		}
	}

	internal QatContextMenu QatMenu
	{
		get
		{
			return _qatContextMenu;
		}
	}

	internal XRibbonQat QuickAccessToolbar
	{
		get
		{
			return _ribbonQat;
		}
	}

	internal RowPanel QatRowPanel
	{
		get
		{
			return _pnlQatMain;
		}
	}

	internal bool IsExpanded
	{
		get
		{
			return _isExpanded;
		}
		set
		{
			// Closing the QAT dropdown first puts overflowed items back into the QAT before
			// UpdateMinimizedState shows or removes it.
			if (_isExpanded != value)
			{
				CloseQatDropDown();
				_isExpanded = value;
				UpdateMinimizedState(true, false);
			}
		}
	}

	/// <summary>
	/// The getter reflects the title-row QAT area only; the setter applies to both QAT hosts.
	/// </summary>
	internal bool IsContentEnabled
	{
		get
		{
			return _dpTopLeftArea.Enabled;
		}
		set
		{
			_dpTopLeftArea.Enabled = value;
			_dpQatBottom.Enabled = value;
		}
	}

	internal bool IsQatOverflowed
	{
		get
		{
			return _qatOverflowed;
		}
	}

	internal QatCustomizeButton QatToggleButton
	{
		get
		{
			return _tgQatToggleButton;
		}
	}

	internal bool IsQatToggleVisible
	{
		get
		{
			return _tgQatToggleButton.Visible;
		}
		set
		{
			// The ribbon state is updated only when visibility actually changes.
			if (_tgQatToggleButton.Visible != value)
			{
				_tgQatToggleButton.Visible = value;
				_ribbon.UpdateState(false, true);
			}
		}
	}

	internal QatMoreControlsButton QatDropDown
	{
		get
		{
			return _btnQatMore;
		}
	}

	/// <summary>
	/// True when the QAT sits in the title row and the ribbon is expanded.
	/// </summary>
	internal bool IsQatShownInline
	{
		get
		{
			return IsExpanded && !_ribbonQat.IsQatShown;
		}
	}

	internal RowPanel QatIndentLeft
	{
		get
		{
			return _pnlQatIndentSpacer;
		}
	}

	internal RowPanel QatIndentRight
	{
		get
		{
			return _pnlQatSpacer;
		}
	}

	internal RibbonCaptionItem QuickAccessPanel
	{
		get
		{
			return _pnlQuickAccess;
		}
	}

	internal CaptionButtonsElement TitleBar
	{
		get
		{
			return _pnlTitleBar;
		}
	}

	internal WindowButtonsElement ContextualPanel
	{
		get
		{
			return _pnlWindowButtons;
		}
	}

	internal RibbonToolBarElement ConfigToolBar
	{
		get
		{
			return _cfgConfigToolbar;
		}
	}

	internal QuickAccessElement TopToolBar
	{
		get
		{
			return _tbTopLeftToolbar;
		}
	}

	internal BottomToolBarElement BottomToolBar
	{
		get
		{
			return _tbBottomToolBar;
		}
	}

	internal RibbonTabAreaPanel TabStrip
	{
		get
		{
			return _rcCommandPanel;
		}
	}

	internal DockPanel RibbonArea
	{
		get
		{
			return _dpRightCommandArea;
		}
	}

	internal ElementList TabElementList
	{
		get
		{
			return _rcCommandPanel.TabPanel.Children;
		}
	}

	internal ColumnPanel TabPagesArea
	{
		get
		{
			return _pnlNormalTabPages;
		}
	}

	internal ColumnPanel SimplifiedTabPagesArea
	{
		get
		{
			return _pnlSimpTabPages;
		}
	}

	internal bool IsLayoutEnabled
	{
		get
		{
			return _layoutEnabled;
		}
		set
		{
			_layoutEnabled = value;
		}
	}

	internal DockPanel ContentDock
	{
		get
		{
			return _dpRightTopArea;
		}
	}

	internal RowPanel FormIconRow
	{
		get
		{
			return _pnlFormIconArea;
		}
	}

	internal Image FormIcon
	{
		get
		{
			return _formIcon.Image;
		}
		set
		{
			// Changing the icon re-evaluates whether the icon row is shown and refreshes the
			// ribbon.
			if (FormIcon != value)
			{
				_formIcon.Image = value;
				UpdateIconVisibility(true);
				_ribbon.UpdateState(true);
			}
		}
	}

	internal FormWindowState WindowState
	{
		get
		{
			return _formState;
		}
		set
		{
			_formState = value;
		}
	}

	internal bool IsMaximized
	{
		get
		{
			return _formState == FormWindowState.Maximized;
		}
	}

	internal FormBorderStyle BorderStyle
	{
		get
		{
			return _borderStyle;
		}
		set
		{
			_borderStyle = value;
		}
	}

	internal bool HasSizableBorder
	{
		get
		{
			return _borderStyle == FormBorderStyle.Sizable || _borderStyle == FormBorderStyle.SizableToolWindow;
		}
	}

	/// <summary>
	/// Starts from the ribbon width, or when that is zero, from the parent's width minus its
	/// horizontal padding. It then subtracts each visible fixed piece of the tab row. Example:
	/// parent 800 with padding 10 and 10 gives 780; a visible 50-wide app menu and 90-wide window
	/// buttons leave 640. A starting width of zero or less is returned unchanged.
	/// </summary>
	internal int AvailableWidth
	{
		get
		{
			int width = _ribbon.Width;
			if (width == 0)
			{
				Control parent = _ribbon.Parent;
				if (parent != null)
				{
					width = parent.Width - parent.Padding.Left - parent.Padding.Right;
				}
			}
			if (width > 0)
			{
				if (_pnlAppMenu.Visible)
				{
					width -= _pnlAppMenu.Width;
				}
				if (_pnlAppMenuArea.Visible)
				{
					width -= _pnlAppMenuArea.Width;
				}
				if (_pnlWindowButtons.Visible)
				{
					width -= _pnlWindowButtons.Width;
				}
				if (_cfgConfigToolbar.Visible)
				{
					width -= _cfgConfigToolbar.Width;
				}
			}
			return width;
		}
	}

	internal DockPanel HeaderDock
	{
		get
		{
			return _dpTopArea;
		}
	}

	/// <summary>
	/// Returns the first checked tab, searching the main tab panel first and then each tab-strip
	/// child after the first, cast to ContextualTabGroupPanel; null when none is checked. The
	/// setter passes the current selection as the tab to deselect.
	/// </summary>
	internal XRibbonTab SelectedTab
	{
		get
		{
			ElementList items = _rcCommandPanel.TabPanel.Children;
			for (int i = 0; i < items.Count; i++)
			{
				XRibbonTab tab = (XRibbonTab)items[i];
				if (tab.Checked)
				{
					return tab;
				}
			}
			for (int index = 1; index < _rcCommandPanel.Children.Count; index++)
			{
				items = ((ContextualTabGroupPanel)_rcCommandPanel.Children[index]).Children;
				for (int i = 0; i < items.Count; i++)
				{
					XRibbonTab tab = (XRibbonTab)items[i];
					if (tab.Checked)
					{
						return tab;
					}
				}
			}
			return null;
		}
		set
		{
			SetActiveTab(value, SelectedTab);
		}
	}

	/// <summary>
	/// Flat index: main tabs first, then each contextual group's tabs in order. Example: 4 main
	/// tabs and groups of 2 and 3 tabs; the second tab of the second group gives 1 + 4 + 2 = 7.
	/// Returns -1 when nothing is checked.
	/// </summary>
	internal int SelectedTabIndex
	{
		get
		{
			ElementList items = _rcCommandPanel.TabPanel.Children;
			int lastIndex;
			for (int i = 0; i < items.Count; i++)
			{
				if (((XRibbonTab)items[i]).Checked)
				{
					return i;
				}
			}
			lastIndex = items.Count;
			for (int index = 1; index < _rcCommandPanel.Children.Count; index++)
			{
				items = ((ContextualTabGroupPanel)_rcCommandPanel.Children[index]).Children;
				for (int i = 0; i < items.Count; i++)
				{
					if (((XRibbonTab)items[i]).Checked)
					{
						return i + lastIndex;
					}
				}
				lastIndex += items.Count;
			}
			return -1;
		}
		set
		{
			// A negative or too-large index leaves tab null, which makes SetActiveTab deselect the
			// current tab; otherwise the value is reduced by each list's count until it falls
			// inside one.
			XRibbonTab tab = null;
			if (value >= 0)
			{
				ElementList items = _rcCommandPanel.TabPanel.Children;
				if (value < items.Count)
				{
					tab = (XRibbonTab)items[value];
				}
				else
				{
					value -= items.Count;
					for (int index = 1; index < _rcCommandPanel.Children.Count; index++)
					{
						items = ((ContextualTabGroupPanel)_rcCommandPanel.Children[index]).Children;
						if (value < items.Count)
						{
							tab = (XRibbonTab)items[value];
							break;
						}
						value -= items.Count;
					}
				}
			}
			SetActiveTab(tab, SelectedTab);
		}
	}

	internal bool IsHidden
	{
		get
		{
			return _isMinimized;
		}
	}

	internal bool IsSimplifiedView
	{
		get
		{
			return _ribbon.ViewMode == ViewMode.Simplified;
		}
	}

	internal bool IsCompactLayout
	{
		get
		{
			return _ribbon.IsRightToLeftLayout;
		}
	}

	internal bool IsAppMenuInTitleArea
	{
		get
		{
			return _appMenuInTitle;
		}
	}

	#endregion Properties

	#region Methods

	/// <summary>
	/// Overflowed QAT items are returned to the QAT before the QAT buttons and menu are disposed.
	/// </summary>
	internal void DisposeControls()
	{
		CloseQatDropDown();
		_tgQatToggleButton.Dispose();
		_btnQatMore.Dispose();
		_qatContextMenu.Dispose();
	}

	/// <summary>
	/// The backstage element joins the application menu panel and the plain menu button is hidden;
	/// DetachBackstage reverses both.
	/// </summary>
	internal void AttachBackstage(C1BackstageView backstageView)
	{
		if (backstageView != null)
		{
			_pnlBackstageContent = backstageView.AppButtonElement;
			_pnlAppMenu.Children.Add(_pnlBackstageContent);
			_appMenu.Visible = false;
		}
	}

	internal void DetachBackstage()
	{
		if (_pnlBackstageContent != null)
		{
			_pnlAppMenu.Children.Remove(_pnlBackstageContent);
			_pnlBackstageContent = null;
			_appMenu.Visible = true;
		}
	}

	internal void RefreshTabScroll()
	{
		_scScrollableArea.RequestScrollIntoView();
	}

	public override void Layout(Graphics gfx)
	{
		// While tabs are being measured, only the column layout runs; the contextual-group and QAT
		// adjustments below are skipped.
		if (_ribbon.IsMeasuringTabs)
		{
			base.Layout(gfx);
			return;
		}
		// Group layouts of the tabs are updated before the column layout, so pages size from
		// current group widths.
		_ribbon.UpdateGroupLayoutOfTabs();
		base.Layout(gfx);
		_scScrollableArea.ScrollIntoViewIfRequested(SelectedTab);

		// offset starts as the horizontal gap between the caption's contextual-groups area and the
		// first visible contextual group panel, in ribbon coordinates, measured from the right
		// edges in right-to-left.
		int offset = 0;
		bool hasContextualGroups = false;
		Rectangle groupsBounds = _ribbon.GetBounds(QuickAccessPanel.ContextualGroupsArea);
		bool isRtl = IsCompactLayout;
		if (!_ribbon.HideTabHeaderRow)
		{
			for (int i = 1; i < _rcCommandPanel.Children.Count; i++)
			{
				ContextualTabGroupPanel groupPanel = (ContextualTabGroupPanel)_rcCommandPanel.Children[i];
				if (groupPanel.Visible)
				{
					Rectangle panelBounds = _ribbon.GetBounds(groupPanel);
					if (!isRtl)
					{
						offset = groupsBounds.X - panelBounds.X;
					}
					else
					{
						offset = panelBounds.Right - groupsBounds.Right;
					}
					hasContextualGroups = true;
					break;
				}
			}
		}
		bool changed = false;
		int captionWidth = _pnlQuickAccess.Width;
		// Without contextual groups, offset is a minimum title space (2, or 60 logical units when
		// there is an active form) minus the caption width. Example: caption 300 at 100% scaling
		// gives 60 - 300 = -240.
		if (!hasContextualGroups)
		{
			offset = 2;
			if (_ribbon.ActiveForm != null)
			{
				offset = _rbCtrl.LogicalToDeviceUnits(60);
			}
			offset -= captionWidth;
		}
		if (_isExpanded && !_qatOverflowed)
		{
			// How much wider the QAT is than the row panel holding it.
			int excess = _ribbonQat.Width - _pnlQatMain.Width;
			if (_ribbonQat.IsQatShown)
			{
				// A bottom QAT only competes with its own row, so it is shrunk by exactly the
				// excess.
				changed = ShrinkQat(excess) > 0;
			}
			else
			{
				// In the title row the QAT also competes with title space. A negative offset is
				// dropped when the QAT overflows, and the needed width is offset + excess. What
				// ShrinkQat frees is taken off offset, and the caption gains what was freed beyond
				// the excess. Example: offset -240, excess 30 gives 30; if 40 is freed, offset
				// becomes -10 and the caption grows by 10.
				if (excess > 0 && offset < 0)
				{
					offset = 0;
				}
				offset += excess;
				int moved = ShrinkQat(offset);
				if (moved > 0)
				{
					offset -= moved;
					captionWidth += moved - excess;
					changed = true;
				}
			}
		}
		if (hasContextualGroups)
		{
			// A negative offset means the groups lie left of the groups area; widening the title
			// panel by that amount aligns them.
			if (offset < 0)
			{
				_pnlQuickAccess.TitlePanel.Width = -offset;
				changed = true;
				offset = 0;
			}
			int titleRight = _pnlQuickAccess.TitlePanel.Width;
			// Room left in the scroll panel after the main tabs; contextual panels may only grow
			// within it.
			int freeWidth = _scScrollableArea.ScrollablePanel.Width - _rcCommandPanel.TabPanel.Width;
			bool isFirst = true;
			for (int i = 1; i < _rcCommandPanel.Children.Count; i++)
			{
				ContextualTabGroupPanel groupPanel = (ContextualTabGroupPanel)_rcCommandPanel.Children[i];
				if (groupPanel.Visible)
				{
					XRibbonContextualTabGroup group = groupPanel.ContextualTabGroup;
					int panelWidth = groupPanel.Width;
					int groupWidth = group.Width;
					// Only the first visible group absorbs the starting offset.
					if (isFirst)
					{
						groupWidth += offset;
						isFirst = false;
					}
					// If the tab panel is wider than the group header, the header grows to match.
					// Otherwise the shortfall becomes positive and the panel grows by it, unless
					// that would push the panel past freeWidth.
					offset = panelWidth - groupWidth;
					if (offset > 0)
					{
						group.Width += offset;
						offset = 0;
						changed = true;
					}
					offset = -offset;
					if (panelWidth + offset > freeWidth)
					{
						offset = 0;
					}
					if (offset != 0)
					{
						panelWidth += offset;
						groupPanel.Width = panelWidth;
						changed = true;
						int visibleCount = 0;
						ElementList tabs = groupPanel.Children;
						for (int k = 0; k < tabs.Count; k++)
						{
							if (tabs[k].Visible)
							{
								visibleCount++;
							}
						}
						// Extra width is shared among visible tabs by integer division on what
						// remains, so leftovers go to later tabs: 10 over 3 tabs gives 3, 3, 4.
						// Each tab gets 20 logical units of padding plus its share.
						int tabIndex = 0;
						while (visibleCount > 0)
						{
							XRibbonTab tab = (XRibbonTab)tabs[tabIndex];
							if (tab.Visible)
							{
								int extra = offset / visibleCount;
								offset -= extra;
								visibleCount--;
								tab.ApplyPadding(_rbCtrl.LogicalToDeviceUnits(20) + extra);
							}
							tabIndex++;
						}
					}
					// titleRight tracks the right edge of group headers within the caption; a
					// header passing captionWidth is trimmed, down to zero width.
					freeWidth -= panelWidth;
					int currentGroupWidth = group.Width;
					titleRight += currentGroupWidth;
					offset = titleRight - captionWidth;
					if (offset > 0)
					{
						if (offset < currentGroupWidth)
						{
							group.Width = currentGroupWidth - offset;
						}
						else
						{
							group.Width = 0;
						}
						titleRight = captionWidth;
						changed = true;
					}
				}
			}
		}
		// After changes, a full rerun happens when QAT items moved. The flag is cleared first, and
		// on the rerun the QAT is already overflowed, so it is not shrunk again. Otherwise only
		// the column layout is redone.
		if (changed)
		{
			if (_needReLayout)
			{
				_needReLayout = false;
				Layout(gfx);
				return;
			}
			base.Layout(gfx);
		}
	}

	/// <summary>
	/// Counts QAT children from the end until the width of the visible ones reaches dd, then moves
	/// that many trailing children, hidden ones included, to the dropdown. When the customize
	/// button is hidden, the sum starts at minus the scaled dropdown arrow width. Example: dd 50
	/// and trailing widths of 24 each stop after three items at 72. Nothing moves when dd &lt;= 0
	/// or the sum stays at or below zero.
	/// </summary>
	private int ShrinkQat(int dd)
	{
		int width = _tgQatToggleButton.Visible ? 0 : -_rbCtrl.LogicalToDeviceUnits(RibbonConst.DropDownArrowSize.Width);
		if (dd > 0)
		{
			int itemCount = 0;
			ElementList children = _ribbonQat.Children;
			for (int i = children.Count - 1; i >= 0; i--)
			{
				itemCount++;
				Element elem = children[i];
				if (elem.Visible)
				{
					width += elem.Width;
					if (width >= dd)
						break;
				}
			}
			if (width > 0)
			{
				MoveQatItemsToDropDown(itemCount);
			}
		}
		return width;
	}

	/// <summary>
	/// Left docks left; any other alignment docks right; nothing happens if the element's parent is
	/// not a DockPanel.
	/// </summary>
	internal void ApplyToolBarAlignment(Element elem, ToolBarHorizontalAlignment alignment)
	{
		DockPanel panel = elem.Parent as DockPanel;
		if (panel != null)
		{
			panel.SetDock(elem, alignment == ToolBarHorizontalAlignment.Left ? DockStyle.Left : DockStyle.Right);
		}
	}

	/// <summary>
	/// Builds a list of the shown elements in a fixed order. The QAT, with either the more button
	/// or the customize button, appears only when expanded: first in the list when in the title
	/// row, after the content column when at the bottom. The content column of the current view
	/// mode is left out while minimized.
	/// </summary>
	internal ArrayList CollectVisibleElements()
	{
		ArrayList list = new ArrayList();
		if (!_ribbonQat.IsQatShown && IsExpanded)
		{
			list.Add(_ribbonQat);
			if (IsQatOverflowed)
			{
				list.Add(_btnQatMore);
			}
			else if (IsQatToggleVisible)
			{
				list.Add(_tgQatToggleButton);
			}
		}
		list.Add(_pnlQuickAccess);
		if (_tbTopLeftToolbar.IsVisible)
		{
			list.Add(_tbTopLeftToolbar);
		}
		if (_pnlTitleBar.Visible)
		{
			Element button = _pnlTitleBar.HelpButton;
			if (button.Visible)
			{
				list.Add(button);
			}
			button = _pnlTitleBar.MinimizeButton;
			if (button.Visible)
			{
				list.Add(button);
			}
			button = _pnlTitleBar.MaximizeButton;
			if (button.Visible)
			{
				list.Add(button);
			}
			button = _pnlTitleBar.CloseButton;
			if (button.Visible)
			{
				list.Add(button);
			}
		}
		if (_pnlBackstageContent != null && _pnlBackstageContent.IsVisible)
		{
			list.Add(_pnlBackstageContent);
		}
		if (_appMenu.IsVisible)
		{
			list.Add(_appMenu);
		}
		if (_rcCommandPanel.IsVisible)
		{
			list.Add(_rcCommandPanel);
		}
		if (_cfgConfigToolbar.IsVisible)
		{
			list.Add(_cfgConfigToolbar);
		}
		if (_pnlWindowButtons.IsVisible)
		{
			foreach (Element child in _pnlWindowButtons.Children)
			{
				list.Add(child);
			}
		}
		if (!_isMinimized)
		{
			if (IsSimplifiedView)
			{
				list.Add(_pnlSimpTabMain);
			}
			else
			{
				list.Add(_pnlTabMain);
			}
		}
		if (_ribbonQat.IsQatShown && IsExpanded)
		{
			list.Add(_ribbonQat);
			if (IsQatOverflowed)
			{
				list.Add(_btnQatMore);
			}
			else if (IsQatToggleVisible)
			{
				list.Add(_tgQatToggleButton);
			}
		}
		if (_tbBottomToolBar.IsVisible)
		{
			list.Add(_tbBottomToolBar);
		}
		return list;
	}

	/// <summary>
	/// Uses the same flat index as SelectedTabIndex; an index past the last contextual tab gives
	/// null.
	/// </summary>
	internal XRibbonTab GetTabAt(int indexOnTabList)
	{
		ElementList items = _rcCommandPanel.TabPanel.Children;
		if (items.Count > indexOnTabList)
		{
			return (XRibbonTab)items[indexOnTabList];
		}
		int lastIndex = items.Count;
		for (int i = 1; i < _rcCommandPanel.Children.Count; i++)
		{
			items = ((ContextualTabGroupPanel)_rcCommandPanel.Children[i]).Children;
			if (lastIndex + items.Count > indexOnTabList)
			{
				return (XRibbonTab)items[indexOnTabList - lastIndex];
			}
			lastIndex += items.Count;
		}
		return null;
	}

	/// <summary>
	/// spec is the tab to select and spec2 the current one. Selecting goes through the tab's click,
	/// except while minimized with deferred selection. Deselecting (spec null) unchecks spec2 and
	/// closes its hidden-groups dropdown. When content was showing and the ribbon is not
	/// initializing, the ribbon height is reduced by the content height.
	/// </summary>
	internal void SetActiveTab(XRibbonTab spec, XRibbonTab spec2)
	{
		if (spec != spec2)
		{
			if (spec != null)       // select
			{
				if (IsHidden && _ribbon.IsSelectionDeferred)
				{
					return;
				}
				spec.PerformClick();
				return;
			}
			if (spec2 != null)      // deselect
			{
				// The content height is read before the tab is unchecked.
				int barHeightChanged = !_isMinimized && !_ribbon.Initializing ? GetContentHeight() : 0;

				spec2.Checked = false;
				if (spec2.HiddenGroups != null)
				{
					spec2.HiddenGroups.IsDroppedDown = false;
				}
				if (barHeightChanged != 0)
				{
					C1Ribbon cRibbon = _ribbon;
					cRibbon.Height = cRibbon.Height - barHeightChanged;
				}
			}
		}
	}

	/// <summary>
	/// While minimized no tab stays checked; otherwise, if nothing is selected, the ribbon picks
	/// its first visible tab.
	/// </summary>
	internal void RefreshActiveTab()
	{
		if (_isMinimized)
		{
			UncheckTab(SelectedTab);
			return;
		}
		if (SelectedTabIndex < 0)
		{
			_ribbon.SelectFirstVisibleTab(null);
		}
	}

	internal void UncheckTab(XRibbonTab currSelIndex)
	{
		if (currSelIndex != null && currSelIndex.Checked)
		{
			currSelIndex.Checked = false;
			_ribbon.Invalidate();
		}
	}

	internal void UpdateMinimizeVisibility()
	{
		// The arrow panel serves either minimizing or switching to simplified view, so it shows if
		// either is allowed.
		_btnMinimize.Visible = Ribbon.AllowMinimize || Ribbon.AllowSimplifiedView;
	}

	internal void ToggleMinimized()
	{
		// Does nothing while the ribbon itself is hidden.
		if (!_ribbon.Visible)
		{
			return;
		}
		if (_isMinimized)
		{
			_isMinimized = false;
			UpdateContentVisibility();
		}
		else
		{
			// Before hiding content, focus leaves an embedded text box (a TextBox whose Tag is an
			// Element) unless earlier focus can be restored. It moves to the ribbon if selectable,
			// or else to the next control of the form or parent.
			IntPtr h = Win32.GetFocus();
			if (h != IntPtr.Zero)
			{
				TextBox textBox = Control.FromHandle(h) as TextBox;
				// remove focus from an embedded text field
				if (textBox != null && textBox.Tag is Element && !UiHelper.RestorePreviousFocus(_ribbon))
				{
					if (_ribbon.Selectable)
					{
						_ribbon.Focus();
					}
					else
					{
						Control parent = _ribbon.FindForm();
						if (parent == null)
						{
							parent = _ribbon.Parent;
						}
						if (parent != null)
						{
							parent.SelectNextControl(null, true, true, true, true);
						}
					}
				}
			}
			_isMinimized = true;
			_pnlTabMain.Visible = false;
			_pnlSimpTabMain.Visible = false;
			// The subtracted height is that of the content column for the current view mode.
			_ribbon.Height -= GetContentHeight();
		}
		// In design mode the selected tab re-lays out the ribbon instead of changing which tab is
		// checked.
		if (!IsDesignMode)
		{
			RefreshActiveTab();
		}
		else
		{
			SelectedTab?.RefreshRibbonLayout();
		}
		// The first argument is true when the bottom area holds the QAT or visible bottom toolbar
		// items.
		_ribbon.UpdateState(_ribbonQat.IsQatShown || _tbBottomToolBar.HasVisibleChildren, true);
		_ribbon.RaiseMinimizedChanged();
	}

	/// <summary>
	/// Leaves the minimized state first, then shows the column of the current view mode; in
	/// simplified view the ribbon height is also reduced by the simplified content height. Pages
	/// are then rebuilt and the QAT children refreshed.
	/// </summary>
	internal void ResetLayout()
	{
		if (_isMinimized)
		{
			ToggleMinimized();
		}
		if (IsSimplifiedView)
		{
			UpdateContentVisibility();
			_ribbon.Height -= GetContentHeight();
		}
		else
			UpdateContentVisibility();
		RebuildTabPages();
		_ribbonQat?.RefreshChildren();
	}

	/// <summary>
	/// Only the active view's column holds pages: the other column is emptied, pages are synced,
	/// and the arrow panel is appended last.
	/// </summary>
	internal void RebuildTabPages()
	{
		if (IsSimplifiedView)
		{
			_pnlNormalTabPages.Children.Clear();
			SyncSimplifiedPages();
			_pnlSimpTabPages.Children.Add(_btnMinimize);
			return;
		}
		_pnlSimpTabPages.Children.Clear();
		SyncNormalPages();
		_pnlNormalTabPages.Children.Add(_btnMinimize);
	}

	/// <summary>
	/// Adds the missing ContentHost of every main and contextual tab with ShowContent on. It then
	/// drops entries that no tab owns, and finally shows only the selected tab's host, or hides
	/// every entry when no tab is selected.
	/// </summary>
	private void SyncNormalPages()
	{
		ElementList items = _pnlNormalTabPages.Children;
		ElementList tabs = _rcCommandPanel.TabPanel.Children;

		//add the content host of every tab if not yet there
		foreach (XRibbonTab tab in tabs)
		{
			tab.ContentHost.ShowContent = true;
			if (!items.Contains(tab.ContentHost))
			{
				_pnlNormalTabPages.Children.Add(tab.ContentHost);
			}
		}
		for (int index = 1; index < _rcCommandPanel.Children.Count; index++)
		{
			tabs = ((ContextualTabGroupPanel)_rcCommandPanel.Children[index]).Children;
			foreach (XRibbonTab tab in tabs)
			{
				tab.ContentHost.ShowContent = true;
				if (!items.Contains(tab.ContentHost))
				{
					_pnlNormalTabPages.Children.Add(tab.ContentHost);
				}
			}
		}
		//remove pages whose tab is no longer owned by the ribbon
		if (items.Count > tabs.Count)
		{
			// Walks from the end so RemoveAt does not shift entries still to be checked.
			for (int currIndex = items.Count - 1; currIndex >= 0; currIndex--)
			{
				Element currPageElem = items[currIndex];
				bool found = false;
				tabs = _rcCommandPanel.TabPanel.Children;
				foreach (object tab in tabs)
				{
					if (((XRibbonTab)tab).ContentHost == currPageElem)
					{
						found = true;
						break;
					}
				}

				if (!found)
				{
					for (int indexCGroup = 1; indexCGroup < _rcCommandPanel.Children.Count; indexCGroup++)
					{
						tabs = ((ContextualTabGroupPanel)_rcCommandPanel.Children[indexCGroup]).Children;
						foreach (object tab in tabs)
						{
							if (((XRibbonTab)tab).ContentHost == currPageElem)
							{
								found = true;
								break;
							}
						}
						if (found)
						{
							break;
						}
					}
				}

				//remove
				if (!found)
				{
					items.RemoveAt(currIndex);
				}
			}
		}

		XRibbonTab currRtab = SelectedTab;
		if (currRtab != null)
		{
			foreach (Element item in items)
			{
				RibbonTabStackPanel grp = item as RibbonTabStackPanel;
				if (grp != null)
				{
					// Only RibbonTabStackPanel entries are toggled here; other entries keep their
					// visibility.
					grp.SetVisible(item == currRtab.ContentHost);
				}
			}
		}
		else
		{
			foreach (object p in items)
			{
				((Element)p).Visible = false;
			}
		}
	}

	/// <summary>
	/// Same pass as SyncNormalPages, but on each tab's ContentPanel with ShowContent off.
	/// Visibility is set on every entry present, so anything but the selected page is hidden.
	/// </summary>
	internal void SyncSimplifiedPages()
	{
		ElementList items = _pnlSimpTabPages.Children;
		ElementList tabs = _rcCommandPanel.TabPanel.Children;

		//add the content panel of every tab if not yet there
		foreach (XRibbonTab tab in tabs)
		{
			tab.ContentHost.ShowContent = false;
			if (!items.Contains(tab.ContentHost.ContentPanel))
			{
				_pnlSimpTabPages.Children.Add(tab.ContentHost.ContentPanel);
			}
		}
		for (int index = 1; index < _rcCommandPanel.Children.Count; index++)
		{
			tabs = ((ContextualTabGroupPanel)_rcCommandPanel.Children[index]).Children;
			foreach (XRibbonTab tab in tabs)
			{
				tab.ContentHost.ShowContent = false;
				if (!items.Contains(tab.ContentHost.ContentPanel))
				{
					_pnlSimpTabPages.Children.Add(tab.ContentHost.ContentPanel);
				}
			}
		}
		//remove pages whose tab is no longer owned by the ribbon
		if (items.Count > tabs.Count)
		{
			for (int currIndex = items.Count - 1; currIndex >= 0; currIndex--)
			{
				Element currPageElem = items[currIndex];
				bool found = false;
				tabs = _rcCommandPanel.TabPanel.Children;
				foreach (object tab in tabs)
				{
					if (((XRibbonTab)tab).ContentHost.ContentPanel == currPageElem)
					{
						found = true;
						break;
					}
				}

				if (!found)
				{
					for (int index = 1; index < _rcCommandPanel.Children.Count; index++)
					{
						tabs = ((ContextualTabGroupPanel)_rcCommandPanel.Children[index]).Children;
						foreach (object tab in tabs)
						{
							if (((XRibbonTab)tab).ContentHost.ContentPanel == currPageElem)
							{
								found = true;
								break;
							}
						}
						if (found)
						{
							break;
						}
					}
				}
				//remove
				if (!found)
				{
					items.RemoveAt(currIndex);
				}
			}
		}

		//only the page of the selected tab is visible
		XRibbonTab currRtab = SelectedTab;
		if (currRtab != null)
		{
			foreach (Element item in items)
			{
				item.Visible = item == currRtab.ContentHost.ContentPanel;
			}
		}
		else
		{
			foreach (object p in items)
			{
				((Element)p).Visible = false;
			}
		}
	}

	internal void RefreshRibbonState()
	{
		_ribbon.UpdateState(true, true);
	}

	/// <summary>
	/// With refreshOnly, only the state refresh runs, and only when expanded. With
	/// visibilityChanged false, the QAT is taken from one place and put in the other to match
	/// IsQatShown (expanded only). With visibilityChanged true, the QAT is shown in its place when
	/// expanded, otherwise removed from it. Every path that does not return clears the app menu
	/// background and refreshes the ribbon.
	/// </summary>
	internal void UpdateMinimizedState(bool visibilityChanged, bool refreshOnly)
	{
		if (refreshOnly)
		{
			if (!IsExpanded)
			{
				return;
			}
		}
		else if (!visibilityChanged)
		{
			if (!IsExpanded)
			{
				return;
			}
			if (_ribbonQat.IsQatShown)
			{
				HideQatFromTopArea();
				ShowQatAtBottom();
			}
			else
			{
				HideQatAtBottom();
				ShowQatInTopArea();
			}
		}
		else if (IsExpanded)
		{
			if (_ribbonQat.IsQatShown)
			{
				ShowQatAtBottom();
			}
			else
			{
				ShowQatInTopArea();
			}
		}
		else if (_ribbonQat.IsQatShown)
		{
			HideQatAtBottom();
		}
		else
		{
			HideQatFromTopArea();
		}
		_pnlAppMenu.BackgroundImage = null;
		_ribbon.UpdateState(true, true);
		_ribbon.Invalidate();
	}

	/// <summary>
	/// Switches the QAT host to the more-button layout for its current place. It then moves the
	/// last dd QAT children, in order, into the dropdown pane's QatItems and asks Layout to rerun.
	/// Items are collected before removal and added to the pane after.
	/// </summary>
	internal void MoveQatItemsToDropDown(int dd)
	{
		_qatOverflowed = true;
		if (_ribbonQat.IsQatShown)
			MoveQatToBottomDropDown();
		else
			MoveQatToDropDown();

		QatShevronPane pane = (QatShevronPane)_btnQatMore.DropDownPane;
		ElementList origin = _ribbonQat.Children;
		int count = origin.Count;
		ArrayList addBack = new ArrayList(dd);
		int currIndex = count - dd;
		for (int i = currIndex; i < count; i++)
		{
			addBack.Add(origin[i]);
		}
		for (int i = count - 1; i >= currIndex; i--)
		{
			origin.RemoveAt(i);
		}
		pane.QatItems.AddRange(addBack);
		_btnQatMore.ApplyStyles(RibbonStyleSet);
		_needReLayout = true;
	}

	/// <summary>
	/// No-op unless overflowed; restores the host layout for the QAT's current place, and the
	/// restore appends the dropdown items back to the end of the QAT in their order.
	/// </summary>
	internal void CloseQatDropDown()
	{
		if (_qatOverflowed)
		{
			_qatOverflowed = false;
			_btnQatMore.IsDroppedDown = false;
			if (_ribbonQat.IsQatShown)
			{
				RestoreQatFromBottomDropDown();
				return;
			}
			RestoreQatFromDropDown();
		}
	}

	/// <summary>
	/// Puts the customize button in the top QAT row and the QAT with its two spacers into the
	/// title-row dock; UpdateQatIndent sizes the spacers.
	/// </summary>
	internal void ShowQatInTopArea()
	{
		_pnlQatTop.Children.Add(_tgQatToggleButton);
		_dpTopLeftArea.AddChild(_pnlQatTop, DockStyle.Right);
		_dpTopLeftArea.AddChild(_pnlQatIndentSpacer, DockStyle.Left);
		_dpTopLeftArea.AddChild(_pnlQatSpacer, DockStyle.Right);
		_dpTopLeftArea.AddChild(_pnlQatMain, DockStyle.Fill);
		_dpTopLeftArea.Visible = true;
	}

	internal void HideQatFromTopArea()
	{
		_dpTopLeftArea.Children.Clear();
		_pnlQatTop.Children.Clear();
		_dpTopLeftArea.Visible = false;
	}

	/// <summary>
	/// The more button takes the customize button's place in the title row, and the customize
	/// button moves into the dropdown pane's right pane.
	/// </summary>
	internal void MoveQatToDropDown()
	{
		_pnlQatTop.Children.Clear();
		_pnlQatTop.Children.Add(_btnQatMore);
		QatShevronPane pane = (QatShevronPane)_btnQatMore.DropDownPane;
		pane.RightPane.Children.Clear();
		pane.RightPane.Children.Add(_tgQatToggleButton);
	}

	internal void RestoreQatFromDropDown()
	{
		_pnlQatTop.Children.Clear();
		QatShevronPane pane = (QatShevronPane)_btnQatMore.DropDownPane;
		pane.RightPane.Children.Clear();
		_pnlQatTop.Children.Add(_tgQatToggleButton);
		ElementList children = pane.QatItems;
		ArrayList collectRef = new ArrayList(children.Count);
		for (int i = 0; i < children.Count; i++)
		{
			collectRef.Add(children[i]);
		}
		children.Clear();
		_ribbonQat.Children.AddRange(collectRef);
	}

	internal void UpdateBottomAreaVisibility()
	{
		// Applies only when the QAT is not at the bottom; the ribbon state is refreshed only when
		// the area's visibility flips.
		if (!_ribbonQat.IsQatShown)
		{
			bool prevVis = _pnlBottomMain.Visible;
			_pnlBottomMain.Visible = _tbBottomToolBar.HasVisibleChildren;
			if (prevVis != _pnlBottomMain.Visible)
			{
				_ribbon.UpdateState(true, true);
			}
		}
	}

	internal void ShowQatAtBottom()
	{
		_dpQatBottom.AddChild(_tgQatToggleButton, DockStyle.Right);
		_dpQatBottom.AddChild(_pnlQatMain, DockStyle.Fill);
		_pnlBottomMain.Visible = true;
	}

	internal void HideQatAtBottom()
	{
		_dpQatBottom.Children.Clear();
		// Without the QAT, the bottom area stays only for visible bottom toolbar items.
		_pnlBottomMain.Visible = _tbBottomToolBar.HasVisibleChildren;
	}

	/// <summary>
	/// Bottom counterpart of MoveQatToDropDown: the more button docks right beside the QAT and the
	/// customize button moves into the dropdown.
	/// </summary>
	internal void MoveQatToBottomDropDown()
	{
		_dpQatBottom.Children.Clear();
		_dpQatBottom.AddChild(_btnQatMore, DockStyle.Right);
		_dpQatBottom.AddChild(_pnlQatMain, DockStyle.Fill);
		QatShevronPane pane = (QatShevronPane)_btnQatMore.DropDownPane;
		pane.RightPane.Children.Clear();
		pane.RightPane.Children.Add(_tgQatToggleButton);
	}

	internal void RestoreQatFromBottomDropDown()
	{
		_dpQatBottom.Children.Clear();
		QatShevronPane pane = (QatShevronPane)_btnQatMore.DropDownPane;
		pane.RightPane.Children.Clear();
		_dpQatBottom.AddChild(_tgQatToggleButton, DockStyle.Right);
		_dpQatBottom.AddChild(_pnlQatMain, DockStyle.Fill);
		ElementList children = pane.QatItems;
		ArrayList collectRef = new ArrayList(children.Count);
		for (int i = 0; i < children.Count; i++)
		{
			collectRef.Add(children[i]);
		}
		children.Clear();
		_ribbonQat.Children.AddRange(collectRef);
	}

	/// <summary>
	/// Takes the application menu button (and the backstage element, if attached) out of the header
	/// panel and puts it in the title-row area or the tab-row area; the other area is emptied and
	/// hidden. In the title row the form icon is hidden.
	/// </summary>
	internal void SwitchAppMenuArea(bool toTitleArea)
	{
		_pnlAppMenu.Children.Clear();
		_pnlAppMenu.Visible = false;
		_appMenuInTitle = false;
		if (toTitleArea)
		{
			_pnlAppMenuArea.Children.Clear();
			_pnlAppMenuArea.Visible = false;
			_pnlTitleAppMenuArea.Children.Clear();
			_pnlTitleAppMenuArea.Children.Add(_appMenu);
			if (_pnlBackstageContent != null)
			{
				_pnlTitleAppMenuArea.Children.Add(_pnlBackstageContent);
			}
			_pnlTitleAppMenuArea.Visible = true;
			_appMenuInTitle = true;
		}
		else
		{
			_pnlTitleAppMenuArea.Children.Clear();
			_pnlTitleAppMenuArea.Visible = false;
			_pnlAppMenuArea.Children.Clear();
			_pnlAppMenuArea.Children.Add(_appMenu);
			if (_pnlBackstageContent != null)
			{
				_pnlAppMenuArea.Children.Add(_pnlBackstageContent);
			}
			_pnlAppMenuArea.Visible = true;
		}
		_appMenu.RefreshContents();
		_pnlBackstageContent?.UpdateCaptionLayout();
		UpdateIconVisibility(true);
	}

	internal void UpdateIconVisibility(bool value = true)
	{
		// The icon row shows only when the app menu is outside the title row, an icon is set, and
		// value is true.
		_pnlFormIconArea.Visible = (!_appMenuInTitle && _formIcon.Image != null) & value;
	}

	internal void ApplyCurrentStyle()
	{
		ApplyStyleSet(RibbonStyleSet);
	}

	/// <summary>
	/// Only for a visible title-row QAT. The left spacer gets half the indent when the app menu is
	/// in the title, or the full indent beside a visible form icon, and otherwise keeps its width;
	/// the right spacer always gets the full indent. Example: indent 8 gives 4 and 8.
	/// </summary>
	internal void UpdateQatIndent()
	{
		if (_ribbonQat.Visible && !_ribbonQat.IsQatShown)
		{
			int indent = _rbCtrl.LogicalToDeviceUnits(RibbonStyleSet.CurrentRibbonStyle.ConstSet[StyleConst.QatIndent]);
			if (IsAppMenuInTitleArea)
				_pnlQatIndentSpacer.Width = indent / 2;
			else if (FormIconRow.Visible)
				_pnlQatIndentSpacer.Width = indent;
			_pnlQatSpacer.Width = indent;
		}
	}

	/// <summary>
	/// The header background follows whether the hosting ribbon form is active. Its bottom border
	/// is 1 logical unit, and a header watermark is drawn at the style's opacity; other style names
	/// return false.
	/// </summary>
	protected override bool UpdateStyle(DynamicStyle style, Element elem)
	{
		RibbonStyle current = ((XStyleSet)style.Owner).CurrentRibbonStyle;
		if (style.Name == "RibbonHeaderArea")
		{
			C1RibbonForm form = _ribbon.ActiveForm as C1RibbonForm;
			if (form != null && form.IsFormActive)
			{
				style.BackBrushProvider = current.BrushSet.CreateProvider(StyleBrush.FormBackground2);
			}
			else
			{
				style.BackBrushProvider = current.BrushSet.CreateProvider(StyleBrush.FormInactiveBackground2);
			}
			style.Border = _rbCtrl.LogicalToDeviceUnits(0, 0, 0, 1);
			style.BorderBrush = current.ColorSet.GetBrush(StyleColor.TabBorder);
			if (_ribbon.HeaderWatermark != null)
			{
				style.BackImage = _ribbon.GetWatermark(current.ConstSet[StyleConst.WatermarkOpacity]);
			}
			return true;
		}
		return false;
	}

	/// <summary>
	/// Assigns styles from the set to each panel, then sets the corners and margins of the tab
	/// pages and the bottom area. With the bottom area and a content column both shown, the pages
	/// take the top corners and margins and the bottom area takes the bottom ones. With no content
	/// column shown, each gets full corners. With no bottom area, the pages get full corners.
	/// </summary>
	internal void ApplyStyleSet(XStyleSet styleSet)
	{
		RibbonStyle ribbonStyle = _ribbon.RibbonStyle;
		Style = styleSet[XRibbonStyles.Ribbon];
		int marginsLeftRight = ScaleToDeviceDPI(ribbonStyle.ConstSet[StyleConst.ContentAreaMarginsLeftRight]);
		int marginsTopBottom = ScaleToDeviceDPI(ribbonStyle.ConstSet[StyleConst.ContentAreaMarginsTopBottom]);
		int corners = ribbonStyle.ConstSet[StyleConst.ContentAreaCorners];
		bool contentBorder = ribbonStyle.FlagSet[StyleFlag.ContentAreaBorder];
		_dpTopLeftArea.Height = _ribbon.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.FormTitleHeight]);
		_dpTopLeftArea.Style = styleSet[XQatStyles.TopQatArea];
		_pnlQatMain.Style = styleSet[XQatStyles.QatRowPanel];
		_pnlQatTop.Style = styleSet[XQatStyles.QatDropDownRowPanel];
		_dpTopArea.Style = styleSet[XRibbonStyles.RibbonHeaderArea];
		_scScrollableArea.Style = styleSet[XRibbonStyles.TabScrollableArea];
		// A clone, so the padding set next applies to this panel only and not to the style
		// assigned to the scroll panel.
		_dpRightCommandArea.Style = styleSet[XRibbonStyles.TabScrollableArea].Clone();
		_dpRightCommandArea.Style.Padding = new Thickness(marginsLeftRight, 0);
		_pnlTitleBar.Visible = ShowsTitleBar;
		_pnlTopLeftQat.Style = styleSet[XQatStyles.TopQatArea];
		_pnlTabMain.Style = styleSet[XRibbonStyles.TabContentBackgroundArea];
		_pnlSimpTabMain.Style = styleSet[XRibbonStyles.TabContentBackgroundArea];
		_pnlNormalTabPages.Style = styleSet[XRibbonStyles.TabPagesArea];
		_pnlSimpTabPages.Style = styleSet[XRibbonStyles.TabPagesArea];
		// A clone, because its corners, margins and padding are set per panel below.
		_pnlBottomMain.Style = styleSet[XRibbonStyles.RibbonBottomArea].Clone();
		if (_ribbonQat.Visible && _ribbonQat.IsQatShown || _tbBottomToolBar.HasVisibleChildren)
		{
			_pnlBottomMain.Visible = true;
			if (!_pnlTabMain.Visible && !_pnlSimpTabMain.Visible)
			{
				_pnlNormalTabPages.Style.Corners = (Corners)corners;
				_pnlNormalTabPages.Style.Margins = new Thickness(marginsLeftRight, marginsTopBottom);
				_pnlBottomMain.Style.Corners = (Corners)corners;
				_pnlBottomMain.Style.Margins = new Thickness(marginsLeftRight, marginsTopBottom);
				_pnlBottomMain.Border = (Thickness)(contentBorder ? ScaleToDeviceDPI(1) : 0);
			}
			else
			{
				_pnlNormalTabPages.Style.Corners = new Corners(corners, corners, 0, 0);
				_pnlNormalTabPages.Style.Margins = new Thickness(marginsLeftRight, marginsTopBottom, marginsLeftRight, 0);
				_pnlBottomMain.Style.Corners = new Corners(0, 0, corners, corners);
				_pnlBottomMain.Style.Margins = new Thickness(marginsLeftRight, 0, marginsLeftRight, marginsTopBottom);
				_pnlBottomMain.Border = contentBorder ? ScaleToDeviceDPI(new Thickness(1, 0, 1, 1)) : (Thickness)0;
			}
			_pnlBottomMain.Style.Padding = new Thickness(marginsTopBottom);
		}
		else
		{
			_pnlBottomMain.Visible = false;
			_pnlNormalTabPages.Style.Corners = (Corners)corners;
			_pnlNormalTabPages.Style.Margins = new Thickness(marginsLeftRight, marginsTopBottom);
		}
		int pagesMargins = styleSet[XRibbonStyles.TabPagesArea].Margins.Height;
		// Page heights are the scaled content constant plus the area's vertical margins, or zero
		// with no visible tabs. Example: 100 at 150% scaling with margins of 8 gives 158.
		_pnlNormalTabPages.Height = _ribbon.HasVisibleTabs ? _ribbon.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.ContentAreaHeight]) + pagesMargins : 0;
		_pnlSimpTabPages.Height = _ribbon.HasVisibleTabs ? _ribbon.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.SimplifiedContentAreaHeight]) + pagesMargins : 0;
		_pnlAppMenu.BackgroundImage = null;
		_pnlAppMenuArea.Style = styleSet[XAppMenuStyles.AppMenuArea];
		_pnlTitleAppMenuArea.Style = _pnlAppMenuArea.Style;
		_formIcon.Style = styleSet[XFormAreaStyles.FormIcon];
		// The icon is square: title height minus twice the vertical icon offset, then scaled; 30
		// and 4 give 22 logical units.
		int iconSize = _ribbon.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.FormTitleHeight] - ribbonStyle.ConstSet[StyleConst.FormIconOffsetY] * 2);
		_formIcon.Size = new Size(iconSize, iconSize);
		_pnlFormIconArea.Style = styleSet[XFormAreaStyles.FormIconArea];
		_btnMinimize.ApplyStyle(styleSet);
		if (_cfgConfigToolbar.Visible)
		{
			_cfgConfigToolbar.ApplyStyle(styleSet);
		}
		if (_tbTopLeftToolbar.Visible)
		{
			_tbTopLeftToolbar.ApplyStyleSet(styleSet);
		}
		if (_tbBottomToolBar.Visible)
		{
			_tbBottomToolBar.ApplyStyleSet(styleSet);
		}
		if (_pnlBackstageContent != null && _pnlBackstageContent.Visible)
		{
			_pnlBackstageContent.ApplyStyleSet(styleSet);
		}
		if (_appMenu.Visible)
		{
			_appMenu.ApplyStyleSet(styleSet);
		}
		if (_pnlQuickAccess.Visible)
		{
			_pnlQuickAccess.ApplyStyle(styleSet);
		}
		if (_pnlTitleBar.Visible)
		{
			_pnlTitleBar.ApplyStyleSet(styleSet);
		}
		if (_pnlWindowButtons.Visible)
		{
			_pnlWindowButtons.ApplyStyle(styleSet);
		}
		_rcCommandPanel.ApplyStyle(styleSet);
		_scScrollableArea.ApplyStyle(styleSet);
		if (_ribbonQat.Visible)
		{
			_ribbonQat.ApplyStyle(styleSet);
		}
		// Only the button currently hosting the QAT menu gets styles: the more button when
		// overflowed, otherwise the customize button.
		if (IsExpanded)
		{
			if (IsQatOverflowed)
			{
				_btnQatMore.ApplyStyles(styleSet);
				return;
			}
			_tgQatToggleButton.ApplyStyles(styleSet);
		}
	}

	private int GetContentHeight()
	{
		// The content height of the column for the current view mode.
		if (!IsSimplifiedView)
		{
			return _pnlTabMain.Height;
		}
		return _pnlSimpTabMain.Height;
	}

	private void UpdateContentVisibility()
	{
		_pnlTabMain.Visible = !IsSimplifiedView;
		_pnlSimpTabMain.Visible = IsSimplifiedView;
	}

	internal void ToggleViewMode()
	{
		// With simplified view allowed, the arrow flips the view mode; otherwise it toggles the
		// minimized state.
		if (_ribbon.AllowSimplifiedView)
		{
			if (IsSimplifiedView)
			{
				_ribbon.ViewMode = ViewMode.Full;
				return;
			}
			_ribbon.ViewMode = ViewMode.Simplified;
			return;
		}
		ToggleMinimized();
	}

	#endregion Methods
}
#endregion RibbonLayoutPanel
