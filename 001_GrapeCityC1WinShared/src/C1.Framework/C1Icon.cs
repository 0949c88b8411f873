using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Windows.Forms;

namespace C1.Framework
{
    /// <summary>
    /// The base of the icons drawn by elements: a picture of a given size, painted in a colour.
    /// </summary>
    [TypeConverter(typeof(ExpandableObjectConverter))]
    public abstract class C1Icon
    {
        /// <summary>Gets or sets the size the icon is drawn at (in 96-dpi units).</summary>
        public Size Size { get; set; }

        /// <summary>Gets or sets a key that tells the parts of a composite icon apart.</summary>
        [DefaultValue(null)]
        public string Key { get; set; }

        /// <summary>Gets or sets the icon's own colour, drawn instead of the one asked for (empty: the one asked for).</summary>
        public Color Color { get; set; }

        /// <summary>Gets whether the icon is drawn sharp at any size (a vector icon), not only at its <see cref="Size"/>.</summary>
        public virtual bool IsFreeScale => false;

        /// <summary>Draws the icon into the rectangle with the given colour.</summary>
        protected internal abstract void Draw(Graphics g, Rectangle bounds, Color color);

        /// <summary>Gets or sets the space left around the icon inside the bounds it is drawn in.</summary>
        public Thickness Padding { get; set; }
    }

    /// <summary>
    /// An icon drawn from vectors mapped from a view box to the icon's bounds: it scales to any size.
    /// </summary>
    public abstract class C1VectorIcon : C1Icon
    {
        /// <summary>Gets or sets the area of the vector coordinates that is mapped to the icon (empty: the bounds of the drawing).</summary>
        public Rectangle ViewBox { get; set; }

        /// <summary>Gets or sets whether the vectors are drawn anti-aliased.</summary>
        [DefaultValue(true)]
        public bool AllowSmoothing { get; set; } = true;

        public override bool IsFreeScale => true;
    }

    /// <summary>
    /// An icon drawn from vector path data (SVG path syntax: M, L, H, V, C, Q, Z, absolute or relative) in a view box.
    /// </summary>
    public class C1PathIcon : C1VectorIcon
    {
        private string _data;
        private GraphicsPath _path;

        /// <summary>Gets or sets the path data.</summary>
        public string Data
        {
            get => _data;
            set { _data = value; _path = null; }
        }

        protected internal override void Draw(Graphics g, Rectangle bounds, Color color)
        {
            bounds = Padding.Deflate(bounds);
            color = Color.IsEmpty ? color : Color;
            if (string.IsNullOrEmpty(_data) || bounds.Width <= 0 || bounds.Height <= 0)
                return;
            if (_path == null)
                _path = ParsePath(_data);
            // without a view box the path is in the icon's own units (0, 0, Size), as the window button glyphs are
            RectangleF vb = !ViewBox.IsEmpty ? ViewBox : !Size.IsEmpty ? new RectangleF(PointF.Empty, Size) : _path.GetBounds();
            using (GraphicsPath p = (GraphicsPath)_path.Clone())
            using (Matrix m = new Matrix())
            using (Brush b = new SolidBrush(color.IsEmpty ? SystemColors.ControlText : color))
            {
                m.Translate(bounds.X, bounds.Y);
                m.Scale(bounds.Width / Math.Max(1f, vb.Width), bounds.Height / Math.Max(1f, vb.Height));
                m.Translate(-vb.X, -vb.Y);
                p.Transform(m);
                SmoothingMode mode = g.SmoothingMode;
                g.SmoothingMode = AllowSmoothing ? SmoothingMode.AntiAlias : SmoothingMode.None;
                g.FillPath(b, p);
                g.SmoothingMode = mode;
            }
        }

