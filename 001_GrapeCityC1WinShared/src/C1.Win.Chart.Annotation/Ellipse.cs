using C1.Chart;
using C1.Chart.Annotation;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart.Annotation
{
    /// <summary>
    /// Provides ellise annotation which can contain text inside ellips circle.
    /// </summary>
    /// <remarks>
    /// Coordinate is the center of ellise
    /// </remarks>
    public class Ellipse : Shape, IEllipse
    {
        private double _width;
        private double _height;
        /// <summary>Gets or sets the width of ellipse annotation.</summary>
        [C1Description("Annotation.Ellipse.Width", "Gets or sets the width of ellipse annotation.")]
        public double Width
        {
            get { return _width; }
            set
            {
                if (_width == value)
                    return;
                _width = value;
                OnPropertyChanged("Width");
            }
        }

        /// <summary>Gets or sets the height of ellipse annotation.</summary>
        [C1Description("Annotation.Ellipse.Height", "Gets or sets the height of ellipse annotation.")]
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
        /// Create a default instance of Ellipse class.
        public Ellipse()
            : base()
        {
        }

        /// Create a Ellipse instance with content.
        public Ellipse(string content)
            : base(content)
        {
        }

        /// Create a Ellipse instance with content, width and height.
        public Ellipse(string content, int width, int height)
            : this(content)
        {
            Width = width;
            Height = height;
        }
        protected override _Size GetSize()
        {
            return new _Size(Width, Height);
        }

    }
}
