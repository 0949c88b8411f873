using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;

namespace C1.Framework
{
    /// <summary>
    /// Which sides of an <see cref="XView"/> follow the size of its element.
    /// </summary>
    public enum AutoSizeElement
    {
        None,
        Width,
        Height,
        Both
    }

    /// <summary>
    /// A host of an element tree that can size itself to the tree, have a border, and scroll the tree when it is
    /// larger than the view (<see cref="ScrollSize"/>).
    /// </summary>
    [ToolboxItem(false)]
    public partial class XView : XViewLight
    {
        private AutoSizeElement _autoSize;
        private BorderStyle _borderStyle;
        private ScrollBars _scrollBars;
        private Size _scrollSize;
        private Point _scrollPosition;
        private readonly HScrollBar _hScroll = new HScrollBar { Visible = false };
        private readonly VScrollBar _vScroll = new VScrollBar { Visible = false };

        /// <summary>Creates the view.</summary>
        public XView()
        {
            Controls.Add(_hScroll);
            Controls.Add(_vScroll);
            _hScroll.Scroll += OnScrollBarScroll;
            _vScroll.Scroll += OnScrollBarScroll;
        }

        /// <summary>Occurs when <see cref="ScrollBars"/> changes.</summary>
        public event EventHandler ScrollBarsChanged;

        /// <summary>Occurs when <see cref="ScrollSize"/> changes.</summary>
        public event EventHandler ScrollSizeChanged;

        /// <summary>Gets or sets which sides of the control follow the size of the element.</summary>
        [DefaultValue(AutoSizeElement.None)]
        public AutoSizeElement AutoSizeElement
        {
            get => _autoSize;
            set
            {
                _autoSize = value;
                Element?.SetDirty();
                PerformLayout();
            }
        }

        /// <summary>Gets or sets the border of the control.</summary>
        [DefaultValue(BorderStyle.None)]
        public virtual BorderStyle BorderStyle
        {
            get => _borderStyle;
            set
            {
                if (_borderStyle != value)
                {
                    _borderStyle = value;
                    UpdateStyles();
                    if (IsHandleCreated)
                        RecreateHandle();
                }
            }
        }

        protected override CreateParams CreateParams
        {
            get
            {
                CreateParams cp = base.CreateParams;
                if (_borderStyle == BorderStyle.FixedSingle)
                    cp.Style |= 0x00800000; // WS_BORDER
                else if (_borderStyle == BorderStyle.Fixed3D)
                    cp.ExStyle |= 0x00000200; // WS_EX_CLIENTEDGE
                return cp;
            }
        }

        /// <summary>Gets or sets the scroll bars the view may show when the element is larger than the view.</summary>
        [DefaultValue(ScrollBars.None)]
        public virtual ScrollBars ScrollBars
        {
            get => _scrollBars;
            set
            {
                if (_scrollBars != value)
                {
                    _scrollBars = value;
                    ScrollBarsChanged?.Invoke(this, EventArgs.Empty);
                    UpdateScrollBars();
                }
            }
        }

        /// <summary>Gets or sets the size of the scrolled element (empty: the size of the view).</summary>
        public virtual Size ScrollSize
        {
            get => _scrollSize;
            set
            {
                if (_scrollSize != value)
                {
                    _scrollSize = value;
                    ScrollSizeChanged?.Invoke(this, EventArgs.Empty);
                    UpdateScrollBars();
                }
            }
        }

