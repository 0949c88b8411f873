using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using C1.Framework;
using C1.Framework.Accessibility;
using C1.Win.Input;
using C1.Win.Input.Base.Views;
using C1.Win.Input.Styles;
using C1.Win.Themes;

/// <summary>
/// The values, layout and input of a range slider, as its control sees them.
/// </summary>
internal interface RangeSliderModel : IAccessibleElementsHolder
{
    double LowerValue { get; set; }
    double UpperValue { get; set; }
    double Minimum { get; set; }
    double Maximum { get; set; }
    double SmallChange { get; set; }
    double LargeChange { get; set; }
    Orientation Orientation { get; set; }
    bool IsDirectionReversed { get; set; }
    RangeSliderScrollBehavior ScrollBehavior { get; set; }
    GraphicsPath LowerThumbPath { get; set; }
    GraphicsPath UpperThumbPath { get; set; }
    event EventHandler OnLowerValueChanged;
    event EventHandler OnUpperValueChanged;
    /// <summary>Gets the thumb the keys move, or null.</summary>
    IThumbHost ActiveThumb { get; }
    /// <summary>Moves the key focus to the other thumb (Tab forward from the lower one, Shift+Tab back from the upper one).</summary>
    void HandleInputTab(bool forward);
    /// <summary>Moves a thumb (or the whole range when null) towards greater values, in the slider's direction.</summary>
    void HandleInputIncrease(double change, IThumbHost thumb);
    /// <summary>Moves a thumb (or the whole range when null) towards smaller values, in the slider's direction.</summary>
    void HandleInputDecrease(double change, IThumbHost thumb);
}

/// <summary>
/// The control that hosts a range slider: the slider hands the mouse capture to a thumb through it.
/// </summary>
internal interface IRangeSlider
{
    Element CapturedElement { get; set; }
}

/// <summary>
/// A thumb of a range slider.
/// </summary>
internal interface IThumbHost
{
    bool IsUpper { get; }
    double Value { get; set; }
    /// <summary>Gets or sets the position of the thumb along the track, in pixels from its start.</summary>
    int ThumbOffset { get; set; }
    GraphicsPath ThumbPath { get; set; }
}

/// <summary>
/// The element of a <see cref="C1RangeSlider"/>: a bar with two thumbs that select a range of values between
/// <see cref="Minimum"/> and <see cref="Maximum"/>.
/// </summary>
/// <remarks>
/// The thumbs lie side by side on the track: the one nearer the start of the axis takes the offsets
/// [0, track], the other one the same offsets after it, so they never overlap.
/// </remarks>
internal class RangeSlider : InputPanel, RangeSliderModel
{
    private readonly RangeSliderThumb _lower, _upper;
    private double _minimum, _maximum = 100;
    private Orientation _orientation;
    private bool _isDirectionReversed;
    private int _thumbWidth;
    private double _barThickness;
    private ThumbType _thumbType;

    public RangeSlider(RangeSliderThumb lower, RangeSliderThumb upper)
    {
        _lower = lower;
        _upper = upper;
        _upper.Value = _maximum;
        Children.Add(_lower);
        Children.Add(_upper);
        _lower.ChangeNotified += OnThumbChanged;
        _upper.ChangeNotified += OnThumbChanged;
        HitTestable = true;
        Focusable = true;
    }

    public event EventHandler OnLowerValueChanged;
    public event EventHandler OnUpperValueChanged;
    /// <summary>Raised before a thumb shows its value as a tooltip; the handler may change or cancel it.</summary>
    public event EventHandler<TooltipShowingEventArgs> TooltipShowing;

    internal void OnTooltipShowing(TooltipShowingEventArgs e) => TooltipShowing?.Invoke(this, e);

    private void OnThumbChanged(object sender, EventArgs e)
    {
        SetDirty(true);
        Invalidate();
        if (sender == _upper)
            OnUpperValueChanged?.Invoke(this, e);
        else
            OnLowerValueChanged?.Invoke(this, e);
    }

    #region values

    /// <summary>Gets or sets the lower value, kept within [Minimum, UpperThumbValue].</summary>
    internal double LowerThumbValue
    {
        get => _lower.Value;
        set => _lower.Value = Math.Max(_minimum, Math.Min(value, _upper.Value));
    }