        internal static GraphicsPath ParsePath(string data)
        {
            GraphicsPath path = new GraphicsPath(FillMode.Alternate);
            List<string> tokens = new List<string>();
            for (int i = 0; i < data.Length;)
            {
                char c = data[i];
                if (char.IsLetter(c) && c != 'e' && c != 'E') { tokens.Add(c.ToString()); i++; }
                else if (char.IsDigit(c) || c == '-' || c == '.' || c == '+')
                {
                    int j = i + 1;
                    bool dot = c == '.';
                    while (j < data.Length && (char.IsDigit(data[j]) || (data[j] == '.' && !dot)))
                        dot |= data[j++] == '.';
                    tokens.Add(data.Substring(i, j - i));
                    i = j;
                }
                else i++;
            }
            PointF cur = PointF.Empty, start = PointF.Empty;
            char cmd = 'M';
            int k = 0;
            float N() => float.Parse(tokens[k++], CultureInfo.InvariantCulture);
            PointF P(bool rel) { float x = N(), y = N(); return rel ? new PointF(cur.X + x, cur.Y + y) : new PointF(x, y); }
            while (k < tokens.Count)
            {
                if (char.IsLetter(tokens[k][0]))
                    cmd = tokens[k++][0];
                bool rel = char.IsLower(cmd);
                switch (char.ToUpperInvariant(cmd))
                {
                    case 'M':
                        path.StartFigure();
                        cur = start = P(rel);
                        cmd = rel ? 'l' : 'L';
                        break;
                    case 'L':
                        PointF l = P(rel);
                        path.AddLine(cur, l);
                        cur = l;
                        break;
                    case 'H':
                        PointF h = new PointF(N() + (rel ? cur.X : 0), cur.Y);
                        path.AddLine(cur, h);
                        cur = h;
                        break;
                    case 'V':
                        PointF v = new PointF(cur.X, N() + (rel ? cur.Y : 0));
                        path.AddLine(cur, v);
                        cur = v;
                        break;
                    case 'C':
                        PointF c1 = P(rel), c2 = P(rel), e = P(rel);
                        path.AddBezier(cur, c1, c2, e);
                        cur = e;
                        break;
                    case 'Q':
                        PointF q = P(rel), qe = P(rel);
                        path.AddBezier(cur, new PointF(cur.X + 2f / 3 * (q.X - cur.X), cur.Y + 2f / 3 * (q.Y - cur.Y)),
                            new PointF(qe.X + 2f / 3 * (q.X - qe.X), qe.Y + 2f / 3 * (q.Y - qe.Y)), qe);
                        cur = qe;
                        break;
                    case 'Z':
                        path.CloseFigure();
                        cur = start;
                        break;
                    default:
                        throw new FormatException("Unsupported path command '" + cmd + "'.");
                }
            }
            return path;
        }
    }

    /// <summary>
    /// An icon drawn from a bitmap, given directly or taken from an image list.
    /// </summary>
    public class C1BitmapIcon : C1Icon
    {
        /// <summary>Gets or sets the image.</summary>
        public Image Source { get; set; }

        /// <summary>Gets or sets the image list the image comes from (an <see cref="System.Windows.Forms.ImageList"/>, or the name of a preset list).</summary>
        public object ImageList { get; set; }

        /// <summary>Gets or sets the index of the image in <see cref="ImageList"/>.</summary>
        public int ImageIndex { get; set; } = -1;

        /// <summary>Gets or sets the key of the image in <see cref="ImageList"/>.</summary>
        public string ImageKey { get; set; } = string.Empty;

        /// <summary>Gets or sets whether the icon may be drawn monochrome (see the element's setting).</summary>
        public ShowAsMonochrome ShowAsMonochrome { get; set; } = ShowAsMonochrome.Partial;

        /// <summary>Gets or sets how the image is fitted to the icon's bounds.</summary>
        public Stretch Stretch { get; set; } = Stretch.Uniform;

        /// <summary>Gets the image: <see cref="Source"/>, else the one of <see cref="ImageList"/>.</summary>
        internal Image GetImage()
        {
            if (Source != null || !(ImageList is ImageList list))
                return Source;
            return ImageIndex >= 0 && ImageIndex < list.Images.Count ? list.Images[ImageIndex]
                : !string.IsNullOrEmpty(ImageKey) && list.Images.ContainsKey(ImageKey) ? list.Images[ImageKey] : null;
        }

        protected internal override void Draw(Graphics g, Rectangle bounds, Color color)
        {
            Image img = GetImage();
            if (img != null)
                DrawImage(g, img, Padding.Deflate(bounds), Stretch, null);
        }

