using System;

namespace C1.Win.Chart
{
    using System;
    using C1.Chart;
    using C1.Win.Chart.Localization;

    /// <summary>
    /// Describes the arguments for SliceRender event.
    /// </summary>
    public class RenderSliceEventArgs : BaseRenderEventArgs
    {
        /// <summary>
        /// Gets the index of data point.
        /// </summary>
        [C1Description("RenderSliceEventArgs.Index", "Index of data point.")]
        public int Index { get; private set; }
        /// <summary>
        /// Gets the pie center X coordinate.
        /// </summary>
        [C1Description("RenderSliceEventArgs.CenterX", "Pie center X coordinate.")]
        public float CenterX { get; private set; }
        /// <summary>
        /// Gets the pie center Y coordinate.
        /// </summary>
        [C1Description("RenderSliceEventArgs.CenterY", "Pie center Y coordinate.")]
        public float CenterY { get; private set; }
        /// <summary>
        /// Gets the pie radius.
        /// </summary>
        [C1Description("RenderSliceEventArgs.Radius", "Pie radius.")]
        public float Radius { get; private set; }
        /// <summary>
        /// Gets the pie inner radius.
        /// </summary>
        [C1Description("RenderSliceEventArgs.InnerRadius", "Pie inner radius.")]
        public float InnerRadius { get; private set; }
        /// <summary>
        /// Gets the slice angle.
        /// </summary>
        [C1Description("RenderSliceEventArgs.Angle", "Slice angle.")]
        public float Angle { get; private set; }
        /// <summary>
        /// Gets the slice sweep.
        /// </summary>
        [C1Description("RenderSliceEventArgs.Sweep", "Slice sweep.")]
        public float Sweep { get; private set; }

        /// <summary>
        /// Arguments come in the order center X, center Y, then index, then radius, inner radius,
        /// angle and sweep. RenderPieDataLabelEventArgs passes them in that same order.
        /// </summary>
        internal RenderSliceEventArgs(IRenderEngine re, float cx, float cy, int index,
            float radius, float innerRadius, float angle, float sweep)
            : base(re)
        {
            // All values are fixed here. The setters are private, so handlers can read the slice
            // geometry but cannot change it.
            Index = index;
            CenterX = cx;
            CenterY = cy;
            Radius = radius;
            InnerRadius = innerRadius;
            Angle = angle;
            Sweep = sweep;
        }
    }
}
