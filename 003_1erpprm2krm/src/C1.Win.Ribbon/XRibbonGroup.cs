/*
 * Builds the on-screen element for one ribbon group and keeps it in step with the group's sizing,
 * caption and mouse state. Its children are a right-hand separator, a bottom caption area holding
 * the label and the launcher button, and a centre row whose flow panel holds the command elements.
 * Sizing and caption changes restyle the label and push the sizing to each element. Two caches,
 * one for the normal view and one for the simplified view, map each sizing to a count. Overflow is
 * handled by moving content elements into a buffer list and back, and a right-click on the caption
 * opens the quick access toolbar context menu.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents a group of commands within a <see cref="RibbonTab"/>.
    /// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class XRibbonGroup : DockPanel, IRibbonElement
    {
        /// <summary>
        /// Docked at the bottom; holds the launcher button on the right and the label row as fill.
        /// ApplyStyles hides it in the simplified view.
        /// </summary>
        private DockPanel _labelAreaPanel;
        private RowPanel _centerPanel;
        private GroupLabelElement _label;
        private GroupSizing m_sizing;
        /// <summary>
        /// Set by a right-button press and cleared by UpdateMouseTracking when the pointer leaves
        /// the caption area. ShowContextMenuOnRelease opens the menu only if this is still set on
        /// release.
        /// </summary>
        private bool m_isTrackingLabel;
        /// <summary>
        /// Exposed through IsInactive; while true the label is hidden whatever the sizing is.
        /// </summary>
        private bool _trimGroupCaption;
        /// <summary>
        /// Holds elements removed from the content panel, with the most recently removed at the
        /// front. RestoreHiddenElements appends them back and empties the list.
        /// </summary>
        private List<XRibbonElement> m_listBufferElements;
        /// <summary>
        /// Sizing cache for the normal view. SizeCounts and HasSizeCache choose between this and
        /// the simplified-view map below by PopupHost.IsSimplifiedView.
        /// </summary>
        private Dictionary<GroupSizing, int> m_GalleryGroupSizingMap;
        private Dictionary<GroupSizing, int> m_SmallGalleryGroupSizingMap;
        private readonly FlowPanel _contentPanel;
        private readonly GroupLauncherButton _launcherButton;
        private readonly RowPanel m_groupLabelArea;
        /// <summary>
        /// Height left for content once the caption row is taken off; ApplyStyles computes it.
        /// </summary>
        private int m_nContentWidth;
        private int _groupWidth;
        private readonly Element _boundElem;
        /// <summary>
        /// While true, ClearSizeCaches leaves both caches as they are.
        /// </summary>
        private bool m_internalRefresh;
        private string _text = string.Empty;
        private bool _allowCollapse = true;
        private string _buttonText = string.Empty;
        private string _buttonHint = string.Empty;
        private string _description = string.Empty;

        /// <summary>
        /// Children are added in this order: separator on the right, caption area at the bottom,
        /// content row filling the rest. The launcher and label go inside the caption area.
        /// </summary>
        internal XRibbonGroup(IRibbonItem ribbonGroup)
        {
            m_GalleryGroupSizingMap = new Dictionary<GroupSizing, int>();
            m_SmallGalleryGroupSizingMap = new Dictionary<GroupSizing, int>();
            this.RibbonItem = ribbonGroup;

            _boundElem = new Element();
            AddChild(_boundElem, DockStyle.Right);

            _labelAreaPanel = new DockPanel();
            AddChild(_labelAreaPanel, DockStyle.Bottom);

            _launcherButton = new GroupLauncherButton(ribbonGroup);
            // Stays hidden until IsGroupButtonVisible is set to true.
            _launcherButton.Visible = false;
            _labelAreaPanel.AddChild(_launcherButton, DockStyle.Right);

            m_groupLabelArea = new RowPanel();
            _labelAreaPanel.AddChild(m_groupLabelArea, DockStyle.Fill);

            _label = new GroupLabelElement(this);
            m_groupLabelArea.Children.Add(_label);

            _contentPanel = new FlowPanel();
            _centerPanel = new RowPanel();
            _centerPanel.Children.Add(_contentPanel);
            AddChild(_centerPanel, DockStyle.Fill);
            // Lets the group itself take hits, which hot tracking and the right-click menu depend
            // on.
            HitTestable = true;

            m_listBufferElements = new List<XRibbonElement>();
        }

        /// <summary>
        /// Disposes the drop-down group button and clears the property, so a second call does
        /// nothing.
        /// </summary>
        internal void ReleaseGroupButton()
        {
            if (null != GroupButton)
            {
                GroupButton.Dispose();
                GroupButton = null;
            }
        }

        internal string ButtonText
        {
            get
            {
                return _buttonText;
            }
            set
            {
                _buttonText = value;
            }
        }

        internal string ButtonHint
        {
            get
            {
                return _buttonHint;
            }
            set
            {
                _buttonHint = value;
            }
        }

        /// <summary>
        /// Adds the visible content elements first and the launcher last, and only when the
        /// launcher is shown.
        /// </summary>
        internal void CollectElements(List<IPopupLocator> list)
        {
            RibbonUtil.CollectVisibleItems(list, this.ContentPanel.Children);
            if (_launcherButton.Visible)
                list.Add(_launcherButton);
        }

        internal FlowPanel ContentPanel
        {
            get { return _contentPanel; }
        }

        internal GroupLauncherButton GroupButtonPart
        {
            get { return _launcherButton; }
        }

        internal RowPanel LabelRow
        {
            get { return m_groupLabelArea; }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public TextElement LabelElement
        {
            get
            {
                return _label;
            }
        }
        internal IconSet GroupIconSet
        {
            get { return GroupItem.State.Icons; }
        }

        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public IRibbonItem RibbonItem { get; }
        internal int ContentOffset
        {
            get { return m_nContentWidth; }
            private set { m_nContentWidth = value; }
        }

        /// <summary>
        /// Gets or sets desired group size. If it's larger than group size that fits to
        /// the ribbon, <see cref="RibbonGroup"/> controls and gallery dropdown lists
        /// inside the group may alter their presentation to make the group smaller
        /// to fit available area.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public GroupSizing Sizing
        {
            get
            {
                return m_sizing;
            }
            set
            {
                // A collapse request is turned into CollapsedGalleries when collapsing is not
                // allowed; SetSizingRaw applies the same rule.
                if (value == GroupSizing.Collapsed && AllowCollapse == false)
                    value = GroupSizing.CollapsedGalleries;

                // Setting the current value does nothing, so elements are not resized again.
                if (m_sizing != value)
                {
                    bool wasFull = m_sizing == GroupSizing.Full;
                    m_sizing = value;
                    IRibbonControl ribbon = this.RibbonItem.RibbonControl;
                    var c1ribbon = ribbon as C1Ribbon;
                    // Before the ribbon root exists only the value is stored; no elements or
                    // styles are touched.
                    if (c1ribbon != null && c1ribbon.IsRootCreated())
                    {
                        XStyleSet styleSet = ribbon.XStyleSet;
                        // Elements are resized on every change except from Full to
                        // TrimGroupCaption, where only the caption below is updated.
                        if ((wasFull == false || m_sizing != GroupSizing.TrimGroupCaption))
                        {
                            var elements = this.RibbonItem.GetElements(ItemListType.Items);
                            if (elements != null)
                            {
                                foreach (XRibbonElement element in elements)
                                    element.ApplyGroupSizing(value, styleSet);
                            }
                        }
                        // m_sizing already holds the new value here, so IsLabelShown reflects it.
                        if (IsLabelShown)
                        {
                            _label.Text = _text;
                            m_groupLabelArea.Style = styleSet[XGroupStyles.GroupLabelArea];
                        }
                        else
                        {
                            _label.Text = string.Empty;
                            m_groupLabelArea.Style = styleSet[XGroupStyles.TrimmedLabelArea];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores the sizing, with the same collapse rule, without resizing elements or restyling
        /// the label.
        /// </summary>
        internal void SetSizingRaw(GroupSizing sizing)
        {
            if (sizing == GroupSizing.Collapsed && AllowCollapse == false)
                sizing = GroupSizing.CollapsedGalleries;

            m_sizing = sizing;
        }

        /// <summary>
        /// Example: Full or Collapsed shows the label, while CollapsedGalleries or TrimGroupCaption
        /// hides it. Trimming hides it under any sizing.
        /// </summary>
        internal bool IsLabelShown
        {
            get { return !_trimGroupCaption && (m_sizing == GroupSizing.Full || m_sizing == GroupSizing.Collapsed); }
        }

        /// <summary>
        /// An explicit cast, so it throws InvalidCastException when RibbonItem is not a
        /// RibbonGroup.
        /// </summary>
        internal RibbonGroup GroupItem
        {
            get { return (RibbonGroup)RibbonItem; }
        }

        /// <summary>
        /// Any change empties the size caches.
        /// </summary>
        internal bool AllowCollapse
        {
            get { return _allowCollapse; }
            set
            {
                if (_allowCollapse != value)
                {
                    _allowCollapse = value;
                    ClearSizeCaches();
                }
            }
        }

        internal int GroupWidth
        {
            get { return _groupWidth; }
            set { _groupWidth = value; }
        }

        /// <summary>
        /// A change empties the size caches. A shown label takes the text at once, and under Full
        /// sizing the ribbon is asked to update. A hidden label is only marked dirty, and its
        /// renderer trims the owner's text itself.
        /// </summary>
        internal string Text
        {
            get
            {
                return _text;
            }
            set
            {
                if (_text != value)
                {
                    _text = value;
                    ClearSizeCaches();
                    if (IsLabelShown)
                    {
                        _label.Text = value;
                        if (m_sizing == GroupSizing.Full)
                            UpdateOwnerControl();
                    }
                    else
                        _label.SetDirty();
                }
            }
        }

        /// <summary>
        /// Showing or hiding the launcher changes the caption width, so the caches are emptied and
        /// the ribbon is asked to update.
        /// </summary>
        internal bool IsGroupButtonVisible
        {
            get { return _launcherButton.Visible; }
            set
            {
                if (_launcherButton.Visible != value)
                {
                    _launcherButton.Visible = value;
                    ClearSizeCaches();
                    UpdateOwnerControl();
                }
            }
        }

        internal bool IsGroupButtonEnabled
        {
            get { return _launcherButton.Enabled; }
            set { _launcherButton.Enabled = value; }
        }

        /// <summary>
        /// Toggles caption trimming. Once the root exists it switches the label area style and
        /// text, and under Full sizing it asks the ribbon to update. Before that, only the label
        /// text is set.
        /// </summary>
        internal bool IsInactive
        {
            get
            {
                return _trimGroupCaption;
            }
            set
            {
                if (_trimGroupCaption != value)
                {
                    _trimGroupCaption = value;
                    ClearSizeCaches();
                    IRibbonControl ribbon = this.RibbonItem.RibbonControl;
                    var c1ribbon = ribbon as C1Ribbon;
                    if (c1ribbon != null && c1ribbon.IsRootCreated())
                    {
                        if (IsLabelShown)
                        {
                            m_groupLabelArea.Style = ribbon.XStyleSet[XGroupStyles.GroupLabelArea];
                            _label.Text = _text;
                            if (m_sizing == GroupSizing.Full)
                                UpdateOwnerControl();
                        }
                        else
                        {
                            m_groupLabelArea.Style = ribbon.XStyleSet[XGroupStyles.TrimmedLabelArea];
                            _label.Text = string.Empty;
                        }
                    }
                    else
                    {
                        if (IsLabelShown)
                            _label.Text = _text;
                        else
                            _label.Text = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// True only when the parent pane belongs to a quick access toolbar group button.
        /// </summary>
        internal bool IsInDropDown
        {
            get
            {
                XRibbonDropDownPane entryContent = Parent as XRibbonDropDownPane;
                return entryContent != null && entryContent.OwnerDropDown is XRibbonQatGroupButton;
            }
        }

        internal bool IsInTopArea
        {
            get
            {
                // When the owner is not a RibbonQat, the null-conditional yields null and null ==
                // false is false, so only a top toolbar or a QAT above the ribbon counts.
                return RibbonItem.Owner is RibbonTopToolBar || (RibbonItem.Owner as RibbonQat)?.BelowRibbon == false;
            }
        }

        internal string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        internal string GroupToolTip
        {
            get { return _launcherButton.ToolTip; }
            set { _launcherButton.ToolTip = value; }
        }

        internal bool IsDesignMode()
        {
            IRibbonControl ribbon = RibbonItem.RibbonControl;
            return ribbon != null && ribbon.DesignMode;
        }

        /// <summary>
        /// Null when the group is not owned by a RibbonTab.
        /// </summary>
        internal XRibbonTab OwnerTab
        {
            get
            {
                RibbonTab tab = RibbonItem.Owner as RibbonTab;
                if (tab != null)
                    return tab.XRibbonTab;
                return null;
            }
        }

        /// <summary>
        /// Null when the control is not a C1Ribbon.
        /// </summary>
        internal RibbonLayoutPanel PopupHost
        {
            get
            {
                C1Ribbon ribbon = RibbonItem.RibbonControl as C1Ribbon;
                if (ribbon != null)
                    return ribbon.Root;
                return null;
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
		public XRibbonGroupButton GroupButton { get; set; }

        internal RibbonStyle ControlRibbonStyle
        {
            get { return RibbonItem.RibbonControl?.RibbonStyle; }
        }

        internal Element Separator
        {
            get { return _boundElem; }
        }

        internal bool HasElements
        {
            get { return ContentPanel.Children.Count > 0; }
        }

        /// <summary>
        /// Reads PopupHost.IsSimplifiedView without a null check, so it expects a C1Ribbon host;
        /// SizeCounts works the same way.
        /// </summary>
        internal bool HasSizeCache
        {
            get { return PopupHost.IsSimplifiedView ? m_SmallGalleryGroupSizingMap.Count > 0 : m_GalleryGroupSizingMap.Count > 0; }
        }

        internal Dictionary<GroupSizing, int> SizeCounts
        {
            get { return !PopupHost.IsSimplifiedView ? m_GalleryGroupSizingMap : m_SmallGalleryGroupSizingMap; }
        }

        internal bool IsLayoutPending
        {
            get { return m_internalRefresh; }
            set { m_internalRefresh = value; }
        }

        internal void ResetGalleries()
        {
            foreach (Element currentElem in this.ContentPanel.Children)
            {
                var gallery = currentElem as XRibbonGallery;
                if (gallery != null)
                {
                    gallery.ReapplyVisibleCount();
                }
            }
        }

        /// <summary>
        /// Only galleries whose GalleryIndex is above zero are returned.
        /// </summary>
        internal List<XRibbonGallery> GetGalleries()
        {
            return
                this.ContentPanel.Children.OfType<XRibbonGallery>()
                .Where(gallery => gallery.GalleryIndex > 0)
                .ToList();
        }

        internal void ClearSizeCaches()
        {
            if (!m_internalRefresh)
            {
                m_GalleryGroupSizingMap.Clear();
                m_SmallGalleryGroupSizingMap.Clear();
            }
        }

        /// <summary>
        /// Builds the overflow list. It first takes the overflow items of the last content element
        /// when that element is an ItemPanelElement or a CollapsibleGroupElement. Then, for each
        /// activated buffered element in buffer order, it takes either that element's overflow
        /// items or, for plain elements, the element itself.
        /// </summary>
        internal List<XRibbonElement> CollectAllElements()
        {
            List<XRibbonElement> retList = new List<XRibbonElement>();

            ItemPanelElement lastMenuBarItem = this.ContentPanel.Children.Last as ItemPanelElement;
            if (null != lastMenuBarItem)
            {
                var lastSubElements = lastMenuBarItem.GetOverflowItems();
                if (lastSubElements.Count() > 0)
                    retList.AddRange(lastSubElements);
            }

            CollapsibleGroupElement lastMenuStackPanel = this.ContentPanel.Children.Last as CollapsibleGroupElement;
            if (null != lastMenuStackPanel)
            {
                var lastSubElements = lastMenuStackPanel.GetOverflowItems();
                if (lastSubElements.Count() > 0)
                    retList.AddRange(lastSubElements);
            }
            
			// Buffered elements that are not activated are left out of the overflow list.
			foreach (XRibbonElement currentElem in m_listBufferElements.Where(x => x.IsItemActivated))
            {
                ItemPanelElement menuBarItem = currentElem as ItemPanelElement;
                if (null == menuBarItem)
                {
                    CollapsibleGroupElement menuStackPanel = currentElem as CollapsibleGroupElement;
                    if (null != menuStackPanel)
                    {
                        var subElements = menuStackPanel.GetOverflowItems();
                        if (subElements.Count() > 0)
                            retList.AddRange(subElements);
                    }
                    else
                        retList.Add(currentElem);
                }
                else
                {
                    var subElements = menuBarItem.GetOverflowItems();
                    if (subElements.Count() > 0)
                        retList.AddRange(subElements);
                }
            }

            return retList;
        }

        /// <summary>
        /// Hides the children of composite elements, then moves every content element to the front
        /// of the buffer. They keep their order ahead of anything buffered earlier.
        /// </summary>
        internal void HideElements()
        {
            List<XRibbonElement> removeList = new List<XRibbonElement>();
            foreach (XRibbonElement currentElem in this.ContentPanel.Children)
            {
                var menuBarItem = currentElem as ItemPanelElement;
                if (null != menuBarItem)
                    menuBarItem.HideAllChildren();

                var menuStackPanel = currentElem as CollapsibleGroupElement;
                if (null != menuStackPanel)
                    menuStackPanel.HideAllChildren();

                removeList.Add(currentElem);
            }

            // The content panel is cleared only after the loop, because removing items during the
            // foreach would change the collection being enumerated.
            this.ContentPanel.Children.Clear();
            m_listBufferElements.InsertRange(0, removeList);
        }

        /// <summary>
        /// Takes away one step of content from the end. For a composite last element it hides that
        /// element's last child, and the element stays if it still has children. Otherwise the
        /// whole last element moves to the front of the buffer.
        /// </summary>
        internal void RestoreLastElement()
        {
			XRibbonElement lastElem = this.ContentPanel.Children.Last as XRibbonElement;
            if (null != lastElem)
            {
                var menuBarItem = lastElem as ItemPanelElement;
                if (null != menuBarItem)
                {
                    menuBarItem.HideLastChild();
                    if (menuBarItem.Children.Count > 0)
                        return;
                }

                var menuStackPanel = lastElem as CollapsibleGroupElement;
                if (null != menuStackPanel)
                {
                    menuStackPanel.HideLastChild();
                    if (menuStackPanel.Children.Count > 0)
                        return;
                }

                this.ContentPanel.Children.Remove(lastElem);
                m_listBufferElements.Insert(0, lastElem);
            }
        }

        /// <summary>
        /// Restores hidden children of the composite elements still shown, then appends the
        /// buffered elements in buffer order. It then restores the children of buffered composites
        /// and finally empties the buffer.
        /// </summary>
        internal void RestoreHiddenElements()
        {
            foreach (XRibbonElement currentElem in this.ContentPanel.Children)
            {
                var menuBarItem = currentElem as ItemPanelElement;
                if (null != menuBarItem)
                    menuBarItem.RestoreHiddenChildren();

                var menuStackPanel = currentElem as CollapsibleGroupElement;
                if (null != menuStackPanel)
                    menuStackPanel.RestoreHiddenChildren();
            }

            if (m_listBufferElements.Count > 0)
            {
                this.ContentPanel.Children.AddRange(m_listBufferElements);

                //cascade of temporary xelements
                foreach (var selectedElem in m_listBufferElements.Where(x => x is ItemPanelElement))
                    ((ItemPanelElement)selectedElem).RestoreHiddenChildren();
                foreach (var selectedElem in m_listBufferElements.Where(x => x is CollapsibleGroupElement))
                    ((CollapsibleGroupElement)selectedElem).RestoreHiddenChildren();

                // Cleared only after AddRange and the cascade, both of which read the list.
                m_listBufferElements.Clear();
            }
        }

        /// <summary>
        /// Asks the ribbon to update only when the owner and its control exist and the group is
        /// visible.
        /// </summary>
        internal void UpdateOwnerControl()
        {
            IRibbonItem owner = RibbonItem.Owner;
            if (owner != null)
            {
                IRibbonControl ribbon = owner.RibbonControl;
                if (ribbon != null)
                {
                    if (IsVisible)
                        ribbon.Update(false, true);
                }
            }
        }

        /// <summary>
        /// A QAT group button owner refreshes its tooltip. Otherwise, a group shown in a group
        /// button's drop-down updates that button's tooltip.
        /// </summary>
        internal void RefreshDropDownOwner()
        {
            RibbonQatGroupButton button = RibbonItem.Owner as RibbonQatGroupButton;

            if (button != null)
            {
                button.XRibbonQatGroupButton.RefreshToolTip();
            }
            else
            {
                XRibbonDropDownPane entryContent = Parent as XRibbonDropDownPane;
                if(entryContent != null && entryContent.OwnerDropDown is XRibbonGroupButton)
                {
                    ((XRibbonGroupButton)entryContent.OwnerDropDown).UpdateToolTip();
                }
            }
        }

        /// <summary>
        /// Handles only the GroupLabelText style. Its colour follows IsEnabled, which also reflects
        /// the tab's enabled state. Other styles return false.
        /// </summary>
        protected override bool UpdateStyle(DynamicStyle ds, Element te)
        {
            StyleColorSet styleColorSet = (((XStyleSet)ds.Owner).CurrentRibbonStyle).ColorSet;
            if (ds.Name == "GroupLabelText")
            {
                ds.ForeColor = styleColorSet[IsEnabled ? StyleColor.GroupText : StyleColor.GroupTextDisabled];
                return true;
            }
            else
                return false;
        }

        /// <summary>
        /// True in the simplified view unless the group sits in a QAT drop-down; it switches the
        /// group to one row with no caption.
        /// </summary>
        private bool GroupSizingByGallerySize
        {
            get
            {
                return PopupHost.IsSimplifiedView && !IsInDropDown;
            }
        }

		/// <summary>
		/// Sets the group height from the style's content area height, scaled to device units,
		/// minus the tab area paddings. Example: a height of 90 with paddings of 3 and 2 gives 85,
		/// and with a 22-pixel label row the ContentOffset becomes 63. Child elements are restyled
		/// last, after the content height is known.
		/// </summary>
		internal void ApplyStyles(XStyleSet set)
        {
            RibbonStyle ribbonStyle = set.CurrentRibbonStyle;

            int contentAreaHeight = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.ContentAreaHeight]);
            if (GroupSizingByGallerySize)
                contentAreaHeight = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.SimplifiedContentAreaHeight]);
            contentAreaHeight -= set[XRibbonStyles.TabContentArea].Padding.Height;
            contentAreaHeight -= set[XRibbonStyles.TabPagesArea].Padding.Height;
            Height = contentAreaHeight;

            this.Style = set[XCommonStyles.SpreadContents];

            // Inside a group popup the separator is hidden; elsewhere it is one logical pixel
            // wide.
            if (Parent is GroupPopupPane)
                this.Separator.Visible = false;
            else
            {
                this.Separator.Width = RibbonItem.LogicalToDeviceUnits(1);
                this.Separator.Style = set[XGroupStyles.GroupSeparator];
                Separator.Visible = true;
            }
            _centerPanel.Style = set[XGroupStyles.CenterGroupPane];
            _contentPanel.Style = set[XGroupStyles.GroupContentArea];
            _contentPanel.Orientation = GroupSizingByGallerySize ? Orientation.Horizontal : Orientation.Vertical; // simplified: one row
            _labelAreaPanel.Style = set[XGroupStyles.GroupCaptionArea];
            _label.Height = -1;
            _label.Style = set[XGroupStyles.GroupLabelText];
            if (IsLabelShown)
                m_groupLabelArea.Style = set[XGroupStyles.GroupLabelArea];
            else
                m_groupLabelArea.Style = set[XGroupStyles.TrimmedLabelArea];
            if (GroupSizingByGallerySize)
                _labelAreaPanel.Visible = false;
            else
                _labelAreaPanel.Visible = true;
            Size sizeGlyph = ribbonStyle.GlyphSet.GetSize(StyleGlyph.DialogLauncher);
            int smallestButtonSize = set[XGroupStyles.LauncherInner].InflateHeight(sizeGlyph.Height);
            // The label row is tall enough for both the caption text row and the launcher glyph,
            // whichever needs more.
            m_groupLabelArea.Height = Math.Max(m_groupLabelArea.Style.InflateHeight(set.GroupTextRowHeight), smallestButtonSize);
            _launcherButton.ApplyStyleSet(set);

            // When the caption area is hidden, the content gets the full height.
            ContentOffset = contentAreaHeight - (_labelAreaPanel.Visible ? m_groupLabelArea.Height : 0); // simplified: no caption row under the items
            _contentPanel.Height = ContentOffset;

            foreach (Element childElement in _contentPanel.Children)
            {
                XRibbonElement childXElement = childElement as XRibbonElement;
                if (childXElement != null)
                    childXElement.ApplyStyleSet(set);
            }
        }

        /// <summary>
        /// True only with an owning tab whose group layout is visible and a host in the simplified
        /// view.
        /// </summary>
        internal bool IsSimplifiedGroupVisible
        {
            get { return OwnerTab != null && OwnerTab.IsGroupLayoutVisible && PopupHost != null && PopupHost.IsSimplifiedView; }
        }

		/// <summary>
		/// Stops tracking when the group is no longer hot or the pointer has left the caption area.
		/// A not-hot group that is disabled and has a hot enabled parent keeps tracking while the
		/// pointer stays inside.
		/// </summary>
		internal void UpdateMouseTracking(MouseEventArgs e)
        {
            // stop on active but out
            if (m_isTrackingLabel)
            {
                if (((IsHot == false) && (IsEnabled == true || RibbonUtil.HasHotEnabledParent(this) == false))
                    || ((XView)HostControl).GetBounds(_labelAreaPanel).Contains(e.Location) == false)
                {
                    m_isTrackingLabel = false;
                }
            }
        }

		internal void BeginMouseDown(MouseEventArgs e)
        {
            // Tracking starts here and is checked at once, so a press outside the caption area is
            // dropped straight away.
            m_isTrackingLabel = true;
            UpdateMouseTracking(e);
        }

		/// <summary>
		/// Opens the menu only if tracking survived until release, and clears tracking either way.
		/// </summary>
		internal void ShowContextMenuOnRelease(MouseEventArgs e)
        {
            UpdateMouseTracking(e);
            if (m_isTrackingLabel == true)
            {
                m_isTrackingLabel = false;

                C1Ribbon ribbon = RibbonItem.RibbonControl as C1Ribbon;
                if (ribbon != null)
                {
                    if (ribbon.AllowContextMenu == true)
                    {
                        bool isOwnerUsingQat = false;
                        // Looks up the parent chain so the menu knows whether the group is shown
                        // inside a QAT drop-down.
                        XRibbonDropDownPane dropdownEntryContent = (XRibbonDropDownPane)GetParentOfType(typeof(XRibbonDropDownPane));
                        if (dropdownEntryContent != null && dropdownEntryContent.OwnerDropDown is XRibbonQatGroupButton)
                            isOwnerUsingQat = true;

                        ribbon.Root.QatMenu.ShowQatContextMenu(RibbonItem, isOwnerUsingQat, false, HostControl.PointToScreen(e.Location), null);
                    }
                }
            }
        }

        /// <summary>
        /// Also reports false when the owning tab is disabled, even if the element itself is
        /// enabled.
        /// </summary>
        public override bool IsEnabled
        {
            get
            {
                bool bRet = base.IsEnabled;
                if (bRet == true)
                {
                    RibbonTab target = GroupItem?.Tab;
                    if (target != null)
                        bRet = target.Enabled;
                }
                return bRet;
            }
        }

        /// <summary>
        /// Outside design mode this uses the base hit test. In design mode children are tested last
        /// to first with the point made local, and the group itself is hit only inside its
        /// margin-deflated bounds.
        /// </summary>
        public override Element HitTest(Point pt)
        {
            if (IsDesignMode() == false)
                return base.HitTest(pt);

            if (Visible == false || Bounds.Contains(pt) == false)
                return null;
            if (HasChildren == true)
            {
                pt.Offset(-Bounds.X, -Bounds.Y);
                for (int i = Children.Count - 1; i >= 0; i--)
                {
                    Element child = Children[i];
                    if (child != null)
                    {
                        Element res = child.HitTest(pt);
                        if (res != null)
                            return res;
                    }
                }
                pt.Offset(Bounds.X, Bounds.Y);
            }
            Rectangle rect = RenderStyle.MarginsRtl.Deflate(Bounds);

            if (rect.Contains(pt) == false)
                return null;

            return this;
        }

        protected override void OnStateChanged(ElementFlags oldFlags)
        {
            base.OnStateChanged(oldFlags);

            bool isHot = IsHot;
            // Acts only when the hot flag changed. It then checks against the real mouse position,
            // so a hot flag set while the pointer is outside the deflated bounds is reset.
            if (isHot ^ ((oldFlags & (ElementFlags.Hot)) == ElementFlags.Hot))
            {
                bool hot = false;
                XView view = (XView)HostControl;
                if (view != null && IsVisible && IsEnabled && view.IsDisposed == false && UiHelper.IsMouseOverWindow(view.Handle))
                {
                    Rectangle r = view.GetBounds(this);
                    r = RenderStyle.MarginsRtl.Deflate(r);
                    Point pt = view.PointToClient(Control.MousePosition);
                    if (r.Contains(pt))
                        hot = true;
                }

                // SetFlags is called only when the computed state differs, so it does not run
                // again for a value already set.
                if (isHot != hot)
                    SetFlags(ElementFlags.Hot, hot, false);

                _centerPanel.IsHot = hot;
                _labelAreaPanel.IsHot = hot;

                // Enter or leave is raised only if the final state differs from the old one.
                // Example: hot set while the mouse is outside resets to false and raises nothing.
                if (hot ^ ((oldFlags & (ElementFlags.Hot)) == ElementFlags.Hot))
                {
                    if (hot)
                    {
                        NotifyGroupActivated();
                    }
                    else
                    {
                        NotifyGroupDeactivated();
                    }
                }
            }
        }

        /// <inheritdoc/>
        public override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            // A right-button press begins caption tracking. The base handler runs only when the
            // group is enabled and hot.
            if (e.Button == MouseButtons.Right)
                BeginMouseDown(e);
            if (IsEnabled == true && base.IsHot == true)
                base.OnMouseDown(e);
        }

        /// <inheritdoc/>
        public override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            // A disabled group passes hot to its nearest enabled parent. An enabled group that is
            // not hot becomes hot instead of running the base handler. A right-button release then
            // may open the menu.
            if (IsEnabled == false)
            {
                Element parent = RibbonUtil.FindEnabledParent(this);
                if (parent != null)
                    parent.IsHot = true;
            }
            else
            {
                if (IsHot == false)
                {
                    IsHot = true;
                }
                else
                    base.OnMouseUp(e);
            }
            if (e.Button == MouseButtons.Right)
                ShowContextMenuOnRelease(e);
        }

        /// <summary>
        /// Lays out only when dirty. Inside a group popup that is not repositioning, it sizes the
        /// drop-down content view to the group size plus 2 in width and 4 in height.
        /// </summary>
        public override void Layout(Graphics g)
        {
            if (IsDirty)
            {
                base.Layout(g);
                int nWidth = this.Width;
                int nHeight = this.Height;
                {
                    var parent = Parent as GroupPopupPane;
                    if (parent != null)
                    {
                        DropDownForm dlg = parent.OwnerDropDown.DropDownForm;
                        if (!dlg.IsRepositioning)
                        {
                            nWidth += 2;
                            nHeight += 4;
                            dlg.ContentView.SetBounds(0, 0, nWidth, nHeight);
                        }
                    }
                }
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        public override string UiaName
        {
            get
            {
                // Accessibility name is the group caption text.
                return Text;
            }
        }

        /// <summary>
        /// Raises mouse enter on the RibbonGroup; other item types are ignored, and
        /// NotifyGroupDeactivated does the same for mouse leave.
        /// </summary>
        internal void NotifyGroupActivated()
        {
            RibbonGroup defaultRibbonGroup = this.RibbonItem as RibbonGroup;
            if (defaultRibbonGroup != null)
                defaultRibbonGroup.RaiseMouseEnter();
        }

        internal void NotifyGroupDeactivated()
        {
            RibbonGroup defaultRibbonGroup = this.RibbonItem as RibbonGroup;
            if (defaultRibbonGroup != null)
                defaultRibbonGroup.RaiseMouseLeave();
        }
    }
}
