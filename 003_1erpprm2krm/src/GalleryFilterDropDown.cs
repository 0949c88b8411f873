/*
 * Drives a gallery's group filter: a small button showing the current filter with a drop-down
 * arrow, whose pane lists an "All" check box and one check box per group name of the visible
 * gallery items. RebuildFilterItems recreates those entries. Clicking an entry sets the gallery's
 * SelectedGroup, then SyncFilterCheckState updates the caption and check marks, and the gallery
 * popup is repositioned. UpdateStyle colors the button, caption and arrow from the dropped-down,
 * hot and enabled states. For the button and arrow, dropped-down takes priority over hot.
 */
using System;
using System.Linq;
using C1.Framework;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;

internal class GalleryFilterDropDown : XRibbonDropDownBase
{
    private AccessibleWrapperElement _cmdButton;
    private ComboDropDownPane _filterPane;
    protected ImageElement arrowImage;
    protected RowPanel contentRowPanel;

    internal GalleryFilterDropDown(IRibbonItem ribbonItem) : base(ribbonItem)
    {
    }

    protected override void Initialize()
    {
        base.Initialize();
        // This wrapper carries the caption text shown on the button.
        _cmdButton = new AccessibleWrapperElement(null);
        arrowImage = new ImageElement();
        contentRowPanel = new RowPanel();

        // The caption is added ahead of the row panel that holds the arrow.
        DropDownPart.Children.Add(_cmdButton);
        DropDownPart.Children.Add(contentRowPanel);
        Children.Add(DropDownPart);
        contentRowPanel.Children.Add(arrowImage);
    }

    internal string Text
    {
        get
        {
            return _cmdButton.Text;
        }
        set
        {
            _cmdButton.Text = value;
        }
    }

    internal override void HandleHotChanged()
    {
        ProcessHotChanged();
    }

    internal override Element HostElement
    {
        get
        {
            // The drop-down part, not the whole element, serves as the host element.
            return DropDownPart;
        }
    }

    internal override XRibbonDropDownPane CreatePane()
    {
        // The pane is kept so RebuildFilterItems and SyncFilterCheckState can reach its entries.
        _filterPane = new ComboDropDownPane(this);
        return _filterPane;
    }

    internal override DropDownForm CreatePopupState()
    {
        return new RibbonDropDownPopup(this);
    }

