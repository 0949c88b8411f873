using System.Drawing;

namespace C1.Win.Chart
{
    /// <summary>
    /// The smoothing mode of the FlexChart element.
    /// </summary>
    public enum ChartSmoothingMode
    {
        /// <summary>
        /// Specifies an invalid mode.
        /// </summary>
        Auto,
        /// <summary>
        /// Specifies a high quality smoothing.
        /// </summary>
        HighQuality,
        /// <summary>
        /// Specifies a high speed smoothing.
        /// </summary>
        HighSpeed
    }

    /// <summary>
    /// The format of the images generated with the GetImage method.
    /// </summary>
    public enum ImageFormat
    {
        /// <summary>
        /// Return PNG image.
        /// </summary>
        Png,
        /// <summary>
        /// Return JPEG image.
        /// </summary>
        Jpg,
        /// <summary>
        /// Return SVG of the Image.
        /// </summary>
        Svg
    }
}
