/*
 * Defines three ribbon elements: the quick access toolbar container (XRibbonQat), a radio button
 * item, and a separator. Each element picks its style and size in ApplyStyle or ApplyStyleSet from
 * where it is hosted, such as the toolbar, a group, a menu or the status bar, and converts logical
 * style constants to device pixels through LogicalToDeviceUnits. XRibbonQat keeps a shown flag
 * that switches its styling between an outer layout with indent cells and the BottomQat style.
 * When that flag changes, it closes the toolbar drop-down, updates the minimized layout and
 * notifies the owning RibbonQat. RadioButtonItem colours its radio circle and mark by state in
 * UpdateStyle. Each class redraws its parent when its hot state flips.
 */
using System.Windows.Forms;
using System.Drawing;
using System.Collections;
using C1.Win.Ribbon;
namespace C1.Win.Ribbon
{
  /// <summary>
  /// Hidden from editor completion lists; the toolbar element can never be dragged and never
  /// accepts drops.
  /// </summary>
  [System.ComponentModel.EditorBrowsableAttribute(System.ComponentModel.EditorBrowsableState.Never)]
  public class XRibbonQat
    : XRibbonElement
  {
    /// <summary>
    /// Backing flag for IsQatShown; ApplyStyle reads it to choose between the outer and the bottom
    /// layout.
    /// </summary>
    private bool qatShown;

    internal XRibbonQat(IRibbonItem maOwner) : 
      base(maOwner)
    {
      // Starts invisible, so RefreshChildren and the design-mode HitTest do nothing until the
      // element is made visible.
      base.Visible = false;
    }

    public override bool IsDraggable
    {
      get
      {
        return false;
      }
    }

    internal bool IsQatShown
    {
      get
      {
        return qatShown;
      }
      set
      {
        qatShown = value;
      }
    }

    /// <summary>
    /// Does nothing when the value is unchanged. While the ribbon is initializing it only stores
    /// the flag, skipping drop-down, layout and notification work.
    /// </summary>
    internal void SetQatShown(bool value)
    {
      if (IsQatShown != value)
      {
        if (RibbonItem.Initializing)
        {
          IsQatShown = value;
          return;
        }
        // The drop-down is closed before the flag changes.
        RibbonRootPanel.CloseQatDropDown();
        IsQatShown = value;
        // The minimized state is only updated when the root panel is expanded.
        if (RibbonRootPanel.IsExpanded)
        {
          RibbonRootPanel.UpdateMinimizedState(false, false);
        }
        NotifyQatChanged();
      }
    }

    /// <summary>
    /// Refreshes only children that are XRibbonElement instances, and only while this element is
    /// visible.
    /// </summary>
    internal void RefreshChildren()
    {
      if (base.Visible)
      {
        foreach (object child in (ArrayList)Children)
        {
          object element = child is XRibbonElement ? child : null;
          if (element != null)
          {
            ((XRibbonElement)element).Refresh();
          }
        }
      }
    }

    public override bool CanAcceptDrop(XRibbonElement xElement)
    {
      return false;
    }

    /// <summary>
    /// Outside design mode the base hit test is used. In design mode the point is moved into this
    /// element's coordinates: with Bounds at (10,5), the point (30,12) becomes (20,7).
    /// </summary>
    public override C1.Framework.Element HitTest(Point pt)
    {
      if (!DesignMode)
      {
        return base.HitTest(pt);
      }
      if (!base.Visible)
      {
        return null;
      }
      pt.Offset(-Bounds.X, -Bounds.Y);
      // Children are walked from last to first, so the most recently added matching child wins.
      // Only XRibbonElement children are tested.
      int count = Children.Count;
      while (--count >= 0)
      {
        C1.Framework.Element element = Children[count];
        if (element is XRibbonElement)
        {
          C1.Framework.Element element2 = element.HitTest(pt);
          if (element2 != null)
          {
            return element2;
          }
        }
      }
      return null;
    }

    /// <summary>
    /// Height always comes from QatItemHeight in device units. The indent cells and the outer style
    /// are only set up while IsQatShown is false.
    /// </summary>
    internal override void ApplyStyle(XStyleSet styleSet)
    {
      RibbonStyle ribbonStyle = styleSet.CurrentRibbonStyle;
      RibbonLayoutPanel layoutPanel = RibbonRootPanel;
      Height = RibbonRootPanel.Ribbon.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.QatItemHeight]);
      if (!IsQatShown)
      {
        base.Style = styleSet[XQatStyles.QatOuter];
        C1.Framework.Style style = styleSet[XQatStyles.QatLeftRightCell];
        // Height -1 leaves the indent cells' height unset; only their width is fixed.
        Size size = new Size(RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.QatIndent]), -1);
        C1.Framework.RowPanel rowPanel = layoutPanel.QatIndentRight;
        rowPanel.Size = size;
        rowPanel.Style = style;
        rowPanel = layoutPanel.QatIndentLeft;
        if (layoutPanel.ShowsTitleBar)
        {
          // With a title bar, the left indent gets half the right indent's width, using integer
          // division: a scaled indent of 7 gives 7 on the right and 3 on the left.
          size.Width /= 2;
        }
        // The left indent is hidden when there is neither a title bar nor a visible form icon row.
        if (!layoutPanel.ShowsTitleBar && !layoutPanel.FormIconRow.Visible)
        {
          rowPanel.Visible = false;
        }
        else
        {
          rowPanel.Size = size;
          rowPanel.Visible = true;
          rowPanel.Style = style;
        }
      }
      else
      {
        base.Style = styleSet[XQatStyles.BottomQat];
      }
      // The base styling runs last, after Style and Height are set.
      base.ApplyStyle(styleSet);
    }

    protected override void OnStateChanged(C1.Framework.Element.ElementFlags oldFlags)
    {
      base.OnStateChanged(oldFlags);
      // Redraws the parent only when IsHot differs from the 512 bit of the old flags.
      if (IsHot ^ (((int)oldFlags & 512) == 512))
      {
        InvalidateParent();
      }
    }

    /// <summary>
    /// Notifies only when the owning item is a RibbonQat; other owners are ignored.
    /// </summary>
    internal void NotifyQatChanged()
    {
      RibbonQat ribbonQat = RibbonItem as RibbonQat;
      if (ribbonQat != null)
      {
        ribbonQat.OnQatPositionChanged();
      }
    }
  }
}