        // Draws an image fitted to the bounds; with a colour, as a silhouette of that colour (its alpha kept).
        internal static void DrawImage(Graphics g, Image img, Rectangle bounds, Stretch stretch, Color? mono)
        {
            Rectangle r = bounds;
            if (stretch != Stretch.Fill)
            {
                float k = stretch == Stretch.None ? 1 : Math.Min((float)bounds.Width / img.Width, (float)bounds.Height / img.Height);
                Size size = new Size((int)(img.Width * k), (int)(img.Height * k));
                r = new Rectangle(bounds.X + (bounds.Width - size.Width) / 2, bounds.Y + (bounds.Height - size.Height) / 2, size.Width, size.Height);
            }
            if (mono == null)
            {
                g.DrawImage(img, r);
                return;
            }
            Color c = mono.Value;
            var m = new System.Drawing.Imaging.ColorMatrix(new[]
            {
                new float[] { 0, 0, 0, 0, 0 }, new float[] { 0, 0, 0, 0, 0 }, new float[] { 0, 0, 0, 0, 0 },
                new float[] { 0, 0, 0, c.A / 255f, 0 }, new float[] { c.R / 255f, c.G / 255f, c.B / 255f, 0, 1 }
            });
            using (var attributes = new System.Drawing.Imaging.ImageAttributes())
            {
                attributes.SetColorMatrix(m);
                g.DrawImage(img, r, 0, 0, img.Width, img.Height, GraphicsUnit.Pixel, attributes);
            }
        }
    }

    /// <summary>
    /// How an image is fitted to the bounds it is drawn in.
    /// </summary>
    public enum Stretch
    {
        /// <summary>At its own size, centred.</summary>
        None,
        /// <summary>Filling the bounds.</summary>
        Fill,
        /// <summary>As large as fits, keeping its aspect ratio, centred.</summary>
        Uniform
    }

    /// <summary>
    /// An icon made of several icons drawn on top of each other.
    /// </summary>
    public class C1CompositeIcon : C1Icon
    {
        /// <summary>Gets the icons, the first drawn first.</summary>
        public List<C1Icon> Icons { get; } = new List<C1Icon>();

        protected internal override void Draw(Graphics g, Rectangle bounds, Color color)
        {
            foreach (C1Icon icon in Icons)
                icon.Draw(g, Padding.Deflate(bounds), color);
        }
    }

