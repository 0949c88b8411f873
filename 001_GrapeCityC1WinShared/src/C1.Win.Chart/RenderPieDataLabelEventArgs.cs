using C1.Chart;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
    /// <summary>
    /// Describes event parameters for RenderPieDataLabel event.
    /// </summary>
    public class RenderPieDataLabelEventArgs : RenderSliceEventArgs
    {
        /// <summary>
        /// Gets or sets data label text. It can be changed in event handler.
        /// </summary>
        [C1Description("RenderPieDataLabelEventArgs.Text", "Data label text. It can be changed in event handler.")]
        public string Text { get; set; }

        /// <summary>
        /// Created only inside the chart assembly. The slice geometry is passed through unchanged
        /// to the base class.
        /// </summary>
        internal RenderPieDataLabelEventArgs(IRenderEngine re, string text,
            float cx, float cy, int index, float radius, float innerRadius,
            float angle, float sweep)
            : base(re, cx, cy, index, radius, innerRadius, angle, sweep)
        {
            // Starts as the generated label text. A handler may replace it, since the setter is
            // public.
            Text = text;
        }
    }
}
