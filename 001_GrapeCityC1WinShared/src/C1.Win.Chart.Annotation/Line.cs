using System.Drawing;
using C1.Chart;
using C1.Chart.Annotation;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart.Annotation
{
    /// <summary>
    /// Provides line annotation which draws a line between two points, with its text along the line.
    /// </summary>
    /// <remarks>
    /// The start and end points are resolved by the attachment like the location of the other annotations.
    /// </remarks>
    public class Line : Shape, ILine
    {
        private PointF _start;
        private PointF _end;

        /// <summary>Gets or sets the start point of line annotation.</summary>
        [C1Description("Annotation.Line.Start", "Gets or sets the start point of line annotation.")]
        public PointF Start
        {
            get { return _start; }
            set
            {
                // An equal value raises no PropertyChanged, so the layer does not redraw.
                if (_start == value)
                    return;
                _start = value;
                OnPropertyChanged("Start");
            }
        }

        /// <summary>Gets or sets the end point of line annotation.</summary>
        [C1Description("Annotation.Line.End", "Gets or sets the end point of line annotation.")]
        public PointF End
        {
            get { return _end; }
            set
            {
                if (_end == value)
                    return;
                _end = value;
                OnPropertyChanged("End");
            }
        }

        /// <summary>
        /// The chart core's _Point is converted to and from PointF. Coordinates are narrowed to
        /// float when set through this interface.
        /// </summary>
        _Point ILine.Start
        {
            get { return new _Point(Start.X, Start.Y); }
            set { Start = new PointF((float)value.X, (float)value.Y); }
        }

        _Point ILine.End
        {
            get { return new _Point(End.X, End.Y); }
            set { End = new PointF((float)value.X, (float)value.Y); }
        }

        /// Create a default instance of Line class.
        public Line()
            : base()
        {
        }

        /// Create a Line instance with content.
        public Line(string content)
            : base(content)
        {
        }

        /// Create a Line instance with content, start and end points.
        public Line(string content, PointF start, PointF end)
            : this(content)
        {
            // Set through the properties so a change raises PropertyChanged. A point equal to
            // PointF.Empty raises nothing, because the field already holds it.
            Start = start;
            End = end;
        }
    }
}
