/*
 * Holds the state every chart annotation shares (attachment, position, location, point and series
 * indices, tooltip text and two ChartStyle objects) and raises PropertyChanged when any of them,
 * or any member of either style, changes. A layer listens to that event to redraw. The layer also
 * sets ownerChart when the annotation is added, and GetStyle and Convert read it for fallback
 * colors, font and axis conversion. Through IStyleProvider, the name "Content" maps to
 * ContentStyle and every other name maps to Style. Size, bounds and distance are protected
 * virtuals with empty defaults for derived shapes to override.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using C1.Chart;
using C1.Chart.Annotation;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart.Annotation
{
    /// <summary>
    /// Provides annotation base class.
    /// </summary>
    public abstract class AnnotationBase : IAnnotationBase, IStyleProvider, INotifyPropertyChanged
    {

        /// <summary>
        /// Null until an AnnotationLayer adds this annotation, and null again after that layer's
        /// Remove; GetStyle and Convert dereference it, so they may only run while the annotation
        /// belongs to a layer.
        /// </summary>
        internal FlexChart ownerChart;

        private AnnotationAttachment _attachment;
        /// <summary>Gets or sets the attachment of the annotation.</summary>
        [C1Description("Annotation.AnnotationBase.Attachment", "Gets or sets the attachment of the annotation.")]
        public AnnotationAttachment Attachment
        {
            get { return _attachment; }
            set
            {
                // The equality guard means assigning the current value raises no PropertyChanged
                // and so causes no redraw; every setter below repeats this pattern.
                if (_attachment == value)
                    return;
                _attachment = value;
                OnPropertyChanged("Attachment");
            }
        }

        private AnnotationPosition _position;
        /// <summary>Gets or sets the position of annotation.</summary>
        [C1Description("Annotation.AnnotationBase.Position", "Gets or sets the position of annotation.")]
        public AnnotationPosition Position
        {
            get { return _position; }
            set
            {
                if (_position == value)
                    return;
                _position = value;
                OnPropertyChanged("Position");
            }
        }

        private PointF _location;
        /// <summary>Gets or sets the location of annotation.</summary>
        [C1Description("Annotation.AnnotationBase.Location", "Gets or sets the location of annotation.")]
        public PointF Location
        {
            get { return _location; }
            set
            {
                if (_location == value)
                    return;
                _location = value;
                OnPropertyChanged("Location");
            }
        }
        /// <summary>
        /// Bridges the double-based interface point to the float-based Location; setting narrows
        /// each coordinate to float, so a value read back can differ slightly, for example 0.1
        /// returns as 0.100000001490116.
        /// </summary>
        _Point IAnnotationBase.Location { 
            get {
                return new _Point(Location.X, Location.Y);
            }
            set {
                Location = new PointF((float)value.X, (float)value.Y);
            }
        }

        private int _pointIndex;
        /// <summary>Gets or sets the data point index of the annotation.</summary>
        [C1Description("Annotation.AnnotationBase.PointIndex", "Gets or sets the data point index of the annotation.")]
        public int PointIndex
        {
            get { return _pointIndex; }
            set
            {
                if (_pointIndex == value)
                    return;
                _pointIndex = value;
                OnPropertyChanged("PointIndex");
            }
        }

        private int _seriesIndex;
        /// <summary>Gets or sets the data series index of the annotation.</summary>
        [C1Description("Annotation.AnnotationBase.SeriesIndex", "Gets or sets the data series index of the annotation.")]
        public int SeriesIndex
        {
            get { return _seriesIndex; }
            set
            {
                if (_seriesIndex == value)
                    return;
                _seriesIndex = value;
                OnPropertyChanged("SeriesIndex");
            }
        }

        private string _tooltipText;
        /// <summary>Gets or sets the tooltip of the annotation.</summary>
        [C1Description("Annotation.AnnotationBase.TooltipText", "Gets or sets the tooltip of the annotation.")]
        public string TooltipText
        {
            get { return _tooltipText; }
            set
            {
                if (_tooltipText == value)
                    return;
                _tooltipText = value;
                OnPropertyChanged("TooltipText");
            }
        }

        /// <summary>
        /// Read-only: the instance created in the constructor lives as long as the annotation, so
        /// callers edit its members rather than replace it, and those edits reach listeners through
        /// OnStylePropertyChanged.
        /// </summary>
        private ChartStyle _contentStyle;
        /// <summary>Gets or sets the shape style of annotation.</summary>
        [C1Description("Annotation.AnnotationBase.ContentStyle", "Gets or sets the shape style of annotation.")]
        public ChartStyle ContentStyle { get { return _contentStyle; } }

        private ChartStyle _leaderStyle;
        /// <summary>Gets or sets the style of annotation.</summary>
        [C1Description("Annotation.AnnotationBase.Style", "Gets or sets the style of annotation.")]
        public ChartStyle Style { get { return _leaderStyle; } }

        /// Create a default instance of AnnotationBase class.
        public AnnotationBase()
        {
            // No handler can be attached yet, so the PropertyChanged raised by these setters
            // reaches nobody; Location already defaults to (0,0), so its setter returns at the
            // equality check.
            Attachment = AnnotationAttachment.Absolute;
            Position = AnnotationPosition.Center;
            Location = new Point(0, 0);
            _contentStyle = new ChartStyle()
            {
                FillColor = Color.Red,
                Font = new Font(FontFamily.GenericSansSerif, 8.0f),
                StrokeColor = Color.DimGray,
                StrokeWidth = 2,
            };
            // Without this subscription, editing a member of a style would never trigger a redraw.
            ContentStyle.PropertyChanged += OnStylePropertyChanged;
            _leaderStyle = new ChartStyle()
            {
                FillColor = Color.Red,
                Font = new Font(FontFamily.GenericSansSerif, 8.0f),
                StrokeColor = Color.DimGray,
                StrokeWidth = 2,
            };
            Style.PropertyChanged += OnStylePropertyChanged;

        }

        /// <summary>
        /// Re-raises with the style's own property name, so a listener sees the same name whichever
        /// of the two styles changed.
        /// </summary>
        private void OnStylePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            OnPropertyChanged(e.PropertyName);
        }

        /// <summary>Notifies that a property of annotation value has changed.</summary>
        [C1Description("Annotation.AnnotationBase.PropertyChanged", "Notifies that a property of annotation value has changed.")]
        public event PropertyChangedEventHandler PropertyChanged;

        ///Triggers property changed event.
        protected virtual void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Builds a fresh _Style on each call; "Content" (exact and case-sensitive) selects
        /// ContentStyle and anything else, null included, selects Style. A null font, fill or
        /// stroke falls back to the chart's Font, a solid BackColor brush or a solid ForeColor
        /// brush. An explicit dash pattern is widened element by element, so {2f, 1f} becomes {2.0,
        /// 1.0}.
        /// </summary>
        _Style IStyleProvider.GetStyle(string str)
        {
            _Style _style = new _Style();
            if (str == "Content")
            {
                _style.Font = ContentStyle.Font ?? ownerChart.Font;
                _style.Fill = ContentStyle.Fill ?? new SolidBrush(ownerChart.BackColor);
                _style.Stroke = ContentStyle.Stroke ?? new SolidBrush(ownerChart.ForeColor);
                _style.StrokeThickness = ContentStyle.StrokeWidth;
                if (ContentStyle.StrokeDashPattern != null)
                    _style.StrokePattern = Array.ConvertAll(ContentStyle.StrokeDashPattern, x => (double)x);
                else
                    _style.StrokePattern = ContentStyle.GetStrokePattern();
            }
            else
            {
                _style.Font = Style.Font ?? ownerChart.Font;
                _style.Fill = Style.Fill ?? new SolidBrush(ownerChart.BackColor);
                _style.Stroke = Style.Stroke ?? new SolidBrush(ownerChart.ForeColor);
                _style.StrokeThickness = Style.StrokeWidth;
                if (Style.StrokeDashPattern != null)
                    _style.StrokePattern = Array.ConvertAll(Style.StrokeDashPattern, x => (double)x);
                else
                    _style.StrokePattern = Style.GetStrokePattern();
            }
            return _style;
        }

        /// <summary>
        /// Inverse of GetStyle: the engine values are cast back to Font and Brush, so they must
        /// hold those types or the cast throws, and StrokePattern must be non-null because
        /// Array.ConvertAll throws on null.
        /// </summary>
        void IStyleProvider.SetStyle(_Style style, string str)
        {
            if (str == "Content" && ContentStyle != null)
            {
                ContentStyle.Font = (Font)style.Font;
                ContentStyle.Fill = (Brush)style.Fill;
                ContentStyle.Stroke = (Brush)style.Stroke;
                ContentStyle.StrokeWidth = (float)style.StrokeThickness;
                ContentStyle.StrokeDashPattern = Array.ConvertAll(style.StrokePattern, x => (float)x);
            }
            else if (Style != null)
            {
                Style.Font = (Font)style.Font;
                Style.Fill = (Brush)style.Fill;
                Style.Stroke = (Brush)style.Stroke;
                Style.StrokeWidth = (float)style.StrokeThickness;
                Style.StrokeDashPattern = Array.ConvertAll(style.StrokePattern, x => (float)x);
            }
        }

        _Size IAnnotationBase.GetSize()
        {
            return GetSize();
        }

        /// Gets the size of AnnotationBase inside the chart.
        protected virtual _Size GetSize()
        {
            // The base reports an empty size; Circle returns twice its radius on each side (radius
            // 10 gives 20 by 20), and Image lets a nonzero Width or Height override the source
            // size, so a 64 by 32 image with Width 100 gives 100 by 32.
            return new _Size();
        }

        _Rect IAnnotationBase.Bounds => Bounds;

        double IAnnotationBase.Distance(double x0, double y0)
        {
            return this.Distance(x0, y0);
        }

        /// Return absolute distance to zero from the position defined
        protected virtual double Distance(double x0, double y0)
        {
            // Reporting the largest double means any search for the smallest distance ranks a type
            // that does not override this last.
            return double.MaxValue;
        }

        /// The bounds of each annotation
        protected virtual _Rect Bounds
        {
            get
            {
                return new _Rect();
            }
        }
        /// Converts a point from data coordinates to chart coordinates.
        protected _Point Convert(_Point p)
        {
            // Converts X through the X axis and Y through the Y axis independently, turning data
            // values into chart coordinates.
            return new _Point(ownerChart.AxisX.Convert(p.X), ownerChart.AxisY.Convert(p.Y));
        }
    }
}
