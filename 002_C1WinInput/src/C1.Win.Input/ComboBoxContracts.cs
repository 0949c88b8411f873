using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input.Styles;
using C1.Win.Themes;

namespace C1.Win.Input
{
    /// <summary>
    /// How typed text picks the items that the drop-down list of suggestions shows.
    /// </summary>
    public enum AutoSuggestMode
    {
        /// <summary>Items whose text starts with the typed text.</summary>
        Default,
        /// <summary>Items whose text contains the typed text.</summary>
        Contains
    }

    /// <summary>
    /// How the items of a <see cref="C1ComboBox"/> are shown.
    /// </summary>
    public enum ComboBoxItemMode
    {
        /// <summary>Icon and text.</summary>
        Default,
        /// <summary>The item text is HTML.</summary>
        Html,
        /// <summary>The item text is put into <see cref="C1ComboBox.HtmlPattern"/>.</summary>
        HtmlPattern
    }

    /// <summary>
    /// The combo box as its drop-down form sees it.
    /// </summary>
    internal interface IComboBox
    {
        int ItemHeight { get; }
        /// <summary>
        /// -1 sizes the list to its content. Any other value is used as the width.
        /// </summary>
        int DropDownWidth { get; }
        /// <summary>
        /// 0 limits the list height to half of the screen height left over after the owner. A
        /// positive value also limits it to that many rows. A negative value sets no row limit.
        /// </summary>
        int MaxDropDownItems { get; }
        /// <summary>
        /// Copied to the list each time it opens.
        /// </summary>
        bool ShowTooltip { get; }
    }

    /// <summary>
    /// The combo box as the item views see it.
    /// </summary>
    internal interface ComboBoxOwner
    {
        bool IsRightToLeft { get; }
        string StyleIndices();
        List<ComboBoxItem> GetNewFormItems();
        ComboBoxItemMode ItemMode { get; }
        int ItemHeight { get; }
        ComboBoxStyles Styles { get; }
        ImageList ItemsImageList { get; }
        ComboBoxItem SelectedItem { get; }
    }

    /// <summary>
    /// The element that shows a <see cref="ComboBoxItem"/> in the drop-down list.
    /// </summary>
    internal interface ComboBoxItemElement : IDisposable
    {
        bool IsHot { get; set; }
        bool IsDirty { get; }
        bool Visible { get; set; }
        string Text { get; }
        event EventHandler Clicked;
        event EventHandler HotChanged;
        ComboBoxItem GetComboBoxItem();
        Element AsElement();
        void RefreshText();
    }

    /// <summary>
    /// The drop-down form of a combo box: the list it shows, its highlighted item and its filter.
    /// </summary>
    internal interface IComboDropDown : IDropDownForm
    {
        ComboBoxItem SelectedItem { get; set; }
        event EventHandler<ItemTooltipShowingEventArgs> TooltipShowing;
        void ApplyStyleAndRefresh(BaseStyle style, int dpi);
        Image GetItemImage(ComboBoxItem item);
        void RefreshItems();
        void ReloadItems();
        void ShowItem(ComboBoxItem item);
        /// <summary>
        /// The position counts visible items only. The result is -1 when no item is highlighted.
        /// </summary>
        int IndexOfHighlighted();
        (ComboBoxItemElement Item, int Index) FindHighlighted();
        /// <summary>
        /// Matching ignores case using the current culture. Default keeps items that start with the
        /// text, Contains keeps items that contain it, and empty text shows every item.
        /// </summary>
        void FilterItems(AutoSuggestMode mode, string text);
        int CountVisibleItems();
        /// <summary>
        /// The index counts visible items only. An index out of range throws.
        /// </summary>
        ComboBoxItem GetVisibleItemAt(int index);
    }

    /// <summary>
    /// The editor whose typed text the <see cref="SuggestController"/> completes from a list.
    /// </summary>
    internal interface IAutoCompleteHost
    {
        bool IsImeCharComposition { get; }
        int TotalItemsCount { get; }
        bool HideSelection { get; set; }
        int GetHighlightedIndex();
        void SetItems(AutoSuggestMode suggestMode, string text);
        string GetDisplayText(int index);
        void SetText(string text);
    }

    /// <summary>
    /// An editor whose value may be the value of one of its items, shown by the item's text.
    /// </summary>
    internal interface IItemValueSource
    {
        bool HasItemValue { get; }
        string GetItemDisplayText();
        SuggestController SuggestController { get; }
    }
}

/// <summary>
/// The panel of item elements in the drop-down list.
/// </summary>
internal interface IDropDownPanel : IDisposable
{
    bool RightToLeft { get; set; }
    Style Style2 { get; }
    void SetChildrenDirty(bool dirty);
    ElementList Items { get; }
    int Width { get; set; }
    Rectangle Bounds { get; }
    Element GetElement();
    void ApplyStyle(BaseStyle baseStyle, int deviceDpi);
    void SetItemHeight(int fixedHeight);
    int GetFirstItemHeight();
    void Layout();
}
