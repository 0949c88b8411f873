/*
 * Draws a chart layer's annotations (text, lines, polygons, images and shapes) inside the plot
 * area, then answers hit tests against what was drawn. DrawAnnotations reads the plot rectangle,
 * clears the hit records and sends each annotation to a draw method chosen by its interface. Each
 * draw method turns the anchor into pixels through ResolveAnchor, may shift it with ApplyPosition,
 * draws through the render engine and records the drawn area as an AnnotationHitItem; a line
 * without text is the exception and gets no record. HitTest walks those records newest first,
 * checking the rectangle and then AnnotationHitItem.IsHit, so results reflect only the latest
 * DrawAnnotations call.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;

using C1.Chart.Annotation;
using C1.Chart;

/// <summary>
/// Keeps the chart it draws for, plus the plot rectangle and hit records from the last drawing
/// pass. ResolveAnchor's Relative mode reads that plot rectangle, so plot-relative positions are
/// only right after DrawAnnotations has run.
/// </summary>
internal class AnnotationRenderer
{
    public AnnotationRenderer(IChart chart)
    {
        _chart = chart;
    }

    /// <summary>
    /// A null layer or engine returns before any state changes, so the previous hit records remain.
    /// </summary>
    internal void DrawAnnotations(IAnnotationLayer layer, IRenderEngine engine)
    {
        if (layer == null || engine == null)
        {
            return;
        }

        // The plot rectangle is refreshed on every pass because both the clip below and
        // ResolveAnchor's Relative mode use it.
        _plotRect = _chart.GetPlotRect();
        // Records are rebuilt from scratch so HitTest never reports positions from an earlier
        // layout.
        _annoRenderingHitRecords.Clear();

        _Rect cr = new _Rect(_plotRect.Left, _plotRect.Top, _plotRect.Width, _plotRect.Height);
        // Clipping keeps annotations anchored near an edge from painting outside the plot
        // rectangle; the clip is cleared again after the loop.
        engine.SetClipRect(cr);

        // Each annotation goes to the first matching branch in this order, so a type implementing
        // several of these interfaces is drawn only as the earliest one. Annotations matching none
        // are skipped and get no hit record.
        foreach (IAnnotationBase anno in layer.Annotations)
        {
            if (anno is IText)
            {
                DrawText((IText)anno, engine);
            }
            else if (anno is ILine)
            {
                DrawLine((ILine)anno, engine);
            }
            else if (anno is IPolygon)
            {
                DrawPolygon((IPolygon)anno, engine);
            }
            else if (anno is IImage)
            {
                DrawImage((IImage)anno, engine);
            }
            else if (anno is IShape)
            {
                DrawShape((IShape)anno, engine);
            }
        }

        engine.SetClipRect(null);
    }

    /// <summary>
    /// Returns the topmost annotation under the point, or null. Records are in draw order, so
    /// walking backwards finds the one painted last; the rectangle test runs before the
    /// shape-specific IsHit, and both widen their areas by tolerance pixels.
    /// </summary>
    public IAnnotationBase HitTest(_Point point, int tolerance)
    {
        // Last-in-top
        for (int i = _annoRenderingHitRecords.Count - 1; i >= 0; i--)
        {
            if (_annoRenderingHitRecords[i].IsInBounds(point, tolerance) && _annoRenderingHitRecords[i].IsHit(point, tolerance))
            {
                return _annoRenderingHitRecords[i].Annotation;
            }
        }
        return null;
    }

    /// <summary>
    /// Text is painted using the style's Stroke as its fill colour and is centred on the anchor
    /// after the Position shift. Example: anchor (100,50), text 40×20, Position Top: ApplyPosition
    /// gives (100,40), so the top-left is (80,30) and the text's bottom edge sits on the anchor.
    /// </summary>
    private void DrawText(IText anno, IRenderEngine engine)
    {
        _Style selectedStyle = anno.GetStyle(null);

        engine.SetFont(selectedStyle.Font);
        engine.SetFill(selectedStyle.Stroke);

        _Point loc = this.ResolveAnchor(anno);
        // A NaN coordinate means ResolveAnchor could not place the anchor (no series, an
        // out-of-range point index, or an unhandled attachment). The annotation is then neither
        // drawn nor hit-testable.
        if (double.IsNaN(loc.X) || double.IsNaN(loc.Y))
        {
            return;
        }

        _Size measure = engine.MeasureString(anno.Content);
        _Point pos = ApplyPosition(anno.Position, measure, loc);
        pos.X -= measure.Width / 2;
        pos.Y -= measure.Height / 2;

        engine.DrawString(anno.Content, pos);

        this.AddHitItem(anno, new _Rect(pos.X, pos.Y, measure.Width, measure.Height));
    }

    /// <summary>
    /// GetSize supplies the box used for placement, for the content-fit check and for the hit
    /// rectangle. The outline itself is drawn from the shape's own Width/Height, Radius or Length.
    /// </summary>
    private void DrawShape(IShape anno, IRenderEngine engine)
    {
        _Style selectedStyle = anno.GetStyle(null);

        engine.SetFont(selectedStyle.Font);
        engine.SetFill(selectedStyle.Fill);
        engine.SetStroke(selectedStyle.Stroke);
        engine.SetStrokePattern(selectedStyle.StrokePattern);
        engine.SetStrokeThickness(selectedStyle.StrokeThickness);

        _Point loc = this.ResolveAnchor(anno);
        if (double.IsNaN(loc.X) || double.IsNaN(loc.Y))
        {
            return;
        }

        _Size trueSize = anno.GetSize();

        _Point center = this.ApplyPosition(anno.Position, trueSize, loc);

        // Ellipses and circles are drawn from a centre plus radii, while rectangles and squares
        // need a top-left corner, hence the half-size subtraction. A shape matching none of the
        // four branches draws no outline but still gets its content and hit record.
        if (anno is IEllipse)
        {
            IEllipse ellipse = (IEllipse)anno;
            engine.DrawEllipse(center.X, center.Y, ellipse.Width / 2, ellipse.Height / 2);
        }
        else if (anno is ICircle)
        {
            ICircle circle = (ICircle)anno;
            double radius = circle.Radius;
            engine.DrawEllipse(center.X, center.Y, radius, radius);
        }
        else if (anno is IRectangle)
        {
            IRectangle rectangle = (IRectangle)anno;
            engine.DrawRect(center.X - trueSize.Width / 2, center.Y - trueSize.Height / 2, rectangle.Width, rectangle.Height);
        }
        else if (anno is ISquare)
        {
            ISquare square = (ISquare)anno;
            double sideLength = square.Length;
            engine.DrawRect(center.X - trueSize.Width / 2, center.Y - trueSize.Height / 2, sideLength, sideLength);
        }

        _Style contentStyle = anno.GetStyle("Content");
        engine.SetFill(contentStyle.Stroke);
        engine.SetFont(contentStyle.Font);

        _Size contentSize = engine.MeasureString(anno.Content);
        _Point contentLayout = new _Point(center.X - contentSize.Width / 2, center.Y - contentSize.Height / 2);
        // Content that would overflow the shape's size in either direction is skipped entirely
        // rather than clipped. Example: a 50×30 box shows a 48×14 label but not a 52×14 one.
        if (contentSize.Width <= trueSize.Width && contentSize.Height <= trueSize.Height)
        {
            engine.DrawString(anno.Content, contentLayout);
        }

        // The hit record is the GetSize box around the centre; IsHit narrows it to a round test
        // only for IEllipse and ICircle.
        this.AddHitItem(anno, new _Rect(center.X - trueSize.Width / 2, center.Y - trueSize.Height / 2, trueSize.Width, trueSize.Height));
    }

    /// <summary>
    /// Each vertex is resolved separately, with the vertex passed as ResolveAnchor's point
    /// argument. Depending on Attachment, a vertex can therefore be absolute pixels, data
    /// coordinates, plot fractions or a pixel offset from a data point.
    /// </summary>
    private void DrawPolygon(IPolygon anno, IRenderEngine engine)
    {
        _Style selectedStyle = anno.GetStyle(null);

        engine.SetFont(selectedStyle.Font);
        engine.SetFill(selectedStyle.Fill);
        engine.SetStroke(selectedStyle.Stroke);
        engine.SetStrokePattern(selectedStyle.StrokePattern);
        engine.SetStrokeThickness(selectedStyle.StrokeThickness);

        _Size trueSize = anno.GetSize();

        if (!(anno is IPolygon polygon)
            || polygon.Points == null
            || polygon.Points.Count == 0)
        {
            return;
        }

        // points_raw is a deferred LINQ query, so each later enumeration (the NaN check, both
        // coordinate arrays and the hit-record array) calls ResolveAnchor again for every vertex.
        IEnumerable<_Point> points_raw = polygon.Points.Select(x => this.ResolveAnchor(anno, x));
        // One unresolvable vertex drops the whole polygon, including its content and hit record.
        if (points_raw.Where(x => double.IsNaN(x.X) || double.IsNaN(x.Y)).Count() > 0)
        {
            return;
        }

        double[] xValues = points_raw.Select(x => x.X).ToArray();
        double[] yValues = points_raw.Select(x => x.Y).ToArray();
        engine.DrawPolygon(xValues, yValues);

        _Style conStyle = anno.GetStyle("Content");
        engine.SetFill(conStyle.Stroke);
        engine.SetFont(conStyle.Font);

        _Size contentSize = engine.MeasureString(polygon.Content);
        if (contentSize.Width <= trueSize.Width && contentSize.Height <= trueSize.Height)
        {
            _Point layout;
            // Without ContentCenter, the label is centred on the vertices' bounding box and moved
            // 10 pixels down. With ContentCenter, that point is resolved like a vertex and the
            // label is centred on it. Example: vertices spanning x 0–100 and y 0–60 with a 40×20
            // label give layout (30,30).
            if (!anno.ContentCenter.HasValue)
            {
                layout = new _Point((xValues.Min() + xValues.Max()) / 2 - contentSize.Width / 2,
                                    (yValues.Min() + yValues.Max()) / 2 - contentSize.Height / 2 + 10);
            }
            else
            {
                _Point actLoc = this.ResolveAnchor(anno, anno.ContentCenter.Value);
                layout = new _Point(actLoc.X - contentSize.Width / 2,
                                    actLoc.Y - contentSize.Height / 2);
            }
            engine.DrawString(polygon.Content, layout);
        }

        // Bounds are the vertices' bounding box, and the resolved vertices are kept so IsHit can
        // test the actual outline.
        this.AddHitItem(anno, new _Rect(xValues.Min(), yValues.Min(), xValues.Max() - xValues.Min(), yValues.Max() - yValues.Min()), points_raw.ToArray());
    }

    /// <summary>
    /// Draws the segment between the resolved Start and End. When Content is set, the text is
    /// written beside the segment's midpoint, rotated to follow its slope.
    /// </summary>
    private void DrawLine(ILine anno, IRenderEngine engine)
    {
        _Style style = anno.GetStyle(null);

        engine.SetStrokeThickness(style.StrokeThickness);
        engine.SetStrokePattern(style.StrokePattern);
        engine.SetStroke(style.Stroke);

        // calculate line position
        _Point from = this.ResolveAnchor(anno, anno.Start);
        _Point to = this.ResolveAnchor(anno, anno.End);

        if (double.IsNaN(from.X) || double.IsNaN(from.Y) || double.IsNaN(to.X) || double.IsNaN(to.Y))
        {
            return;
        }

        // draw line
        engine.DrawLine(from.X, from.Y, to.X, to.Y);

        // draw text
        if (string.IsNullOrEmpty(anno.Content))
        {
            // Returning here skips AddHitItem, so HitTest never reports a line without content.
            return;
        }
        _Point center = new _Point((from.X + to.X) / 2, (from.Y + to.Y) / 2);
        _Style styleContent = anno.GetStyle("Content");
        engine.SetFont(styleContent.Font);
        engine.SetFill(styleContent.Stroke);
        _Size contentSize = engine.MeasureString(anno.Content);
        // The angle in degrees is folded into −90..90 so the text never reads upside down. For
        // example, a horizontal line drawn right to left gives atan2 = 180, which becomes 0.
        double angle = Math.Atan2(to.Y - from.Y, to.X - from.X) * 180 / Math.PI;
        angle = angle < -90 ? angle + 180 : angle > 90 ? angle - 180 : angle;
        double lineHalfThickness = style.StrokeThickness / 2;
        // The hypotenuse and offsetAngle describe the step from the midpoint to the text origin:
        // half the text width back along the line, plus half the stroke across it. Example: angle
        // 0, text width 60, thickness 2 gives hypotenuse √(30²+1²) ≈ 30.02 and offset ≈ 1.91°, so
        // the point moves about 30 pixels left and 1 pixel up.
        double anoHypotenuse = Math.Sqrt(Math.Pow(contentSize.Width / 2, 2) + Math.Pow(lineHalfThickness, 2));
        double offsetAngle = 180 / Math.PI * Math.Asin(lineHalfThickness / anoHypotenuse);
        double rotatedOffset = angle + offsetAngle;
        double ySlope = Math.Sin(Math.PI / 180 * rotatedOffset) * anoHypotenuse;
        double xSlope = Math.Cos(Math.PI / 180 * rotatedOffset) * anoHypotenuse;
        center.Y -= ySlope;
        center.X -= xSlope;

        // The same point serves as text position and rotation origin, so the text turns about its
        // own starting point.
        engine.DrawStringRotated(anno.Content, center, center, -angle);

        // for hit test
        double hittableHeight = contentSize.Height + style.StrokeThickness / 2;
        // The band height is the text height plus half the stroke. lengthToEdgeX is |sin angle|
        // times that height and lengthToEdgeY is |cos angle| times it; both widen the segment's
        // bounding box on each side.
        double lengthToEdgeX = Math.Abs(Math.Cos(Math.PI / 180 * (90 - angle))) * hittableHeight; //stroke to text edge projection
        double lengthToEdgeY = Math.Abs(Math.Cos(Math.PI / 180 * angle)) * hittableHeight;
        _Rect lineBounds = new _Rect(Math.Min(from.X, to.X) - lengthToEdgeX,
                                      Math.Min(from.Y, to.Y) - lengthToEdgeY,
                                      Math.Abs(to.X - from.X) + lengthToEdgeX * 2,
                                      Math.Abs(to.Y - from.Y) + lengthToEdgeY * 2);

        // The third point is not a coordinate: it packs the stroke thickness in X and the text
        // height in Y, which IsHit's line branch reads back from HitPoints[2].
        this.AddHitItem(anno, lineBounds, new _Point[] { from, to, new _Point(style.StrokeThickness, contentSize.Height) });
    }

    /// <summary>
    /// Images are centred on the positioned anchor at the size from GetSize, and the drawn
    /// rectangle doubles as the hit rectangle.
    /// </summary>
    private void DrawImage(IImage anno, IRenderEngine engine)
    {
        _Point actLoc = ResolveAnchor(anno);

        if (double.IsNaN(actLoc.X) || double.IsNaN(actLoc.Y))
        {
            return;
        }

        _Size size = anno.GetSize();
        _Point center = ApplyPosition(anno.Position, size, actLoc);

        double left = center.X - size.Width / 2;
        double top = center.Y - size.Height / 2;
        engine.DrawImage(anno.SourceImage, left, top, size.Width, size.Height);
        AddHitItem(anno, new _Rect(left, top, size.Width, size.Height));
    }

    /// <summary>
    /// Converts the annotation's Location, or the given point, into pixels according to Attachment.
    /// It returns (NaN, NaN) whenever that fails, and every caller treats NaN as "do not draw".
    /// </summary>
    internal _Point ResolveAnchor(IAnnotationBase anno, _Point? point = null)
    {
        _Point locatoin = new _Point(double.NaN, double.NaN);
        _Point rawPt = !point.HasValue ? anno.Location : point.Value;

        int seriesIndex = anno.SeriesIndex;
        // A series is used only when SeriesIndex is within the chart's series count. Each axis
        // falls back to the chart's own axis when the series has none, and without a series both
        // axes stay null, which disables the DataIndex and DataCoordinate modes.
        ISeries series = (_chart.Series == null || seriesIndex > _chart.Series.Count - 1) ? null : _chart.Series[seriesIndex];
        IAxis axisX = series != null ? (series.AxisX ?? _chart.AxisX) : null;
        IAxis axisY = series != null ? (series.AxisY ?? _chart.AxisY) : null;

        // Absolute passes the raw point through unchanged as pixels.
        if (anno.Attachment == AnnotationAttachment.Absolute)
        {
            locatoin = rawPt;
        }
        else if (anno.Attachment == AnnotationAttachment.DataIndex && series != null && axisX != null && axisY != null)
        {
            // DataIndex anchors on the PointIndex-th data point of the series; an index beyond
            // either value array yields NaN.
            int pointIndex = anno.PointIndex;
            double[] valuesY = series.GetValues(1);
            double[] valuesX = series.GetValues(0);

            if (valuesY != null && pointIndex > valuesY.Length - 1)
            {
                return locatoin;
            }
            if (valuesX != null && pointIndex > valuesX.Length - 1)
            {
                return locatoin;
            }

            // Unrotated, the X pixel comes from GetValues(1) (or the index itself when that array
            // is null) and the Y pixel from GetValues(0). A rotated chart swaps which array feeds
            // which axis.
            _Point actual = _chart.IsRotated() ?
                            new _Point(axisX.Convert(valuesX[pointIndex]), valuesY == null ? axisY.Convert(pointIndex) : axisY.Convert(valuesY[pointIndex])) :
                            new _Point(valuesY == null ? axisX.Convert(pointIndex) : axisX.Convert(valuesY[pointIndex]), axisY.Convert(valuesX[pointIndex]));

            // A supplied point (polygon vertex, line end, content centre) is added as a pixel
            // offset from the data point. Without one, Location plays no part in this mode.
            if (point.HasValue)
            {
                locatoin.X = actual.X + point.Value.X;
                locatoin.Y = actual.Y + point.Value.Y;
            }
            else
            {
                locatoin.X = actual.X;
                locatoin.Y = actual.Y;
            }
        }
        else if (anno.Attachment == AnnotationAttachment.DataCoordinate && series != null && axisX != null && axisY != null)
        {
            // DataCoordinate treats the raw point as data values and converts each one through its
            // own axis.
            locatoin.X = axisX.Convert(rawPt.X);
            locatoin.Y = axisY.Convert(rawPt.Y);
        }
        else if (anno.Attachment == AnnotationAttachment.Relative)
        {
            // Relative treats the raw point as fractions of the plot rectangle. Example: plot left
            // 50, top 20, size 400×200 and point (0.5, 0.25) give (250, 70).
            locatoin.X = _plotRect.Left + _plotRect.Width * rawPt.X;
            locatoin.Y = _plotRect.Top + _plotRect.Height * rawPt.Y;
        }

        return locatoin;
    }

    /// <summary>
    /// Moves the anchor half the measured size toward the side named by pos. Once the caller
    /// centres the item on the result, the item's opposite edge touches the anchor. Center and
    /// unrecognised values leave the anchor unchanged.
    /// </summary>
    internal _Point ApplyPosition(AnnotationPosition pos, _Size measure, _Point actualLocation)
    {
        _Point p = actualLocation;
        switch (pos)
        {
            case AnnotationPosition.Top:
                p.Y -= measure.Height / 2;
                break;

            case AnnotationPosition.Bottom:
                p.Y += measure.Height / 2;
                break;

            case AnnotationPosition.Left:
                p.X -= measure.Width / 2;
                break;

            case AnnotationPosition.Right:
                p.X += measure.Width / 2;
                break;

            case AnnotationPosition.Center:
            default:
                break;
        }

        return p;
    }

    /// <summary>
    /// Records are appended in draw order, and HitTest depends on that order to prefer later
    /// annotations.
    /// </summary>
    internal void AddHitItem(IAnnotationBase anno, _Rect bounds, _Point[] points = null)
    {
        _annoRenderingHitRecords.Add(new AnnotationHitItem()
        {
            Annotation = anno,
            Bounds = bounds,
            HitPoints = points
        });
    }

    private IChart _chart;
    /// <summary>
    /// Plot rectangle captured at the start of the latest DrawAnnotations call.
    /// </summary>
    private _Rect _plotRect;
    /// <summary>
    /// One record per annotation drawn in the latest pass, in draw order.
    /// </summary>
    private List<AnnotationHitItem> _annoRenderingHitRecords = new List<AnnotationHitItem>();
}

/// <summary>
/// One drawn annotation's hit area. Bounds is the rectangle; HitPoints holds polygon vertices or,
/// for lines, both ends plus the packed (stroke thickness, text height) pair.
/// </summary>
internal class AnnotationHitItem
{
    public IAnnotationBase Annotation;
    public _Rect Bounds;
    public _Point[] HitPoints;

    public bool IsHit(_Point hitPoint, int tolerance)
    {
        if (Annotation is IEllipse ellipse)
        {
            // Uses the normalised ellipse equation about the centre of Bounds, with both radii
            // widened by tolerance. Example: a 40×20 ellipse centred at (100,100) with tolerance 2
            // has radii 22 and 12, so (120,100) gives 400/484 ≈ 0.83 and counts as a hit.
            return Math.Pow(hitPoint.X - Bounds.Left - Bounds.Width / 2, 2) / Math.Pow(ellipse.Width / 2 + tolerance, 2)
                + Math.Pow(hitPoint.Y - Bounds.Top - Bounds.Height / 2, 2) / Math.Pow(ellipse.Height / 2 + tolerance, 2) <= 1;
        }
        else if (Annotation is ICircle circle)
        {
            // Compares the squared distance from the Bounds centre with the squared
            // radius-plus-tolerance, which avoids a square root.
            return Math.Pow(hitPoint.X - Bounds.Left - Bounds.Width / 2, 2) + Math.Pow(hitPoint.Y - Bounds.Top - Bounds.Width / 2, 2) <= Math.Pow(circle.Radius + tolerance, 2);
        }
        else if (Annotation is IPolygon)
        {
            // A polygon needs at least three vertices; with fewer it falls through to false.
            // Otherwise it hits when the point is inside or near any edge, with the last edge
            // wrapping back to vertex 0.
            if (HitPoints != null && HitPoints.Count() > 2)
            {
                if (IsPointInPolygon(HitPoints, hitPoint, tolerance))
                {
                    return true;
                }

                int last = HitPoints.Count() - 1;

                for (int i = 0; i <= last; i++)
                {
                    _Point p1 = HitPoints[i];
                    _Point p2 = i < last ? HitPoints[i + 1] : HitPoints[0];

                    if (this.OnSegment(p1, p2, hitPoint, tolerance))
                    {
                        return true;
                    }
                }

                return false;
            }
        }
        else if (Annotation is ILine)
        {
            // Lines need exactly the three points stored by DrawLine; anything else returns false.
            if (HitPoints != null && HitPoints.Count() == 3)
            {
                double strokeThickness = HitPoints[2].X;
                double textHeight = HitPoints[2].Y;

                // For a horizontal line, trimming the text height off the band's bottom leaves an
                // area from the text side down to half the stroke thickness past the line.
                if (HitPoints[0].Y == HitPoints[1].Y)
                {
                    _Rect adjustedBounds = new _Rect(Bounds.Left, Bounds.Top, Bounds.Width, Bounds.Height);
                    adjustedBounds.Height -= textHeight;
                    return adjustedBounds.Contains(hitPoint.X, hitPoint.Y);
                }
                else if (HitPoints[0].X == HitPoints[1].X)
                {
                    // For a vertical line, the band is cut on the left so it runs from half the
                    // stroke left of the line to the text height plus half the stroke to its
                    // right.
                    _Rect adjustedBounds = new _Rect(Bounds.Left, Bounds.Top, Bounds.Width, Bounds.Height);
                    adjustedBounds.Left += textHeight;
                    adjustedBounds.Width -= textHeight;
                    return adjustedBounds.Contains(hitPoint.X, hitPoint.Y);
                }
                else
                {
                    // Slope and intercept of the line through both ends; b equals y0 − m·x0
                    // written in one expression.
                    double slope = -(HitPoints[0].Y - HitPoints[1].Y) / (HitPoints[1].X - HitPoints[0].X); //y=mx+b; m is the slope
                    double b = (HitPoints[0].X * HitPoints[1].Y - HitPoints[1].X * HitPoints[0].Y) / (HitPoints[0].X - HitPoints[1].X); //b is the y-intercept

                    // The band is measured vertically: it reaches tolerance plus half the stroke
                    // on the larger-Y side, and that much plus the text height on the smaller-Y
                    // side.
                    return slope * hitPoint.X + b - (tolerance + strokeThickness / 2 + textHeight) < hitPoint.Y && hitPoint.Y < slope * hitPoint.X + b + (tolerance + strokeThickness / 2);
                }
            }
        }
        else
        {
            // Text, images, rectangles and squares rely on the widened rectangle alone.
            return IsInBounds(hitPoint, tolerance);
        }

        return false;
    }

    /// <summary>
    /// True when the point lies within tolerance of the segment measured vertically and its X falls
    /// between the endpoints, which are first ordered by X. Example: (0,0)–(10,10), tolerance 3,
    /// point (5,7): the line's Y there is 5, 2 &lt; 7 &lt; 8 and 0 ≤ 5 ≤ 10, so it hits.
    /// </summary>
    private bool OnSegment(_Point p1, _Point p2, _Point hitPoint, int tolerance)
    {
        if (p1.X > p2.X)
        {
            _Point t = p2;
            p2 = p1;
            p1 = t;
        }

        double slope = (p1.Y - p2.Y) / (p1.X - p2.X); //y=mx+b; m is the slope
        double b = p1.Y - slope * p1.X; //b is the y-intercept

        return slope * hitPoint.X + b - tolerance < hitPoint.Y && hitPoint.Y < slope * hitPoint.X + b + tolerance && hitPoint.X >= p1.X && hitPoint.X <= p2.X;
    }

    // Test to determine whether a hit point lies within the bounds
    public bool IsInBounds(_Point hitPoint, int tolerance)
    {
        // Edges are inclusive, and the rectangle grows by tolerance on all four sides.
        return Bounds.Left - tolerance <= hitPoint.X && Bounds.Left + Bounds.Width + tolerance >= hitPoint.X
            && Bounds.Top - tolerance <= hitPoint.Y && Bounds.Top + Bounds.Height + tolerance >= hitPoint.Y;
    }

    /// <summary>  
    /// Checks if the point P is inside Polygon by counting how many times a line from P intersects Polygon boundaries.  
    /// </summary>  
    private static bool IsPointInPolygon(_Point[] polygon, _Point p, int tolerance = 0)
    {
        var result = false;
        int count = polygon.Length;
        int j = count - 1;

        for (int i = 0; i < count; i++)
        {
            // The half-open test (one end below p.Y, the other at or above it) counts a vertex
            // lying exactly at p.Y for only one of its two edges.
            if ((polygon[i].Y < p.Y && polygon[j].Y >= p.Y) ||
                (polygon[j].Y < p.Y && polygon[i].Y >= p.Y))
            {
                // This is the X where the edge crosses the horizontal through p; each crossing
                // left of p flips the result. Example: square (0,0),(10,0),(10,10),(0,10) with p
                // (5,5): the left edge crosses at 0 and flips, the right edge crosses at 10 and
                // does not, so p is inside.
                if (polygon[i].X + (p.Y - polygon[i].Y) /
                    (polygon[j].Y - polygon[i].Y) * (polygon[j].X - polygon[i].X) < p.X)
                {
                    result = !result;
                }
            }
            j = i;
        }
        return result;
    }
}
