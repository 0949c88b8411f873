using C1.Chart;
using C1.Chart.Annotation;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart.Annotation
{
    /// <summary>
    /// Provides rectangle annotation which can contain text inside the rectangle.
    /// </summary>
    /// <remarks>
    /// Coordinate is the center of rectangle
    /// </remarks>
    public class Rectangle : Shape, IRectangle
    {
        /// <summary>
        /// GetSize uses the width and height as given, with no scaling by the attachment, unlike
        /// the points of a polygon.
        /// </summary>
        private double _width;
        private double _height;

        /// <summary>Gets or sets the width of rectangle annotation.</summary>
        [C1Description("Annotation.Rectangle.Width", "Gets or sets the width of rectangle annotation.")]
        public double Width
        {
            get { return _width; }
            set
            {
                // Equal values raise no change. NaN never equals itself, so assigning NaN raises
                // Width every time.
                if (_width == value)
                    return;
                _width = value;
                OnPropertyChanged("Width");
            }
        }

        /// <summary>Gets or sets the height of rectangle annotation.</summary>
        [C1Description("Annotation.Rectangle.Height", "Gets or sets the height of rectangle annotation.")]
        public double Height
        {
            get { return _height; }
            set
            {
                if (_height == value)
                    return;
                _height = value;
                OnPropertyChanged("Height");
            }
        }

        /// Create a default instance of Rectangle class.
        public Rectangle()
            : base()
        {
        }

        /// Create a Rectangle instance with content.
        public Rectangle(string content)
            : base(content)
        {
        }

        /// Create a Rectangle instance with content, width and height.
        public Rectangle(string content, int width, int height)
            : this(content)
        {
            // These go through the setters, so the int sizes raise Width and Height changes during
            // construction.
            Width = width;
            Height = height;
        }

        /// <summary>
        /// Width by Height is the whole box the content must fit in, centered on the coordinate.
        /// </summary>
        protected override _Size GetSize()
        {
            return new _Size(Width, Height);
        }
    }
}
