/*
 * Shows a combo box's drop-down list. It builds item elements from an item-view cache into a
 * panel, sizes and places the popup against the owner's bounds, and keeps one selected item marked
 * hot, whether the selection comes from keys, the mouse or code. The OpenItems snapshot is taken
 * when the drop-down opens, and keyboard navigation and SetHot work only over that snapshot.
 * RefreshItems hooks click and highlight handlers on each element, and closing unhooks them. The
 * IsPendingSetup flag marks highlight changes that the form makes itself, so
 * OnItemHighlightChanged does not treat them as hover. Tooltip events from the items list are
 * raised again as this form's TooltipShowing.
 */
using C1.Framework;
using C1.Win.Input.UIAutomation;
using C1.Win.Themes;
using C1.Win.SuperTooltip;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

#nullable disable

namespace C1.Win.Input
{
  internal class ComboBoxDropDownForm : DropDownEditorForm, IComboDropDown, IDropDownForm, IDisposable
  {
    /// <summary>
    /// Created lazily in CreateContentElement; Dispose and the layout code assume it already
    /// exists.
    /// </summary>
    private IDropDownPanel panel;
    private readonly IComboBox comboBox;
    private readonly ItemViewCache itemViews;
    /// <summary>
    /// Backing field for SelectedItem; OnItemHighlightChanged and ClearSelection write it directly,
    /// which skips the setter's scrolling.
    /// </summary>
    private C1.Win.Input.ComboBoxItem selectedItem;
    private ComboBoxItemsList itemsList;
    private ComboAutomation automation;
    /// <summary>
    /// Items captured on open, in cache order; Home, End, Up and Down index into this list.
    /// </summary>
    private readonly List<C1.Win.Input.ComboBoxItem> openItems;

    private List<C1.Win.Input.ComboBoxItem> OpenItems => this.openItems;

    internal C1.Win.Input.C1ComboBox ComboBox => this.comboBox as C1.Win.Input.C1ComboBox;

    internal ItemViewCache ItemProvider => this.itemViews;

    internal ComboBoxItemsList ItemsList => this.itemsList;

    public ComboBoxDropDownForm(IComboBox comboBox, ComboBoxOwner owner, IDropDownOwner dropDownOwner)
      : base(dropDownOwner)
    {
      this.openItems = new List<C1.Win.Input.ComboBoxItem>();
      this.itemViews = new ItemViewCache(owner);
      this.comboBox = comboBox;
      this.Focusable = false;
      this.AlwaysPostChanges = true;
      // Enter and Escape are handled in OnKeyDown below through CloseDropDown(true/false).
      this.NoPostOnEnter = true;
      this.NoCancelOnEscape = true;
      // ContentView comes from the CreateContentView override, so this cast gives the
      // ComboBoxItemsList whose tooltip event is forwarded.
      this.itemsList = this.ContentView as ComboBoxItemsList;
      this.itemsList.TooltipShowing += new System.EventHandler<ItemTooltipShowingEventArgs>(this.OnItemsListTooltipShowing);
      this.Name = "ComboDropDownForm";
    }

    protected override void Dispose(bool disposing)
    {
      if (disposing)
      {
        this.itemViews.Dispose();
        this.panel.Dispose();
        this.automation?.Dispose();
      }
      base.Dispose(disposing);
    }

    internal override XView CreateContentView() => new ComboBoxItemsList(this);

    protected override Element CreateContentElement()
    {
      if (this.panel == null)
        this.panel = new DropDownPanel();
      return this.panel.GetElement();
    }

    public void ApplyStyleAndRefresh(BaseStyle style, int dpi)
    {
      this.ApplyStyle(style, dpi);
      this.RefreshBounds();
    }

