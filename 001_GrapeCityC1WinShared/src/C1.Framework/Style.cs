using System;
using System.Drawing;
using System.Drawing.Text;

namespace C1.Framework
{
    /// <summary>
    /// The look of an element: colours, border, corners, padding, margins, alignment, font and text options.
    /// </summary>
    /// <remarks>
    /// A value that is not set comes from elsewhere when the element is drawn: Font, ForeColor, WordWrap, Trimming and
    /// HotkeyPrefix from the parent element, the rest from their defaults. The sub-styles <see cref="Hot"/>,
    /// <see cref="Pressed"/>, <see cref="HotPressed"/> and <see cref="Disabled"/> override the values of this style
    /// while the element is in that state.
    /// </remarks>
    public partial class Style : IDisposable
    {
        /// <summary>
        /// Each value is stored as null until it is set, so an unset value is told apart from one
        /// set to its default. Merge and Inherit copy only values that are not null.
        /// </summary>
        private IBrushProvider _backBrush;
        private Brush _borderBrush;
        private Color? _foreColor;
        private Thickness? _border, _padding, _margins;
        private Corners? _corners;
        private Alignment? _horizontal, _vertical;
        private Image _backImage;
        private ImageAlignment? _backImageAlignment;
        private ImageScaling? _backImageScaling;
        private bool? _wordWrap, _fontPadding, _ellipse;
        private Font _font;
        private StringTrimming? _trimming;
        private HotkeyPrefix? _hotkeyPrefix;
        private Size? _childSpacing;
        private ImageAlignment? _imageAlignment;
        private ImageScaling? _imageScaling;
        internal object _creator;
        internal DynamicStyle _frozen;

        /// <summary>Creates an empty style.</summary>
        public Style() { }

        /// <summary>Creates an empty style for the given element.</summary>
        public Style(Element owner)
        {
            Owner = owner;
        }

        /// <summary>Creates an empty style made by an object (a style set), which <see cref="DynamicStyle.Owner"/> gives back.</summary>
        public Style(object creator)
        {
            _creator = creator;
        }

        /// <summary>Creates a style with the values and sub-styles of another.</summary>
        public Style(Style baseStyle)
        {
            Merge(baseStyle);
            // Merge copies only the set values and the name. The creator, the flip flag and the
            // sub-styles are copied here, and the sub-styles are shared, not cloned.
            _creator = baseStyle._creator;
            ImageAllowFlip = baseStyle.ImageAllowFlip;
            Hot = baseStyle.Hot; Pressed = baseStyle.Pressed; HotPressed = baseStyle.HotPressed; Disabled = baseStyle.Disabled;
        }

        /// <summary>Creates an empty style with a name.</summary>
        public Style(string name)
        {
            Name = name;
        }

        /// <summary>Gets the element this style was made for.</summary>
        public Element Owner { get; internal set; }

        /// <summary>Gets or sets the name by which the element's ancestors recognise the style (see <see cref="Element.UpdateStyle"/>).</summary>
        public string Name { get; set; }

        /// <summary>Gets or sets the style used while the element is hot.</summary>
        public Style Hot { get; set; }
        /// <summary>Gets or sets the style used while the element is pressed.</summary>
        public Style Pressed { get; set; }
        /// <summary>Gets or sets the style used while the element is hot and pressed.</summary>
        public Style HotPressed { get; set; }
        /// <summary>Gets or sets the style used while the element is disabled.</summary>
        public Style Disabled { get; set; }

        /// <summary>Gets or sets the brush that paints the background.</summary>
        public IBrushProvider BackBrushProvider { get => _backBrush; set => Set(ref _backBrush, value); }

        /// <summary>Gets or sets the background colour.</summary>
        public Color BackColor
        {
            get => _backBrush?.GetBrushColor() ?? Color.Empty;
            // An empty colour clears the brush, so the value reads as unset again and Merge does
            // not copy it.
            set => BackBrushProvider = value.IsEmpty ? null : new SolidBrushProvider(value);
        }

        /// <summary>Gets or sets the brush that paints the border.</summary>
        public Brush BorderBrush { get => _borderBrush; set => Set(ref _borderBrush, value); }