/// <summary>
/// Toggle button item that shows a radio circle with an inner mark in front of its check button's
/// content.
/// </summary>
internal class RadioButtonItem
  : XRibbonToggleButton
{
  private C1.Framework.RowPanel radioPanel;
  private C1.Framework.Element radioMark;

  internal RadioButtonItem(IRibbonItem maOwner) : 
    base(maOwner)
  {
    radioPanel = new C1.Framework.RowPanel();
    radioMark = new C1.Framework.Element();
    radioPanel.Children.Add(radioMark);
    // Inserting at index 0 puts the radio panel before the check button's existing children.
    CheckButton.Children.Insert(0, radioPanel);
  }

  internal override bool SupportsTextWrap()
  {
    return false;
  }

  internal override bool ShowsIcon
  {
    get
    {
      return true;
    }
  }

  /// <summary>
  /// First removes any tooltip this method set on an earlier call, so it does not outlive the
  /// sizing that caused it. Text is hidden only when the sizing includes SmallToCG, the item has a
  /// custom icon and SupportedGroupSizings is 0. In that case an empty tooltip is filled with the
  /// text minus mnemonics and marked, so a tooltip set by the user is never replaced or cleared.
  /// Always returns true.
  /// </summary>
  internal override bool ApplyGroupSizing(GroupSizing sizing, XStyleSet styleSet)
  {
    if (IsTooltipByGroupSizing)
    {
      ToolTip = string.Empty;
      IsTooltipByGroupSizing = false;
    }
    if ((sizing & GroupSizing.SmallToCG) == 0 || !HasCustomIcon || SupportedGroupSizings != 0)
    {
      _textElement.Visible = true;
    }
    else
    {
      _textElement.Visible = false;
      if (ToolTip.Length == 0)
      {
        ToolTip = UiHelper.RemoveMnemonics(Text);
        IsTooltipByGroupSizing = true;
      }
    }
    return true;
  }

  /// <summary>
  /// Returns true for the style names it handles and false for all others. The text colours are
  /// passed through RaiseUpdatingItemStyle, so event handlers can change e.ForeColor before it is
  /// copied into the style.
  /// </summary>
  protected override bool UpdateStyle(C1.Framework.DynamicStyle style, C1.Framework.Element element)
  {
    UpdatingItemStyleEventArgs e = new UpdatingItemStyleEventArgs(RibbonItem as RibbonItem)
    {
      IsEnabled = IsEnabled
    };
    RibbonStyle ribbonStyle = ((XStyleSet)style.Owner).CurrentRibbonStyle;
    StyleColorSet colorSet = ribbonStyle.ColorSet;
    switch (style.Name)
    {
      case "ButtonImage":
      case "ButtonImageFlip":
      case "InnerButtonImage":
      case "InnerButtonImageFlip":
        style.ForeColor = colorSet[StyleColor.Text];
        return true;
      // The mark brush is only set while checked, with priority disabled, then pressed, then hot,
      // then normal. An unchecked mark keeps whatever brush it already has.
      case "RadioInnerImage":
        if (CheckButton.Checked)
        {
          if (!CheckButton.IsEnabled)
          {
            style.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.RadioMarkDisabled);
          }
          else if (CheckButton.IsPressed)
          {
            style.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.RadioMarkPressed);
          }
          else if (CheckButton.IsHot)
          {
            style.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.RadioMarkHot);
          }
          else
          {
            style.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.RadioMark);
          }
        }
        return true;
      case "QatButtonImage":
      case "QatButtonImageFlip":
        // Icons inside the toolbar use the active title text colour; elsewhere the colour depends
        // on whether the item is in the form caption.
        if (IsHostedInQAT)
        {
          style.ForeColor = colorSet[StyleColor.FormActiveTitleText];
        }
        else
        {
          style.ForeColor = colorSet[IsShownInFormCaption ? StyleColor.AppMenuGalleryText : StyleColor.RibbonGroupButtonText];
        }
        return true;
      // The outer circle gets a 1-logical-pixel border. Its state comes from this item rather than
      // from CheckButton, with the same priority order as the mark.
      case "RadioButtonImage":
        style.Border = (C1.Framework.Thickness)RibbonItem.LogicalToDeviceUnits(1);
        if (!IsEnabled)
        {
          style.BorderBrush = colorSet.GetBrush(StyleColor.CheckBoxDisabledBorder);
          style.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.CheckBoxDisabled);
        }
        else if (base.IsPressed)
        {
          style.BorderBrush = colorSet.GetBrush(StyleColor.CheckBoxHotBorder);
          style.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.CheckBoxPressed);
        }
        else if (base.IsHot)
        {
          style.BorderBrush = colorSet.GetBrush(StyleColor.CheckBoxHotBorder);
          style.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.CheckBoxHot);
        }
        else
        {
          style.BorderBrush = colorSet.GetBrush(StyleColor.CheckBoxBorder);
          style.BackBrushProvider = ribbonStyle.BrushSet.CreateProvider(StyleBrush.CheckBox);
        }
        return true;
      // Handled with no changes, so the small button style keeps its defaults.
      case "SmallButton":
        return true;
      case "NormalText":
        if (!IsEnabled)
        {
          e.ForeColor = colorSet[StyleColor.DisabledText];
        }
        else
        {
          e.ForeColor = colorSet[StyleColor.Text];
        }
        RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
        style.ForeColor = e.ForeColor;
        return true;
      case "ConfigText":
        e.ForeColor = colorSet[IsEnabled ? StyleColor.DefaultText : StyleColor.DisabledText];
        RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
        style.ForeColor = e.ForeColor;
        return true;
      // Form caption colours take precedence over toolbar colours, and both take precedence over
      // group colours.
      case "QatText":
        if (IsShownInFormCaption)
        {
          e.ForeColor = colorSet[IsEnabled ? StyleColor.AppMenuGalleryText : StyleColor.AppMenuGalleryDisabledText];
        }
        else if (IsHostedInQAT)
        {
          e.ForeColor = colorSet[IsEnabled ? StyleColor.QatActiveButtonText : StyleColor.QatActiveButtonDisabled];
        }
        else
        {
          e.ForeColor = colorSet[IsEnabled ? StyleColor.RibbonGroupButtonText : StyleColor.RibbonGroupButtonDisabledText];
        }
        RibbonItem.RibbonControl.RaiseUpdatingItemStyle(e);
        style.ForeColor = e.ForeColor;
        return true;
      default:
        return false;
    }
  }

  /// <summary>
  /// The radio parts are sized before any host check, so they are set even when the method returns
  /// early. Layout cases are tried in order and the first match returns.
  /// </summary>
  internal override void ApplyStyleSet(XStyleSet styleSet)
  {
    RibbonStyle ribbonStyle = styleSet.CurrentRibbonStyle;
    Style = styleSet[XCommonStyles.SpreadContents];
    // The pressed state is cleared each time a style set is applied.
    _button.IsPressed = false;
    radioPanel.Style = styleSet[XElementStyles.RadioButtonImage];
    // Panel size is the scaled CheckBoxSize plus the style margins: a scaled size of 21 with
    // margins 2 wide gives a width of 23. The mark is sized the same way from RadioMarkSize.
    radioPanel.Width = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.CheckBoxSize]) + radioPanel.Style.Margins.Width;
    radioPanel.Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.CheckBoxSize]) + radioPanel.Style.Margins.Height;
    radioMark.Style = styleSet[XElementStyles.RadioInnerImage];
    radioMark.Width = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.RadioMarkSize]) + radioMark.Style.Margins.Width;
    radioMark.Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.RadioMarkSize]) + radioMark.Style.Margins.Height;
    AutoWidth = true;
    // A hidden item outside the status bar collapses to zero width and gets no host styling.
    if (IsHidden && !IsInStatusBar)
    {
      Width = 0;
      return;
    }
    if (IsInQuickAccessToolBar)
    {
      UpdateImages(ribbonStyle, StyleImagePalette.FormItem);
      _iconElement.Style = styleSet[FlipImageSetting ? XQatStyles.QatButtonImageFlip : XQatStyles.QatButtonImage];
      _textElement.Style = styleSet[XQatStyles.QatText];
      RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement)
      {
        IsHostedInToolBar = true
      });
      _textElement.Height = _textElement.Style.InflateHeight(styleSet.TextRowHeight);
      Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.QatItemHeight]);
      Button.Style = styleSet[XElementStyles.SmallButton];
      ApplySmallIconSize();
      return;
    }
    if (IsInMoreMenu)
    {
      UpdateImages(ribbonStyle, StyleImagePalette.RibbonItem);
      _textElement.Style = styleSet[XCommonStyles.NormalText];
      RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement)
      {
        IsHostedInGroup = true
      });
      _iconElement.Style = styleSet[FlipImageSetting ? XCommonStyles.InnerButtonImageFlip : XCommonStyles.InnerButtonImage];
      Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.SmallItemHeight]);
      _textElement.Height = _textElement.Style.InflateHeight(styleSet.TextRowHeight);
      Button.Style = styleSet[XElementStyles.SmallButton];
      ApplySmallIconSize();
      return;
    }
    if (IsInGroup || IsInToolBar)
    {
      // Hidden items in a group or toolbar, except in the config toolbar, fill the content area
      // height and use the medium icon size.
      if (!IsInConfigToolBar && IsHidden)
      {
        UpdateImages(ribbonStyle, StyleImagePalette.RibbonItem);
        _textElement.Style = styleSet[XCommonStyles.NormalText];
        RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement)
        {
          IsHostedInGroup = IsInGroup,
          IsHostedInToolBar = IsInToolBar
        });
        _iconElement.Style = styleSet[FlipImageSetting ? XCommonStyles.InnerButtonImageFlip : XCommonStyles.InnerButtonImage];
        Height = styleSet.ContentAreaHeight;
        _textElement.Height = _textElement.Style.InflateHeight(styleSet.TextRowHeight);
        Button.Style = styleSet[XElementStyles.SmallButton];
        ApplyMediumIconSize();
        return;
      }
    }
    // Only visible group or toolbar items, or items in the config toolbar, reach this branch,
    // because the hidden case above has already returned. The config toolbar uses form-item images
    // and ConfigText.
    if (IsInGroup || IsInToolBar)
    {
      if (IsInConfigToolBar)
      {
        UpdateImages(ribbonStyle, StyleImagePalette.FormItem);
        _textElement.Style = styleSet[XCommonStyles.ConfigText];
      }
      else
      {
        UpdateImages(ribbonStyle, StyleImagePalette.RibbonItem);
        _textElement.Style = styleSet[XCommonStyles.NormalText];
      }
      RibbonItem.RibbonControl.RaiseUpdatingItemFont(new UpdatingItemFontEventArgs(RibbonItem as RibbonItem, _textElement)
      {
        IsHostedInToolBar = IsInToolBar,
        IsHostedInGroup = IsInGroup
      });
      _iconElement.Style = styleSet[FlipImageSetting ? XCommonStyles.InnerButtonImageFlip : XCommonStyles.InnerButtonImage];
      Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.SmallItemHeight]);
      _textElement.Height = _textElement.Style.InflateHeight(styleSet.TextRowHeight);
      Button.Style = styleSet[XElementStyles.SmallButton];
      ApplySmallIconSize();
    }
    else
    {
      // Items in no known host keep only the common styling. Items hosted in the toolbar show text
      // only, with the icon hidden.
      if (!IsHostedInQAT)
      {
        return;
      }
      _iconElement.Visible = false;
      _textElement.Style = styleSet[XQatStyles.QatText];
      _textElement.Height = _textElement.Style.InflateHeight(styleSet.TextRowHeight);
      Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.QatItemHeight]);
      Button.Style = styleSet[XElementStyles.SmallButton];
    }
  }
}

