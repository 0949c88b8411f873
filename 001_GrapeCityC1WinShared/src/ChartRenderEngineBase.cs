/*
 * Builds an SVG document in memory as chart drawing calls arrive. The constructor creates the svg
 * root. Each shape or text call turns the current stroke, fill, thickness, dash pattern and font
 * fields into attributes of a new element, which it appends to the current container `_cvs`.
 * `SetClipRect` switches that container: it returns to the root, and for a rectangle it adds a
 * clipPath to a defs element kept first in the root and opens a group that refers to it.
 * Subclasses supply colour text and opacity, image bytes, brush and font handling, and measuring.
 * `Save` can run at any time and writes whatever has been drawn so far.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using C1.Chart;

/// <summary>
/// Base of the render engines that write the chart as an SVG document: each drawing call adds an element to the canvas.
/// Measuring text, reading colours and encoding images are left to the platform engine (<see cref="SvgRenderEngine"/>).
/// </summary>
internal abstract class ChartRenderEngineBase : IRenderEngine2, IRenderEngine
{
    /// <summary>
    /// Every element name is built as _ns + name, so all elements are written in the SVG namespace.
    /// </summary>
    protected readonly XNamespace _ns = "http://www.w3.org/2000/svg";
    protected XElement _defs;
    protected XElement _cvs;    // the current container: the root or the group of the clip rectangle
    /// <summary>
    /// `_fontSize` and `_fontUnit` together form the font-size attribute. `_fontSizeInPt` is added
    /// to y by DrawString(s, pos), because SVG places text at its baseline and pos is the top of
    /// the text.
    /// </summary>
    protected double _fontSize = 10, _fontSizeInPt = 10;
    protected string _fontUnit = "px", _fontFamily = "sans-serif";
    protected bool _bold, _italic;

    XElement _root;
    /// <summary>
    /// Colours are kept as ints and converted only when an element is written. A zero `_fill` makes
    /// text take the stroke colour. `_clipIndex` only grows, so each clipPath id in the document is
    /// unique.
    /// </summary>
    int _stroke, _fill, _clipIndex;
    double _thickness = 1;
    /// <summary>
    /// Dash lengths in units of the stroke thickness: null draws a solid stroke and an empty array
    /// hides the stroke.
    /// </summary>
    double[] _pattern;

    /// <summary>
    /// Initializes a new instance with an empty canvas of the given size in pixels.
    /// </summary>
    protected ChartRenderEngineBase(double width, double height)
    {
        _root = new XElement(_ns + "svg", new XAttribute("width", Str(width)), new XAttribute("height", Str(height)));
        _cvs = _root;
    }

    /// <summary>
    /// Writes the SVG document to a stream.
    /// </summary>
    public void Save(Stream stream)
    {
        new XDocument(_root).Save(stream);
    }

    protected static string Str(double value)
    {
        // Rounds to at most two decimals with '.' whatever the current culture is; for example
        // 12.345 gives "12.35" and 3.0 gives "3".
        return value.ToString("0.##", CultureInfo.InvariantCulture);
    }

    protected abstract byte[] ImageToBytes(object image);
    protected abstract string ColorToHex(int color);
    protected abstract double ColorOpacity(int color);

    public abstract _Size MeasureString(string s);
    public abstract _Size MeasureString(string s, _Size sz);
    public abstract void SetStroke(object brush);
    public abstract void SetFill(object brush);
    public abstract void SetFont(object font);

    /// <summary>
    /// The stroke, fill, thickness and pattern setters only store values, which apply to elements
    /// drawn afterwards.
    /// </summary>
    public void SetStroke(int color)
    {
        _stroke = color;
    }

    public void SetFill(int color)
    {
        _fill = color;
    }

    public void SetStrokeThickness(double thickness)
    {
        _thickness = thickness;
    }

    public void SetStrokePattern(double[] pattern)
    {
        _pattern = pattern;
    }

    public object SetOpacity(object brush, double opacity)
    {
        return RenderUtils.SetOpacity(brush, opacity);
    }

    #region shapes

    public void DrawLine(double x1, double y1, double x2, double y2)
    {
        Add("line", false, "x1", x1, "y1", y1, "x2", x2, "y2", y2);
    }

    public void DrawLines(double[] xs, double[] ys)
    {
        // Nothing is drawn for fewer than two points. Points reads ys at each index of xs, so ys
        // needs at least as many entries.
        if (xs.Length > 1)
            Add("polyline", false, "points", Points(xs, ys));
    }

    public void DrawRect(double x, double y, double w, double h)
    {
        Add("rect", true, "x", x, "y", y, "width", w, "height", h);
    }

    public void DrawPolygon(double[] xs, double[] ys)
    {
        if (xs.Length > 1)
            Add("polygon", true, "points", Points(xs, ys));
    }

    public void DrawEllipse(double cx, double cy, double rx, double ry)
    {
        Add("ellipse", true, "cx", cx, "cy", cy, "rx", rx, "ry", ry);
    }

    public void DrawPieSegment(double cx, double cy, double radius, double angle, double sweep)
    {
        // An SVG arc whose start and end points coincide draws nothing, so a full turn is drawn as
        // a circle. Otherwise, with cx=0, cy=0, r=10, angle=0 and sweep=π/2, the path is "M0,0
        // L10,0 A10,10 0 0 1 0,10 Z".
        if (Math.Abs(sweep) >= 2 * Math.PI)
            DrawEllipse(cx, cy, radius, radius);
        else
            Add("path", true, "d", string.Format("M{0},{1} L{2} Z", Str(cx), Str(cy), Arc(cx, cy, radius, angle, sweep, true)));
    }

    public void DrawDonutSegment(double cx, double cy, double radius, double innerRadius, double angle, double sweep)
    {
        // A full ring is two subpaths: the outer circle as two half arcs one way and the inner
        // circle as two half arcs the other way, so the default nonzero fill rule leaves the inner
        // circle empty. A partial ring runs along the outer arc, crosses to the inner circle at
        // angle + sweep, then goes back by -sweep.
        if (Math.Abs(sweep) >= 2 * Math.PI)
            Add("path", true, "d", string.Format("M{0} L{1} Z M{2} L{3} Z", Arc(cx, cy, radius, angle, Math.PI, true),
                Arc(cx, cy, radius, angle + Math.PI, Math.PI, true), Arc(cx, cy, innerRadius, angle, -Math.PI, false),
                Arc(cx, cy, innerRadius, angle - Math.PI, -Math.PI, false)));
        else
            Add("path", true, "d", string.Format("M{0} L{1} Z", Arc(cx, cy, radius, angle, sweep, true),
                Arc(cx, cy, innerRadius, angle + sweep, -sweep, false)));
    }

    public void DrawImage(object source, double x, double y, double w, double h)
    {
        byte[] bytes = ImageToBytes(source);
        // When the subclass gives no bytes for the image, nothing is drawn.
        if (bytes == null)
            return;
        // null for filled leaves out the fill and stroke attributes.
        var e = Add("image", null, "x", x, "y", y, "width", w, "height", h);
        e.SetAttributeValue("href", "data:image/png;base64," + Convert.ToBase64String(bytes));
    }

    #endregion

    #region text

    public void DrawString(string s, _Point pos)
    {
        if (!string.IsNullOrEmpty(s))
            Text(s, pos.X, pos.Y + _fontSizeInPt);
    }

    public void DrawString(string s, _Rect area, TextWrapping textWrapping = TextWrapping.None)
    {
        // The area's size and the wrapping are not used; the text starts at the area's top-left
        // corner.
        DrawString(s, new _Point(area.Left, area.Top));
    }

    public void DrawStringRotated(string s, _Point pos, _Point center, double angle)
    {
        // as the GDI engine: the text ends above pos, turned around center
        if (!string.IsNullOrEmpty(s))
            Text(s, pos.X, pos.Y).SetAttributeValue("transform", string.Format("rotate({0} {1} {2})", Str(-angle), Str(center.X), Str(center.Y)));
    }

    XElement Text(string s, double x, double y)
    {
        var e = new XElement(_ns + "text", s);
        e.SetAttributeValue("x", Str(x));
        e.SetAttributeValue("y", Str(y));
        e.SetAttributeValue("font-family", _fontFamily);
        e.SetAttributeValue("font-size", Str(_fontSize) + _fontUnit);
        if (_bold)
            e.SetAttributeValue("font-weight", "bold");
        if (_italic)
            e.SetAttributeValue("font-style", "italic");
        // Text takes the fill colour when it is nonzero, and otherwise the stroke colour.
        int color = _fill != 0 ? _fill : _stroke;
        e.SetAttributeValue("fill", ColorToHex(color));
        SetOpacityAttribute(e, "fill-opacity", color);
        _cvs.Add(e);
        return e;
    }

    #endregion

    public void SetClipRect(_Rect? rect)
    {
        // Each call starts again from the root, so clips never nest; a null rect ends clipping.
        _cvs = _root;
        if (!rect.HasValue)
            return;
        // The defs element is created on the first clip and put before everything else in the
        // root.
        if (_defs == null)
        {
            _defs = new XElement(_ns + "defs");
            _root.AddFirst(_defs);
        }
        var id = "clip" + _clipIndex++;
        var r = rect.Value;
        var clip = new XElement(_ns + "clipPath", new XAttribute("id", id));
        clip.Add(new XElement(_ns + "rect", new XAttribute("x", Str(r.Left)), new XAttribute("y", Str(r.Top)),
            new XAttribute("width", Str(r.Width)), new XAttribute("height", Str(r.Height))));
        _defs.Add(clip);
        // The group is appended after everything drawn so far, so only later elements are clipped.
        _cvs = new XElement(_ns + "g", new XAttribute("clip-path", string.Format("url(#{0})", id)));
        _root.Add(_cvs);
    }

    // adds an element with its attributes (name, value pairs), the stroke and, when filled is true, the fill; null: neither
    XElement Add(string name, bool? filled, params object[] attributes)
    {
        var e = new XElement(_ns + name);
        // Attributes come as name, value pairs, so the array length must be even. Double values go
        // through Str; other values are set as they are.
        for (int i = 0; i < attributes.Length; i += 2)
            e.SetAttributeValue((string)attributes[i], attributes[i + 1] is double ? Str((double)attributes[i + 1]) : attributes[i + 1]);
        if (filled.HasValue)
        {
            // Unfilled shapes get fill "none", since SVG would otherwise fill them black.
            e.SetAttributeValue("fill", filled.Value ? ColorToHex(_fill) : "none");
            if (filled.Value)
                SetOpacityAttribute(e, "fill-opacity", _fill);
            // an empty pattern hides the stroke, as in the GDI engine
            bool visible = _pattern == null || _pattern.Length > 0;
            e.SetAttributeValue("stroke", visible ? ColorToHex(_stroke) : "none");
            SetOpacityAttribute(e, "stroke-opacity", _stroke);
            e.SetAttributeValue("stroke-width", Str(_thickness));
            // Each dash length is scaled by the thickness; for example, pattern {2,1} at thickness
            // 3 gives "6,3".
            if (_pattern != null && _pattern.Length > 0)
                e.SetAttributeValue("stroke-dasharray", string.Join(",", _pattern.Select(p => Str(p * _thickness))));
        }
        _cvs.Add(e);
        return e;
    }

    void SetOpacityAttribute(XElement e, string name, int color)
    {
        double opacity = ColorOpacity(color);
        // The attribute is written only for opacities below 1, leaving opaque colours at the SVG
        // default.
        if (opacity < 1)
            e.SetAttributeValue(name, Str(opacity));
    }

    static string Points(double[] xs, double[] ys)
    {
        // Builds "x,y x,y ..."; for example, xs {0,10} and ys {5,15} give "0,5 10,15".
        return string.Join(" ", xs.Select((x, i) => Str(x) + "," + Str(ys[i])));
    }

    // "start A ... end": the point of the circle at angle, then the arc of the sweep to the point at angle + sweep
    static string Arc(double cx, double cy, double r, double angle, double sweep, bool clockwise)
    {
        double a2 = angle + sweep;
        // The large-arc flag is 1 only when |sweep| > π, and the sweep flag comes from clockwise.
        // Both end points are computed with cos and sin of the angle, in radians, from the centre.
        return string.Format("{0},{1} A{2},{2} 0 {3} {4} {5},{6}", Str(cx + r * Math.Cos(angle)), Str(cy + r * Math.Sin(angle)), Str(r),
            Math.Abs(sweep) > Math.PI ? 1 : 0, clockwise ? 1 : 0, Str(cx + r * Math.Cos(a2)), Str(cy + r * Math.Sin(a2)));
    }
}
