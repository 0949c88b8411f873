using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace C1.Chart
{
    /// <summary>
    /// Render engine that writes the chart as an SVG document. Derived classes measure the text
    /// and turn their brushes and images into colours and bytes.
    /// </summary>
    public abstract class ChartRenderEngineBase : IRenderEngine2
    {
        protected readonly XNamespace _ns = "http://www.w3.org/2000/svg";
        protected XElement _cvs;
        protected XElement _defs;
        protected double _fontSize = 10;
        protected double _fontSizeInPt = 10;
        protected string _fontUnit = "px";
        protected string _fontFamily = "sans-serif";
        protected bool _bold;
        protected bool _italic;

        int _stroke = unchecked((int)0xFF000000);
        int _fill;
        double _thickness = 1;
        double[] _pattern;
        XElement _clip;
        int _clipIndex;

        /// <summary>
        /// Creates an empty SVG document of the given size.
        /// </summary>
        protected ChartRenderEngineBase(double width, double height)
        {
            _cvs = new XElement(_ns + "svg", new XAttribute("width", Str(width)), new XAttribute("height", Str(height)));
        }

        /// <summary>
        /// Writes the SVG document.
        /// </summary>
        public void Save(Stream stream)
        {
            new XDocument(_cvs).Save(stream);
        }

        protected static string Str(double value)
        {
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

        // adds a shape with the current stroke and, when filled, the current fill
        void Add(XElement e, bool filled)
        {
            e.SetAttributeValue("stroke", ColorToHex(_stroke));
            e.SetAttributeValue("stroke-opacity", Str(ColorOpacity(_stroke)));
            e.SetAttributeValue("stroke-width", Str(_thickness));
            if (_pattern != null && _pattern.Length > 0)
                e.SetAttributeValue("stroke-dasharray", string.Join(",", _pattern.Select(p => Str(p * _thickness))));
            e.SetAttributeValue("fill", filled ? ColorToHex(_fill) : "none");
            if (filled)
                e.SetAttributeValue("fill-opacity", Str(ColorOpacity(_fill)));
            (_clip ?? _cvs).Add(e);
        }

        static string Points(double[] xs, double[] ys)
        {
            return string.Join(" ", xs.Select((x, i) => Str(x) + "," + Str(ys[i])));
        }

        public void DrawLine(double x1, double y1, double x2, double y2)
        {
            Add(new XElement(_ns + "line", new XAttribute("x1", Str(x1)), new XAttribute("y1", Str(y1)), new XAttribute("x2", Str(x2)), new XAttribute("y2", Str(y2))), false);
        }

        public void DrawLines(double[] xs, double[] ys)
        {
            Add(new XElement(_ns + "polyline", new XAttribute("points", Points(xs, ys))), false);
        }

        public void DrawRect(double x, double y, double w, double h)
        {
            Add(new XElement(_ns + "rect", new XAttribute("x", Str(x)), new XAttribute("y", Str(y)), new XAttribute("width", Str(w)), new XAttribute("height", Str(h))), true);
        }

        public void DrawPolygon(double[] xs, double[] ys)
        {
            Add(new XElement(_ns + "polygon", new XAttribute("points", Points(xs, ys))), true);
        }

        public void DrawEllipse(double cx, double cy, double rx, double ry)
        {
            Add(new XElement(_ns + "ellipse", new XAttribute("cx", Str(cx)), new XAttribute("cy", Str(cy)), new XAttribute("rx", Str(rx)), new XAttribute("ry", Str(ry))), true);
        }

        public void DrawImage(object source, double x, double y, double w, double h)
        {
            byte[] bytes = ImageToBytes(source);
            if (bytes != null)
            {
                (_clip ?? _cvs).Add(new XElement(_ns + "image", new XAttribute("x", Str(x)), new XAttribute("y", Str(y)), new XAttribute("width", Str(w)), new XAttribute("height", Str(h)),
                    new XAttribute("href", "data:image/png;base64," + Convert.ToBase64String(bytes))));
            }
        }

        // a text element whose top-left corner is at (x, y), in the current font and fill
        XElement Text(string s, double x, double y)
        {
            var e = new XElement(_ns + "text", s, new XAttribute("x", Str(x)), new XAttribute("y", Str(y + _fontSizeInPt)),
                new XAttribute("font-family", _fontFamily), new XAttribute("font-size", Str(_fontSize) + _fontUnit),
                new XAttribute("fill", ColorToHex(_fill != 0 ? _fill : _stroke)));
            if (_bold)
                e.SetAttributeValue("font-weight", "bold");
            if (_italic)
                e.SetAttributeValue("font-style", "italic");
            (_clip ?? _cvs).Add(e);
            return e;
        }

        public void DrawString(string s, _Point pos)
        {
            Text(s, pos.X, pos.Y);
        }

        public void DrawString(string s, _Rect area, TextWrapping textWrapping = TextWrapping.None)
        {
            Text(s, area.Left, area.Top);
        }

        public void DrawStringRotated(string s, _Point pos, _Point center, double angle)
        {
            var e = Text(s, pos.X, pos.Y - MeasureString(s).Height);
            e.SetAttributeValue("transform", "rotate(" + Str(-angle) + " " + Str(center.X) + " " + Str(center.Y) + ")");
        }

        public void SetClipRect(_Rect? rect)
        {
            _clip = null;
            if (rect.HasValue)
            {
                var r = rect.Value;
                if (_defs == null)
                {
                    _defs = new XElement(_ns + "defs");
                    _cvs.AddFirst(_defs);
                }
                string id = "clip" + _clipIndex++;
                _defs.Add(new XElement(_ns + "clipPath", new XAttribute("id", id),
                    new XElement(_ns + "rect", new XAttribute("x", Str(r.Left)), new XAttribute("y", Str(r.Top)), new XAttribute("width", Str(r.Width)), new XAttribute("height", Str(r.Height)))));
                _clip = new XElement(_ns + "g", new XAttribute("clip-path", "url(#" + id + ")"));
                _cvs.Add(_clip);
            }
        }

        // the point at an angle (radians) on a circle
        static string At(double cx, double cy, double r, double a)
        {
            return Str(cx + r * Math.Cos(a)) + "," + Str(cy + r * Math.Sin(a));
        }

        public void DrawPieSegment(double cx, double cy, double radius, double angle, double sweep)
        {
            if (Math.Abs(sweep) >= 2 * Math.PI)
            {
                DrawEllipse(cx, cy, radius, radius);
                return;
            }
            string large = Math.Abs(sweep) > Math.PI ? "1" : "0", dir = sweep > 0 ? "1" : "0";
            Add(new XElement(_ns + "path", new XAttribute("d", "M" + Str(cx) + "," + Str(cy) + " L" + At(cx, cy, radius, angle)
                + " A" + Str(radius) + "," + Str(radius) + " 0 " + large + "," + dir + " " + At(cx, cy, radius, angle + sweep) + " Z")), true);
        }

        public void DrawDonutSegment(double cx, double cy, double radius, double innerRadius, double angle, double sweep)
        {
            string large = Math.Abs(sweep) > Math.PI ? "1" : "0", dir = sweep > 0 ? "1" : "0", back = sweep > 0 ? "0" : "1";
            Add(new XElement(_ns + "path", new XAttribute("d", "M" + At(cx, cy, radius, angle)
                + " A" + Str(radius) + "," + Str(radius) + " 0 " + large + "," + dir + " " + At(cx, cy, radius, angle + sweep)
                + " L" + At(cx, cy, innerRadius, angle + sweep)
                + " A" + Str(innerRadius) + "," + Str(innerRadius) + " 0 " + large + "," + back + " " + At(cx, cy, innerRadius, angle) + " Z")), true);
        }
    }
}