        /// <summary>Gets or sets the border colour.</summary>
        public Color BorderColor
        {
            // A border brush that is not a SolidBrush reads as Color.Empty.
            get => (_borderBrush as SolidBrush)?.Color ?? Color.Empty;
            set => BorderBrush = value.IsEmpty ? null : new SolidBrush(value);
        }

        /// <summary>Gets or sets the text colour.</summary>
        public Color ForeColor { get => _foreColor ?? Color.Empty; set => Set(ref _foreColor, value.IsEmpty ? null : value); }

        /// <summary>Gets or sets the widths of the border.</summary>
        public Thickness Border { get => _border ?? Thickness.Empty; set => Set(ref _border, value, true); }
        /// <summary>Gets or sets the space between the border and the content.</summary>
        public Thickness Padding { get => _padding ?? Thickness.Empty; set => Set(ref _padding, value, true); }
        /// <summary>Gets or sets the space outside the border.</summary>
        public Thickness Margins { get => _margins ?? Thickness.Empty; set => Set(ref _margins, value, true); }
        /// <summary>Gets or sets the radii of the corners.</summary>
        public Corners Corners { get => _corners ?? Corners.Empty; set => Set(ref _corners, value); }

        /// <summary>Gets or sets how the content is placed horizontally.</summary>
        public Alignment HorizontalAlignment { get => _horizontal ?? Alignment.Near; set => Set(ref _horizontal, value, true); }
        /// <summary>Gets or sets how the content is placed vertically.</summary>
        public Alignment VerticalAlignment { get => _vertical ?? Alignment.Center; set => Set(ref _vertical, value, true); }

        /// <summary>Gets or sets the background image.</summary>
        public Image BackImage { get => _backImage; set => Set(ref _backImage, value); }
        /// <summary>Gets or sets where the background image is placed.</summary>
        public ImageAlignment BackImageAlignment { get => _backImageAlignment ?? ImageAlignment.LeftTop; set => Set(ref _backImageAlignment, value); }
        /// <summary>Gets or sets how the background image is scaled.</summary>
        public ImageScaling BackImageScaling { get => _backImageScaling ?? ImageScaling.Clip; set => Set(ref _backImageScaling, value); }

        /// <summary>Gets or sets whether text wraps at the end of a line.</summary>
        public bool WordWrap { get => _wordWrap ?? true; set => Set(ref _wordWrap, value, true); }
        /// <summary>Gets or sets whether text keeps the font's own padding at its sides.</summary>
        public bool FontPadding { get => _fontPadding ?? false; set => Set(ref _fontPadding, value, true); }
        /// <summary>Gets or sets whether the background and border are drawn as an ellipse.</summary>
        public bool Ellipse { get => _ellipse ?? false; set => Set(ref _ellipse, value); }
        /// <summary>Gets or sets the font of the text.</summary>
        public Font Font { get => _font; set => Set(ref _font, value, true); }
        /// <summary>Gets or sets how text that does not fit is trimmed.</summary>
        public StringTrimming Trimming { get => _trimming ?? StringTrimming.None; set => Set(ref _trimming, value, true); }
        /// <summary>Gets or sets how an ampersand in the text is shown.</summary>
        public HotkeyPrefix HotkeyPrefix { get => _hotkeyPrefix ?? HotkeyPrefix.None; set => Set(ref _hotkeyPrefix, value); }
        /// <summary>Gets or sets the space between the children of a panel.</summary>
        public Size ChildSpacing { get => _childSpacing ?? Size.Empty; set => Set(ref _childSpacing, value, true); }
        /// <summary>Gets or sets where the image of an image element is placed.</summary>
        public ImageAlignment ImageAlignment { get => _imageAlignment ?? ImageAlignment.Center; set => Set(ref _imageAlignment, value); }
        /// <summary>Gets or sets how the image of an image element is scaled.</summary>
        public ImageScaling ImageScaling { get => _imageScaling ?? ImageScaling.Squeeze; set => Set(ref _imageScaling, value, true); }

        /// <summary>Gets whether the element of the style is laid out from right to left.</summary>
        public bool RightToLeft => Owner != null && Owner.RightToLeft;