    public override void ApplyStyle(BaseStyle style, int dpi)
    {
      base.ApplyStyle(style, dpi);
      // Rounded corners switch to plain borders: the list draws no border of its own, and
      // PrepareDropDownLocation adds padding instead.
      this.PlainBorders = !this.Corners.IsEmpty;
      this.panel.ApplyStyle(style, dpi);
      // This cast throws if the style passed in is not ComboBoxStyles.
      C1.Win.Input.Styles.ComboBoxStyles comboBoxStyles = (C1.Win.Input.Styles.ComboBoxStyles) style;
      this.BorderColor = comboBoxStyles.DropDown.BorderColor;
      this.BackColor = comboBoxStyles.DropDown.BackColor;
      this.ContentView.BorderColor = comboBoxStyles.DropDown.BorderColor;
      this.ContentView.BorderStyle = this.PlainBorders ? BorderStyle.None : BorderStyle.FixedSingle;
      this.ContentView.EffectiveTooltip.ForeColor = comboBoxStyles.Item.Default.ForeColor;
      this.ContentView.EffectiveTooltip.BackColor = comboBoxStyles.Item.Default.BackColor;
      this.ContentView.EffectiveTooltip.BorderColor = comboBoxStyles.DropDown.BorderColor;
      this.ContentView.EffectiveTooltip.BackgroundGradient = ToolTipGradient.None;
    }

    /// <summary>
    /// Lays out the panel first, then derives the popup size from the panel plus the list border.
    /// It caps the height, corrects widths for a scrollbar and finally aligns the popup to the
    /// owner's bounds.
    /// </summary>
    protected override bool PrepareDropDownLocation(
      ref int x,
      ref int y,
      ref int width,
      ref int height,
      Rectangle ownerBounds)
    {
      this.ContentView.AutoSizeElement = AutoSizeElement.None;
      this.ContentView.ScrollBars = ScrollBars.Vertical;
      this.ContentView.RightToLeft = this.DropDownOwner.IsRightToLeft ? RightToLeft.Yes : RightToLeft.No;
      this.panel.RightToLeft = this.DropDownOwner.IsRightToLeft;
      this.panel.SetItemHeight(this.comboBox.ItemHeight);
      this.panel.Width = this.comboBox.DropDownWidth;
      this.panel.Layout();
      // Extra height and width used only with plain borders, scaled for DPI; for example, 4
      // logical units become 8 pixels at 192 dpi.
      int plainBorderPadding = this.PlainBorders ? this.LogicalToDeviceUnits(4) : 0;
      Size size = XViewExtensions.GetSizeWithBorder(this.ContentView, this.panel.Bounds.Size);
      size.Height += plainBorderPadding;
      this.ContentView.ScrollSize = new Size(this.panel.Bounds.Width, this.panel.Bounds.Height + plainBorderPadding); // the list's client area is inside its border
      // A DropDownWidth of -1 means the popup takes the measured width; any other value is used as
      // given.
      bool autoWidth = this.comboBox.DropDownWidth == -1;
      if (autoWidth)
        this.ContentView.Width = size.Width;
      else
        this.ContentView.Width = this.comboBox.DropDownWidth;
      this.ContentView.Height = size.Height;
      width = this.ContentView.Width;
      height = this.ContentView.Height;
      Rectangle rectangle = ownerBounds;
      // Caps the popup at half of what is left of the screen's working area after the owner's
      // height; for example, (1040 - 24) / 2 = 508.
      int maxHeight = (Screen.FromHandle(((Control) this.comboBox).Handle).WorkingArea.Height - rectangle.Height) / 2;
      // A MaxDropDownItems of 0 applies only the screen cap. A positive count also caps at that
      // many first-item heights plus the border, so 8 items of 20 px give 160 px plus the border.
      // A negative value leaves the height uncapped.
      if (this.comboBox.MaxDropDownItems == 0)
        height = Math.Min(height, maxHeight);
      else if (this.comboBox.MaxDropDownItems > 0)
      {
        int maxItemsHeight = XViewExtensions.GetHeightWithBorder(this.ContentView, this.panel.GetFirstItemHeight() * this.comboBox.MaxDropDownItems);
        height = Math.Min(maxItemsHeight, maxHeight);
      }
      // A capped height means a vertical scrollbar will appear, so room is made for it: an
      // auto-width popup grows, and a fixed-width popup shrinks its panel instead.
      if (height < this.ContentView.Height)
      {
        int verticalScrollBarWidth = SystemInformation.VerticalScrollBarWidth;
        bool isRightToLeft = this.DropDownOwner.IsRightToLeft;
        // In right-to-left layout, the panel first takes the width of the list's scrollable area.
        if (isRightToLeft)
          this.panel.Width = this.ContentView.ScrollableRectangle.Width;
        if (autoWidth)
        {
          width += verticalScrollBarWidth;
          this.panel.Width += isRightToLeft && !this.PlainBorders ? verticalScrollBarWidth : 0;
        }
        else
          this.panel.Width -= isRightToLeft && this.PlainBorders || !isRightToLeft ? verticalScrollBarWidth : 0;
      }
      // Removes the plain-border padding from the panel's width after the scrollbar adjustment,
      // and marks the children for re-layout.
      this.panel.Width -= plainBorderPadding;
      this.panel.SetChildrenDirty(true);
      this.ApplyDropDownAlign(ref x, ref y, ref width, ref height, rectangle);
      return true;
    }

