/*
 * Drives one of a range slider's two thumbs. It holds a value and turns left-button drags into a
 * pixel offset, which the parent slider converts through SetOffset. It paints either the base
 * content or a custom path scaled into its bounds. ApplyStyle builds one style per visual state
 * from the theme, and GetActualStyle picks among them so UpdateStyle can color the thumb and its
 * icon layers. The parent slider is found once by walking up the element tree, then reused for
 * drags, tooltips and accessibility.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using C1.Framework;
using C1.Framework.Accessibility;
using C1.Win.Input;
using C1.Win.Input.Base.Views;
using C1.Win.Input.Styles;
using C1.Win.Themes;
using Element = C1.Framework.Element;

internal partial class RangeSliderThumb :
  InputPanel,
  IThumbHost,
  IDisposableElement,
  IDisposable,
  IToolTipElement,
  IAccessibleElement
{
  private RangeSlider _rangeSlider;
  private double _value;
  /// <summary>
  /// Set by each Value change and cleared on mouse up, so a drag that changed the value ends with
  /// one more ChangeNotified.
  /// </summary>
  private bool _valueChanged;
  /// <summary>
  /// Fixed name for each thumb, passed to the tooltip event and used as the accessible name.
  /// </summary>
  private readonly string _id;
  /// <summary>
  /// Layered icon whose third layer is swapped per state before each render; nothing happens while
  /// it is null.
  /// </summary>
  private C1CompositeIcon _compositeIcon;

  /// <summary>Raised when the value of each thumb changes.</summary>
  public event EventHandler ChangeNotified;
  protected void OnValueChanged() => ChangeNotified?.Invoke(this, EventArgs.Empty);
  public RangeSliderThumb(bool isUpper = false)
  {
    AccessibleObject = new ElementAccessibleObject(this);
    IsUpper = isUpper;
    if (IsUpper)
      _id = "UpperThumb";
    else
      _id = "LowerThumb";
    HitTestable = true;
  }

  public bool IsUpper { get; private set; }
  public int ThumbOffset { get; set; }
  public GraphicsPath ThumbPath { get; set; }

  /// <summary>Gets or sets the value of thumb.</summary>
  public double Value
  {
    get => _value;
    set
    {
      // Uses exact double equality, so setting the same value raises nothing.
      if (value == _value)
        return;
      _value = value;
      _valueChanged = true;
      OnValueChanged();
    }
  }

  public override void ApplyStyle(BaseStyle style)
  {
    base.ApplyStyle(style);
    RangeSliderThumbStyle thumb = ((RangeSliderStyles) style).Thumb;
    // Children are cleared before the styles are rebuilt; SetIconAndRange then sets the icon
    // content for the theme's thumb type.
    Children.Clear();
    Style.Name = "Thumb";
    thumb.ApplyToStyle(Style);
    SetIconAndRange(thumb.ThumbType);
    ScaleToDeviceDPI(Style);
    // Each state style starts from the shared thumb settings and is then overlaid with that
    // state's settings, so a state only overrides what differs.
    Style defaultStyle = CreateStyle("Default");
    thumb.ApplyToStyle(defaultStyle);
    thumb.Default.ApplyToStyle(defaultStyle);
    ScaleToDeviceDPI(defaultStyle);
    Style hotStyle = CreateStyle("Hot");
    thumb.ApplyToStyle(hotStyle);
    thumb.Hot.ApplyToStyle(hotStyle);
    ScaleToDeviceDPI(hotStyle);
    Style pressedStyle = CreateStyle("Pressed");
    thumb.ApplyToStyle(pressedStyle);
    thumb.Pressed.ApplyToStyle(pressedStyle);
    ScaleToDeviceDPI(pressedStyle);
    Style hotPressedStyle = CreateStyle("HotPressed");
    thumb.ApplyToStyle(hotPressedStyle);
    thumb.HotPressed.ApplyToStyle(hotPressedStyle);
    ScaleToDeviceDPI(hotPressedStyle);
    Style disabledStyle = CreateStyle("Disabled");
    thumb.ApplyToStyle(disabledStyle);
    thumb.Disabled.ApplyToStyle(disabledStyle);
    ScaleToDeviceDPI(disabledStyle);
  }

  protected override Style GetActualStyle(string id)
  {
    if (id == "Thumb")
    {
      // The order of checks sets priority: disabled, then pressed (HotPressed when also hot), then
      // hot, then default.
      if (!IsEnabled)
        return GetStyle("Disabled");
      if (IsPressed)
        return GetStyle(IsHot ? "HotPressed" : "Pressed");
      if (IsHot)
        return GetStyle("Hot");
      return GetStyle("Default");
    }
    return null;
  }

  protected override bool UpdateStyle(DynamicStyle style, Element element)
  {
    if (style.Name == "Thumb")
    {
      Style actualStyle = GetActualStyle(style.Name);
      style.BackBrushProvider = actualStyle.BackBrushProvider;
      style.Border = actualStyle.Border;
      style.BorderBrush = actualStyle.BorderBrush;
      return true;
    }
    if (style.Name == "BackIcon")
    {
      Style actualStyle = GetActualStyle("Thumb");
      style.ForeColor = actualStyle.BackColor;
      return true;
    }
    if (style.Name == "MarkIcon")
    {
      Style actualStyle = GetActualStyle("Thumb");
      style.ForeColor = actualStyle.ForeColor;
      return true;
    }
    if (!(style.Name == "BorderIcon"))
      return base.UpdateStyle(style, element);
    Style actualStyle1 = GetActualStyle("Thumb");
    style.ForeColor = actualStyle1.BorderColor;
    return true;
  }

  public override void Render(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds)
  {
    GenerateIconForCompositeElement();
    base.Render(graphics, clipBounds);
  }

  public override void OnMouseMove(MouseEventArgs e)
  {
    RangeSlider rangeSlider = ParentSlider;
    System.Drawing.Rectangle contentBounds = rangeSlider.ContentBounds;
    if (IsPressed && e.Button == MouseButtons.Left)
    {
      // The grab point shifts by 1.5 or 0.5 of the thumb size, depending on flipped, upper and,
      // when horizontal, right-to-left. The checks are combined with XOR, so two of them cancel.
      // Horizontal example: width 12, e.X 150, content X 10, flag false gives 140 − 6 = 134; flag
      // true gives 140 − 18 = 122. Vertical uses the opposite pairing.
      bool flag = rangeSlider.IsFlipped ^ IsUpper;
      if (rangeSlider.Orientation == Orientation.Horizontal)
      {
        flag ^= RightToLeft;
        ThumbOffset = e.X - contentBounds.X;
        ThumbOffset -= flag ? (int) (1.5 * Width) : (int) (0.5 * Width);
      }
      else
      {
        ThumbOffset = e.Y - contentBounds.Y;
        ThumbOffset -= flag ? (int) (0.5 * Height) : (int) (1.5 * Height);
      }
      // The slider turns the offset into a value, and the thumb is marked dirty for relayout.
      ParentSlider.SetOffset(this);
      SetDirty(true);
    }
  }

  public override void OnMouseDown(MouseEventArgs e)
  {
    base.OnMouseDown(e);
    // Tells the slider which thumb was grabbed.
    ParentSlider.CurrentElement = this;
  }

  public override void OnMouseUp(MouseEventArgs e)
  {
    base.OnMouseUp(e);
    // Raised again on release only if Value changed since the last release.
    if (_valueChanged)
      OnValueChanged();
    _valueChanged = false;
  }

  /// <summary>
  /// Gets the string value that corresponds to the thumb.
  /// </summary>
  public string ToolTipText
  {
    get
    {
      RangeSlider rangeSlider = ParentSlider;
      if (rangeSlider != null)
      {
        // The event gets invariant-culture text; handlers may replace it or set Cancel for an
        // empty tooltip. With no parent slider the tooltip is empty.
        TooltipShowingEventArgs eventArgs = new TooltipShowingEventArgs(_id, Value.ToString(CultureInfo.InvariantCulture), Value);
        rangeSlider.OnTooltipShowing(eventArgs);
        return eventArgs.Cancel ? string.Empty : eventArgs.ToolTip;
      }
      return string.Empty;
    }
  }

  public override void RenderContent(System.Drawing.Graphics graphics, System.Drawing.Rectangle clipBounds)
  {
    if (ThumbPath == null)
    {
      base.RenderContent(graphics, clipBounds);
    }
    else
    {
      // Works on a copy so the shared ThumbPath is never transformed.
      using (GraphicsPath path = (GraphicsPath) ThumbPath.Clone())
      {
        using (Matrix matrix = new Matrix())
        {
          Style actualStyle = GetActualStyle("Thumb");
          // Half the thicker border side is kept inside the bounds and also used as the pen width.
          // Example: clip 16 by 16, border 2, path bounds 8 by 8 give val 1 and a scale of 15/8 on
          // each axis.
          int val = Math.Max(actualStyle.Border.Width / 2, actualStyle.Border.Height / 2);
          RectangleF bounds = path.GetBounds();
          // Matrix calls prepend by default, so points are scaled first and then moved to the clip
          // origin.
          matrix.Translate(clipBounds.X, clipBounds.Y);
          matrix.Scale((clipBounds.Width - val) / bounds.Width, (clipBounds.Height - val) / bounds.Height);
          path.Transform(matrix);
          graphics.FillPath(actualStyle.BackBrushProvider.GetBrush(clipBounds), path);
          var pen = new System.Drawing.Pen(actualStyle.BorderColor, val);
          try
          {
            graphics.DrawPath(pen, path);
          }
          finally
          {
            pen?.Dispose();
          }
        }
      }
    }
  }

  private void GenerateIconForCompositeElement()
  {
    if (_compositeIcon == null)
      return;
    // Layer 2 is reset to the default center data, then replaced by pressed or hot data, with
    // pressed winning.
    C1PathIcon compositeIcon = (C1PathIcon) _compositeIcon.Icons[2];
    compositeIcon.Data = C1IconTemplate.ThumbCenterDefault;
    if (IsPressed)
      compositeIcon.Data = C1IconTemplate.ThumbCenterPressed;
    else if (IsHot)
      compositeIcon.Data = C1IconTemplate.ThumbCenterHot;
    // A dirty thumb forces the host's layout before painting.
    if (IsDirty)
      HostView?.Element?.Layout();
  }

  private RangeSlider ParentSlider
  {
    get
    {
      // Cached after the first successful lookup; a null result is looked up again on the next
      // call.
      if (_rangeSlider == null)
        _rangeSlider = GetParentOfType(typeof (RangeSlider)) as RangeSlider;
      return _rangeSlider;
    }
  }

  Element IAccessibleElement.Element => this;

  public AccessibleObject AccessibleObject { get; }

  AccessibleRole IAccessibleElement.Role => AccessibleRole.Indicator;

  string IAccessibleElement.Name => _id;

  string IAccessibleElement.Value
  {
    get => Value.ToString();
    set
    {
      double result;
      // Unparsable text is ignored. Valid numbers go through the slider's LowerThumbValue or
      // UpperThumbValue, not this thumb's Value setter. Parsing here uses the current culture,
      // unlike the invariant tooltip text.
      if (!double.TryParse(value, out result))
        return;
      RangeSlider slider = (RangeSlider) GetParentOfType(typeof (RangeSlider));
      if (IsUpper)
        slider.UpperThumbValue = result;
      else
        slider.LowerThumbValue = result;
    }
  }

  AccessibleStates IAccessibleElement.State
  {
    get
    {
      AccessibleStates accessibleStates = AccessibleStates.None;
      if (Focusable)
      {
        accessibleStates |= AccessibleStates.Focusable;
        // Focus comes from the slider, so both thumbs report focused together.
        if (ParentSlider.Focused)
          accessibleStates |= AccessibleStates.Focused;
      }
      return accessibleStates;
    }
  }

  List<IAccessibleElement> IAccessibleElement.Children => null;

  string IAccessibleElement.DefaultAction => string.Empty;

  void IAccessibleElement.DoDefaultAction()
  {
  }

  void IAccessibleElement.Focus() => Focus();
}