        /// <summary>Gets or sets how far the element is scrolled.</summary>
        public virtual Point ScrollPosition
        {
            get => _scrollPosition;
            set
            {
                Rectangle view = ScrollableRectangle;
                value = new Point(Math.Max(0, Math.Min(value.X, _scrollSize.Width - view.Width)),
                    Math.Max(0, Math.Min(value.Y, _scrollSize.Height - view.Height)));
                if (_scrollPosition != value)
                {
                    ScrollBars moved = value.Y != _scrollPosition.Y ? ScrollBars.Vertical : ScrollBars.Horizontal;
                    _scrollPosition = value;
                    if (_hScroll.Visible)
                        _hScroll.Value = Math.Min(value.X, _hScroll.Maximum);
                    if (_vScroll.Visible)
                        _vScroll.Value = Math.Min(value.Y, _vScroll.Maximum);
                    Element?.SetDirty();
                    Invalidate();
                    Scroll?.Invoke(this, moved);
                }
            }
        }

        /// <summary>Gets or sets whether the element scrolls while a scroll box is dragged (else when it is dropped).</summary>
        [DefaultValue(true)]
        public virtual bool ScrollTrack { get; set; } = true;

        /// <summary>Gets the part of the client area that shows the element (without the scroll bars).</summary>
        public Rectangle ScrollableRectangle
        {
            get
            {
                Rectangle r = ClientRectangle;
                if (_vScroll.Visible)
                    r.Width -= _vScroll.Width;
                if (_hScroll.Visible)
                    r.Height -= _hScroll.Height;
                return r;
            }
        }

        /// <summary>Gets whether the mouse is over the control.</summary>
        protected virtual bool IsMouseInsideXView() => ClientRectangle.Contains(PointToClient(MousePosition));

        /// <summary>Scrolls so that a rectangle of the element (in client coordinates) is in view.</summary>
        public void ScrollIntoView(Rectangle r)
        {
            Rectangle view = ScrollableRectangle;
            Point pos = _scrollPosition;
            if (r.Right > view.Right)
                pos.X += r.Right - view.Right;
            if (r.Left - (pos.X - _scrollPosition.X) < view.Left)
                pos.X -= view.Left - (r.Left - (pos.X - _scrollPosition.X));
            if (r.Bottom > view.Bottom)
                pos.Y += r.Bottom - view.Bottom;
            if (r.Top - (pos.Y - _scrollPosition.Y) < view.Top)
                pos.Y -= view.Top - (r.Top - (pos.Y - _scrollPosition.Y));
            ScrollPosition = pos;
        }

        /// <summary>Makes the element under the mouse hot again (after the tree changed under a still mouse).</summary>
        public void CheckHover()
        {
            SetHot(IsMouseInsideXView() ? HitTest(PointToClient(MousePosition)) : null);
        }

        protected override Rectangle GetElementBounds()
        {
            Rectangle view = ScrollableRectangle;
            return new Rectangle(view.X - _scrollPosition.X, view.Y - _scrollPosition.Y,
                Math.Max(_scrollSize.Width, view.Width), Math.Max(_scrollSize.Height, view.Height));
        }

        /// <summary>Gets the DPI of the view's monitor.</summary>
        public int GetDeviceDpi() => Element.GetDpi(this);

        /// <summary>Gets or sets how far a notch of the mouse wheel scrolls (its height); empty stops the wheel scrolling.</summary>
        public Size SmallChange
        {
            get => _smallChange ?? new Size(Font.Height, Font.Height);
            set => _smallChange = value;
        }

        private Size? _smallChange;

        /// <summary>Scales a value in 96-dpi units to the DPI of the view (the system DPI where WinForms has no per-monitor DPI, as in Mono).</summary>
        public new int LogicalToDeviceUnits(int value) => Element.ScaleToDeviceDPI(this, value);

        /// <summary>Scales a size in 96-dpi units to the DPI of the view.</summary>
        public new Size LogicalToDeviceUnits(Size value) => new Size(LogicalToDeviceUnits(value.Width), LogicalToDeviceUnits(value.Height));

        /// <summary>Replaces a bitmap drawn for 96 dpi with one scaled to the DPI of the view.</summary>
        public new void ScaleBitmapLogicalToDevice(ref Bitmap logicalBitmap)
        {
            Size size = LogicalToDeviceUnits(logicalBitmap.Size);
            if (size != logicalBitmap.Size)
                logicalBitmap = new Bitmap(logicalBitmap, size);
        }