    protected override void OnOwnerDropDownOpened()
    {
      // Snapshots the cached items and clears any previous selection, so nothing is hot when the
      // list opens.
      this.OpenItems.Clear();
      foreach (C1.Win.Input.ComboBoxItem comboBoxItem in this.itemViews.GetItems())
        this.OpenItems.Add(comboBoxItem);
      this.ClearSelection();
      this.ContentView.ShowToolTips = this.comboBox.ShowTooltip;
      base.OnOwnerDropDownOpened();
    }

    protected override void OnOwnerDropDownClosed()
    {
      // Unhooks the handlers that RefreshItems attached, so a later RefreshItems does not leave
      // the same element subscribed twice.
      base.OnOwnerDropDownClosed();
      this.itemsList.EffectiveTooltip?.Hide();
      this.ClearSelection();
      foreach (ComboBoxItemElement element in (ArrayList) this.panel.Items)
      {
        element.Clicked -= new System.EventHandler(this.OnItemClick);
        element.HotChanged -= new System.EventHandler(this.OnItemHighlightChanged);
      }
      this.OpenItems.Clear();
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
      // Read before base.OnKeyDown runs, and used by both arrow branches below.
      bool isRightToLeft = this.DropDownOwner.IsRightToLeft;
      base.OnKeyDown(e);
      if (e.Handled)
        return;
      switch (e.KeyCode)
      {
        case Keys.Return:
          this.CloseDropDown(true);
          e.Handled = true;
          break;
        case Keys.Escape:
          this.CloseDropDown(false);
          e.Handled = true;
          break;
        // Left and Right mirror each other by layout direction. The forward key opens into the
        // selected item's own visible drop-down and selects its first item; the backward key
        // closes this form only when it sits inside another DropDownEditorForm.
        case Keys.Left:
          if (isRightToLeft)
          {
            if ((object) this.selectedItem is IDropDownOwner owner && owner.DropDownForm is ComboBoxDropDownForm dropDownForm && dropDownForm.Visible && dropDownForm.OpenItems.Count > 0)
              dropDownForm.SelectedItem = dropDownForm.OpenItems[0];
            e.Handled = true;
          }
          else if (this.GetParentForm() is DropDownEditorForm)
          {
            this.CloseDropDown(false);
            e.Handled = true;
          }
          break;
        // Up and Down wrap around the ends through SelectPrevious and SelectNext; all these keys
        // are marked handled even when the list is empty.
        case Keys.Up:
          if (this.OpenItems.Count > 0)
            this.SelectPrevious();
          e.Handled = true;
          break;
        case Keys.Right:
          if (!isRightToLeft)
          {
            if ((object) this.selectedItem is IDropDownOwner owner && owner.DropDownForm is ComboBoxDropDownForm dropDownForm && dropDownForm.Visible && dropDownForm.OpenItems.Count > 0)
              dropDownForm.SelectedItem = dropDownForm.OpenItems[0];
            e.Handled = true;
          }
          else if (this.GetParentForm() is DropDownEditorForm)
          {
            this.CloseDropDown(false);
            e.Handled = true;
          }
          break;
        case Keys.Down:
          if (this.OpenItems.Count > 0)
            this.SelectNext();
          e.Handled = true;
          break;
        case Keys.Home:
          if (this.OpenItems.Count > 0)
            this.SelectedItem = this.OpenItems[0];
          e.Handled = true;
          break;
        case Keys.End:
          if (this.OpenItems.Count > 0)
            this.SelectedItem = this.OpenItems[this.OpenItems.Count - 1];
          e.Handled = true;
          break;
      }
    }

