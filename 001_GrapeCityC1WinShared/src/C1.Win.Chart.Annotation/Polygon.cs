using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Linq;
using C1.Chart;
using C1.Chart.Annotation;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart.Annotation
{
    /// <summary>
    /// Provides polygon annotation which draws a polygon through its points, with its text inside.
    /// </summary>
    /// <remarks>
    /// The points are resolved by the attachment like the location of the other annotations.
    /// </remarks>
    public class Polygon : Shape, IPolygon
    {
        /// <summary>
        /// The points are kept in the attachment's coordinates and are resolved to pixels only when
        /// the size is measured.
        /// </summary>
        private ObservableCollection<PointF> _points = new ObservableCollection<PointF>();
        private PointF? _contentCenter;

        /// <summary>Gets the collection of points of the polygon annotation.</summary>
        [C1Description("Annotation.Polygon.Points", "Gets the collection of points of the polygon annotation.")]
        public ObservableCollection<PointF> Points
        {
            get { return _points; }
        }

        /// <summary>Gets or sets a location where the center of the content should be; when null, the content is centered in the polygon.</summary>
        [C1Description("Annotation.Polygon.ContentCenter", "Gets or sets a location where the center of the content should be. If this is null as its default value, will automatically locate the content.")]
        public PointF? ContentCenter
        {
            get { return _contentCenter; }
            set
            {
                if (_contentCenter == value)
                    return;
                _contentCenter = value;
                OnPropertyChanged("ContentCenter");
            }
        }

        /// <summary>
        /// Builds a new list of copies on each read, so changes to the returned list never reach
        /// the annotation.
        /// </summary>
        List<_Point> IPolygon.Points
        {
            get { return _points.Select(p => new _Point(p.X, p.Y)).ToList(); }
        }

        _Point? IPolygon.ContentCenter
        {
            // Null maps to null, which means the content is centered in the polygon.
            get { return _contentCenter.HasValue ? new _Point(_contentCenter.Value.X, _contentCenter.Value.Y) : null; }
            // The double coordinates are narrowed to float and go through the public setter, so a
            // change raises ContentCenter.
            set { ContentCenter = value.HasValue ? new PointF((float)value.Value.X, (float)value.Value.Y) : null; }
        }

        /// Create a default instance of Polygon class.
        public Polygon()
            : base()
        {
            // Points has no setter, so this handler is the only way edits to the collection raise
            // a Points change.
            _points.CollectionChanged += (s, e) => OnPropertyChanged("Points");
        }

        /// Create a Polygon instance with content.
        public Polygon(string content)
            : this()
        {
            Content = content;
        }

        // the size of the bounding box in pixels, which the content must fit in
        protected override _Size GetSize()
        {
            // Max and Min throw on an empty sequence, so an empty polygon measures as zero size.
            if (_points.Count == 0)
                return new _Size();
            var pts = _points.Select(p => new _Point(p.X, p.Y));
            // DataCoordinate points go through Convert. Relative points are fractions of the plot
            // rectangle, so (0.5, 0.25) on a 400 x 200 plot gives (200, 50). Other attachments, or
            // no owner chart, use the values as they are.
            if (Attachment == AnnotationAttachment.DataCoordinate && ownerChart != null)
                pts = pts.Select(Convert);
            else if (Attachment == AnnotationAttachment.Relative && ownerChart != null)
            {
                var rc = ((IChart)ownerChart).GetPlotRect();
                pts = pts.Select(p => new _Point(p.X * rc.Width, p.Y * rc.Height));
            }
            // Materialized once so the four Max and Min passes don't repeat the projection. For
            // (10,5), (40,25) and (20,45) the box is 30 x 40.
            var a = pts.ToList();
            return new _Size(a.Max(p => p.X) - a.Min(p => p.X), a.Max(p => p.Y) - a.Min(p => p.Y));
        }
    }
}