        /// <summary>Scales the four sides of a thickness in 96-dpi units to the DPI of the view.</summary>
        public Thickness LogicalToDeviceUnits(int left, int top, int right, int bottom) => LogicalToDeviceThickness(new Thickness(left, top, right, bottom));

        /// <summary>Scales a thickness in 96-dpi units to the DPI of the view.</summary>
        public Thickness LogicalToDeviceThickness(Thickness value)
        {
            int dpi = Element.GetDpi(this);
            return new Thickness(value.Left * dpi / 96, value.Top * dpi / 96, value.Right * dpi / 96, value.Bottom * dpi / 96);
        }

        /// <summary>Gets the bounds of an element of the tree in the client area (margins included).</summary>
        public Rectangle GetBounds(Element element) => element.Bounds;

        /// <summary>Gets or sets how text drawn with GDI+ is smoothed when the view paints.</summary>
        [DefaultValue(TextRenderingHint.SystemDefault)]
        public TextRenderingHint TextRenderingHint { get; set; }

        protected override void OnPaint(PaintEventArgs e)
        {
            e.Graphics.TextRenderingHint = TextRenderingHint;
            base.OnPaint(e);
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            Element element = Element;
            if (_autoSize != AutoSizeElement.None && element != null)
            {
                bool w = _autoSize != AutoSizeElement.Height, h = _autoSize != AutoSizeElement.Width;
                element.AutoWidth = w;
                element.AutoHeight = h;
                using (Graphics g = IsHandleCreated ? CreateGraphics() : Graphics.FromHwnd(IntPtr.Zero))
                    element.Layout(g);
                ClientSize = new Size(w ? element.Width : ClientSize.Width, h ? element.Height : ClientSize.Height);
            }
            UpdateScrollBars();
            base.OnLayout(e);
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            base.OnMouseWheel(e);
            if (_vScroll.Visible)
                ScrollPosition = new Point(_scrollPosition.X, _scrollPosition.Y - e.Delta * SystemInformation.MouseWheelScrollLines * SmallChange.Height / 120);
        }

        private void UpdateScrollBars()
        {
            Rectangle client = ClientRectangle;
            bool v = (_scrollBars & ScrollBars.Vertical) != 0 && _scrollSize.Height > client.Height;
            bool h = (_scrollBars & ScrollBars.Horizontal) != 0 && _scrollSize.Width > client.Width - (v ? _vScroll.Width : 0);
            v |= (_scrollBars & ScrollBars.Vertical) != 0 && _scrollSize.Height > client.Height - (h ? _hScroll.Height : 0);
            _vScroll.Visible = v;
            _hScroll.Visible = h;
            Rectangle view = ScrollableRectangle;
            _vScroll.SetBounds(view.Right, 0, _vScroll.Width, view.Height);
            _hScroll.SetBounds(0, view.Bottom, view.Width, _hScroll.Height);
            SetRange(_vScroll, _scrollSize.Height, view.Height);
            SetRange(_hScroll, _scrollSize.Width, view.Width);
            ScrollPosition = _scrollPosition;
            Element?.SetDirty();
            Invalidate();
        }

        private static void SetRange(ScrollBar bar, int content, int view)
        {
            bar.Minimum = 0;
            bar.LargeChange = Math.Max(1, view);
            bar.SmallChange = Math.Max(1, view / 10);
            bar.Maximum = Math.Max(0, content - 1);
        }

        private void OnScrollBarScroll(object sender, ScrollEventArgs e)
        {
            if (!ScrollTrack && e.Type == ScrollEventType.ThumbTrack)
                return;
            ScrollPosition = sender == _hScroll ? new Point(e.NewValue, _scrollPosition.Y) : new Point(_scrollPosition.X, e.NewValue);
        }
    }
}