    public Image GetItemImage(C1.Win.Input.ComboBoxItem item)
    {
      if (item != null)
      {
        // Fills the panel from the cache when it is empty, so an image can be found before
        // RefreshItems has run; these elements get no click or highlight handlers.
        if (this.panel.Items.Count == 0)
          this.panel.Items.AddRange(this.itemViews.GetViews().Select<ComboBoxItemElement, Element>(x => x.AsElement()).ToArray<Element>());
        return this.itemViews.GetElement(item) is Element element ? ElementExtensions.FindImage(element) : null;
      }
      return null;
    }

    public C1.Win.Input.ComboBoxItem SelectedItem
    {
      get => this.selectedItem;
      set
      {
        // Scrolling and the hot mark change only when the value differs. Setting null clears the
        // hot mark on every open item, even when the value was already null.
        if (value != this.selectedItem)
        {
          this.selectedItem = value;
          if (this.selectedItem != null)
          {
            // Raised around ScrollIntoView and SetHot, so the HotChanged events they cause only
            // show the tooltip and do not reselect.
            this.IsPendingSetup = true;
            Element el = this.itemViews.GetElement(this.selectedItem);
            this.ContentView.ScrollIntoView(el);
            this.SetHot(el, true);
            this.IsPendingSetup = false;
          }
        }
        if (this.selectedItem != null)
          return;
        this.SetHot(null, false);
      }
    }

    /// <summary>
    /// Rebuilds the panel from the cache, makes every element visible and hooks its handlers. If
    /// every element is still dirty, which includes the empty case of 0 == 0, the whole panel is
    /// marked for re-layout.
    /// </summary>
    public void RefreshItems()
    {
      this.panel.Items.Clear();
      IEnumerable<ComboBoxItemElement> views = this.itemViews.GetViews();
      List<ComboBoxItemElement> notLoaded = new List<ComboBoxItemElement>();
      foreach (ComboBoxItemElement x in views)
      {
        if (x.IsDirty)
          notLoaded.Add(x);
        x.Visible = true;
        x.Clicked += new System.EventHandler(this.OnItemClick);
        x.HotChanged += new System.EventHandler(this.OnItemHighlightChanged);
        this.panel.Items.Add(x.AsElement());
      }
      if (notLoaded.Count == this.panel.Items.Count)
        this.panel.SetChildrenDirty(true);
      this.itemsList.ClearHighlight();
    }

    public int IndexOfHighlighted()
    {
      // Returns the hot element's position among visible items only: with A hidden, B visible and
      // C hot, the result is 1. The result is -1 when nothing is hot.
      List<ComboBoxItemElement> visibleItems = this.panel.Items.Cast<ComboBoxItemElement>().Where<ComboBoxItemElement>(x => x.Visible).ToList<ComboBoxItemElement>();
      for (int index = 0; index < visibleItems.Count; ++index)
      {
        if (visibleItems[index].IsHot)
          return index;
      }
      return -1;
    }