    /// <summary>
    /// Path data of the standard glyphs, for <see cref="C1PathIcon.Data"/>.
    /// </summary>
    public static class C1IconTemplate
    {
        /// <summary>A check mark in a 12 x 12 box at (1, 1).</summary>
        public const string CheckMark = "M2.5 6.5 L5 9 L10.5 3.5 L11.5 4.5 L5 11 L1.5 7.5 Z";
        /// <summary>The frame of a check box, 13 x 13.</summary>
        public const string CheckBoxRect = "M0 0 H13 V13 H0 Z M1 1 V12 H12 V1 Z";
        /// <summary>The inside of a check box, 13 x 13.</summary>
        public const string CheckBoxBack = "M1 1 H12 V12 H1 Z";
        /// <summary>The square of an indeterminate check box, 13 x 13.</summary>
        public const string CheckBoxIndeterminate = "M3 3 H10 V10 H3 Z";
        /// <summary>The ring of a radio button, 14 x 14.</summary>
        public const string RadioBorder = "M7 0 C10.87 0 14 3.13 14 7 C14 10.87 10.87 14 7 14 C3.13 14 0 10.87 0 7 C0 3.13 3.13 0 7 0 Z M7 1 C3.69 1 1 3.69 1 7 C1 10.31 3.69 13 7 13 C10.31 13 13 10.31 13 7 C13 3.69 10.31 1 7 1 Z";
        /// <summary>The inside of a radio button, 14 x 14.</summary>
        public const string RadioBack = "M7 1 C10.31 1 13 3.69 13 7 C13 10.31 10.31 13 7 13 C3.69 13 1 10.31 1 7 C1 3.69 3.69 1 7 1 Z";
        /// <summary>The dot of a checked radio button, 14 x 14.</summary>
        public const string RadioCheck = "M7 4 C8.66 4 10 5.34 10 7 C10 8.66 8.66 10 7 10 C5.34 10 4 8.66 4 7 C4 5.34 5.34 4 7 4 Z";
        /// <summary>A plus sign, 8 x 8.</summary>
        public const string Plus = "M3 0 H5 V3 H8 V5 H5 V8 H3 V5 H0 V3 H3 Z";
        /// <summary>A minus sign, 8 x 8.</summary>
        public const string Minus = "M0 3 H8 V5 H0 Z";
        /// <summary>Three dots, 14 x 6.</summary>
        public const string More = "M0 2 H2 V4 H0 Z M6 2 H8 V4 H6 Z M12 2 H14 V4 H12 Z";
        /// <summary>An arrow pointing down, 8 x 5.</summary>
        public const string ArrowDown = "M0 0 H8 L4 5 Z";
        /// <summary>An arrow pointing up, 8 x 5.</summary>
        public const string ArrowUp = "M0 5 H8 L4 0 Z";
        /// <summary>A chevron pointing down, 8 x 5.</summary>
        public const string ArrowDown2 = "M0 1 L1 0 L4 3 L7 0 L8 1 L4 5 Z";
        /// <summary>A chevron pointing up, 8 x 5.</summary>
        public const string ArrowUp2 = "M0 4 L1 5 L4 2 L7 5 L8 4 L4 0 Z";
        /// <summary>An arrow pointing right, in the box (5, 5, 7, 9).</summary>
        public const string ArrowRight = "M5 5 L12 9.5 L5 14 Z";
        /// <summary>The outside of a slider thumb, 11 x 11.</summary>
        public const string ThumbBack = "M5.5 0 C8.54 0 11 2.46 11 5.5 C11 8.54 8.54 11 5.5 11 C2.46 11 0 8.54 0 5.5 C0 2.46 2.46 0 5.5 0 Z";
        /// <summary>The ring of a slider thumb, 11 x 11.</summary>
        public const string ThumbBorder = "M5.5 0 C8.54 0 11 2.46 11 5.5 C11 8.54 8.54 11 5.5 11 C2.46 11 0 8.54 0 5.5 C0 2.46 2.46 0 5.5 0 Z M5.5 1 C3.01 1 1 3.01 1 5.5 C1 7.99 3.01 10 5.5 10 C7.99 10 10 7.99 10 5.5 C10 3.01 7.99 1 5.5 1 Z";
        /// <summary>The centre of a slider thumb, 11 x 11.</summary>
        public const string ThumbCenterDefault = "M5.5 3 C6.88 3 8 4.12 8 5.5 C8 6.88 6.88 8 5.5 8 C4.12 8 3 6.88 3 5.5 C3 4.12 4.12 3 5.5 3 Z";
        /// <summary>The centre of a hot slider thumb, 11 x 11.</summary>
        public const string ThumbCenterHot = "M5.5 2.5 C7.16 2.5 8.5 3.84 8.5 5.5 C8.5 7.16 7.16 8.5 5.5 8.5 C3.84 8.5 2.5 7.16 2.5 5.5 C2.5 3.84 3.84 2.5 5.5 2.5 Z";
        /// <summary>The centre of a pressed slider thumb, 11 x 11.</summary>
        public const string ThumbCenterPressed = "M5.5 3.5 C6.6 3.5 7.5 4.4 7.5 5.5 C7.5 6.6 6.6 7.5 5.5 7.5 C4.4 7.5 3.5 6.6 3.5 5.5 C3.5 4.4 4.4 3.5 5.5 3.5 Z";
        /// <summary>A window's close cross, 10 x 10.</summary>
        public const string CloseButton = "M0 1 L1 0 L5 4 L9 0 L10 1 L6 5 L10 9 L9 10 L5 6 L1 10 L0 9 L4 5 Z";
        /// <summary>A window's minimize bar, 10 x 10.</summary>
        public const string MinimizeButton = "M0 5 H10 V6 H0 Z";
        /// <summary>A window's maximize box, 10 x 10.</summary>
        public const string MaximizeButton = "M0 0 H10 V10 H0 Z M1 1 V9 H9 V1 Z";
        /// <summary>A window's restore boxes, 10 x 10.</summary>
        public const string RestoreButton = "M2 0 H10 V8 H8 V7 H9 V1 H3 V2 H2 Z M0 2 H8 V10 H0 Z M1 3 V9 H7 V3 Z";
        /// <summary>A question mark, 10 x 10.</summary>
        public const string HelpButton = "M3 3 C3 1 4 0 5 0 C7 0 8 1 8 3 C8 5 6 5 5.5 6 V7 H4.5 V6 C5 4 7 4 7 3 C7 2 6 1 5 1 C4 1 4 2 4 3 Z M4.5 8 H5.5 V10 H4.5 Z";
    }
}
