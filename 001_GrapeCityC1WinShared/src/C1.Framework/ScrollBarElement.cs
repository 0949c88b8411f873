using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
    /// <summary>
    /// An element that shows a value (any object) as text, like <see cref="TextElement"/>; with no value it shows only
    /// its style (a glyph drawn as the background image, say).
    /// </summary>
    public class ValueElement : ContentElement
    {
        private object _value;

        /// <summary>Gets or sets the value shown.</summary>
        public object Value
        {
            get => _value;
            set
            {
                if (!Equals(_value, value))
                {
                    _value = value;
                    SetDirty(true, true);
                    Invalidate();
                }
            }
        }

        public override object GetValue() => _value;

        private string Text => _value?.ToString() ?? string.Empty;

        protected override Size MeasureContent(Graphics g) => Measure(RenderStyle, g, Text, -1);

        public override void RenderContent(Graphics g, Rectangle clipRect)
        {
            if (Text.Length == 0)
                return;
            Style s = RenderStyle;
            TextRenderer.DrawText(g, Text, s.Font ?? Control.DefaultFont, ContentBounds,
                s.ForeColor.IsEmpty ? SystemColors.ControlText : s.ForeColor, GetTextFormatFlags(s));
        }
    }

    /// <summary>
    /// A scroll bar made of elements: its children are the line-up button, the page-up area, the thumb, the page-down
    /// area and the line-down button (in this order; a caller may replace the line buttons). The line buttons change
    /// <see cref="Value"/> by <see cref="SmallChange"/>, the page areas by <see cref="LargeChange"/>, dragging the thumb
    /// sets it in proportion.
    /// </summary>
    public class ScrollBarElement : Element
    {
        private Orientation _orientation;
        private int _value, _minimum, _maximum = 100, _smallChange = 1, _largeChange = 10, _buttonSize = 16;
        private int _dragOffset = -1;

        /// <summary>Creates a vertical scroll bar.</summary>
        public ScrollBarElement() : this(false) { }

        /// <summary>Creates a horizontal or vertical scroll bar.</summary>
        public ScrollBarElement(bool horizontal)
        {
            _orientation = horizontal ? Orientation.Horizontal : Orientation.Vertical;
            Children.Add(new ScrollBarLineButton());
            Children.Add(new PageButton());
            Children.Add(new ThumbElement(this));
            Children.Add(new PageButton());
            Children.Add(new ScrollBarLineButton());
        }

        /// <summary>Occurs when <see cref="Value"/> changes.</summary>
        public event EventHandler ValueChanged;

        /// <summary>Gets or sets whether the bar is horizontal or vertical.</summary>
        public Orientation Orientation { get => _orientation; set { _orientation = value; SetDirty(true, true); } }

        /// <summary>Gets or sets the value, kept between <see cref="Minimum"/> and <see cref="Maximum"/>.</summary>
        public int Value
        {
            get => _value;
            set
            {
                value = Math.Max(_minimum, Math.Min(_maximum, value));
                if (_value != value)
                {
                    _value = value;
                    LayoutChildren(null);
                    Invalidate();
                    ValueChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>Gets or sets the smallest value.</summary>
        public int Minimum { get => _minimum; set { _minimum = value; Value = _value; SetDirty(); } }
        /// <summary>Gets or sets the largest value.</summary>
        public int Maximum { get => _maximum; set { _maximum = value; Value = _value; SetDirty(); } }
        /// <summary>Gets or sets the change of a line button.</summary>
        public int SmallChange { get => _smallChange; set => _smallChange = value; }
        /// <summary>Gets or sets the change of a page area, and the part of the range the thumb stands for.</summary>
        public int LargeChange { get => _largeChange; set { _largeChange = value; SetDirty(); } }
        /// <summary>Gets or sets the length of the line buttons along the bar (and the thumb's shortest).</summary>
        public int ButtonSize { get => _buttonSize; set { _buttonSize = value; SetDirty(true, true); } }
        /// <summary>Gets or sets whether the thumb's length shows <see cref="LargeChange"/> against the range.</summary>
        public bool ProportionalThumb { get; set; }
        /// <summary>Gets or sets whether the scrolled content moves gradually (it moves at once here).</summary>
        public bool SmoothScrolling { get; set; }
        /// <summary>Gets or sets the factor a caller applies to the system's scroll bar thickness to size the bar.</summary>
        public float ZoomFactor { get; set; } = 1f;

        /// <summary>Gets the line-up (left) button.</summary>
        public Element LineUpButton => Children[0];
        /// <summary>Gets the page-up (left) area.</summary>
        public Element PageUpButton => Children[1];
        /// <summary>Gets the thumb.</summary>
        public ImageElement Thumb => (ImageElement)Children[2];
        /// <summary>Gets the page-down (right) area.</summary>
        public Element PageDownButton => Children[3];
        /// <summary>Gets the line-down (right) button.</summary>
        public Element LineDownButton => Children[4];

        private bool Vertical => _orientation == Orientation.Vertical;

        protected override Size MeasureContent(Graphics g)
        {
            int across = SystemInformation.VerticalScrollBarWidth;
            return Vertical ? new Size(across, 3 * _buttonSize) : new Size(3 * _buttonSize, across);
        }

        // Places the line buttons at the ends, the thumb by the value and the page areas between them.
        protected override void LayoutChildren(Graphics g)
        {
            if (!HasChildren || Children.Count < 5)
                return;
            Rectangle r = ContentBounds;
            int length = Vertical ? r.Height : r.Width;
            int up = LineUpButton.Visible ? Along(LineUpButton) : 0, down = LineDownButton.Visible ? Along(LineDownButton) : 0;
            int track = Math.Max(0, length - up - down), range = Math.Max(0, _maximum - _minimum);
            int thumb = ProportionalThumb && range + _largeChange > 0 ? track * _largeChange / (range + _largeChange) : _buttonSize;
            thumb = Math.Min(track, Math.Max(_buttonSize, thumb));
            Thumb.SetFlags(ElementFlags.Disabled, range == 0, true);
            int at = up + (range == 0 ? 0 : (track - thumb) * (_value - _minimum) / range);
            Place(g, LineUpButton, 0, up, r);
            Place(g, PageUpButton, up, at - up, r);
            Place(g, Thumb, at, thumb, r);
            Place(g, PageDownButton, at + thumb, length - down - at - thumb, r);
            Place(g, LineDownButton, length - down, down, r);
        }

        private int Along(Element e) => e.AutoWidth && e.AutoHeight || (Vertical ? e.Height : e.Width) <= 0 ? _buttonSize : Vertical ? e.Height : e.Width;

        private void Place(Graphics g, Element e, int pos, int len, Rectangle r)
        {
            Rectangle b = Vertical ? new Rectangle(r.X, r.Y + pos, r.Width, len) : new Rectangle(r.X + pos, r.Y, len, r.Height);
            if (g != null)
                e.SetBounds(g, b);
            else
                e.Bounds = b;
        }

        /// <summary>
        /// A line button of a scroll bar (a caller may put its own in the bar's first or last place): it changes the
        /// value of its bar by <see cref="SmallChange"/>, down in the first place, up in the last, repeating while pressed.
        /// </summary>
        public class ScrollBarLineButton : RepeatButtonElement
        {
            protected override void OnClick()
            {
                base.OnClick();
                if (Parent is ScrollBarElement bar)
                    bar.Value += (bar.LineUpButton == this ? -1 : 1) * bar._smallChange;
            }
        }

        // A page area: changes the value by LargeChange, repeating while pressed.
        private class PageButton : RepeatButtonElement
        {
            protected override void OnClick()
            {
                base.OnClick();
                if (Parent is ScrollBarElement bar)
                    bar.Value += (bar.PageUpButton == this ? -1 : 1) * bar._largeChange;
            }
        }

        // The thumb: dragging it sets the value in proportion to its place on the track.
        private class ThumbElement : ImageElement
        {
            private readonly ScrollBarElement _bar;

            public ThumbElement(ScrollBarElement bar)
            {
                _bar = bar;
                HitTestable = true;
            }

            public override void OnMouseDown(MouseEventArgs e)
            {
                if (e.Button == MouseButtons.Left)
                    _bar._dragOffset = _bar.Vertical ? e.Y - Bounds.Y : e.X - Bounds.X;
            }

            public override void OnMouseMove(MouseEventArgs e)
            {
                if (_bar._dragOffset < 0 || !IsPressed)
                    return;
                Rectangle track = Rectangle.Union(_bar.PageUpButton.Bounds, _bar.PageDownButton.Bounds);
                int len = _bar.Vertical ? track.Height - Height : track.Width - Width;
                int pos = (_bar.Vertical ? e.Y - track.Y : e.X - track.X) - _bar._dragOffset;
                if (len > 0)
                    _bar.Value = _bar._minimum + (int)Math.Round((double)pos * (_bar._maximum - _bar._minimum) / len);
            }

            public override void OnMouseUp(MouseEventArgs e)
            {
                _bar._dragOffset = -1;
            }
        }
    }

    /// <summary>
    /// A <see cref="ScrollablePanel"/> with a vertical and a horizontal <see cref="ScrollBarElement"/> that show when
    /// the content is longer than the panel (or always, with <see cref="ForceScrollBars"/>), as <see cref="ScrollBars"/>
    /// allows; the bars and the panel's scroll position follow each other.
    /// </summary>
    public class ScrollBarPanel : Element
    {
        private readonly ScrollablePanel _panel = new ScrollablePanel();
        private readonly ScrollBarElement _vertical = new ScrollBarElement(false), _horizontal = new ScrollBarElement(true);
        private ScrollBars _scrollBars = ScrollBars.Both;
        private bool _force;

        /// <summary>Creates a panel.</summary>
        public ScrollBarPanel()
        {
            Children.Add(_panel);
            Children.Add(_vertical);
            Children.Add(_horizontal);
            _vertical.ValueChanged += (s, e) => _panel.ScrollPosition = new Point(_panel.ScrollPosition.X, _vertical.Value);
            _horizontal.ValueChanged += (s, e) => _panel.ScrollPosition = new Point(_horizontal.Value, _panel.ScrollPosition.Y);
            _panel.ScrollPositionChanged += (s, e) =>
            {
                _vertical.Value = _panel.ScrollPosition.Y;
                _horizontal.Value = _panel.ScrollPosition.X;
            };
        }

        /// <summary>Gets or sets the scrolled element.</summary>
        public Element ContentElement { get => _panel.ContentElement; set => _panel.ContentElement = value; }
        /// <summary>Gets the viewport on the content.</summary>
        public ScrollablePanel ScrollablePanel => _panel;
        /// <summary>Gets the vertical scroll bar.</summary>
        public ScrollBarElement ScrollBarVertical => _vertical;
        /// <summary>Gets the horizontal scroll bar.</summary>
        public ScrollBarElement ScrollBarHorizontal => _horizontal;
        /// <summary>Gets or sets which scroll bars may show.</summary>
        public ScrollBars ScrollBars { get => _scrollBars; set { _scrollBars = value; SetDirty(true, true); } }
        /// <summary>Gets or sets whether the allowed scroll bars show even when the content fits.</summary>
        public bool ForceScrollBars { get => _force; set { _force = value; SetDirty(true, true); } }

        protected override Size MeasureContent(Graphics g)
        {
            _panel.Layout(g);
            Size s = _panel.Size;
            if ((_scrollBars & ScrollBars.Vertical) != 0 && (_force || !AutoHeight && s.Height > Height))
                s.Width += _vertical.Width > 0 ? _vertical.Width : SystemInformation.VerticalScrollBarWidth;
            return s;
        }

        protected override void LayoutChildren(Graphics g)
        {
            Rectangle r = ContentBounds;
            Size content = ContentElement != null && ContentElement.Visible ? ContentElement.Size : Size.Empty;
            int vw = SystemInformation.VerticalScrollBarWidth, hh = SystemInformation.HorizontalScrollBarHeight;
            bool v = (_scrollBars & ScrollBars.Vertical) != 0 && (_force || content.Height > r.Height);
            bool h = (_scrollBars & ScrollBars.Horizontal) != 0 && (_force || content.Width > r.Width - (v ? vw : 0));
            v |= (_scrollBars & ScrollBars.Vertical) != 0 && content.Height > r.Height - (h ? hh : 0);
            _vertical.SetFlags(ElementFlags.Hidden, !v, false);
            _horizontal.SetFlags(ElementFlags.Hidden, !h, false);
            Rectangle view = new Rectangle(r.X, r.Y, r.Width - (v ? vw : 0), r.Height - (h ? hh : 0));
            _panel.SetBounds(g, view);
            if (v)
            {
                _vertical.SetBounds(g, new Rectangle(view.Right, r.Y, vw, view.Height));
                _vertical.LargeChange = Math.Max(1, view.Height);
                _vertical.Maximum = Math.Max(0, _panel.ContentSize.Height - view.Height);
            }
            if (h)
            {
                _horizontal.SetBounds(g, new Rectangle(r.X, view.Bottom, view.Width, hh));
                _horizontal.LargeChange = Math.Max(1, view.Width);
                _horizontal.Maximum = Math.Max(0, _panel.ContentSize.Width - view.Width);
            }
        }
    }
}
