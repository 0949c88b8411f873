using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;

namespace C1.Chart
{
    internal static partial class RenderUtils
    {
        /// <summary>
        /// Returns the color or brush with the given opacity (0..1).
        /// </summary>
        public static object SetOpacity(object brush, double opacity)
        {
            int a = (int)Math.Round(Math.Max(0, Math.Min(1, opacity)) * 255);
            if (brush is int)
                return (a << 24) | ((int)brush & 0xFFFFFF);
            if (brush is Color)
                return Color.FromArgb(a, (Color)brush);
            var sb = brush as SolidBrush;
            if (sb != null)
                return new SolidBrush(Color.FromArgb(a, sb.Color));
            return brush;
        }

        /// <summary>
        /// Gets a named option of the render engine (its GetRenderOption method), or the default value.
        /// </summary>
        public static T GetValue<T>(IRenderEngine engine, string name)
        {
            var mi = engine == null ? null : engine.GetType().GetMethod("GetRenderOption", new[] { typeof(string) });
            var value = mi == null ? null : mi.Invoke(engine, new object[] { name });
            return value is T ? (T)value : default(T);
        }

        public static _Size MeasureString(IRenderEngine engine, string text, bool vertical)
        {
            var surface = engine as IRenderSurface2;
            if (vertical && surface != null)
                return surface.MeasureStringWrapped(text);
            return engine.MeasureString(text);
        }

        /// <summary>
        /// Shortens the text with an ellipsis until it fits in the width.
        /// </summary>
        public static string Compact(IRenderEngine engine, string text, double width, EllipsisFormat format)
        {
            if (string.IsNullOrEmpty(text) || engine.MeasureString(text).Width <= width)
                return text;
            const string ellipsis = "...";
            for (int n = text.Length - 1; n > 0; n--)
            {
                string s = text.Substring(0, n).TrimEnd() + ellipsis;
                if (engine.MeasureString(s).Width <= width)
                    return s;
            }
            return ellipsis;
        }

        /// <summary>
        /// Breaks the text into lines at spaces so that each line fits in the width.
        /// </summary>
        /// <param name="maxLines">The most lines to keep, 0 for no limit.</param>
        public static string Wrap(IRenderEngine engine, string text, double width, int maxLines)
        {
            if (string.IsNullOrEmpty(text))
                return text;
            var lines = new List<string>();
            var line = new StringBuilder();
            foreach (var word in text.Split(' '))
            {
                string next = line.Length == 0 ? word : line + " " + word;
                if (line.Length > 0 && engine.MeasureString(next).Width > width)
                {
                    lines.Add(line.ToString());
                    line.Clear().Append(word);
                }
                else
                {
                    line.Clear().Append(next);
                }
            }
            lines.Add(line.ToString());
            if (maxLines > 0 && lines.Count > maxLines)
                lines.RemoveRange(maxLines, lines.Count - maxLines);
            return string.Join("\n", lines);
        }

        /// <summary>
        /// Draws text aligned to a point: ha/va 0 = left/top, 1 = center, 2 = right/bottom.
        /// </summary>
        /// <param name="test">When given, the text is drawn only if the test accepts its rectangle.</param>
        /// <returns>The rectangle of the text, empty when it was not drawn.</returns>
        public static _Rect RenderText(IRenderEngine engine, string text, _Point pos, int ha, int va = 0, bool vertical = false)
        {
            return RenderText(engine, text, pos, ha, va, null, null, null, vertical);
        }

        /// <summary>
        /// Draws text aligned to a point with the brush and font when given, if the test accepts its rectangle.
        /// </summary>
        public static _Rect RenderText(IRenderEngine engine, string text, _Point pos, int ha, int va,
            object fill, object font, Func<_Rect, bool> test, bool vertical = false)
        {
            SetText(engine, fill, font);
            var sz = MeasureString(engine, text, vertical);
            var rect = new _Rect(pos.X - 0.5 * ha * sz.Width, pos.Y - 0.5 * va * sz.Height, sz.Width, sz.Height);
            if (test != null && !test(rect))
                return _Rect.Empty;
            var surface = engine as IRenderSurface2;
            if (vertical && surface != null)
                surface.DrawStringWrapped(text, new _Point(rect.Left, rect.Top));
            else
                engine.DrawString(text, new _Point(rect.Left, rect.Top));
            return rect;
        }

        public static _Rect RenderText(IRenderEngine engine, string text, _Point pos, XAlign ha, YAlign va)
        {
            return RenderText(engine, text, pos, (int)ha, (int)va);
        }

        /// <summary>
        /// Draws text inside a rectangle, wrapped or truncated as asked.
        /// </summary>
        public static _Rect RenderText(IRenderEngine engine, string text, _Rect rect, XAlign ha, YAlign va,
            object fill, object font, Func<_Rect, bool> test, TextWrapping wrapping)
        {
            if (wrapping == TextWrapping.None)
                return RenderText(engine, text, new _Point(rect.Left + 0.5 * (int)ha * rect.Width, rect.Top + 0.5 * (int)va * rect.Height), (int)ha, (int)va, fill, font, test);
            SetText(engine, fill, font);
            if (wrapping == TextWrapping.Truncate)
                text = Compact(engine, text, rect.Width, EllipsisFormat.End);
            if (test != null && !test(rect))
                return _Rect.Empty;
            engine.DrawString(text, rect, wrapping);
            return rect;
        }