        /// <summary>Gets the margins, left and right swapped in a right-to-left layout.</summary>
        public Thickness MarginsRtl
        {
            get
            {
                Thickness m = Margins;
                // Only left and right swap; top and bottom stay.
                return RightToLeft ? new Thickness(m.Right, m.Top, m.Left, m.Bottom) : m;
            }
        }

        /// <summary>
        /// Fixes the values the style is drawn with in its normal state: those of <paramref name="dynamic"/> over its own,
        /// without asking the elements (<see cref="Element.UpdateStyle"/>); <see cref="DynamicStyle.Empty"/> adds none.
        /// </summary>
        public void Freeze(DynamicStyle dynamic)
        {
            _frozen = dynamic;
            // Freezing only repaints the element; it does not lay it out again.
            Changed();
        }

        /// <summary>Returns the rectangle grown by the margins, border and padding.</summary>
        public Rectangle Inflate(Rectangle r)
        {
            Thickness m = Margins, b = Border, p = Padding;
            // With a margin of 2, a border of 1 and padding of 3 on every side, the offset is 6.
            // The rectangle (10, 10, 100, 50) grows to (4, 4, 112, 62).
            int l = m.Left + b.Left + p.Left, t = m.Top + b.Top + p.Top;
            return new Rectangle(r.X - l, r.Y - t, r.Width + l + m.Right + b.Right + p.Right, r.Height + t + m.Bottom + b.Bottom + p.Bottom);
        }

        /// <summary>Returns a content size grown by the margins, border and padding.</summary>
        public Size Inflate(Size size) => Inflate(new Rectangle(Point.Empty, size)).Size;

        /// <summary>Returns a content size grown by the margins, border and padding.</summary>
        public Size Inflate(int width, int height) => Inflate(new Size(width, height));

        /// <summary>Returns a content width grown by the horizontal margins, border and padding.</summary>
        public int InflateWidth(int width) => Inflate(width, 0).Width;

        /// <summary>Gets the content width left of a width less the margins, border and padding.</summary>
        public int DeflateWidth(int width) => Math.Max(0, width - InflateWidth(0));

        /// <summary>Returns a content height grown by the vertical margins, border and padding.</summary>
        public int InflateHeight(int height) => Inflate(0, height).Height;

        /// <summary>Returns a size shrunk by the margins, border and padding.</summary>
        public Size Deflate(Size size) => Deflate(new Rectangle(Point.Empty, size)).Size;

        /// <summary>Returns the rectangle shrunk by the margins, border and padding.</summary>
        public Rectangle Deflate(Rectangle r)
        {
            // This peels the layers from the outside in, the reverse of Inflate.
            return Padding.Deflate(Border.Deflate(Margins.Deflate(r)));
        }

        /// <summary>Returns a copy of this style with the same values and sub-styles.</summary>
        public Style Clone()
        {
            // The copy is shallow: brushes, font, images, the sub-styles and the frozen style are
            // shared with the original.
            Style s = (Style)MemberwiseClone();
            // With no Owner, changes to the copy never lay out or repaint the original's element.
            s.Owner = null;
            return s;
        }

        /// <summary>Releases the style: it no longer belongs to its element.</summary>
        public virtual void Dispose()
        {
            Hot = Pressed = HotPressed = Disabled = null;
            // After this, setters on the style no longer reach any element.
            Owner = null;
        }

        // Copies the values set in 'source' over this style.
        internal void Merge(Style source)
        {
            // A null source changes nothing.
            if (source == null)
                return;
            // A value the source sets wins; a value it leaves unset keeps this style's own.
            _backBrush = source._backBrush ?? _backBrush;
            _borderBrush = source._borderBrush ?? _borderBrush;
            _foreColor = source._foreColor ?? _foreColor;
            _border = source._border ?? _border;
            _padding = source._padding ?? _padding;
            _margins = source._margins ?? _margins;
            _corners = source._corners ?? _corners;
            _horizontal = source._horizontal ?? _horizontal;
            _vertical = source._vertical ?? _vertical;
            _backImage = source._backImage ?? _backImage;
            _backImageAlignment = source._backImageAlignment ?? _backImageAlignment;
            _backImageScaling = source._backImageScaling ?? _backImageScaling;
            _wordWrap = source._wordWrap ?? _wordWrap;
            _fontPadding = source._fontPadding ?? _fontPadding;
            _ellipse = source._ellipse ?? _ellipse;
            _font = source._font ?? _font;
            _trimming = source._trimming ?? _trimming;
            _hotkeyPrefix = source._hotkeyPrefix ?? _hotkeyPrefix;
            _childSpacing = source._childSpacing ?? _childSpacing;
            _imageAlignment = source._imageAlignment ?? _imageAlignment;
            _imageScaling = source._imageScaling ?? _imageScaling;
            // A null name in the source keeps this style's own name.
            Name = source.Name ?? Name;
        }

