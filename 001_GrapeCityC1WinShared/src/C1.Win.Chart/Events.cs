using C1.Chart;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
    /// <summary>
    /// The event data for rendering a node.
    /// </summary>
    public class RenderNodeEventArgs : RenderEventArgs
    {
        /// <summary>
        /// Only this assembly builds these, and the private setters keep every value fixed after
        /// construction, so handlers read the node geometry but cannot change it.
        /// </summary>
        internal RenderNodeEventArgs(IRenderEngine engine, object item, double x, double y, double w, double h, int depth, bool isTitle)
            : base(engine)
        {
            Item = item;
            X = x;
            Y = y;
            Width = w;
            Height = h;
            // Depth and IsTitle are passed through unchanged, letting a handler style nodes per
            // level or treat title nodes differently.
            Depth = depth;
            IsTitle = isTitle;
        }
        /// <summary>
        /// Gets the top left x-coordinate of the node rectangle.
        /// </summary>
        [C1Description("RenderNodeEventArgs.X", "Gets the top left x-coordinate of the node rectangle.")]
        public double X
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the top left y-coordinate of the node rectangle.
        /// </summary>
        [C1Description("RenderNodeEventArgs.Y", "Gets the top left y-coordinate of the node rectangle.")]
        public double Y
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the width of the node rectangle.
        /// </summary>
        [C1Description("RenderNodeEventArgs.Width", "Gets the width of the node rectangle.")]
        public double Width
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the height of the node rectangle.
        /// </summary>
        [C1Description("RenderNodeEventArgs.Height", "Gets the height of the node rectangle.")]
        public double Height
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the data item of the node.
        /// </summary>
        [C1Description("RenderNodeEventArgs.Item", "Gets the data item of the node.")]
        public object Item
        {
            get;
            private set;
        }
        /// <summary>
        /// Gets the depth of the node
        /// </summary>
        [C1Description("RenderNodeEventArgs.Depth", "Gets the depth of the node")]
        public int Depth
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets if the node is a Title node or not
        /// </summary>
        [C1Description("RenderNodeEventArgs.IsTitle", "Gets if the node is a Title node or not")]
        public bool IsTitle
        {
            get;
            private set;
        }
    }
}
