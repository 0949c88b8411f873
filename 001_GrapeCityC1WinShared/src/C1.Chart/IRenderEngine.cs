namespace C1.Chart
{
    /// <summary>
    /// Defines object capable of rendering simple 2D graphics. 
    /// </summary>
    public interface IRenderEngine
    {
        /// <summary>
        /// Sets current rendering brush.
        /// </summary>
        /// <param name="brush">Brush to use.</param>
        void SetStroke(object brush);

        /// <summary>
        /// Sets rendering P2 thickness.
        /// </summary>
        /// <param name="thickness">P2 thickness.</param>
        void SetStrokeThickness(double thickness);

        /// <summary>
        /// Sets rendering pattern.
        /// </summary>
        /// <param name="pattern">Pattern to set.</param>
        void SetStrokePattern(double[] pattern);

        /// <summary>
        /// Sets current fill brush.
        /// </summary>
        /// <param name="brush">Brush to use.</param>
        void SetFill(object brush);

        /// <summary>
        /// Set opacity to brush.
        /// </summary>
        /// <param name="brush">The brush to set opacity.</param>
        /// <param name="opacity">The opacity value.</param>
        /// <returns>The brush after set opacity.</returns>
        object SetOpacity(object brush, double opacity);

        /// <summary>
        /// Sets current font.
        /// </summary>
        /// <param name="font">Font to use.</param>
        void SetFont(object font);

        /// <summary>
        /// Draws line with current settings.
        /// </summary>
        /// <param name="x1">X coordinate of starting point.</param>
        /// <param name="y1">Y coordinate of starting point.</param>
        /// <param name="x2">X coordinate of ending point.</param>
        /// <param name="y2">Y coordinate of ending point.</param>
        void DrawLine(double x1, double y1, double x2, double y2);

        /// <summary>
        /// Draws polyline with current settings.
        /// </summary>
        /// <param name="xs">Array of X coordinates.</param>
        /// <param name="ys">Array of Y coordinates.</param>
        void DrawLines(double[] xs, double[] ys);

        /// <summary>
        /// Draws rectangle with current settings.
        /// </summary>
        /// <param name="x">X coordinate of top-left corner.</param>
        /// <param name="y">Y coordinate of top-left corner.</param>
        /// <param name="w">Width of the rectangle.</param>
        /// <param name="h">Height of the rectangle.</param>
        void DrawRect(double x, double y, double w, double h);

        /// <summary>
        /// Draws polygon with current settings.
        /// </summary>
        /// <param name="xs">Array of X coordinates.</param>
        /// <param name="ys">Array of Y coordinates.</param>
        void DrawPolygon(double[] xs, double[] ys);

        /// <summary>
        /// Draws ellipse with current settings.
        /// </summary>
        /// <param name="cx">X coordinate of the center.</param>
        /// <param name="cy">Y coordinate of the center.</param>
        /// <param name="rx">Radius on X axis.</param>
        /// <param name="ry">Radius on Y axis.</param>
        void DrawEllipse(double cx, double cy, double rx, double ry);

        /// <summary>
        /// Draws image with current settings.
        /// </summary>
        /// <param name="source">Image to use.</param>
        /// <param name="x">Left position of image.</param>
        /// <param name="y">Top position of image.</param>
        /// <param name="w">Width of image.</param>
        /// <param name="h">Height of image.</param>
        void DrawImage(object source, double x, double y, double w, double h);

        /// <summary>
        /// Measures string.
        /// </summary>
        /// <param name="s">String to measure.</param>
        /// <returns>Size of string.</returns>
        _Size MeasureString(string s);

        /// <summary>
        /// Measures string.
        /// </summary>
        /// <param name="s">String to measure.</param>
        /// <param name="sz">Size constraint.</param>
        /// <returns>Size of string.</returns>
        _Size MeasureString(string s, _Size sz);

        /// <summary>
        /// Draws string with current settings.
        /// </summary>
        /// <param name="s">String to draw.</param>
        /// <param name="pos">Position.</param>
        void DrawString(string s, _Point pos);

        /// <summary>
        /// Draws string with current settings.
        /// </summary>
        /// <param name="s">String to draw.</param>
        /// <param name="area">A rectangle that specifies where the string is to be drawn.</param>
        /// <param name="textWrapping">Whether the text wrapping..</param>
        void DrawString(string s, _Rect area, TextWrapping textWrapping = TextWrapping.None);

        /// <summary>
        /// Draws string rotated with current settings.
        /// </summary>
        /// <param name="s">String to draw.</param>
        /// <param name="pos">Position.</param>
        /// <param name="center">The rotation center point.</param>
        /// <param name="angle">Rotation angle in degrees.</param>
        void DrawStringRotated(string s, _Point pos, _Point center, double angle);

        /// <summary>
        /// Sets clipping rectangle.
        /// </summary>
        /// <param name="rect">Clipping rectangle.</param>
        void SetClipRect(_Rect? rect);
    }

    /// <summary>
    /// Defines an object capable of rendering simple 2D graphics.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public interface IRenderEngine2 : IRenderEngine
    {
        /// <summary>
        /// Draws a pie segment with current settings.
        /// </summary>
        /// <param name="cx">X coordinate of the center.</param>
        /// <param name="cy">Y coordinate of the center.</param>
        /// <param name="radius">Radius of the pie segment.</param>
        /// <param name="angle">Start angle in radians.</param>
        /// <param name="sweep">Sweep angle in radians.</param>
        void DrawPieSegment(double cx, double cy, double radius, double angle, double sweep);

        /// <summary>
        /// Draws a donut segment with current settings.
        /// </summary>
        /// <param name="cx">X coordinate of the center.</param>
        /// <param name="cy">Y coordinate of the center.</param>
        /// <param name="radius">Radius of the donut segment.</param>
        /// <param name="innerRadius">Radius of the inner circle.</param>
        /// <param name="angle">Start angle in radians.</param>
        /// <param name="sweep">Sweep angle in radians.</param>
        void DrawDonutSegment(double cx, double cy, double radius, double innerRadius, double angle, double sweep);
    }
}
