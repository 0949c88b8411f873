/*
 * Builds one row of a drop-down item list as a three-column grid: an icon cell 22
 * device-independent pixels wide, a text cell and a right-arrow cell. The row can switch to a
 * separator form, which puts a one-pixel line in the text cell and empties the arrow cell. The
 * owner's IsSeparator flag picks the form, and RefreshLayout checks it whenever Text changes and
 * on each dirty Layout pass. Icon and ShowDefaultIcon rebuild the icon cell, and the IItemElement
 * members expose the element's enabled, visible, hot and click state to the owner.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input.Styles;
using Element = C1.Framework.Element;

internal class IconTextItem : ButtonElementBase, IItemElement, IDisposable
{
  private readonly TextElement _text;
  private readonly StackPanel _panel;
  private readonly StackPanel _iconContainer;
  private readonly StackPanel _arrowContainer;
  private readonly GridPanel _element;
  private readonly IconElement _iconElement;
  /// <summary>
  /// Line shown in place of the text when the owner is a separator; Layout sets its width.
  /// </summary>
  private readonly StackPanel _separator;
  private C1Icon _icon;
  private bool _showDefaultIcon;
  private bool _isHighlighted;
  private IItemOwner _ownerElement;
  private bool _isDisposed;
  /// <summary>
  /// True while the grid is in separator form; RefreshLayout sets it from the owner's IsSeparator
  /// flag.
  /// </summary>
  private bool _isSingleItem;

  public IconTextItem(IItemOwner ownerElement)
  {
    _ownerElement = ownerElement;
    _element = new GridPanel();
    this.Children.Add(_element);
    // The grid has one row and three columns, added below: 0 for the icon, 1 for text or
    // separator, 2 for the arrow.
    _element.Rows.Add();
    _panel = new StackPanel();
    _panel.Style = new Style(_panel) { Name = "IconPanel" };
    _iconContainer = new StackPanel()
    {
      Style = new Style()
      {
        HorizontalAlignment = Alignment.Center,
        VerticalAlignment = Alignment.Center
      }
    };
    _iconContainer.Children.Add(_panel);
    _element.Columns.Add();
    // RescaleConstantsForDpi rescales this fixed icon column when the DPI changes.
    _element.Columns[0].Width = 22;
    _element[0, 0].Element = _iconContainer;
    _text = new TextElement();
    _element.Columns.Add();
    _arrowContainer = new StackPanel()
    {
      Style = new Style()
      {
        HorizontalAlignment = Alignment.Center,
        VerticalAlignment = Alignment.Center
      }
    };
    C1PathIcon itemStyle = IconLibrary.ArrowRightIcon;
    itemStyle.Size = DefaultSizes.ItemArrowSize;
    _iconElement = IconElement.CreateElement(itemStyle);
    _iconElement.Style = new Style()
    {
      ImageAllowFlip = true
    };
    _arrowContainer.Children.Add(_iconElement);
    _element.Columns.Add();
    _separator = new ColumnPanel()
    {
      Height = 1
    };
    _separator.Style = new Style(_separator)
    {
      Name = "SeparatorLine",
      Padding = Thickness.Empty
    };
    // Starts in text-and-arrow form with _isSingleItem false, so RefreshLayout switches only if
    // the owner is a separator.
    this.CreateSplitButtonItem();
    // The arrow stays hidden until a caller sets IconHidden to false.
    this.IconHidden = true;
  }

  public void Dispose()
  {
    this.Dispose(true);
    GC.SuppressFinalize(this);
  }

  protected virtual void Dispose(bool disposing)
  {
    // Calls after the first do nothing.
    if (_isDisposed)
      return;
    if (disposing)
    {
      _ownerElement = null;
      _iconContainer?.Style.Dispose();
      _iconContainer?.Children.Clear();
      _panel?.Style.Dispose();
      _panel?.Children.Clear();
      _iconElement?.Style.Dispose();
      _arrowContainer?.Style.Dispose();
      _arrowContainer?.Children.Clear();
      // Goes through the Icon setter, so RefreshIcon rebuilds the icon cell from the null icon.
      this.Icon = null;
      this.Style?.Dispose();
    }
    _isDisposed = true;
  }

  /// <summary>
  /// Gets or sets the text displayed on the item's face at run-time.
  /// </summary>
  public string Text
  {
    get => this._text.Text;
    set
    {
      // Equal text skips the layout refresh.
      if (this._text.Text == value)
        return;
      this._text.Text = value;
      this.RefreshLayout();
    }
  }

  /// <summary>
  /// Gets or sets the <see cref="T:C1.Framework.C1Icon" /> to be displayed on the item.
  /// </summary>
  public C1Icon Icon
  {
    get => this._icon;
    set
    {
      if (this._icon == value)
        return;
      if (this._icon is C1BitmapIcon icon1 && icon1.ImageList is ImageList imageList)
        icon1.Source.Dispose();
      this._icon = value;
      this.RefreshIcon();
    }
  }

  /// <summary>
  /// Gets or sets a value indicating whether the item shows the default icon when no icon is provided.
  /// </summary>
  public bool ShowDefaultIcon
  {
    get => this._showDefaultIcon;
    set
    {
      if (this._showDefaultIcon == value)
        return;
      this._showDefaultIcon = value;
      this.RefreshIcon();
    }
  }

  /// <summary>
  /// Gets or sets a value indicating whether the item is highlighted.
  /// </summary>
  public bool IsHighlighted
  {
    get => this._isHighlighted;
    set
    {
      if (this._isHighlighted == value)
        return;
      this._isHighlighted = value;
      // Only a repaint follows, because the highlight does not change layout.
      this.Invalidate();
    }
  }

  /// <summary>
  /// Gets or sets a value indicating whether the arrow icon of the item is hidden.
  /// </summary>
  public bool IconHidden
  {
    // IconHidden is the inverse of the arrow container's visibility.
    get => !this._arrowContainer.Visible;
    set => this._arrowContainer.Visible = !value;
  }

  public IItemOwner GetItem() => this._ownerElement;

  public Element GetElement() => this;

  /// <summary>Occurs when the value of the IsHot property changes.</summary>
  public event EventHandler HotStateChanged;

  private void OnHotStateChanged() => HotStateChanged?.Invoke(this, EventArgs.Empty);

  public override void Layout(System.Drawing.Graphics graphics)
  {
    // Work happens only while the element is marked dirty, and the flag is cleared at the end, so
    // repeated Layout calls are cheap.
    if (this.IsDirty)
    {
      this.RefreshLayout();
      base.Layout(graphics);
      // The separator spans everything right of the icon column, so a grid 200 wide with a 22-wide
      // icon column gives 178. Children are aligned again only for a separator row whose width
      // changed.
      int separatorWidth = this._element.Width - this._element.Columns[0].Width;
      if (this._isSingleItem && separatorWidth != this._separator.Width)
      {
        this._separator.Width = separatorWidth;
        this.AlignChildren(graphics);
      }
      this.SetDirty(false);
    }
  }

  protected override void RescaleConstantsForDpi(int oldDpi, int newDpi)
  {
    base.RescaleConstantsForDpi(oldDpi, newDpi);
    // The separator form keeps 1 px of vertical padding; the split form overwrites it with 4 px
    // and also rescales the arrow column, as in CreateSingleItem and CreateSplitButtonItem.
    this.Style.Padding = this.ScaleToDeviceDPI(new Thickness(0, 1));
    this._separator.Height = this.ScaleToDeviceDPI(1);
    this._element.Columns[0].Width = this.ScaleToDeviceDPI(22);
    if (this._isSingleItem)
      return;
    this.Style.Padding = this.ScaleToDeviceDPI(new Thickness(0, 4));
    this._element.Columns[2].Width = this.ScaleToDeviceDPI(22);
  }

  protected override void OnStateChanged(ElementFlags changes)
  {
    base.OnStateChanged(changes);
    if (this.IsHot == ((changes & ElementFlags.Hot) == ElementFlags.Hot))
      return;
    this.OnHotStateChanged();
  }

  public override void OnMouseEnter(EventArgs e)
  {
    // DateTime ticks are 100 ns, so 1,500,000 ticks is 150 ms. A mouse enter within that time
    // after keyboard navigation in the hosting drop-down is ignored, and the hot item chosen by
    // the keyboard is kept.
    if (this.GetParentOfType(typeof (DropDownElementHost)) is DropDownElementHost dropDownHost && Math.Abs(DateTime.UtcNow.Ticks - dropDownHost.KeyNavigationTicks) < 1500000L)
      return;
    base.OnMouseEnter(e);
  }

  protected override void LayoutChildren(System.Drawing.Graphics graphics)
  {
    base.LayoutChildren(graphics);
    if (this._panel.Children.Count <= 0)
      return;
    // Keeps the icon square: a container 22 wide and 18 high gives an 18 by 18 icon.
    int length = Math.Min(this._iconContainer.Height, this._iconContainer.Width);
    this._panel.Children[0].Size = new Size(length, length);
  }

  protected override void OnClick()
  {
    // Separator rows swallow clicks, so no Click reaches IItemElement.Clicked subscribers.
    if (this._ownerElement.IsSeparator)
      return;
    base.OnClick();
  }

  private void RefreshLayout()
  {
    // The first branch enters separator form and the second leaves it; checking the flag stops a
    // rebuild when the owner's state has not changed.
    if (this._ownerElement.IsSeparator && !this._isSingleItem)
    {
      this._isSingleItem = true;
      this.CreateSingleItem();
    }
    if (this._ownerElement.IsSeparator || !this._isSingleItem)
      return;
    this._isSingleItem = false;
    this.CreateSplitButtonItem();
  }

  private void CreateSingleItem()
  {
    // The previous style is disposed first; both builders do this, so only one item style is alive
    // at a time.
    this.Style?.Dispose();
    this.Style = new Style()
    {
      Padding = new Thickness(0, 1),
      HorizontalAlignment = Alignment.Stretch
    };
    // Column 2 collapses to zero width and the separator takes column 1.
    this._element.Columns[2].Width = 0;
    this._separator.Height = this.ScaleToDeviceDPI(1);
    this._element[0, 1].Element = this._separator;
    this._element[0, 2].Element = null;
  }

  private void CreateSplitButtonItem()
  {
    this.Style?.Dispose();
    this.Style = new Style(this)
    {
      Name = "Item",
      Padding = new Thickness(0, 4),
      HorizontalAlignment = Alignment.Stretch
    };
    this._element.Columns[1].Width = -1;
    this._element.Columns[2].Width = this.ScaleToDeviceDPI(22);
    // Text goes back to column 1 and the arrow to column 2, whose width is set to the DPI-scaled
    // 22 again.
    this._element[0, 1].Element = this._text;
    this._element[0, 2].Element = this._arrowContainer;
  }

  public void ApplyStyles(SplitButtonStyles styles)
  {
    // Only margins and corners come from the theme; padding and alignment stay as the layout
    // builders set them.
    this.Style.Margins = styles.Item.Margins;
    this.Style.Corners = styles.Item.Corners;
  }

  private void RefreshIcon()
  {
    // Old icon elements are disposed each time, so the cell holds at most one icon.
    ElementExtensions.DisposeChildren(_panel);
    var icon = this.Icon;
    if (icon != null)
    {
      if (icon is C1BitmapIcon icon1 && icon1.ImageList is ImageList imageList)
      {
        // An ImageIndex above -1 wins; otherwise the image is looked up by ImageKey.
        if (icon1.ImageIndex > -1)
          icon1.Source = imageList.Images[icon1.ImageIndex];
        else
          icon1.Source = imageList.Images[icon1.ImageKey];
      }

      var element = IconElement.CreateElement(this.Icon);
      // If no element can be created from the icon, the cell stays empty and the default icon is
      // not used.
      if (element != null)
      {
        this._panel.Children.Add(element);
        return;
      }
    }
    else
    {
      // The check mark appears only when no icon is set and ShowDefaultIcon is true.
      if (!this.ShowDefaultIcon)
        return;
      C1Icon c1Icon = IconLibrary.CheckMarkIcon;
      c1Icon.Size = DefaultSizes.ItemIconSize;
      this._panel.Children.Add(IconElement.CreateElement(c1Icon));
    }
  }

  bool IItemElement.Enabled
  {
    get => this.Enabled;
    set => this.Enabled = value;
  }

  bool IItemElement.Visible
  {
    get => this.Visible;
    set => this.Visible = value;
  }

  bool IItemElement.IsHot => this.IsHot;

  /// <summary>
  /// Item clicks are the element's own Click events, and OnClick suppresses those for separators.
  /// </summary>
  event EventHandler IItemElement.Clicked
  {
    add => this.Click += value;
    remove => this.Click -= value;
  }
}