        // Takes the inherited text values that this style does not set from the parent's render style.
        internal void Inherit(Style parent)
        {
            // Only the text values are inherited, and a value this style sets wins over the
            // parent's. The parent must not be null.
            _foreColor = _foreColor ?? parent._foreColor;
            _font = _font ?? parent._font;
            _wordWrap = _wordWrap ?? parent._wordWrap;
            _trimming = _trimming ?? parent._trimming;
            _hotkeyPrefix = _hotkeyPrefix ?? parent._hotkeyPrefix;
        }

        // A value set again unchanged (as elements do while they are drawn) neither lays out nor draws again.
        private void Set<T>(ref T field, T value, bool layout = false)
        {
            // For brushes and fonts, Equals is reference equality, so a new SolidBrush of the same
            // colour still counts as a change. Nullable values compare by value, and null equals
            // null.
            if (Equals(field, value))
                return;
            field = value;
            Changed(layout);
        }

        private void Changed(bool layout = false)
        {
            // A style that is not its Owner's current Style changes nothing on screen. A Clone or
            // Dispose clears Owner, so those styles are in this case.
            if (Owner == null || Owner.Style != this)
                return;
            // Values that affect size or text layout lay the element out again, and only when
            // asked do its ancestors follow. The other values only repaint it.
            if (layout)
                Owner.SetDirty(true, Owner.GetClientFlags(StyleFlags.OuterSortOnChanged));
            Owner.Invalidate();
        }
    }

    /// <summary>
    /// The style an element is drawn with at one moment, built from its <see cref="Element.Style"/> and changed by the
    /// element or one of its ancestors in <see cref="Element.UpdateStyle"/> to follow the element's state.
    /// </summary>
    public class DynamicStyle : Style
    {
        /// <summary>A dynamic style that sets nothing (to freeze a style as it is).</summary>
        public static readonly DynamicStyle Empty = new DynamicStyle((Style)null);

        /// <summary>
        /// This field hides the base class's internal field of the same name, so the base field
        /// stays null on a dynamic style.
        /// </summary>
        private readonly object _creator;

        /// <summary>Creates the dynamic style of an element.</summary>
        public DynamicStyle(Element owner)
        {
            // Changed on this style checks base.Owner, which is the element; it reaches the
            // element only if that element's Style is this object.
            base.Owner = owner;
            _creator = owner?.Style?._creator;
        }

        /// <summary>Creates a dynamic style to change the values of a style (see <see cref="Style.Freeze"/>).</summary>
        public DynamicStyle(Style style)
        {
            // With no Owner, setting values on this style never lays out or repaints anything.
            // Empty passes no style, so its Owner is null.
            _creator = style?._creator;
        }

        /// <summary>Gets the object that made the element's style (a style set), else the element.</summary>
        public new object Owner => _creator ?? base.Owner;

        /// <summary>Gets or sets the brush of the left side of the border (instead of <see cref="Style.BorderBrush"/>).</summary>
        public Brush BorderLeft { get; set; }
        /// <summary>Gets or sets the brush of the top side of the border.</summary>
        public Brush BorderTop { get; set; }
        /// <summary>Gets or sets the brush of the right side of the border.</summary>
        public Brush BorderRight { get; set; }
        /// <summary>Gets or sets the brush of the bottom side of the border.</summary>
        public Brush BorderBottom { get; set; }
    }

    /// <summary>
    /// How an element answers a change of its style.
    /// </summary>
    [Flags]
    public enum StyleFlags
    {
        None = 0,
        /// <summary>A change of the style's sizes lays out the outer elements (the ancestors) again, not the element alone.</summary>
        OuterSortOnChanged = 0x1
    }
}