        static void SetText(IRenderEngine engine, object fill, object font)
        {
            if (fill != null)
                engine.SetFill(fill);
            if (font != null)
                engine.SetFont(font);
        }

        /// <summary>
        /// Draws text aligned to a point and rotated by the angle (degrees) around the center.
        /// </summary>
        public static _Rect RenderRotatedText(IRenderEngine engine, string text, _Point pos, int ha, int va, _Point center, double angle)
        {
            var sz = engine.MeasureString(text);
            double x = pos.X - 0.5 * ha * sz.Width, y = pos.Y - 0.5 * va * sz.Height;
            // the engine places rotated text by its bottom-left corner
            engine.DrawStringRotated(text, new _Point(x, y + sz.Height), center, angle);
            return new _Rect(x, y, sz.Width, sz.Height);
        }

        /// <summary>
        /// Draws a series symbol of the given size centered at (x, y).
        /// </summary>
        public static void DrawSymbol(IRenderEngine engine, double x, double y, double size, SymbolMarker marker)
        {
            double r = 0.5 * size;
            switch (marker)
            {
                case SymbolMarker.Dot:
                case SymbolMarker.Circle:
                    engine.DrawEllipse(x, y, r, r);
                    break;
                case SymbolMarker.Box:
                case SymbolMarker.Square:
                    engine.DrawRect(x - r, y - r, size, size);
                    break;
                case SymbolMarker.Cross:
                    engine.DrawLine(x - r, y, x + r, y);
                    engine.DrawLine(x, y - r, x, y + r);
                    break;
                case SymbolMarker.DiagCross:
                    engine.DrawLine(x - r, y - r, x + r, y + r);
                    engine.DrawLine(x - r, y + r, x + r, y - r);
                    break;
                case SymbolMarker.HorizontalLine:
                    engine.DrawLine(x - r, y, x + r, y);
                    break;
                case SymbolMarker.VerticalLine:
                    engine.DrawLine(x, y - r, x, y + r);
                    break;
                case SymbolMarker.Diamond:
                case SymbolMarker.OpenDiamond:
                    DrawShape(engine, marker == SymbolMarker.OpenDiamond,
                        new[] { x, x + r, x, x - r }, new[] { y - r, y, y + r, y });
                    break;
                case SymbolMarker.Tri:
                case SymbolMarker.OpenTri:
                    DrawShape(engine, marker == SymbolMarker.OpenTri,
                        new[] { x, x + r, x - r }, new[] { y - r, y + r, y + r });
                    break;
                case SymbolMarker.InvertedTri:
                case SymbolMarker.OpenInvertedTri:
                    DrawShape(engine, marker == SymbolMarker.OpenInvertedTri,
                        new[] { x - r, x + r, x }, new[] { y - r, y - r, y + r });
                    break;
                case SymbolMarker.Star:
                    var xs = new double[10];
                    var ys = new double[10];
                    for (int i = 0; i < 10; i++)
                    {
                        double a = Math.PI * i / 5 - 0.5 * Math.PI, rr = i % 2 == 0 ? r : 0.4 * r;
                        xs[i] = x + rr * Math.Cos(a);
                        ys[i] = y + rr * Math.Sin(a);
                    }
                    engine.DrawPolygon(xs, ys);
                    break;
            }
        }

        static void DrawShape(IRenderEngine engine, bool open, double[] xs, double[] ys)
        {
            if (open)
            {
                engine.SetFill(null);
            }
            engine.DrawPolygon(xs, ys);
        }
    }
}

namespace C1.Chart
{
    internal static partial class RenderUtils
    {
        public static bool IsHistogram(ChartType? chartType)
        {
            return chartType == ChartType.Histogram;
        }

        public static bool IsRangedHistogram(ChartType? chartType)
        {
            return chartType == ChartType.RangedHistogram;
        }

        /// <summary>
        /// Gets the chart as a multi-pie chart, null when it draws one pie.
        /// </summary>
        public static IMultiPieChart AsMultiPie(this IChartBase chart)
        {
            return chart as IMultiPieChart;
        }
    }
}

namespace C1.Chart
{
    internal static partial class RenderUtils
    {
        /// <summary>
        /// Gets the style of an element by its name ("Title", "MajorGrid", "MinorGrid").
        /// </summary>
        public static _Style GetStyle(this IStyleProvider provider, RenderElement element)
        {
            return provider.GetStyle(element.ToString());
        }

        /// <summary>
        /// Lets the chart convert the style of an element, named as in <see cref="GetStyle(IStyleProvider, RenderElement)"/>.
        /// </summary>
        public static _Style Convert(this IStyleConverter converter, IStyleProvider provider, _Style style, RenderElement element)
        {
            return converter.Convert(provider, style, element.ToString());
        }
    }
}
