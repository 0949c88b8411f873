using System;
using System.Drawing;

namespace C1.Framework
{
    /// <summary>
    /// Renders an icon into a bitmap of its size at a DPI, in a colour, mirrored for right-to-left;
    /// the bitmap is kept until one of these changes.
    /// </summary>
    public class PathIconRenderer : IDisposable
    {
        private readonly C1Icon _icon;
        private Bitmap _image;
        private Color _color = Color.Black;
        private int _deviceDpi;
        private bool _rightToLeft;

        /// <summary>Creates a renderer of the icon at a DPI.</summary>
        public PathIconRenderer(C1Icon icon, int deviceDpi)
        {
            _icon = icon;
            _deviceDpi = deviceDpi;
        }

        /// <summary>Gets or sets the colour the icon is painted in.</summary>
        public Color Color
        {
            get => _color;
            set { if (_color != value) { _color = value; Reset(); } }
        }

        /// <summary>Gets or sets the DPI the icon size is scaled to.</summary>
        public int DeviceDpi
        {
            get => _deviceDpi;
            set { if (_deviceDpi != value) { _deviceDpi = value; Reset(); } }
        }

        /// <summary>Gets or sets whether the icon is mirrored horizontally.</summary>
        public bool RightToLeft
        {
            get => _rightToLeft;
            set { if (_rightToLeft != value) { _rightToLeft = value; Reset(); } }
        }

        /// <summary>Gets the rendered icon, or null when the icon is empty.</summary>
        public Image GetImage()
        {
            if (_image == null && _icon != null && _icon.Size.Width > 0 && _icon.Size.Height > 0)
            {
                int dpi = _deviceDpi > 0 ? _deviceDpi : 96;
                _image = new Bitmap(Math.Max(1, _icon.Size.Width * dpi / 96), Math.Max(1, _icon.Size.Height * dpi / 96));
                using (Graphics g = Graphics.FromImage(_image))
                    _icon.Draw(g, new Rectangle(Point.Empty, _image.Size), _color);
                if (_rightToLeft)
                    _image.RotateFlip(RotateFlipType.RotateNoneFlipX);
            }
            return _image;
        }

        private void Reset()
        {
            _image?.Dispose();
            _image = null;
        }

        /// <summary>Releases the rendered bitmap.</summary>
        public void Dispose() => Reset();
    }
}