/// <summary>
/// Non-interactive divider; it becomes hit-testable only in the layouts that enable it in
/// ApplyStyle, or in design mode.
/// </summary>
internal class SeparatorItem
  : XRibbonElement
{
  /// <summary>
  /// Independent of IsHidden. In a group it switches to the hidden separator style 1 pixel wide; in
  /// the toolbar, tool bar and status bar it gives zero width.
  /// </summary>
  private bool separatorHidden;

  internal SeparatorItem(IRibbonItem maOwner) : 
    base(maOwner)
  {
    base.HitTestable = false;
  }

  public override bool CanBeAddedToQat
  {
    get
    {
      return true;
    }
  }

  protected override System.Windows.Forms.AccessibleRole AccRole
  {
    get
    {
      return System.Windows.Forms.AccessibleRole.Separator;
    }
  }

  /// <summary>
  /// Clears the hot state whenever the value actually changes.
  /// </summary>
  internal void SetSeparatorHidden(bool value)
  {
    if (separatorHidden != value)
    {
      separatorHidden = value;
      ClearHotState();
    }
  }

  /// <summary>
  /// Host checks run in order and the first match returns. When no host matches, Style and Size are
  /// left unchanged.
  /// </summary>
  internal override void ApplyStyle(XStyleSet styleSet)
  {
    if (DesignMode)
    {
      base.HitTestable = true;
    }
    RibbonStyle ribbonStyle = styleSet.CurrentRibbonStyle;
    C1.Framework.Style style;
    Size size = default(Size);
    if (IsInMoreMenu)
    {
      if (IsMenuItemLayout)
      {
        // Drops any children built for the menu-item layout before using the plain separator
        // style.
        Children.Clear();
        IsMenuItemLayout = false;
      }
      Style = styleSet[XGroupStyles.HiddenItemSeparator];
      Height = RibbonItem.LogicalToDeviceUnits(1);
      return;
    }
    if (IsInGroup)
    {
      RibbonGroup ribbonGroup = RibbonItem.Owner as RibbonGroup;
      // Height matches the owning group's content panel. When the owner is not a RibbonGroup, it
      // falls back to LargeItemHeight.
      size.Height = ribbonGroup != null ? ribbonGroup.XRibbonGroup.ContentPanel.Height : RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.LargeItemHeight]);
      if (!separatorHidden && !IsHidden)
      {
        style = styleSet[XGroupStyles.GroupItemSeparator];
        // Visible width is ItemSeparatorWidth in device units, widened by the style through
        // InflateWidth.
        size.Width = style.InflateWidth(RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.ItemSeparatorWidth]));
      }
      else
      {
        style = styleSet[XGroupStyles.HiddenItemSeparator];
        size.Width = RibbonItem.LogicalToDeviceUnits(1);
      }
      Style = style;
      Size = size;
      base.HitTestable = true;
      return;
    }
    if (IsInRibbonMenu)
    {
      Style = styleSet[XAppMenuStyles.ListItemSeparator];
      Height = Style.InflateHeight(RibbonItem.LogicalToDeviceUnits(1));
      return;
    }
    if (IsHostedInQAT || IsInQuickAccessToolBar)
    {
      style = styleSet[XQatStyles.Separator];
      Style = style;
      size.Width = separatorHidden ? 0 : style.InflateWidth(RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.ItemSeparatorWidth]));
      size.Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.QatItemHeight]);
      Size = size;
      base.HitTestable = true;
      return;
    }
    if (IsInToolBar)
    {
      style = styleSet[XCommonStyles.ToolBarSeparator];
      Style = style;
      size.Width = separatorHidden ? 0 : style.InflateWidth(RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.ItemSeparatorWidth]));
      size.Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.SmallItemHeight]);
      Size = size;
      base.HitTestable = true;
      return;
    }
    // Status bar separators are sized here but never set HitTestable, so outside design mode they
    // stay non-hit-testable.
    if (IsStatusBarItem)
    {
      style = styleSet[XStatusBarStyles.ItemSeparator];
      Style = style;
      size.Width = separatorHidden ? 0 : style.InflateWidth(RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.StatusBarSeparatorWidth]));
      size.Height = RibbonItem.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.StatusBarHeight]);
      Size = size;
      return;
    }
    if (IsInAppMenu)
    {
      Style = styleSet[XAppMenuStyles.AppMenuItemSeparator];
      Height = RibbonItem.LogicalToDeviceUnits(1);
      return;
    }
    if (IsInBackstageView)
    {
      Style = styleSet[XBackStageViewStyles.ItemSeparator];
      Height = RibbonItem.LogicalToDeviceUnits(1);
      return;
    }
    if (InApplicationMenuMoreSubItems)
    {
      Style = styleSet[XMenuStyles.LargeItemSeparator];
      // Menu separators are 3 logical pixels tall, against 1 for the application menu and
      // backstage view.
      Height = RibbonItem.LogicalToDeviceUnits(3);
      return;
    }
    // Under the @as flag, separators shown outside a menu use the drop-down panel style and others
    // use the menu style.
    if (@as)
    {
      if (IsMenuItemLayout)
      {
        Children.Clear();
        IsMenuItemLayout = false;
      }
      if (IsInPopupOutsideMenu)
      {
        style = styleSet[XDropDownStyles.PanelSeparator];
        Style = style;
        Height = RibbonItem.LogicalToDeviceUnits(3);
        return;
      }
      style = styleSet[XMenuStyles.ItemSeparator];
      Style = style;
      Height = RibbonItem.LogicalToDeviceUnits(3);
      return;
    }
  }

  /// <summary>
  /// Redraws the parent only when IsHot differs from the 512 bit of the old flags.
  /// </summary>
  protected override void OnStateChanged(C1.Framework.Element.ElementFlags oldFlags)
  {
    base.OnStateChanged(oldFlags);
    if (IsHot ^ (((int)oldFlags & 512) == 512))
    {
      InvalidateParent();
    }
  }

  /// <summary>
  /// Base handling runs only when the separator is enabled and hot. A right button press is
  /// forwarded to OnMouseDownRClick in every case.
  /// </summary>
  public override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
  {
    if (IsEnabled && IsHot)
    {
      base.OnMouseDown(e);
    }
    if (e.Button == System.Windows.Forms.MouseButtons.Right)
    {
      OnMouseDownRClick(e);
    }
  }

  /// <summary>
  /// When disabled, the nearest enabled parent is made hot instead. The first release on a non-hot
  /// separator only makes it hot, and only a release while already hot reaches the base handler.
  /// Right button processing always follows.
  /// </summary>
  public override void OnMouseUp(System.Windows.Forms.MouseEventArgs e)
  {
    if (!IsEnabled)
    {
      C1.Framework.Element element = RibbonUtil.FindEnabledParent(this);
      if (element != null)
      {
        element.IsHot = true;
      }
    }
    else if (!IsHot)
    {
      IsHot = true;
    }
    else
    {
      base.OnMouseUp(e);
    }
    if (e.Button == System.Windows.Forms.MouseButtons.Right)
    {
      ProcessRightButtonUp(e);
    }
  }
}