    /// <summary>Gets or sets the upper value, kept within [LowerThumbValue, Maximum].</summary>
    internal double UpperThumbValue
    {
        get => _upper.Value;
        set => _upper.Value = Math.Min(_maximum, Math.Max(value, _lower.Value));
    }

    public double LowerValue { get => LowerThumbValue; set => LowerThumbValue = value; }
    public double UpperValue { get => UpperThumbValue; set => UpperThumbValue = value; }

    public double Minimum
    {
        get => _minimum;
        set
        {
            _minimum = value;
            if (_maximum < value)
                _maximum = value;
            Coerce();
        }
    }

    public double Maximum
    {
        get => _maximum;
        set
        {
            _maximum = value;
            if (_minimum > value)
                _minimum = value;
            Coerce();
        }
    }

    // Brings both values back within the bounds after these changed.
    private void Coerce()
    {
        double lower = Math.Min(Math.Max(_lower.Value, _minimum), _maximum);
        double upper = Math.Min(Math.Max(_upper.Value, lower), _maximum);
        _lower.Value = lower;
        _upper.Value = upper;
        SetDirty(true);
        Invalidate();
    }

    public double SmallChange { get; set; } = 0.1;
    public double LargeChange { get; set; } = 5;
    public RangeSliderScrollBehavior ScrollBehavior { get; set; } = RangeSliderScrollBehavior.ThumbDirect;

    public Orientation Orientation
    {
        get => _orientation;
        set
        {
            _orientation = value;
            SetDirty(true);
            Invalidate();
        }
    }

    public bool IsDirectionReversed
    {
        get => _isDirectionReversed;
        set
        {
            _isDirectionReversed = value;
            SetDirty(true);
            Invalidate();
        }
    }

    /// <summary>Gets whether the values grow to the left (or downwards when vertical).</summary>
    internal bool IsFlipped => _isDirectionReversed;

    public GraphicsPath LowerThumbPath { get => _lower.ThumbPath; set { _lower.ThumbPath = value; Invalidate(); } }
    public GraphicsPath UpperThumbPath { get => _upper.ThumbPath; set { _upper.ThumbPath = value; Invalidate(); } }

    #endregion

    #region geometry

    // Whether the offset along the track grows with the value: rightwards unless flipped (or right to left),
    // upwards unless flipped when vertical.
    private bool Ascending => _orientation == Orientation.Horizontal ? !(IsFlipped ^ RightToLeft) : IsFlipped;

    // The thumb placed at the start of the axis.
    private bool IsFirst(IThumbHost thumb) => thumb.IsUpper != Ascending;

    private int ThumbSize(Rectangle content)
    {
        int cross = _orientation == Orientation.Horizontal ? content.Height : content.Width;
        return _thumbWidth > 0 ? ScaleToDeviceDPI(_thumbWidth) : cross;
    }

    private int TrackLength(Rectangle content)
    {
        int along = _orientation == Orientation.Horizontal ? content.Width : content.Height;
        return Math.Max(0, along - 2 * ThumbSize(content));
    }

    private int ValueToOffset(double value)
    {
        double range = _maximum - _minimum;
        double f = range > 0 ? (value - _minimum) / range : 0;
        return (int)Math.Round((Ascending ? f : 1 - f) * TrackLength(ContentBounds));
    }

    private double OffsetToValue(int offset)
    {
        int track = TrackLength(ContentBounds);
        double f = track > 0 ? Math.Max(0, Math.Min(1, (double)offset / track)) : 0;
        return _minimum + (Ascending ? f : 1 - f) * (_maximum - _minimum);
    }

    /// <summary>Sets the value of a thumb from its <see cref="IThumbHost.ThumbOffset"/>, as a drag does.</summary>
    internal void SetOffset(IThumbHost thumb)
    {
        double value = OffsetToValue(thumb.ThumbOffset);
        if (thumb.IsUpper)
            UpperThumbValue = value;
        else
            LowerThumbValue = value;
        SetDirty(true);
        Invalidate();
    }

