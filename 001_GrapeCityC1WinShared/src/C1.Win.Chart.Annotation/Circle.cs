using C1.Chart;
using C1.Chart.Annotation;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart.Annotation
{
    /// <summary>
    /// Provides circle annotation which can contain text inside circle.
    /// </summary>
    /// <remarks>
    /// Coordinate is the center of circle
    /// </remarks>
    public class Circle : Shape, ICircle
    {
        private double _radius;
        /// <summary>
        /// Gets or sets the radius of circle annotation. 
        /// </summary>
        [C1Description("Annotation.Circle.Radius", "Gets or sets the radius of circle annotation.")]
        public double Radius
        {
            get { return _radius; }
            set
            {
                if (_radius == value)
                    return;
                _radius = value;
                OnPropertyChanged("Radius");
            }
        }

        /// Create a default instance of Circle class.
        public Circle()
            : base()
        {
        }

        /// Create a Circle instance with content.
        public Circle(string content)
            : base(content)
        {
        }

        /// Create a Circle instance with content and radius.
        public Circle(string content, int radius)
            : this(content)
        {
            Radius = radius;
        }

        protected override _Size GetSize()
        {
            return new _Size(Radius * 2, Radius * 2);
        }

    }
}
