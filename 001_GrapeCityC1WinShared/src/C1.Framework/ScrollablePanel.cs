using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
    /// <summary>
    /// A viewport on one content element: the content keeps its own size and is shown shifted by
    /// <see cref="ScrollPosition"/>, clipped to the panel's content area.
    /// </summary>
    public class ScrollablePanel : Element
    {
        /// <summary>
        /// The content is always one of Children as well, so layout, rendering and hit testing
        /// reach it through the base class; this field only marks which child is scrolled.
        /// </summary>
        private Element _content;
        private Point _position;

        /// <summary>Creates a panel.</summary>
        public ScrollablePanel() { }

        /// <summary>Creates a panel with a style.</summary>
        public ScrollablePanel(Style style)
        {
            Style = style;
        }

        /// <summary>Occurs when <see cref="ScrollPosition"/> changes.</summary>
        public event EventHandler ScrollPositionChanged;

        /// <summary>Gets or sets the element that is scrolled.</summary>
        public Element ContentElement
        {
            get => _content;
            set
            {
                // A content set again while it is still a child keeps its scroll position; any
                // other set re-adds it and starts from the top-left.
                if (_content == value && value?.Parent == this) // (set again after its owner took it out of the children)
                    return;
                if (_content != null)
                    Children.Remove(_content);
                _content = value;
                if (value != null)
                    Children.Add(value);
                // The new content is not placed until the next layout, since no Graphics is at
                // hand here.
                _position = Point.Empty;
            }
        }

        /// <summary>Gets or sets whether the position changes gradually (it is set at once here).</summary>
        public bool SmoothScrolling { get; set; }

        /// <summary>Gets the size of the content.</summary>
        public Size ContentSize => _content != null && _content.Visible ? _content.Size : Size.Empty;

        /// <summary>Gets or sets the point of the content shown at the top-left corner of the viewport.</summary>
        public Point ScrollPosition
        {
            get => _position;
            set
            {
                // Out-of-range values are clamped rather than rejected, so callers may add any
                // step and let this setter stop at the ends.
                Point p = Clamp(value);
                if (p != _position)
                {
                    _position = p;
                    PlaceContent(null);
                    Invalidate();
                    // The event is raised only when the clamped position really moves, so a step
                    // at either end raises nothing.
                    ScrollPositionChanged?.Invoke(this, EventArgs.Empty);
                }
            }
        }

        /// <summary>Gets the scroll position: the point of the content shown at the top-left corner.</summary>
        public override Point GetScrollOrigin() => _position;

        private Point Clamp(Point p)
        {
            Rectangle view = ContentBounds;
            Size size = ContentSize;
            // Each axis is kept between 0 and content length minus viewport length. With content
            // 500 high and a viewport 200 high, Y stays in 0..300: 400 becomes 300 and -10 becomes
            // 0. Content shorter than the viewport, or hidden, gives a negative upper bound, so
            // the position is 0.
            return new Point(Math.Max(0, Math.Min(p.X, size.Width - view.Width)), Math.Max(0, Math.Min(p.Y, size.Height - view.Height)));
        }

        /// <summary>Scrolls the least needed to show an element of the content.</summary>
        public void ScrollIntoView(Element element)
        {
            if (_content == null || element == null)
                return;
            Rectangle r = element.Bounds;
            // The content sits at viewport origin minus the position, so subtracting its origin
            // turns the element's bounds into content coordinates.
            r.Offset(-_content.Bounds.X, -_content.Bounds.Y);
            ScrollIntoView(r);
        }

        /// <summary>Scrolls the least needed to show a rectangle given in content coordinates.</summary>
        public void ScrollIntoView(Rectangle rect)
        {
            Rectangle view = ContentBounds;
            Point p = _position;
            // The far edges are checked before the near ones, so a rectangle bigger than the
            // viewport shows its left or top edge. With a viewport 100 wide and a rectangle at X
            // 50 and 200 wide, X is first set to 150 and then back to 50.
            if (rect.Right > p.X + view.Width)
                p.X = rect.Right - view.Width;
            if (rect.X < p.X)
                p.X = rect.X;
            if (rect.Bottom > p.Y + view.Height)
                p.Y = rect.Bottom - view.Height;
            if (rect.Y < p.Y)
                p.Y = rect.Y;
            // The setter clamps the result, so a rectangle past the content's end scrolls only to
            // the end.
            ScrollPosition = p;
        }

        protected override Size MeasureContent(Graphics g)
        {
            if (_content == null || !_content.Visible)
                return Size.Empty;
            _content.Layout(g);
            // The panel asks for the content's full size; a parent that gives it less makes it
            // scroll.
            return _content.Size;
        }

        protected override void LayoutChildren(Graphics g)
        {
            if (_content == null || !_content.Visible)
                return;
            _content.Layout(g);
            // The content or the viewport may have shrunk since the position was set. The field is
            // written directly here, so no event or invalidate is raised during layout.
            _position = Clamp(_position);
            PlaceContent(g);
        }

        // The content at its own size (at least the viewport's), shifted by the position.
        private void PlaceContent(Graphics g)
        {
            if (_content == null)
                return;
            Rectangle view = ContentBounds;
            // The content is at least as large as the viewport, so a short content still fills it.
            Rectangle r = new Rectangle(view.X - _position.X, view.Y - _position.Y,
                Math.Max(_content.Width, view.Width), Math.Max(_content.Height, view.Height));
            // Calls from the ScrollPosition setter pass no Graphics and only move the content.
            if (g != null)
                _content.SetBounds(g, r);
            else
                _content.Bounds = r;
        }

        /// <summary>Draws the content clipped to the viewport.</summary>
        public override void RenderContent(Graphics g, Rectangle clipRect)
        {
            Rectangle view = Rectangle.Intersect(ContentBounds, clipRect);
            if (view.IsEmpty)
                return;
            // Graphics.Clip returns a copy, so the clip can be put back after the children draw.
            Region clip = g.Clip;
            g.IntersectClip(view);
            base.RenderContent(g, view);
            g.Clip = clip;
        }

        /// <summary>Only the visible part of the content is hit.</summary>
        public override Element HitTest(Point pt)
        {
            // The border and padding belong to the panel. Scrolled-out children lying under them
            // are therefore never hit.
            if (Visible && Bounds.Contains(pt) && !ContentBounds.Contains(pt))
                return HitTestable ? this : null;
            return base.HitTest(pt);
        }

        /// <summary>The wheel scrolls the content by three lines of 16 pixels a notch.</summary>
        public override bool OnMouseWheel(MouseEventArgs e)
        {
            Point before = _position;
            // The division comes first, so a delta under 120 (a partial notch) scrolls nothing. A
            // delta of 120 gives -48 (up or left) and -240 gives 96.
            int delta = -e.Delta / 120 * 48;
            // The wheel scrolls vertically when the content is taller than the viewport, else
            // horizontally.
            ScrollPosition = ContentSize.Height > ContentBounds.Height
                ? new Point(_position.X, _position.Y + delta)
                : new Point(_position.X + delta, _position.Y);
            // This is false when the position was already at the limit or the notch was partial.
            return _position != before;
        }
    }

    /// <summary>
    /// A <see cref="ScrollablePanel"/> between two repeat buttons that scroll it along its
    /// <see cref="Orientation"/>; the buttons show when the content is longer than the panel (or always, with
    /// <see cref="ForceScrollButtons"/>), and scroll while pressed or after the mouse rests on them.
    /// </summary>
    public class ScrollableStackPanel : Element
    {
        private readonly ScrollButton _previous;
        private readonly ScrollButton _next;
        private readonly ScrollablePanel _panel = new ScrollablePanel();
        private Orientation _orientation = Orientation.Vertical;
        private bool _forceButtons;
        private int _buttonSize = 16;

        /// <summary>Creates a vertical panel.</summary>
        public ScrollableStackPanel()
        {
            // The directions -1 and 1 are the multipliers used by Scroll. The children are added
            // in the order previous, viewport, next.
            _previous = new ScrollButton(this, -1);
            _next = new ScrollButton(this, 1);
            Children.Add(_previous);
            Children.Add(_panel);
            Children.Add(_next);
        }

        public ScrollButton ButtonPrevious => _previous;

        public ScrollButton ButtonNext => _next;

        /// <summary>Gets the viewport.</summary>
        public ScrollablePanel ScrollablePanel => _panel;

        /// <summary>Gets or sets the element that is scrolled.</summary>
        public Element ContentElement
        {
            get => _panel.ContentElement;
            // Whether the buttons show depends on the content's size, so the element is laid out
            // again.
            set { _panel.ContentElement = value; SetDirty(true, true); }
        }

        /// <summary>Gets or sets whether the content scrolls up and down or left and right.</summary>
        public Orientation Orientation
        {
            get => _orientation;
            set { _orientation = value; SetDirty(true, true); }
        }

        /// <summary>Gets or sets whether the buttons show even when the content fits.</summary>
        public bool ForceScrollButtons
        {
            get => _forceButtons;
            set { _forceButtons = value; SetDirty(true, true); }
        }

        /// <summary>Gets or sets the height (width, across a row) of each button.</summary>
        public int ButtonSize
        {
            get => _buttonSize;
            set { _buttonSize = value; SetDirty(true, true); }
        }

        /// <summary>Gets or sets the pixels scrolled by each repeat of a button.</summary>
        public int ScrollStep { get; set; } = 10;

        /// <summary>Gets or sets the time before a pressed button repeats.</summary>
        public int ScrollDelay { get => _previous.Delay; set => _previous.Delay = _next.Delay = value; }

        /// <summary>Gets or sets the time between the repeats.</summary>
        public int ScrollInterval { get => _previous.Interval; set => _previous.Interval = _next.Interval = value; }

        /// <summary>Gets or sets the time the mouse rests on a button before it scrolls (0: never on hover).</summary>
        public int ScrollDelayHover { get; set; }

        /// <summary>Gets or sets the scroll position of the viewport.</summary>
        public Point ScrollPosition { get => _panel.ScrollPosition; set => _panel.ScrollPosition = value; }

        /// <summary>Scrolls the least needed to show an element of the content.</summary>
        public void EnsureVisible(Element element) => _panel.ScrollIntoView(element);

        private bool Vertical => _orientation == Orientation.Vertical;

        /// <summary>Scrolls one step back (-1) or forward (1).</summary>
        public void Scroll(int direction)
        {
            Point p = _panel.ScrollPosition;
            if (Vertical)
                p.Y += direction * ScrollStep;
            else
                p.X += direction * ScrollStep;
            // The viewport clamps the position, so steps past either end leave it unchanged.
            _panel.ScrollPosition = p;
        }

        protected override Size MeasureContent(Graphics g)
        {
            Element content = _panel.ContentElement;
            if (content == null || !content.Visible)
                return Size.Empty;
            content.Layout(g);
            Size s = content.Size;
            // Unforced buttons are left out of the measured size; they appear only when the given
            // space is already too short.
            if (_forceButtons)
            {
                if (Vertical)
                    s.Height += 2 * _buttonSize;
                else
                    s.Width += 2 * _buttonSize;
            }
            return s;
        }

        protected override void LayoutChildren(Graphics g)
        {
            Rectangle area = ContentBounds;
            Element content = _panel.ContentElement;
            if (content != null && content.Visible)
                content.Layout(g);
            Size size = content != null && content.Visible ? content.Size : Size.Empty;
            // This is decided against the whole area before the buttons take their share.
            // Vertically, with an area 100 high, content 90 high shows no buttons, while content
            // 110 high shows two 16-pixel buttons and a viewport 68 high.
            bool buttons = _forceButtons || (Vertical ? size.Height > area.Height : size.Width > area.Width);
            _previous.Visible = _next.Visible = buttons;
            // Hidden buttons get zero-sized bounds, so the viewport takes the whole area.
            int b = buttons ? _buttonSize : 0;
            if (Vertical)
            {
                _previous.SetBounds(g, new Rectangle(area.X, area.Y, area.Width, b));
                // The viewport's length stops at 0 when the area is shorter than two buttons; the
                // buttons then overlap.
                _panel.SetBounds(g, new Rectangle(area.X, area.Y + b, area.Width, Math.Max(0, area.Height - 2 * b)));
                _next.SetBounds(g, new Rectangle(area.X, area.Bottom - b, area.Width, b));
            }
            else
            {
                _previous.SetBounds(g, new Rectangle(area.X, area.Y, b, area.Height));
                _panel.SetBounds(g, new Rectangle(area.X + b, area.Y, Math.Max(0, area.Width - 2 * b), area.Height));
                _next.SetBounds(g, new Rectangle(area.Right - b, area.Y, b, area.Height));
            }
        }

        /// <summary>
        /// A scroll button: it scrolls its panel as it repeats, and after the mouse rests on it for the panel's
        /// hover delay.
        /// </summary>
        public class ScrollButton : RepeatButtonElement
        {
            private readonly ScrollableStackPanel _owner;
            private readonly int _direction;
            private Timer _hover;

            internal ScrollButton(ScrollableStackPanel owner, int direction)
            {
                _owner = owner;
                _direction = direction;
            }

            /// <summary>Gets the image child of the button (creating it when asked).</summary>
            public ImageElement GetImageElement(bool create)
            {
                foreach (Element e in Children)
                    if (e is ImageElement image)
                        return image;
                if (!create)
                    return null;
                ImageElement created = new ImageElement();
                Children.Add(created);
                return created;
            }

            protected override void OnClick()
            {
                // The panel has already moved when the base click handling runs.
                _owner.Scroll(_direction);
                base.OnClick();
            }

            public override void OnMouseEnter(EventArgs e)
            {
                base.OnMouseEnter(e);
                // A hover delay of 0 or less, or a disabled button, never starts the timer.
                if (_owner.ScrollDelayHover <= 0 || !IsEnabled)
                    return;
                if (_hover == null)
                {
                    // This is a Windows Forms timer, so the ticks run on the UI thread. It is
                    // created once and reused until StopHover disposes it.
                    _hover = new Timer();
                    _hover.Tick += OnHoverTick;
                }
                _hover.Interval = _owner.ScrollDelayHover;
                _hover.Start();
            }

            public override void OnMouseLeave(EventArgs e)
            {
                base.OnMouseLeave(e);
                StopHover();
            }

            private void OnHoverTick(object sender, EventArgs e)
            {
                // The mouse may no longer be over the button, or the button may be gone from its
                // control, without a leave arriving; the timer stops then.
                if (!IsHot || HostControl == null)
                {
                    StopHover();
                    return;
                }
                // The first tick comes after the hover delay and later ticks come at the repeat
                // interval. The interval is kept at least 1 because a Windows Forms timer rejects
                // lower values.
                _hover.Interval = Math.Max(1, _owner.ScrollInterval);
                // While the button is pressed its repeat scrolls, so the hover tick does not
                // scroll a second time.
                if (!IsPressed)
                    _owner.Scroll(_direction);
            }

            private void StopHover()
            {
                if (_hover != null)
                {
                    _hover.Dispose();
                    _hover = null;
                }
            }
        }
    }
}
