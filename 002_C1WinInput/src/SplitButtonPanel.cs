/*
 * Draws a split button: the main area, a drop-down button docked right with a down arrow, and a
 * one-pixel element docked right as the divider. ApplyStyle splits the theme's corners so the
 * content keeps the left ones and the drop-down the right ones, and it builds one style per state.
 * GetActualStyle picks a state separately for the main part and the drop-down, and UpdateStyle
 * fits borders and brushes so both parts form one outline. Clicking the drop-down raises
 * DropDownClick, and while IsDroppedDown is set every enabled part draws as pressed.
 */
using System;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input.Styles;
using C1.Win.Themes;

internal class SplitButtonPanel :
  InputEditorPanel,
  ElementBase,
  IPressableElement,
  IImageTextContent,
  IDisposableElement,
  IDisposable
{
  private readonly SplitButtonPanel.DropDownButtonElement _dropDownButtonElement;
  private readonly Element _splitButtonElement;
  /// <summary>
  /// Controls the pressed look for all parts; a change only triggers a repaint.
  /// </summary>
  private bool _isDroppedDown;

  public SplitButtonPanel()
  {
    C1Icon c1Icon = IconLibrary.ArrowDownIcon;
    c1Icon.Size = DefaultSizes.DropDownArrowSize;
    this._dropDownButtonElement = new SplitButtonPanel.DropDownButtonElement();
    // Subscribed here, removed in Dispose and forwarded as DropDownClick.
    this._dropDownButtonElement.Click += new EventHandler(this.DropDownButtonClick);
    this._dropDownButtonElement.Children.Add(IconElement.CreateElement(c1Icon));
    this.AddChild(this._dropDownButtonElement, DockStyle.Right);
    this._splitButtonElement = new Element();
    // The divider's width is one pixel, scaled for the DPI at construction.
    this._splitButtonElement.Width = this.ScaleToDeviceDPI(1);
    this.AddChild(this._splitButtonElement, DockStyle.Right);
  }

  protected override void Dispose(bool disposing)
  {
    if (this.IsDisposed)
      return;
    if (disposing)
    {
      this._splitButtonElement.Style?.Dispose();
      this._dropDownButtonElement.Style?.Dispose();
      // Unhooks the handler before the drop-down's children are disposed.
      this._dropDownButtonElement.Click -= new EventHandler(this.DropDownButtonClick);
      ElementExtensions.DisposeChildren(this._dropDownButtonElement);
    }
    base.Dispose(disposing);
  }

  public override void ApplyStyle(BaseStyle style)
  {
    base.ApplyStyle(style);
    // Expects SplitButtonStyles; any other style type gives null here.
    SplitButtonStyles splitButtonStyles = (object) style as SplitButtonStyles;
    Corners corners = splitButtonStyles.Corners;
    Style.Name = "Button";
    Style.Font = splitButtonStyles.Font;
    Style.Border = splitButtonStyles.Border;
    Style.Corners = corners;
    ScaleToDeviceDPI(Style);
    if (this.PanelStyle == null)
      this.PanelStyle = new Style(this);
    this.PanelStyle.Name = "ButtonContent";
    this.PanelStyle.Padding = splitButtonStyles.Padding;
    this.PanelStyle.Margins = splitButtonStyles.Margins;
    // Example: theme corners of 4 on every side give content (4, 0, 4, 0) and drop-down (0, 4, 0,
    // 4), so only the outer corners are rounded.
    this.PanelStyle.Corners = new Corners(corners.LeftTop, 0, corners.LeftBottom, 0);
    ScaleToDeviceDPI(this.PanelStyle);
    if (this._splitButtonElement.Style == null)
      this._splitButtonElement.Style = new Style(this);
    this._splitButtonElement.Style.Name = "Separator";
    // The divider has left, top and bottom borders; UpdateStyle zeroes the drop-down's left
    // border, so this is the only line between the parts.
    this._splitButtonElement.Style.Border = new Thickness(1, 1, 0, 1);
    ScaleToDeviceDPI(this._splitButtonElement.Style);
    if (this._dropDownButtonElement.Style == null)
      this._dropDownButtonElement.Style = new Style(this._dropDownButtonElement);
    this._dropDownButtonElement.Style.Name = "DropDownButton";
    this._dropDownButtonElement.Style.Corners = new Corners(0, corners.RightTop, 0, corners.RightBottom);
    this._dropDownButtonElement.Style.HorizontalAlignment = Alignment.Center;
    this._dropDownButtonElement.Style.VerticalAlignment = Alignment.Center;
    this._dropDownButtonElement.Style.Padding = new Thickness(4, 0, 3, 0);
    ScaleToDeviceDPI(this._dropDownButtonElement.Style);
    Style defaultStyle = CreateStyle("Default");
    splitButtonStyles.Default.ApplyToStyle(defaultStyle);
    defaultStyle.Border = splitButtonStyles.Border;
    ScaleToDeviceDPI(defaultStyle);
    Style hotStyle = CreateStyle("Hot");
    splitButtonStyles.Hot.ApplyToStyle(CreateStyle("Hot"));
    hotStyle.Border = splitButtonStyles.Border;
    ScaleToDeviceDPI(hotStyle);
    Style pressedStyle = CreateStyle("Pressed");
    splitButtonStyles.Pressed.ApplyToStyle(CreateStyle("Pressed"));
    pressedStyle.Border = splitButtonStyles.Border;
    ScaleToDeviceDPI(pressedStyle);
    Style hotPressedStyle = CreateStyle("HotPressed");
    splitButtonStyles.HotPressed.ApplyToStyle(CreateStyle("HotPressed"));
    hotPressedStyle.Border = splitButtonStyles.Border;
    ScaleToDeviceDPI(hotPressedStyle);
    Style disabledStyle = CreateStyle("Disabled");
    splitButtonStyles.Disabled.ApplyToStyle(CreateStyle("Disabled"));
    disabledStyle.Border = splitButtonStyles.Border;
    ScaleToDeviceDPI(disabledStyle);
    // IsDefault is the Default look with the border inset from the button style and the hot border
    // color; it marks a focused button that is not hot or pressed.
    Style isDefaultStyle = CreateStyle("IsDefault");
    splitButtonStyles.Default.ApplyToStyle(isDefaultStyle);
    ScaleToDeviceDPI(isDefaultStyle);
    isDefaultStyle.Border = this.GetBorderInset(Style);
    isDefaultStyle.BorderColor = hotStyle.BorderColor;
    this.ApplyFocusedStyle(style);
  }

  protected override Style GetActualStyle(string id)
  {
    if (!this.IsEnabled)
      return GetStyle("Disabled");
    // The dropped-down state overrides hover and press on every part; only the disabled state
    // outranks it.
    if (this.IsDroppedDown)
      return GetStyle("Pressed");
    // && binds tighter than ||, so Button always checks its own state, but ButtonContent does so
    // only when the drop-down part is not hot; otherwise it falls to Default.
    if (id == "Button" || id == "ButtonContent" && !this._dropDownButtonElement.IsHot)
    {
      if (this.IsPressed)
        return GetStyle(this.IsHot ? "HotPressed" : "Pressed");
      if (this.IsHot)
        return GetStyle("Hot");
      if (this.FocusRectVisible)
        return GetStyle("IsDefault");
    }
    if (id == "DropDownButton")
    {
      if (this._dropDownButtonElement.IsPressed)
        return GetStyle(this._dropDownButtonElement.IsHot ? "HotPressed" : "Pressed");
      if (this._dropDownButtonElement.IsHot)
        return GetStyle("Hot");
      // The drop-down shows IsDefault only when the main button is neither hot nor pressed.
      if (this.FocusRectVisible && !this.IsHot && !this.IsPressed)
        return GetStyle("IsDefault");
    }
    return GetStyle("Default");
  }

  protected override bool UpdateStyle(DynamicStyle style, Element element)
  {
    Style focusedBorderStyle = GetStyle("FocusedBorder");
    Style actualStyle = this.GetActualStyle(style.Name);
    if (style.Name == "Button")
    {
      style.BackBrushProvider = actualStyle.BackBrushProvider;
      style.BackImage = this.HostControl?.BackgroundImage;
      // With a focus rectangle, the outer border comes from FocusedBorder instead of the state
      // style.
      Style borderStyle = this.ShowFocusRectangle ? focusedBorderStyle : actualStyle;
      style.Border = borderStyle.Border;
      style.BorderBrush = borderStyle.BorderBrush;
      return true;
    }
    if (style.Name == "Separator")
    {
      // The divider's border width comes from its own resolved style, which is Default unless
      // disabled or dropped down. Its colors follow the main button; with focus, the left edge
      // keeps the button color and top and bottom use the focus color.
      Style actualStyle1 = this.GetActualStyle("Button");
      style.Border = actualStyle.Border;
      if (this.ShowFocusRectangle)
      {
        style.BorderLeft = actualStyle1.BorderBrush;
        style.BorderTop = focusedBorderStyle.BorderBrush;
        style.BorderBottom = focusedBorderStyle.BorderBrush;
      }
      else
        style.BorderBrush = actualStyle1.BorderBrush;
      return true;
    }
    if (style.Name == "ButtonContent")
    {
      style.ForeColor = actualStyle.ForeColor;
      return true;
    }
    if (style.Name == "DropDownButton")
    {
      style.BackBrushProvider = actualStyle.BackBrushProvider;
      style.ForeColor = actualStyle.ForeColor;
      Style actualStyle1 = this.GetActualStyle("Button");
      Thickness border = actualStyle1.Border;
      if (this.ShowFocusRectangle)
        style.BorderBrush = focusedBorderStyle.BorderBrush;
      else
      {
        // When unfocused, the Default border is subtracted on top, bottom and right: a state
        // border of 2 and a Default border of 1 leave 1. Left is then zeroed because the divider
        // draws that edge.
        Thickness thickness = this.GetStyle("Default").Border;
        border.Top -= thickness.Top;
        border.Bottom -= thickness.Bottom;
        border.Right -= thickness.Right;
        style.BorderBrush = actualStyle1.BorderBrush;
      }
      border.Left = 0;
      style.Border = border;
      return true;
    }
    return base.UpdateStyle(style, element);
  }

  public Element GetElement() => this;

  /// <summary>Gets or sets a value indicating whether the drop-down is visible.</summary>
  public bool IsDroppedDown
  {
    get => this._isDroppedDown;
    set
    {
      if (this._isDroppedDown == value)
        return;
      this._isDroppedDown = value;
      this.Invalidate();
    }
  }

  /// <summary>Occurs when the drop-down button is clicked.</summary>
  public event EventHandler DropDownClick;

  protected void OnDropDownClick()
  {
    DropDownClick?.Invoke(this, EventArgs.Empty);
  }

  private void DropDownButtonClick(object sender, EventArgs e) => this.OnDropDownClick();

  internal SplitButtonPanel.DropDownButtonElement DropDownButton => this._dropDownButtonElement;

  /// <summary>
  /// These explicit interface members forward to the base element's state.
  /// </summary>
  bool IPressableElement.IsPressed
  {
    get => base.IsPressed;
    set => base.IsPressed = value;
  }

  bool IPressableElement.IsHot
  {
    get => base.IsHot;
    set => base.IsHot = value;
  }

  void IPressableElement.Invalidate() => Invalidate();

  internal class DropDownButtonElement : ButtonElementBase
  {
    public DropDownButtonElement()
    {
      // Hit-testable, so it gets its own hover, press and click, which GetActualStyle reads
      // through IsHot and IsPressed.
      this.HitTestable = true;
      this.ElementType = "DropDownButtonElement";
    }
  }
}
