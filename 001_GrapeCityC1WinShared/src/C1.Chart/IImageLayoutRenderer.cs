namespace C1.Chart
{
    /// <summary>
    /// A render engine that can fill an area with a repeated image.
    /// </summary>
    public interface IImageLayoutRenderer
    {
        /// <summary>
        /// Fills the area with the image repeated as a pattern.
        /// </summary>
        void FillWithImagePattern(object image, double x, double y, double w, double h);
    }

    /// <summary>
    /// DrawTiledImage is the name some engines give to <see cref="IImageLayoutRenderer.FillWithImagePattern"/>.
    /// </summary>
    public static class ImageLayoutRendererExtensions
    {
        /// <summary>
        /// Draws the image tiled over the area.
        /// </summary>
        public static void DrawTiledImage(this IImageLayoutRenderer renderer, object image, double x, double y, double w, double h)
        {
            renderer.FillWithImagePattern(image, x, y, w, h);
        }
    }

    /// <summary>
    /// A render surface that takes colors as ARGB integers.
    /// </summary>
    public interface IRenderSurface
    {
        /// <summary>
        /// Sets the stroke color (ARGB).
        /// </summary>
        void SetStrokeColor(int color);

        /// <summary>
        /// Sets the fill color (ARGB).
        /// </summary>
        void SetFillColor(int color);
    }

    /// <summary>
    /// A render surface that can draw vertical text.
    /// </summary>
    public interface IRenderSurface2
    {
        /// <summary>
        /// Measures the string laid out vertically.
        /// </summary>
        _Size MeasureStringWrapped(string s);

        /// <summary>
        /// Draws the string laid out vertically from the top-left point.
        /// </summary>
        void DrawStringWrapped(string s, _Point pt);
    }
}
