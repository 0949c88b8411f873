using System;
using System.Drawing;

namespace C1.Framework
{
    /// <summary>
    /// A progress bar: its content area is filled from the start (the right in a right-to-left layout) in proportion to
    /// <see cref="Value"/> between <see cref="Minimum"/> and <see cref="Maximum"/>, by a child drawn with <see cref="ProgressStyle"/>.
    /// </summary>
    public class ProgressBarElement : Element
    {
        private readonly Element _progress = new Element();
        private int _minimum, _maximum = 100, _value;

        /// <summary>Creates a progress bar.</summary>
        public ProgressBarElement()
        {
            Children.Add(_progress);
        }

        /// <summary>Gets or sets the smallest value.</summary>
        public int Minimum { get => _minimum; set { _minimum = value; _value = Math.Max(value, _value); SetDirty(true, true); } }
        /// <summary>Gets or sets the largest value.</summary>
        public int Maximum { get => _maximum; set { _maximum = value; _value = Math.Min(value, _value); SetDirty(true, true); } }

        /// <summary>Gets or sets the progress, kept between <see cref="Minimum"/> and <see cref="Maximum"/>.</summary>
        public int Value
        {
            get => _value;
            set
            {
                value = Math.Max(_minimum, Math.Min(_maximum, value));
                if (_value != value)
                {
                    _value = value;
                    SetDirty(true, true);
                    Invalidate();
                }
            }
        }

        /// <summary>Gets or sets the style of the filled part.</summary>
        public Style ProgressStyle { get => _progress.Style; set => _progress.Style = value; }

        protected override Size MeasureContent(Graphics g) => Size.Empty;

        protected override void LayoutChildren(Graphics g)
        {
            Rectangle r = ContentBounds;
            int range = _maximum - _minimum;
            int w = range <= 0 ? 0 : (int)((long)r.Width * (_value - _minimum) / range);
            _progress.SetBounds(g, new Rectangle(RightToLeft ? r.Right - w : r.X, r.Y, w, r.Height));
        }
    }
}