    protected override void LayoutChildren(Graphics g)
    {
        Rectangle cb = ContentBounds;
        int size = ThumbSize(cb);
        bool horizontal = _orientation == Orientation.Horizontal;
        int cross = horizontal ? cb.Height : cb.Width;
        int thickness = _thumbType == ThumbType.Circle ? Math.Min(size, cross) : cross;
        int c = (cross - thickness) / 2;
        foreach (RangeSliderThumb thumb in new[] { _lower, _upper })
        {
            thumb.ThumbOffset = ValueToOffset(thumb.Value);
            int pos = thumb.ThumbOffset + (IsFirst(thumb) ? 0 : size);
            thumb.SetBounds(g, horizontal
                ? new Rectangle(cb.X + pos, cb.Y + c, size, thickness)
                : new Rectangle(cb.X + c, cb.Y + pos, thickness, size));
        }
    }

    #endregion

    #region input

    /// <summary>Gets the thumb the keys move: the one last pressed or tabbed to.</summary>
    public IThumbHost ActiveThumb { get; private set; }

    /// <summary>Sets the active thumb (a pressed thumb sets itself).</summary>
    internal Element CurrentElement
    {
        get => (Element)ActiveThumb;
        set
        {
            ActiveThumb = value as IThumbHost;
            Invalidate();
        }
    }

    public override void OnGotFocus(EventArgs e)
    {
        // Tab brings the keys to the lower thumb, Shift+Tab to the upper one; in Range mode to the whole range.
        if (ActiveThumb == null && ScrollBehavior != RangeSliderScrollBehavior.Range)
            ActiveThumb = (Control.ModifierKeys & Keys.Shift) != 0 ? _upper : _lower;
        base.OnGotFocus(e);
    }

    public void HandleInputTab(bool forward)
    {
        if (forward && ActiveThumb == _lower)
            CurrentElement = _upper;
        else if (!forward && ActiveThumb == _upper)
            CurrentElement = _lower;
    }

    public void HandleInputIncrease(double change, IThumbHost thumb) => Step(IsFlipped ? -change : change, thumb);

    public void HandleInputDecrease(double change, IThumbHost thumb) => Step(IsFlipped ? change : -change, thumb);

    private void Step(double change, IThumbHost thumb)
    {
        if (thumb == null)
        {
            if (ScrollBehavior == RangeSliderScrollBehavior.Range)
                MoveRange(change);
        }
        else if (thumb.IsUpper)
            UpperThumbValue += change;
        else
            LowerThumbValue += change;
    }

    // Moves both values by the same amount, as far as the bounds allow.
    private void MoveRange(double change)
    {
        change = Math.Max(_minimum - _lower.Value, Math.Min(change, _maximum - _upper.Value));
        if (change > 0)
        {
            UpperThumbValue += change;
            LowerThumbValue += change;
        }
        else if (change < 0)
        {
            LowerThumbValue += change;
            UpperThumbValue += change;
        }
    }

    // A press on the track outside the thumbs: the nearest thumb (or the range) moves towards the mouse.
    public override void OnMouseDown(MouseEventArgs e)
    {
        base.OnMouseDown(e);
        if (e.Button != MouseButtons.Left)
            return;
        Rectangle cb = ContentBounds;
        int size = ThumbSize(cb);
        int pos = (_orientation == Orientation.Horizontal ? e.X - cb.X : e.Y - cb.Y) - size;
        double value = OffsetToValue(pos);
        RangeSliderThumb thumb = value <= _lower.Value ? _lower : value >= _upper.Value ? _upper
            : value - _lower.Value < _upper.Value - value ? _lower : _upper;
        CurrentElement = thumb;
        double change = value < thumb.Value ? -LargeChange : LargeChange;
        switch (ScrollBehavior)
        {
            case RangeSliderScrollBehavior.ThumbDirect:
                thumb.ThumbOffset = pos + size - (IsFirst(thumb) ? size / 2 : size + size / 2);
                SetOffset(thumb);
                if (HostControl is IRangeSlider host)
                {
                    IsPressed = false;
                    thumb.IsPressed = true;
                    host.CapturedElement = thumb;
                }
                break;
            case RangeSliderScrollBehavior.Thumb:
                Step(Math.Abs(change) > Math.Abs(value - thumb.Value) ? value - thumb.Value : change, thumb);
                break;
            case RangeSliderScrollBehavior.Range:
                MoveRange(change);
                break;
        }
    }

    #endregion

    #region style and render

