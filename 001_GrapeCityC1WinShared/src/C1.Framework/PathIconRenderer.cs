using System;
using System.Drawing;

namespace C1.Framework
{
    /// <summary>
    /// Draws an icon into a bitmap of the icon's size (given at <c>dpi</c>) scaled to <see cref="DeviceDpi"/>, in
    /// <see cref="Color"/>, mirrored when <see cref="RightToLeft"/>; the bitmap is kept until a setting changes.
    /// </summary>
    public class PathIconRenderer : IDisposable
    {
        private readonly C1Icon _icon;
        private readonly int _dpi;
        private Color _color;
        private int _deviceDpi;
        private bool _rightToLeft;
        private Bitmap _image;

        /// <summary>Creates the renderer of an icon whose size is in units of <paramref name="dpi"/>.</summary>
        public PathIconRenderer(C1Icon icon, int dpi)
        {
            _icon = icon;
            _dpi = dpi;
            _deviceDpi = dpi;
        }

        /// <summary>Gets or sets the colour of the icon (empty: the icon's own, else black).</summary>
        public Color Color { get => _color; set { if (_color != value) { _color = value; Clear(); } } }

        /// <summary>Gets or sets the DPI the image is made for.</summary>
        public int DeviceDpi { get => _deviceDpi; set { if (_deviceDpi != value) { _deviceDpi = value; Clear(); } } }

        /// <summary>Gets or sets whether the image is mirrored.</summary>
        public bool RightToLeft { get => _rightToLeft; set { if (_rightToLeft != value) { _rightToLeft = value; Clear(); } } }

        /// <summary>Gets the image of the icon, or null when the icon has no size.</summary>
        public Image GetImage()
        {
            if (_image == null && _icon != null)
            {
                int w = _icon.Size.Width * _deviceDpi / _dpi, h = _icon.Size.Height * _deviceDpi / _dpi;
                if (w <= 0 || h <= 0)
                    return null;
                _image = new Bitmap(w, h);
                using (Graphics g = Graphics.FromImage(_image))
                    _icon.DrawIn(g, new Rectangle(0, 0, w, h), _color.IsEmpty ? Color.Black : _color);
                if (_rightToLeft)
                    _image.RotateFlip(RotateFlipType.RotateNoneFlipX);
            }
            return _image;
        }

        private void Clear()
        {
            _image?.Dispose();
            _image = null;
        }

        /// <summary>Releases the image.</summary>
        public void Dispose() => Clear();
    }
}
