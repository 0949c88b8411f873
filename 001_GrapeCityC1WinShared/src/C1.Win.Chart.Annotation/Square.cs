using C1.Chart;
using C1.Chart.Annotation;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart.Annotation
{
    /// <summary>
    /// Provides square annotation which can contain text inside the square.
    /// </summary>
    /// <remarks>
    /// Coordinate is the center of square
    /// </remarks>
    public class Square : Shape, ISquare
    {
        /// <summary>
        /// One length serves both sides, with no scaling by the attachment.
        /// </summary>
        private double _length;

        /// <summary>Gets or sets the length of the square annotation.</summary>
        [C1Description("Annotation.Square.Length", "Gets or sets the length of the square annotation.")]
        public double Length
        {
            get { return _length; }
            set
            {
                // NaN never equals itself, so assigning NaN raises Length every time.
                if (_length == value)
                    return;
                _length = value;
                OnPropertyChanged("Length");
            }
        }

        /// Create a default instance of Square class.
        public Square()
            : base()
        {
        }

        /// Create a Square instance with content.
        public Square(string content)
            : base(content)
        {
        }

        /// Create a Square instance with content and length.
        public Square(string content, int length)
            : this(content)
        {
            // Goes through the setter, so the int length raises a Length change during
            // construction.
            Length = length;
        }

        /// <summary>
        /// A length of 30 gives a 30 x 30 box.
        /// </summary>
        protected override _Size GetSize()
        {
            return new _Size(Length, Length);
        }
    }
}