    public override void ApplyStyle(BaseStyle style)
    {
        base.ApplyStyle(style);
        RangeSliderStyles styles = (RangeSliderStyles)style;
        styles.Common.ApplyToStyle(Style);
        ScaleToDeviceDPI(Style);
        Style bar = CreateStyle("Bar");
        styles.Bar.ApplyToStyle(bar);
        Style selected = CreateStyle("Selected");
        styles.Bar.ApplyToStyle(selected);
        styles.Bar.Selected.ApplyToStyle(selected);
        Style disabled = CreateStyle("BarDisabled");
        styles.Bar.ApplyToStyle(disabled);
        styles.Bar.Disabled.ApplyToStyle(disabled);
        _barThickness = styles.Bar.Thickness;
        _thumbWidth = styles.Thumb.Width;
        _thumbType = styles.Thumb.ThumbType;
        _lower.ApplyStyle(style);
        _upper.ApplyStyle(style);
    }

    // The bar from the centre of the first thumb's start to that of the last one's end, and the selected part between
    // the thumbs, drawn under the thumbs.
    public override void RenderContent(Graphics g, Rectangle clipRect)
    {
        if (!_lower.Bounds.IsEmpty)
        {
            bool horizontal = _orientation == Orientation.Horizontal;
            Rectangle cb = ContentBounds;
            int size = ThumbSize(cb);
            int thickness = Math.Max(1, ScaleToDeviceDPI((int)Math.Round(_barThickness)));
            Rectangle track = horizontal
                ? new Rectangle(cb.X + size / 2, cb.Y + (cb.Height - thickness) / 2, Math.Max(0, cb.Width - size), thickness)
                : new Rectangle(cb.X + (cb.Width - thickness) / 2, cb.Y + size / 2, thickness, Math.Max(0, cb.Height - size));
            Rectangle l = _lower.Bounds, u = _upper.Bounds;
            Rectangle sel = horizontal
                ? Rectangle.FromLTRB(Math.Min(l.X, u.X) + size / 2, track.Y, Math.Max(l.Right, u.Right) - size / 2, track.Bottom)
                : Rectangle.FromLTRB(track.X, Math.Min(l.Y, u.Y) + size / 2, track.Right, Math.Max(l.Bottom, u.Bottom) - size / 2);
            FillBar(g, GetStyle(IsEnabled ? "Bar" : "BarDisabled"), track);
            if (IsEnabled)
                FillBar(g, GetStyle("Selected"), sel);
        }
        base.RenderContent(g, clipRect);
    }

    private static void FillBar(Graphics g, Style style, Rectangle r)
    {
        if (r.Width <= 0 || r.Height <= 0)
            return;
        using (Brush b = new SolidBrush(style.BackColor))
            g.FillRectangle(b, r);
        if (!style.Border.IsEmpty && !style.BorderColor.IsEmpty)
            using (Pen p = new Pen(style.BorderColor))
                g.DrawRectangle(p, r.X, r.Y, r.Width - 1, r.Height - 1);
    }

    #endregion

    List<IAccessibleElement> IAccessibleElementsHolder.GetAccessibleElements()
    {
        return new List<IAccessibleElement> { _lower, _upper };
    }

    protected override void Dispose(bool disposing)
    {
        if (disposing && !IsDisposed)
        {
            _lower.ChangeNotified -= OnThumbChanged;
            _upper.ChangeNotified -= OnThumbChanged;
            _lower.Dispose();
            _upper.Dispose();
        }
        base.Dispose(disposing);
    }
}

internal partial class RangeSliderThumb
{
    // Sets the thumb's look for its type: a filled rectangle, or a round thumb drawn by a composite icon whose
    // centre mark follows the state (see GenerateIconForCompositeElement).
    private void SetIconAndRange(ThumbType thumbType)
    {
        _compositeIcon = null;
        Style.Ellipse = thumbType == ThumbType.Circle;
        if (thumbType != ThumbType.Circle)
            return;
        _compositeIcon = (C1CompositeIcon)IconLibrary.ThumbIcon;
        IconElement icon = IconElement.CreateElement(_compositeIcon);
        string[] names = { "BorderIcon", "BackIcon", "MarkIcon" };
        for (int i = 0; i < names.Length; i++)
            icon.Children[i].Style = new Style(icon.Children[i]) { Name = names[i] };
        Children.Add(icon);
    }
}