    protected override bool UpdateStyle(DynamicStyle ds, Element te)
    {
        var rs = ((XStyleSet)ds.Owner).CurrentRibbonStyle;
        var csetah = rs.ColorSet;
        var pname = ds.Name;

        switch (pname)
        {
            case "SmallButton":
                // Pressed brush while open, hot brush while hovered; otherwise the brush is left
                // as the style gives it.
                if (IsDroppedDown)
                    ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Pressed);
                else if (DropDownPart.IsHot)
                    ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Hot);
                break;
            case "CenteredText":
                // Disabled is checked first, so a disabled button shows disabled text even while
                // dropped down.
                if (!IsEnabled)
                    ds.ForeColor = csetah[StyleColor.DisabledText];
                else if (IsDroppedDown)
                    ds.ForeColor = csetah[StyleColor.PressedText];
                else if (DropDownPart.IsHot)
                    ds.ForeColor = csetah[StyleColor.HotText];
                else
                    ds.ForeColor = csetah[StyleColor.Text];
                break;
            case "DropDownArrow":
                StyleColor col;
                // Dropped-down beats hot, and only the remaining case depends on whether the
                // control is enabled.
                if (IsDroppedDown)
                    col = StyleColor.DropDownArrowPressed;
                else if (DropDownPart.IsHot)
                    col = StyleColor.DropDownArrowHot;
                else
                    col = IsEnabled ? StyleColor.DropDownArrow : StyleColor.DisabledText;
                // The arrow glyph is recolored with the chosen color and becomes the style's back
                // image.
                ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.SmallArrowDown, csetah[col], false);
                break;
            default:
                return false;
        }

        return true;
    }

    internal override void ApplyStyles(XStyleSet xss)
    {
        var rs = xss.CurrentRibbonStyle;

        // The element's own image is cleared, leaving the arrow to the DropDownArrow style's back
        // image.
        arrowImage.Image = null;
        Style = xss[XCommonStyles.FarHContents];
        DropDownPart.Style = xss[XElementStyles.SmallButton];
        _cmdButton.Style = xss[XCommonStyles.CenteredText];
        arrowImage.Style = xss[XCommonStyles.DropDownArrow];
        contentRowPanel.Style = xss[XElementStyles.Text2ArrowCell];
        // The caption height is the text row height inflated by its style padding. The arrow gets
        // the glyph width inflated the same way and the caption's height, so both line up in the
        // row.
        _cmdButton.Height = _cmdButton.Style.InflateHeight(xss.TextRowHeight);
        arrowImage.Width = arrowImage.Style.InflateWidth(rs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown).Width);
        arrowImage.Height = _cmdButton.Height;
    }

    internal override void RebuildFilterItems()
    {
        // The pane is created on the first rebuild if no pane exists yet.
        if (_filterPane == null)
            DropDownPane = CreatePane();
        // Handlers are detached from the old entries before they are dropped, so discarded entries
        // no longer call FilterItemClick.
        foreach (GalleryFilterCheckBox oldItem in _filterPane.ContentItems)
            oldItem.Click -= FilterItemClick;
        _filterPane.ContentItems.Clear();

        var gallery = (RibbonGallery)RibbonItem;

        // The "All" entry has an empty tag; clicking it clears SelectedGroup, and it is checked
        // when SelectedGroup is empty.
        var allItem = new GalleryFilterCheckBox(RibbonItem) { Visible = false, Text = Strings.MiscStrings.GalleryFilterAll, Tag = string.Empty };
        allItem.Visible = true;
        allItem.Click += FilterItemClick;
        _filterPane.ContentItems.Add(allItem);

        // Only visible items with a non-empty group name count, and groups keep first-appearance
        // order: items in groups A, B, A give the entries All, A, B.
        var groups = gallery.Items.Cast<RibbonGalleryItem>()
            .Where(x => x.Visible && !string.IsNullOrEmpty(x.GroupName))
            .GroupBy(x => x.GroupName);
        foreach (var group in groups)
        {
            var groupItem = new GalleryFilterCheckBox(RibbonItem) { Visible = false, Text = group.Key, Tag = group.Key };
            groupItem.Visible = true;
            groupItem.Click += FilterItemClick;
            _filterPane.ContentItems.Add(groupItem);
        }

        // Check marks are set before the base rebuild runs.
        SyncFilterCheckState();
        base.RebuildFilterItems();
    }

    private void FilterItemClick(object sender, EventArgs e)
    {
        var gallery = (RibbonGallery)RibbonItem;
        string groupName = (sender as XRibbonToggleButton).Tag?.ToString();
        // A null or empty tag clears the filter; any other tag selects that group.
        if (!string.IsNullOrEmpty(groupName))
            gallery.XRibbonGallery.SelectedGroup = groupName;
        else
            gallery.XRibbonGallery.SelectedGroup = string.Empty;

        SyncFilterCheckState();
        RepositionPopup();
    }

    private void RepositionPopup()
    {
        // The gallery's drop-down popup is cast to GalleryPopup; IsWidthCached is set before it is
        // positioned again to its element.
        var popup = ((RibbonDropDownBase)RibbonItem).XDropDown.Popup as GalleryPopup;
        popup.IsWidthCached = true;
        popup.PositionToElement();
    }

    internal void SyncFilterCheckState()
    {
        string groupFilter = ((RibbonGallery)RibbonItem).XRibbonGallery.SelectedGroup;
        // The caption shows the selected group, or the localized "All" text when none is selected.
        if (!string.IsNullOrEmpty(groupFilter))
            Text = groupFilter;
        else
            Text = Strings.MiscStrings.GalleryFilterAll;

        if (_filterPane == null) // made as the filter first opens
            return;
        foreach (GalleryFilterCheckBox filterItem in _filterPane.ContentItems)
        {
            // An entry is checked when its tag equals SelectedGroup: with "B" selected only the B
            // entry is checked, and with an empty selection only "All".
            filterItem.IsToggleChecked = filterItem.Tag?.ToString() == groupFilter;
        }
    }

    /// <summary>
    /// A check box entry for one filter choice; its tag holds the group name it selects.
    /// </summary>
    private class GalleryFilterCheckBox : XRibbonCheckBox
    {
        private RibbonGallery _gallery;

        internal GalleryFilterCheckBox(IRibbonItem ribbonItem) : base(ribbonItem)
        {
            _gallery = ribbonItem as RibbonGallery;
            InitializeOptions(false, false);
        }

        internal override void ExecuteDefaultAction()
        {
            // The gallery popup blocks dismissal only while the base action runs, so choosing a
            // filter leaves the gallery open.
            _gallery.XRibbonGallery.Popup.BlocksDismissal = true;
            base.ExecuteDefaultAction();
            _gallery.XRibbonGallery.Popup.BlocksDismissal = false;
        }

        protected override bool UpdateStyle(DynamicStyle ds, Element te)
        {
            var rs = ((XStyleSet)ds.Owner).CurrentRibbonStyle;
            var csetah = rs.ColorSet;

            switch (ds.Name)
            {
                case "SmallButton":
                    // Returns true whether or not hot, so the base style is not consulted for this
                    // name.
                    if (IsHot)
                        ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.Hot);
                    return true;
                case "CheckBoxImage":
                    // The box always gets a one-logical-pixel border in device units; the border
                    // color, fill and check mark are set only when checked.
                    ds.Border = (Thickness)RibbonItem.LogicalToDeviceUnits(1);
                    if (IsToggleChecked)
                    {
                        ds.BorderBrush = csetah.GetBrush(StyleColor.CheckBoxBorder);
                        ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.CheckBox);
                        ds.BackImage = rs.GlyphSet.GetColored(StyleGlyph.CheckMark, csetah[StyleColor.CheckMark], false);
                    }
                    return true;
                default:
                    return base.UpdateStyle(ds, te);
            }
        }

        internal override void ApplyStyleSet(XStyleSet xss)
        {
            var rs = xss.CurrentRibbonStyle;
            var dpi = (ISupportDpi)RibbonItem;

            Style = xss[XCommonStyles.SpreadContents];
            _button.IsPressed = false;
            AutoWidth = true; // as a check box: the filter's list is as wide as its widest group name

            Element checkImage = CheckButton.CheckboxImageElement;
            checkImage.Style = xss[XElementStyles.CheckBoxImage];
            // The box size is a style constant in device units plus the style margins; for
            // example, 14 at 150% scaling gives 21, and margins of width 4 make the width 25.
            int checkBoxSize = dpi.LogicalToDeviceUnits(rs.ConstSet[StyleConst.CheckBoxSize]);
            checkImage.Width = checkBoxSize + checkImage.Style.Margins.Width;
            checkImage.Height = checkBoxSize + checkImage.Style.Margins.Height;

            _textElement.Style = xss[XCommonStyles.NormalText];
            // Filter entries are text only.
            _iconElement.Visible = false;
            Height = dpi.LogicalToDeviceUnits(rs.ConstSet[StyleConst.SmallItemHeight]);
            _textElement.Height = _textElement.Style.InflateHeight(xss.TextRowHeight);
            Button.Style = xss[XElementStyles.SmallButton];
        }
    }
}