    public (ComboBoxItemElement Item, int Index) FindHighlighted()
    {
      List<ComboBoxItemElement> visibleItems = this.panel.Items.Cast<ComboBoxItemElement>().Where<ComboBoxItemElement>(x => x.Visible).ToList<ComboBoxItemElement>();
      for (int index = 0; index < visibleItems.Count; ++index)
      {
        if (visibleItems[index].IsHot)
          return (visibleItems[index], index);
      }
      return (null, -1);
    }

    public void ShowItem(C1.Win.Input.ComboBoxItem item)
    {
      Element el = this.itemViews.GetElement(item);
      this.SetHot(el, true);
      this.ScrollToElement(el);
    }

    /// <summary>
    /// With empty text, all items are shown. Otherwise an item stays visible when its SearchText
    /// starts with the text, ignoring case, or in Contains mode when the text appears anywhere. For
    /// example, "an" in "Banana" is found at index 1, so that item is visible only in Contains
    /// mode.
    /// </summary>
    public void FilterItems(AutoSuggestMode mode, string text)
    {
      if (this.panel.Items.Count == 0)
        return;
      foreach (ComboBoxItemElement element in (ArrayList) this.panel.Items)
      {
        element.Visible = true;
        if (!string.IsNullOrEmpty(text))
        {
          int matchIndex = element.GetComboBoxItem().SearchText.IndexOf(text, StringComparison.CurrentCultureIgnoreCase);
          element.Visible = matchIndex == 0 || mode == AutoSuggestMode.Contains && matchIndex >= 0;
        }
      }
      this.RefreshBounds();
    }

    public int CountVisibleItems() => this.panel.Items.Cast<ComboBoxItemElement>().Count<ComboBoxItemElement>(x => x.Visible);

    /// <summary>
    /// The index counts visible items only; an index past the last visible item throws.
    /// </summary>
    public C1.Win.Input.ComboBoxItem GetVisibleItemAt(int index) => this.panel.Items.Cast<ComboBoxItemElement>().Where<ComboBoxItemElement>(x => x.Visible).ElementAt<ComboBoxItemElement>(index).GetComboBoxItem();

    /// <summary>
    /// Searches case-sensitively for a Text that starts with the prefix, beginning after the
    /// highlighted item and wrapping to the start. With Apple, Avocado and Banana visible and
    /// Avocado highlighted, "A" finds nothing after index 1, so the search wraps and returns Apple.
    /// When nothing is highlighted, Skip(0) searches from the top.
    /// </summary>
    public C1.Win.Input.ComboBoxItem FindItemByPrefix(string text)
    {
      string prefix = text;
      int highlightedIndex = this.IndexOfHighlighted();
      IEnumerable<ComboBoxItemElement> elements = this.panel.Items.Cast<ComboBoxItemElement>().Where<ComboBoxItemElement>(x => x.Visible);
      ComboBoxItemElement element = elements.Skip<ComboBoxItemElement>(highlightedIndex + 1).FirstOrDefault<ComboBoxItemElement>(x => x.Text.StartsWith(prefix)) ?? elements.FirstOrDefault<ComboBoxItemElement>(x => x.Text.StartsWith(prefix));
      return element == null ? null : element.GetComboBoxItem();
    }

    /// <summary>
    /// Drops the cached views so new elements are built, then hot-marks the selected item again;
    /// that item must still resolve through the cache.
    /// </summary>
    public void ReloadItems()
    {
      this.itemViews.Clear();
      this.RefreshItems();
      if (this.selectedItem == null)
        return;
      this.IsPendingSetup = true;
      Element el = this.itemViews.GetElement(this.selectedItem);
      this.ContentView.ScrollIntoView(el);
      this.SetHot(el, true);
      this.IsPendingSetup = false;
    }

    public event EventHandler<ItemTooltipShowingEventArgs> TooltipShowing;

