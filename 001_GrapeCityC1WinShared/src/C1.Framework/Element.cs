using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace C1.Framework
{
    /// <summary>
    /// A visual element of a tree hosted by an <see cref="XViewLight"/>: it is laid out, drawn with its
    /// <see cref="Style"/>, hit-tested and receives the mouse and keyboard input of its host.
    /// </summary>
    /// <remarks>
    /// <see cref="Bounds"/> are in the client coordinates of the host control.
    /// </remarks>
    public partial class Element
    {
        /// <summary>
        /// The state flags of an element.
        /// </summary>
        [Flags]
        public enum ElementFlags
        {
            None = 0,
            /// <summary>The mouse is over the element.</summary>
            Hot = 0x1,
            /// <summary>The element is pressed.</summary>
            Pressed = 0x2,
            /// <summary>The element needs a new layout.</summary>
            Dirty = 0x4,
            /// <summary>The element is hidden.</summary>
            Hidden = 0x8,
            /// <summary>The element is disabled.</summary>
            Disabled = 0x10,
            /// <summary>The width follows the content.</summary>
            AutoWidth = 0x20,
            /// <summary>The height follows the content.</summary>
            AutoHeight = 0x40,
            /// <summary>The element can take the focus.</summary>
            Focusable = 0x80,
            /// <summary>The element is found by <see cref="HitTest"/>.</summary>
            HitTestable = 0x100,
            /// <summary>Set while <see cref="Disabled"/> is not (kept by <see cref="SetFlags(ElementFlags, bool)"/>).</summary>
            Enabled = 0x200,
            /// <summary>Set while <see cref="Hidden"/> is not.</summary>
            Visible = 0x400,
            /// <summary>Set while <see cref="Dirty"/> is not; setting it ends the need of a layout.</summary>
            NotDirty = 0x800,
            /// <summary>The style of the element must be built again.</summary>
            StyleIsDirty = 0x1000,
            /// <summary>The element may be split (an image beside a text that wraps).</summary>
            Splittable = 0x2000,
            /// <summary>The content is stretched over the element.</summary>
            Stretch = 0x4000,
            /// <summary>The element is sized to fit its children.</summary>
            FitChildMask = 0x8000,
            /// <summary>The element keeps its layout when the font of the host changes.</summary>
            IgnoreFontChange = 0x10000,
            /// <summary>The element is not mirrored in a right-to-left layout.</summary>
            DisableRightToLeftLayout = 0x20000,
            /// <summary><see cref="HitTest"/> passes over the element itself (not its children).</summary>
            DisableHotTest = 0x40000,
            /// <summary>The content is centred horizontally.</summary>
            Horizontal = 0x80000,
            /// <summary>The content is centred vertically.</summary>
            Vertical = 0x100000,
            /// <summary>The element is placed at absolute bounds, not by its parent.</summary>
            Absolute = 0x200000,
            /// <summary>The children are placed (cleared while they are being placed).</summary>
            Arranged = 0x400000,
            /// <summary>The element is being measured, not laid out.</summary>
            InSizeCalculation = 0x800000,
            /// <summary>The element shows the mark of a list item.</summary>
            ShowListItemMark = 0x1000000,
            /// <summary>The element belongs to a drop-down list.</summary>
            IsDropDownList = 0x2000000,
            /// <summary>The element is shown as focused.</summary>
            IsFocused = 0x4000000,
            IsHot = Hot, Hovered = Hot, HasHover = Hot, MouseOver = Hot,
            IsPressed = Pressed,
            LayoutIsDirty = Dirty,
            TabStop = Focusable,
            FireMouseEvents = HitTestable,
            AutoSize = AutoWidth | AutoHeight
        }

        private ElementFlags _flags = ElementFlags.Dirty | ElementFlags.AutoWidth | ElementFlags.AutoHeight | ElementFlags.Enabled | ElementFlags.Visible;
        private Style _style;
        private StyleFlags _clientFlags = StyleFlags.OuterSortOnChanged;
        private ElementList _children;
        private Rectangle _bounds;
        internal XViewLight _host;

        /// <summary>Creates an element.</summary>
        public Element() { }

        #region tree

        /// <summary>Gets the parent element.</summary>
        public Element Parent { get; internal set; }

        /// <summary>Gets the child elements.</summary>
        public ElementList Children => _children ?? (_children = new ElementList(this));

        /// <summary>Gets whether the element has children.</summary>
        public bool HasChildren => _children != null && _children.Count > 0;

        /// <summary>Gets the top element of the tree.</summary>
        public Element Root
        {
            get
            {
                Element e = this;
                while (e.Parent != null)
                    e = e.Parent;
                return e;
            }
        }

        /// <summary>Gets the control that hosts the tree.</summary>
        public Control HostControl => Root._host;

        /// <summary>Adds a child element.</summary>
        public void AddChild(Element child)
        {
            Children.Add(child);
        }

        /// <summary>Gets this element or its nearest ancestor that is of the given type (a class or an interface), or null.</summary>
        public Element GetParentOfType(Type type)
        {
            for (Element e = this; e != null; e = e.Parent)
                if (type.IsInstanceOfType(e))
                    return e;
            return null;
        }

        /// <summary>Gets the nearest ancestor of the given type.</summary>
        public T GetParent<T>() where T : Element
        {
            for (Element e = Parent; e != null; e = e.Parent)
                if (e is T t)
                    return t;
            return null;
        }

        #endregion

        #region flags and state

        /// <summary>Gets whether all the given flags are set.</summary>
        public bool GetFlags(ElementFlags flags) => (_flags & flags) == flags;

        /// <summary>
        /// Sets or clears flags; raises <see cref="OnStateChanged"/>, with the flags as they were before, when a state
        /// flag (hot, pressed, disabled, hidden) changed.
        /// </summary>
        public void SetFlags(ElementFlags flags, bool value)
        {
            ElementFlags old = _flags;
            SetFlagsCore(flags, value);
            ElementFlags changed = (old ^ _flags) & (ElementFlags.Hot | ElementFlags.Pressed | ElementFlags.Disabled | ElementFlags.Hidden);
            if (changed != 0)
            {
                OnStateChanged(old);
                if ((changed & ElementFlags.Hidden) != 0)
                {
                    SetDirty(true, true);
                    OnIsVisibleChanged();
                }
                Invalidate();
                RaiseStateEvents(changed);
            }
        }

        /// <summary>Sets or clears flags; with <paramref name="notify"/> false, without raising <see cref="OnStateChanged"/> or repainting.</summary>
        public void SetFlags(ElementFlags flags, bool value, bool notify)
        {
            if (notify)
                SetFlags(flags, value);
            else
                SetFlagsCore(flags, value);
        }

        // Sets the flags; Enabled, Visible and NotDirty stand for the opposite of Disabled, Hidden and Dirty.
        private void SetFlagsCore(ElementFlags flags, bool value)
        {
            ElementFlags neg = Opposite(flags, ElementFlags.Enabled, ElementFlags.Disabled)
                | Opposite(flags, ElementFlags.Visible, ElementFlags.Hidden) | Opposite(flags, ElementFlags.NotDirty, ElementFlags.Dirty);
            flags &= ~(ElementFlags.Enabled | ElementFlags.Visible | ElementFlags.NotDirty);
            _flags = value ? _flags | flags : _flags & ~flags;
            _flags = value ? _flags & ~neg : _flags | neg;
            SyncFlags();
        }

        private static ElementFlags Opposite(ElementFlags flags, ElementFlags flag, ElementFlags opposite) => (flags & flag) != 0 ? opposite : 0;

        private void SyncFlags()
        {
            _flags &= ~(ElementFlags.Enabled | ElementFlags.Visible | ElementFlags.NotDirty);
            _flags |= Opposite(~_flags, ElementFlags.Disabled, ElementFlags.Enabled) | Opposite(~_flags, ElementFlags.Hidden, ElementFlags.Visible)
                | Opposite(~_flags, ElementFlags.Dirty, ElementFlags.NotDirty);
        }

        /// <summary>Called when the hot, pressed, enabled or visible state changes, with the flags as they were before the change.</summary>
        protected virtual void OnStateChanged(ElementFlags oldFlags) { }

        /// <summary>Called on the element and its descendants when it or an ancestor was shown or hidden.</summary>
        protected virtual void OnIsVisibleChanged()
        {
            if (HasChildren)
                foreach (Element c in _children)
                    c.OnIsVisibleChanged();
        }

        /// <summary>Gets or sets whether the mouse is over the element.</summary>
        public bool IsHot { get => GetFlags(ElementFlags.Hot); set => SetFlags(ElementFlags.Hot, value); }

        /// <summary>Gets or sets whether the element is pressed.</summary>
        public bool IsPressed { get => GetFlags(ElementFlags.Pressed); set => SetFlags(ElementFlags.Pressed, value); }

        /// <summary>Gets or sets whether the element is shown.</summary>
        public bool Visible { get => !GetFlags(ElementFlags.Hidden); set => SetFlags(ElementFlags.Hidden, !value); }

        /// <summary>Gets whether the element and all its ancestors are shown.</summary>
        public bool IsVisible => Visible && (Parent == null || Parent.IsVisible);

        /// <summary>Gets or sets whether the element is enabled.</summary>
        public bool Enabled { get => !GetFlags(ElementFlags.Disabled); set => SetFlags(ElementFlags.Disabled, !value); }

        /// <summary>Gets whether the element, its ancestors and the host control are enabled.</summary>
        public virtual bool IsEnabled => Enabled && (Parent != null ? Parent.IsEnabled : (_host == null || _host.Enabled));

        /// <summary>Gets or sets whether the element can take the focus.</summary>
        public bool Focusable { get => GetFlags(ElementFlags.Focusable); set => SetFlags(ElementFlags.Focusable, value); }

        /// <summary>Gets or sets whether <see cref="HitTest"/> finds the element (not by default).</summary>
        public bool HitTestable { get => GetFlags(ElementFlags.HitTestable); set => SetFlags(ElementFlags.HitTestable, value); }

        /// <summary>Gets whether the element has the focus of its host, and the host has the input focus.</summary>
        public bool Focused => HostControl is XViewLight v && v.FocusedElement == this && v.ContainsFocus;

        /// <summary>Makes this element the focused element of its host.</summary>
        public bool Focus()
        {
            return HostControl is XViewLight v && v.Focus(this);
        }

        #endregion

        #region style

        /// <summary>Gets or sets the style of the element.</summary>
        public Style Style
        {
            get => _style;
            set
            {
                _style = value;
                if (value != null && value.Owner == null)
                    value.Owner = this;
                SetDirty(true, true);
                Invalidate();
            }
        }

        /// <summary>
        /// Gets the style the element is drawn with now: its <see cref="Style"/> with the sub-style of its state,
        /// then changed by <see cref="UpdateStyle"/> of the element or an ancestor, with the text values it does not
        /// set taken from the parent.
        /// </summary>
        public Style RenderStyle
        {
            get
            {
                DynamicStyle ds = new DynamicStyle(this);
                Style s = _style;
                if (s != null)
                {
                    ds.Merge(s);
                    if (!IsEnabled)
                        ds.Merge(s.Disabled);
                    else if (IsPressed)
                        ds.Merge(IsHot ? s.HotPressed ?? s.Pressed : s.Pressed);
                    else if (IsHot)
                        ds.Merge(s.Hot);
                    if (s._frozen != null)
                        ds.Merge(s._frozen);
                    else if (!string.IsNullOrEmpty(s.Name))
                        for (Element e = this; e != null; e = e.Parent)
                            if (e.UpdateStyle(ds, this))
                                break;
                }
                if (Parent != null)
                    ds.Inherit(Parent.RenderStyle);
                else if (_host != null)
                {
                    if (ds.Font == null)
                        ds.Font = _host.Font;
                    if (ds.ForeColor.IsEmpty)
                        ds.ForeColor = _host.ForeColor;
                }
                return ds;
            }
        }

        /// <summary>
        /// Lets the element or an ancestor change the dynamic style <paramref name="style"/> (named after the
        /// <see cref="Style.Name"/> of <paramref name="element"/>) to follow the state; returns true when it did.
        /// </summary>
        protected virtual bool UpdateStyle(DynamicStyle style, Element element) => false;

        #endregion

        #region bounds and layout

        /// <summary>Occurs when the bounds changed (moved or resized).</summary>
        public event EventHandler<C1.Win.Util.BoundsChangedEventArgs> BoundsChanged;

        /// <summary>Gets or sets the bounds in host client coordinates.</summary>
        public Rectangle Bounds
        {
            get => _bounds;
            set
            {
                if (_bounds != value)
                {
                    Invalidate();
                    if (_bounds.Size != value.Size)
                        SetDirty();
                    Offset(value.X - _bounds.X, value.Y - _bounds.Y);
                    Rectangle old = _bounds;
                    _bounds = value;
                    Invalidate();
                    BoundsChanged?.Invoke(this, new C1.Win.Util.BoundsChangedEventArgs(old, value));
                }
            }
        }

        // Moves the children along with their parent.
        private void Offset(int dx, int dy)
        {
            if ((dx != 0 || dy != 0) && HasChildren)
                foreach (Element c in _children)
                {
                    c.Offset(dx, dy);
                    c._bounds.Offset(dx, dy);
                }
        }

        /// <summary>Gets or sets the location.</summary>
        public Point Location { get => _bounds.Location; set => Bounds = new Rectangle(value, _bounds.Size); }

        /// <summary>Gets or sets the size; setting it ends the automatic sizing, and -1 (any negative value) in a dimension starts it there.</summary>
        public Size Size
        {
            get => _bounds.Size;
            set
            {
                AutoWidth = value.Width < 0;
                AutoHeight = value.Height < 0;
                Bounds = new Rectangle(_bounds.Location, new Size(Math.Max(0, value.Width), Math.Max(0, value.Height)));
            }
        }

        /// <summary>Gets or sets the width; setting it ends the automatic width, and -1 (any negative value) starts it.</summary>
        public int Width
        {
            get => _bounds.Width;
            set
            {
                WidthSet = true;
                AutoWidth = value < 0;
                if (value >= 0)
                    Bounds = new Rectangle(_bounds.X, _bounds.Y, value, _bounds.Height);
            }
        }

        /// <summary>Gets or sets the height; setting it ends the automatic height, and -1 (any negative value) starts it.</summary>
        public int Height
        {
            get => _bounds.Height;
            set
            {
                HeightSet = true;
                AutoHeight = value < 0;
                if (value >= 0)
                    Bounds = new Rectangle(_bounds.X, _bounds.Y, _bounds.Width, value);
            }
        }

        // Whether Width / Height were ever set (a grid band that was not is sized with the rest of the space).
        internal bool WidthSet, HeightSet;

        /// <summary>Gets or sets whether <see cref="Layout(Graphics)"/> sets the width from the content.</summary>
        public bool AutoWidth { get => GetFlags(ElementFlags.AutoWidth); set { SetFlags(ElementFlags.AutoWidth, value); SetDirty(); } }

        /// <summary>Gets or sets whether <see cref="Layout(Graphics)"/> sets the height from the content.</summary>
        public bool AutoHeight { get => GetFlags(ElementFlags.AutoHeight); set { SetFlags(ElementFlags.AutoHeight, value); SetDirty(); } }

        /// <summary>Gets the area inside the margins, border and padding.</summary>
        public Rectangle ContentBounds
        {
            get
            {
                Style s = _style;
                return s == null ? _bounds : s.Deflate(_bounds);
            }
        }

        /// <summary>Gets the bounds relative to another element (or the host when null).</summary>
        public Rectangle GetBounds(Element relativeTo, bool includeMargins, bool includeBorder)
        {
            Rectangle r = _bounds;
            if (_style != null)
            {
                if (!includeMargins)
                    r = _style.Margins.Deflate(r);
                if (!includeBorder)
                    r = _style.Border.Deflate(r);
            }
            if (relativeTo != null)
                r.Offset(-relativeTo._bounds.X, -relativeTo._bounds.Y);
            return r;
        }

        /// <summary>Gets whether the given <see cref="StyleFlags"/> are set.</summary>
        public bool GetClientFlags(StyleFlags flags) => (_clientFlags & flags) == flags;

        /// <summary>Sets or clears <see cref="StyleFlags"/>, which say how the element answers a change of its style.</summary>
        public void SetClientFlags(StyleFlags flags, bool value) => _clientFlags = value ? _clientFlags | flags : _clientFlags & ~flags;

        /// <summary>Gets whether the element needs a new layout.</summary>
        public bool IsDirty => GetFlags(ElementFlags.Dirty);

        /// <summary>Marks the element for a new layout.</summary>
        public void SetDirty() => SetDirty(true, false);

        /// <summary>Marks or unmarks the element for a new layout.</summary>
        public void SetDirty(bool dirty) => SetDirty(dirty, false);

        /// <summary>Marks or unmarks the element, and when <paramref name="parents"/> is true its ancestors too.</summary>
        public void SetDirty(bool dirty, bool parents)
        {
            _flags = dirty ? _flags | ElementFlags.Dirty : _flags & ~ElementFlags.Dirty;
            SyncFlags();
            if (dirty && parents && Parent != null)
                Parent.SetDirty(true, true);
        }

        /// <summary>
        /// Lays out the element when it is dirty: sizes it to its content where <see cref="AutoWidth"/> or
        /// <see cref="AutoHeight"/> is set, then places its children.
        /// </summary>
        public virtual void Layout(Graphics g)
        {
            if (!IsDirty)
                return;
            if (AutoWidth || AutoHeight)
            {
                Size s = MeasureContent(g);
                if (_style != null)
                    s = _style.Inflate(new Rectangle(Point.Empty, s)).Size;
                _bounds.Width = AutoWidth ? s.Width : _bounds.Width;
                _bounds.Height = AutoHeight ? s.Height : _bounds.Height;
            }
            LayoutChildren(g);
            SetDirty(false);
        }

        /// <summary>Lays out the element with a graphics of its host (or of the screen).</summary>
        public virtual void Layout()
        {
            Control host = HostControl;
            using (Graphics g = host != null && host.IsHandleCreated ? host.CreateGraphics() : Graphics.FromHwnd(IntPtr.Zero))
                Layout(g);
        }

        /// <summary>Places the element at <paramref name="bounds"/> and lays out its children there.</summary>
        public virtual void SetBounds(Graphics g, Rectangle bounds)
        {
            Bounds = bounds;
            LayoutChildren(g);
            SetDirty(false);
        }

        /// <summary>Sets the size without ending the automatic sizing.</summary>
        public void SetSize(Size size)
        {
            Bounds = new Rectangle(_bounds.Location, size);
        }

        /// <summary>Gets the size the content needs, without the style's margins, border and padding.</summary>
        protected virtual Size MeasureContent(Graphics g)
        {
            Size s = Size.Empty;
            if (HasChildren)
                foreach (Element c in _children)
                    if (c.Visible)
                    {
                        c.Layout(g);
                        s.Width = Math.Max(s.Width, c.Width);
                        s.Height = Math.Max(s.Height, c.Height);
                    }
            return s;
        }

        /// <summary>Places the children: by default each one fills the content area.</summary>
        protected virtual void LayoutChildren(Graphics g)
        {
            if (HasChildren)
                foreach (Element c in _children)
                    if (c.Visible)
                        c.SetBounds(g, ContentBounds);
        }

        /// <summary>Measures a text with the font and options of a style, wrapped at <paramref name="width"/>.</summary>
        public Size Measure(Style style, Graphics g, string text, int width)
        {
            if (string.IsNullOrEmpty(text))
                return Size.Empty;
            Font font = style.Font ?? Control.DefaultFont;
            TextFormatFlags flags = GetTextFormatFlags(style) & ~(TextFormatFlags.EndEllipsis | TextFormatFlags.WordEllipsis | TextFormatFlags.PathEllipsis);
            Size proposed = new Size(width <= 0 || !style.WordWrap ? int.MaxValue : width, int.MaxValue);
            return TextRenderer.MeasureText(g, text, font, proposed, flags);
        }

        internal static TextFormatFlags GetTextFormatFlags(Style style)
        {
            TextFormatFlags f = TextFormatFlags.Default;
            f |= style.WordWrap ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine;
            if (!style.FontPadding)
                f |= TextFormatFlags.NoPadding;
            switch (style.HorizontalAlignment)
            {
                case Alignment.Center: f |= TextFormatFlags.HorizontalCenter; break;
                case Alignment.Far: f |= TextFormatFlags.Right; break;
            }
            switch (style.VerticalAlignment)
            {
                case Alignment.Center: f |= TextFormatFlags.VerticalCenter; break;
                case Alignment.Far: f |= TextFormatFlags.Bottom; break;
            }
            switch (style.Trimming)
            {
                case StringTrimming.EllipsisCharacter: f |= TextFormatFlags.EndEllipsis; break;
                case StringTrimming.EllipsisWord: f |= TextFormatFlags.WordEllipsis; break;
                case StringTrimming.EllipsisPath: f |= TextFormatFlags.PathEllipsis; break;
            }
            switch (style.HotkeyPrefix)
            {
                case System.Drawing.Text.HotkeyPrefix.None: f |= TextFormatFlags.NoPrefix; break;
                case System.Drawing.Text.HotkeyPrefix.Hide: f |= TextFormatFlags.HidePrefix; break;
            }
            return f;
        }

        #endregion

        #region render

        /// <summary>Draws the background, border and background image, then the content.</summary>
        public virtual void Render(Graphics g, Rectangle clipRect)
        {
            if (!Visible || !_bounds.IntersectsWith(clipRect))
                return;
            RenderBackground(g, RenderStyle);
            RenderContent(g, clipRect);
        }

        // Draws the background, border and background image of a style in the element's bounds.
        private void RenderBackground(Graphics g, Style s)
        {
            Rectangle r = s.Margins.Deflate(_bounds);
            if (r.Width > 0 && r.Height > 0)
            {
                SmoothingMode mode = g.SmoothingMode;
                if (s.Ellipse || !s.Corners.IsEmpty)
                    g.SmoothingMode = SmoothingMode.AntiAlias;
                if (s.BackBrushProvider != null)
                    using (GraphicsPath p = CreatePath(s, s.Border.Deflate(r))) // inside the border (a border with no brush stays clear)
                    {
                        Brush b = s.BackBrushProvider.GetBrush(r);
                        if (b != null) // a provider of an empty color gives none: nothing to paint
                            g.FillPath(b, p);
                        if (s.BackBrushProvider.DisposeBrushAfterUse)
                            b?.Dispose();
                    }
                if (s.BackImage != null && s.BackImageScaling != ImageScaling.Hide)
                    RenderBackImage(g, s, s.Border.Deflate(r));
                if (s.BorderBrush != null && !s.Border.IsEmpty)
                    using (GraphicsPath border = GetBorderPath(s, r, s.Border))
                        g.FillPath(s.BorderBrush, border);
                if (s is DynamicStyle d)
                {
                    Thickness b = s.Border;
                    FillSide(g, d.BorderLeft, new Rectangle(r.X, r.Y, b.Left, r.Height));
                    FillSide(g, d.BorderTop, new Rectangle(r.X, r.Y, r.Width, b.Top));
                    FillSide(g, d.BorderRight, new Rectangle(r.Right - b.Right, r.Y, b.Right, r.Height));
                    FillSide(g, d.BorderBottom, new Rectangle(r.X, r.Bottom - b.Bottom, r.Width, b.Bottom));
                }
                g.SmoothingMode = mode;
            }
        }

        /// <summary>
        /// Draws with the given style: a text in the element's content area, or, with no text, the background and
        /// border as <see cref="Render"/> does.
        /// </summary>
        public void RenderContent(Style style, Graphics g, string text, Rectangle clipRect)
        {
            if (text == null)
                RenderBackground(g, style);
            else if (text.Length > 0)
                TextRenderer.DrawText(g, text, style.Font ?? GetFont(this), style.Deflate(_bounds),
                    style.ForeColor.IsEmpty ? GetForeColor(this, false) : style.ForeColor, GetTextFormatFlags(style));
        }

        /// <summary>Draws the content: by default the visible children.</summary>
        public virtual void RenderContent(Graphics g, Rectangle clipRect)
        {
            if (HasChildren)
                foreach (Element c in _children)
                    if (c.Visible && c._bounds.IntersectsWith(clipRect))
                        c.Render(g, clipRect);
        }

        private static void FillSide(Graphics g, Brush brush, Rectangle side)
        {
            if (brush != null && side.Width > 0 && side.Height > 0)
                g.FillRectangle(brush, side);
        }

        /// <summary>Gets the area the border is painted in: the outline of <paramref name="bounds"/> less the inside of <paramref name="border"/> (filled alternate).</summary>
        protected virtual GraphicsPath GetBorderPath(Style style, Rectangle bounds, Thickness border)
        {
            return DrawUtil.CreateBorderPath(style.Corners, style.Ellipse, bounds, border);
        }

        private static GraphicsPath CreatePath(Style s, Rectangle r) => DrawUtil.CreatePath(s.Corners, s.Ellipse, r);

        private static void RenderBackImage(Graphics g, Style s, Rectangle r)
        {
            Image img = s.BackImage;
            Region clip = g.Clip;
            g.IntersectClip(r);
            switch (s.BackImageScaling)
            {
                case ImageScaling.Stretch:
                    g.DrawImage(img, r);
                    break;
                case ImageScaling.Scale:
                    float k = Math.Min((float)r.Width / img.Width, (float)r.Height / img.Height);
                    Size sz = new Size((int)(img.Width * k), (int)(img.Height * k));
                    g.DrawImage(img, new Rectangle(r.X + (r.Width - sz.Width) / 2, r.Y + (r.Height - sz.Height) / 2, sz.Width, sz.Height));
                    break;
                case ImageScaling.Tile:
                case ImageScaling.TileStretch:
                case ImageScaling.TileHorizontal:
                case ImageScaling.TileVertical:
                    using (TextureBrush b = new TextureBrush(img))
                    {
                        b.TranslateTransform(r.X, r.Y);
                        g.FillRectangle(b, r);
                    }
                    break;
                default:
                    int a = (int)s.BackImageAlignment;
                    int x = r.X + (r.Width - img.Width) * (a / 3) / 2, y = r.Y + (r.Height - img.Height) * (a % 3) / 2;
                    g.DrawImage(img, new Rectangle(x, y, img.Width, img.Height));
                    break;
            }
            g.Clip = clip;
        }

        /// <summary>Repaints the element's area of its host.</summary>
        public void Invalidate()
        {
            Control host = HostControl;
            if (host != null && !host.IsDisposed)
                host.Invalidate(_bounds);
        }

        #endregion

        #region hit test, input and DPI

        /// <summary>Gets the deepest visible, hit-testable element at the point, or null.</summary>
        public virtual Element HitTest(Point pt)
        {
            if (!Visible || !_bounds.Contains(pt))
                return null;
            if (HasChildren)
                for (int i = _children.Count - 1; i >= 0; i--)
                {
                    Element e = _children[i].HitTest(pt);
                    if (e != null)
                        return e;
                }
            return HitTestable && !GetFlags(ElementFlags.DisableHotTest) ? this : null;
        }

        public virtual void OnMouseDown(MouseEventArgs e) { }
        public virtual void OnMouseUp(MouseEventArgs e) { }
        public virtual void OnMouseMove(MouseEventArgs e) { }
        public virtual void OnDoubleClick(EventArgs e) { }
        public virtual void OnMouseEnter(EventArgs e) { }
        public virtual void OnMouseLeave(EventArgs e) { }
        /// <summary>Handles the mouse wheel; returns true when the element used it.</summary>
        public virtual bool OnMouseWheel(MouseEventArgs e) => false;
        public virtual void OnGotFocus(EventArgs e) { Invalidate(); GotFocus?.Invoke(this, e); }
        public virtual void OnLostFocus(EventArgs e) { Invalidate(); LostFocus?.Invoke(this, e); }
        public virtual void OnKeyDown(KeyEventArgs e) { }
        public virtual void OnKeyUp(KeyEventArgs e) { }

        /// <summary>Scales a length in 96-dpi units to the DPI of the host.</summary>
        public int ScaleToDeviceDPI(int value)
        {
            Control host = HostControl;
            return host == null ? value : ScaleToDeviceDPI(host, value);
        }

        /// <summary>Scales a length in 96-dpi units to the DPI of a control (Control.LogicalToDeviceUnits, which Mono lacks).</summary>
        public static int ScaleToDeviceDPI(Control control, int value) => (int)Math.Round(value * GetDpi(control) / 96.0);

        private static bool _noDeviceDpi;

        // The DPI of the host's monitor; the system DPI where WinForms has no per-monitor DPI (Mono).
        internal static int GetDpi(Control host)
        {
            if (!_noDeviceDpi)
                try
                {
                    return DeviceDpiOf(host);
                }
                catch (MissingMethodException)
                {
                    _noDeviceDpi = true;
                }
            return C1.Win.Util.DpiHelper.SystemDpi;
        }

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static int DeviceDpiOf(Control host) => host.DeviceDpi;

        /// <summary>Scales a size in 96-dpi units to the DPI of the host.</summary>
        public Size ScaleToDeviceDPI(Size s) => new Size(ScaleToDeviceDPI(s.Width), ScaleToDeviceDPI(s.Height));

        /// <summary>Scales a thickness in 96-dpi units to the DPI of the host.</summary>
        public Thickness ScaleToDeviceDPI(Thickness t)
        {
            return new Thickness(ScaleToDeviceDPI(t.Left), ScaleToDeviceDPI(t.Top), ScaleToDeviceDPI(t.Right), ScaleToDeviceDPI(t.Bottom));
        }

        /// <summary>Scales the border, padding, margins and corners of a style to the DPI of the host.</summary>
        public void ScaleToDeviceDPI(Style style)
        {
            if (style == null || ScaleToDeviceDPI(96) == 96)
                return;
            style.Border = ScaleToDeviceDPI(style.Border);
            style.Padding = ScaleToDeviceDPI(style.Padding);
            style.Margins = ScaleToDeviceDPI(style.Margins);
            Corners c = style.Corners;
            style.Corners = new Corners(ScaleToDeviceDPI(c.LeftTop), ScaleToDeviceDPI(c.RightTop), ScaleToDeviceDPI(c.LeftBottom), ScaleToDeviceDPI(c.RightBottom));
        }

        /// <summary>Called on the whole tree when the DPI of the host changes.</summary>
        protected virtual void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
        {
            SetDirty();
        }

        internal void RescaleTree(int deviceDpiOld, int deviceDpiNew)
        {
            RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
            if (HasChildren)
                foreach (Element c in _children)
                    c.RescaleTree(deviceDpiOld, deviceDpiNew);
        }

        /// <summary>Called when the element is removed from its parent's children: releases what it holds.</summary>
        protected virtual void FinalizeUI() { }

        internal void Removed()
        {
            FinalizeUI();
            Parent = null;
            OnIsVisibleChanged(); // out of its host's tree: the hosted controls of its descendants hide
        }

        #endregion
    }

    /// <summary>
    /// The children of an element: an <see cref="System.Collections.ArrayList"/> of elements (callers use it as one)
    /// whose changes set the parent of the elements and lay the owner out again.
    /// </summary>
    public class ElementList : System.Collections.ArrayList, System.Collections.Generic.IEnumerable<Element>
    {
        /// <summary>Creates the child list of an element.</summary>
        public ElementList(Element owner)
        {
            Owner = owner;
        }

        /// <summary>Gets the element whose children these are.</summary>
        public Element Owner { get; }

        /// <summary>Gets or sets a child.</summary>
        public new Element this[int index] { get => (Element)base[index]; set => SetItem(index, value); }

        /// <summary>Gets the last child, or null.</summary>
        public Element Last => Count == 0 ? null : this[Count - 1];

        public override int Add(object value)
        {
            InsertItem(Count, (Element)value);
            return Count - 1;
        }

        public override void Insert(int index, object value) => InsertItem(index, (Element)value);

        public override void AddRange(System.Collections.ICollection c) => InsertRange(Count, c);

        public override void InsertRange(int index, System.Collections.ICollection c)
        {
            foreach (Element e in new System.Collections.ArrayList(c))
            {
                InsertItem(index, e);
                index = IndexOf(e) + 1; // the next goes after it (one taken from before index moved the rest back)
            }
        }

        public override void Remove(object obj)
        {
            int i = IndexOf(obj);
            if (i >= 0)
                RemoveItem(i);
        }

        public override void RemoveAt(int index) => RemoveItem(index);

        public override void Clear() => ClearItems();

        System.Collections.Generic.IEnumerator<Element> System.Collections.Generic.IEnumerable<Element>.GetEnumerator()
        {
            foreach (Element e in this)
                yield return e;
        }

        protected virtual void InsertItem(int index, Element item)
        {
            int old = item.Parent == Owner ? IndexOf(item) : -1;
            if (old >= 0 && old < index)
                index--;
            item.Parent?.Children.Remove(item);
            base.Insert(index, item);
            item.Parent = Owner;
            item.SetDirty();
            Changed();
        }

        protected virtual void SetItem(int index, Element item)
        {
            this[index].Removed();
            base[index] = item;
            item.Parent = Owner;
            Changed();
        }

        protected virtual void RemoveItem(int index)
        {
            Element item = this[index];
            base.RemoveAt(index);
            item.Removed();
            Changed();
        }

        protected virtual void ClearItems()
        {
            Element[] items = new Element[Count];
            CopyTo(items, 0);
            base.Clear();
            foreach (Element e in items)
                e.Removed();
            Changed();
        }

        private void Changed()
        {
            Owner.SetDirty(true, true);
            Owner.Invalidate();
        }
    }
}
