namespace C1.Chart
{
    /// <summary>
    /// Platform-neutral style of a chart element: brushes, font and stroke settings.
    /// </summary>
    public class _Style
    {
        public object Stroke { get; set; }
        public object Fill { get; set; }
        public object Font { get; set; }
        public double StrokeThickness { get; set; } = 1;
        public double[] StrokePattern { get; set; }
        public bool VerticalText { get; set; }
        /// <summary>Horizontal text alignment, one of the HtmlTextAlignment values.</summary>
        public int HAlign { get; set; } = (int)HtmlTextAlignment.Center;

        /// <summary>
        /// Returns a copy of this style whose unset members are taken from <paramref name="style"/>.
        /// </summary>
        public _Style Combine(_Style style)
        {
            _Style result = (_Style)MemberwiseClone();
            if (style != null)
            {
                if (result.Stroke == null)
                    result.Stroke = style.Stroke;
                if (result.Fill == null)
                    result.Fill = style.Fill;
                if (result.Font == null)
                    result.Font = style.Font;
                if (result.StrokePattern == null)
                    result.StrokePattern = style.StrokePattern;
            }
            return result;
        }

        /// <summary>
        /// Applies the stroke brush, thickness and pattern to the engine.
        /// </summary>
        public void SetStroke(IRenderEngine engine)
        {
            engine.SetStroke(Stroke);
            engine.SetStrokeThickness(StrokeThickness);
            engine.SetStrokePattern(StrokePattern);
        }
    }
}