    protected virtual void OnTooltipShowing(ItemTooltipShowingEventArgs e)
    {
      EventHandler<ItemTooltipShowingEventArgs> handler = this.TooltipShowing;
      if (handler == null)
        return;
      handler(this, e);
    }

    private void OnItemsListTooltipShowing(object sender, ItemTooltipShowingEventArgs e) => this.OnTooltipShowing(e);

    /// <summary>
    /// During setup, only the tooltip is refreshed. Otherwise, losing hot on the selected item
    /// clears the selection, and gaining hot on another item makes it the selection.
    /// </summary>
    private void OnItemHighlightChanged(object sender, EventArgs e)
    {
      if (!this.IsPendingSetup)
      {
        ComboBoxItemElement element = (ComboBoxItemElement) sender;
        if (element.GetComboBoxItem() == this.selectedItem && !element.IsHot)
        {
          this.IsPendingSetup = true;
          this.ClearSelection();
          this.IsPendingSetup = false;
          return;
        }
        if (!element.IsHot || element.GetComboBoxItem() == this.selectedItem)
          return;
        this.selectedItem = element.GetComboBoxItem();
        this.ContentView.ScrollIntoView(element.AsElement());
        this.SetHot(element.AsElement(), true);
        this.itemsList.ShowItemTooltip();
      }
      else
        this.itemsList.ShowItemTooltip();
    }

    private void OnItemClick(object sender, EventArgs e)
    {
      ComboBoxItemElement element = sender as ComboBoxItemElement;
      this.SelectedItem = element.GetComboBoxItem();
      this.ClickItem(element.AsElement());
    }

    /// <summary>
    /// Resets the scroll position first, then scrolls the element into view; the SelectedItem
    /// setter scrolls from wherever the list currently is.
    /// </summary>
    private void ScrollToElement(Element element)
    {
      this.ContentView.ScrollPosition = new Point(0, -this.ContentView.ScrollSize.Height);
      this.ContentView.ScrollIntoView(element);
    }

    private void ClearSelection()
    {
      if (this.selectedItem != null)
        this.SetHot(this.itemViews.GetElement(this.selectedItem), false);
      this.selectedItem = null;
    }

    /// <summary>
    /// Marks at most one open item hot and clears all the others. Passing null, or an element that
    /// is not among OpenItems, leaves none hot.
    /// </summary>
    private void SetHot(Element element, bool hot)
    {
      foreach (C1.Win.Input.ComboBoxItem w in this.OpenItems)
      {
        Element el = this.itemViews.GetElement(w);
        if (el == element)
          element.IsHot = hot;
        else
          el.IsHot = false;
      }
    }

    /// <summary>
    /// With no selection, starts at the first item; from the last item, wraps to the first. An item
    /// missing from OpenItems gives IndexOf -1 + 1 = 0.
    /// </summary>
    private void SelectNext()
    {
      int index = 0;
      if (this.selectedItem != null)
      {
        int nextIndex = this.OpenItems.IndexOf(this.selectedItem) + 1;
        if (nextIndex < this.OpenItems.Count)
          index = nextIndex;
      }
      this.SelectedItem = this.OpenItems[index];
    }

    /// <summary>
    /// With no selection, starts at the last item; from the first item, wraps to the last. An item
    /// missing from OpenItems gives -2, which also picks the last item.
    /// </summary>
    private void SelectPrevious()
    {
      int index = this.OpenItems.Count - 1;
      if (this.selectedItem != null)
      {
        int previousIndex = this.OpenItems.IndexOf(this.selectedItem) - 1;
        if (previousIndex >= 0)
          index = previousIndex;
      }
      this.SelectedItem = this.OpenItems[index];
    }

    protected override C1.Win.Input.UIAutomation.UiaControl CreateUiaControl() => new ComboAutomation(this, this.comboBox as C1.Win.Input.C1ComboBox);
  }
}
