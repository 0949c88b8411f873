using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
    /// <summary>
    /// An element that shows a text with the font, colour, alignment and text options of its render style.
    /// </summary>
    public class TextElement : ContentElement
    {
        private string _text = string.Empty;

        /// <summary>Creates an empty text element.</summary>
        public TextElement() { }

        /// <summary>Creates a text element.</summary>
        public TextElement(string text) : this()
        {
            _text = text ?? string.Empty;
        }

        /// <summary>Gets or sets the text.</summary>
        public string Text
        {
            get => _text;
            set
            {
                value = value ?? string.Empty;
                // Null is kept as empty, and setting the same text neither dirties nor
                // invalidates.
                if (_text != value)
                {
                    _text = value;
                    SetDirty(true, true);
                    Invalidate();
                }
            }
        }

        public override object GetValue() => _text;

        protected override Size MeasureContent(Graphics g)
        {
            // With AutoWidth the measure is given 0. Otherwise it gets the set Width when there is
            // no style, else the width left inside the style's deflation of Bounds.
            int width = AutoWidth ? 0 : (Style == null ? Width : Style.Deflate(Bounds).Width);
            return Measure(RenderStyle, g, _text, width);
        }

        public override void RenderContent(Graphics g, Rectangle clipRect)
        {
            if (_text.Length == 0)
                return;
            Style s = RenderStyle;
            // A null font falls back to the control default, and an empty colour to ControlText.
            TextRenderer.DrawText(g, _text, s.Font ?? Control.DefaultFont, ContentBounds,
                s.ForeColor.IsEmpty ? SystemColors.ControlText : s.ForeColor, GetTextFormatFlags(s));
        }
    }

    /// <summary>
    /// An element that shows an image, placed by the alignments of its render style and shrunk to fit.
    /// </summary>
    public class ImageElement : ContentElement
    {
        private Image _image;

        /// <summary>Creates an empty image element.</summary>
        public ImageElement() { }

        /// <summary>Creates an image element.</summary>
        public ImageElement(Image image) : this()
        {
            _image = image;
        }

        /// <summary>Gets or sets the image.</summary>
        public Image Image
        {
            get => _image;
            set
            {
                _image = value;
                SetDirty(true, true);
                Invalidate();
            }
        }

        public override object GetValue() => _image;

        protected override Size MeasureContent(Graphics g) => _image?.Size ?? Size.Empty;

        public override void RenderContent(Graphics g, Rectangle clipRect)
        {
            if (_image == null)
                return;
            Style s = RenderStyle;
            Rectangle area = ContentBounds;
            Size size = s.ImageScaling == ImageScaling.Stretch ? area.Size : _image.Size;
            // Scale only shrinks and keeps the aspect: 200x100 in 100x100 gives k 0.5 and 100x50.
            // A smaller image is never enlarged.
            if (s.ImageScaling == ImageScaling.Scale && (size.Width > area.Width || size.Height > area.Height))
            {
                float k = Math.Min((float)area.Width / size.Width, (float)area.Height / size.Height);
                size = new Size((int)(size.Width * k), (int)(size.Height * k));
            }
            Rectangle r = BasePanel.Align(area, size, s.HorizontalAlignment, s.VerticalAlignment);
            if (Style != null && Style.ImageAllowFlip && RightToLeft) // mirrored
                g.DrawImage(_image, new[] { new Point(r.Right, r.Y), new Point(r.X, r.Y), new Point(r.Right, r.Bottom) });
            else
                g.DrawImage(_image, r);
        }
    }

    /// <summary>
    /// An element that draws a <see cref="C1Icon"/> in the foreground colour of its render style.
    /// A composite icon becomes one child icon element per part.
    /// </summary>
    public class IconElement : Element
    {
        /// <summary>Creates the element of an icon.</summary>
        public IconElement(C1Icon icon)
        {
            Icon = icon;
        }

        /// <summary>Gets the icon.</summary>
        public C1Icon Icon { get; }

        /// <summary>Gets the key of the icon.</summary>
        public string Key => Icon?.Key;

        /// <summary>Creates the element of an icon, with a child element for each part of a composite icon.</summary>
        public static IconElement CreateElement(C1Icon icon)
        {
            if (icon == null)
                return null;
            IconElement element = icon is C1BitmapIcon bitmap ? new BitmapIconElement(bitmap) : new IconElement(icon);
            // Each element gets a style of its own.
            element.Style = new Style();
            if (icon is C1CompositeIcon composite)
                foreach (C1Icon part in composite.Icons)
                {
                    // A part with no size takes the composite's size; this changes the part
                    // itself.
                    if (part.Size.IsEmpty)
                        part.Size = icon.Size;
                    element.Children.Add(CreateElement(part));
                }
            return element;
        }

        protected override Size MeasureContent(Graphics g)
        {
            return new Size(ScaleToDeviceDPI(Icon.Size.Width), ScaleToDeviceDPI(Icon.Size.Height));
        }

        public override void RenderContent(Graphics g, Rectangle clipRect)
        {
            // A composite icon is drawn only through its part elements.
            if (HasChildren)
                base.RenderContent(g, clipRect);
            else if (Style != null && Style.ImageAllowFlip && HostControl?.RightToLeft == System.Windows.Forms.RightToLeft.Yes)
            {
                // mirrored about the content's vertical axis, as an arrow points in a right-to-left layout
                Rectangle r = ContentBounds;
                var state = g.Save();
                // With the scale, x becomes 2X+W-x, which maps the content rectangle onto itself
                // mirrored. For X=10 and W=20, 10 goes to 30 and 30 to 10.
                g.TranslateTransform(2 * r.X + r.Width, 0);
                g.ScaleTransform(-1, 1);
                Icon.Draw(g, r, RenderStyle.ForeColor);
                g.Restore(state);
            }
            else
                Icon.Draw(g, ContentBounds, RenderStyle.ForeColor);
        }
    }

    /// <summary>
    /// The element of a <see cref="C1BitmapIcon"/>: draws the icon's image (or <see cref="Source"/>) fitted by
    /// <see cref="Stretch"/>, as a silhouette in the foreground colour when <see cref="ShowAsMonochrome"/> is set.
    /// </summary>
    public class BitmapIconElement : IconElement
    {
        /// <summary>Creates the element of a bitmap icon.</summary>
        public BitmapIconElement(C1BitmapIcon icon) : base(icon)
        {
            Stretch = icon.Stretch;
        }

        /// <summary>Gets or sets the image drawn instead of the icon's.</summary>
        public Image Source { get; set; }

        /// <summary>Gets or sets whether the image is drawn as a silhouette in the foreground colour.</summary>
        public bool ShowAsMonochrome { get; set; }

        /// <summary>Gets or sets how the image is fitted to the element.</summary>
        public Stretch Stretch { get; set; }

        public override void RenderContent(Graphics g, Rectangle clipRect)
        {
            C1BitmapIcon icon = (C1BitmapIcon)Icon;
            Image img = Source ?? icon.GetImage();
            if (img == null)
                return;
            // The icon's own colour wins over the style's. Monochrome falls back to ControlText
            // when both are empty, and colour drawing passes null.
            Color fore = icon.Color.IsEmpty ? RenderStyle.ForeColor : icon.Color;
            C1BitmapIcon.DrawImage(g, img, icon.Padding.Deflate(ContentBounds), Stretch,
                ShowAsMonochrome ? (fore.IsEmpty ? SystemColors.ControlText : fore) : null);
        }
    }
}
