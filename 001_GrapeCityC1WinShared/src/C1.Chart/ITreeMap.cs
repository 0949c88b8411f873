/*
 * Declares what a tree map chart exposes: binding names, depth limit, layout type, items and
 * selected item, label settings and legend labels. It also declares paired before-and-after
 * callbacks for drawing each label and each node.
 */
namespace C1.Chart
{
    public interface ITreeMap : IChartBase, IStyleProvider, IPalette, IBrushConverter
    {
        string Binding { get; }
        string BindingName { get; }
        int MaxDepth { get; }
        string[] GetLegendLabels();
        TreeMapType ChartType { get; }
        System.Collections.IEnumerable Items { get; }
        object SelectedItem { get; }
        string ChildItemsPath { get; }
        IDataLabel DataLabel { get; }
        /// <summary>
        /// The text is passed by ref, so the callee can replace the label before it is drawn; the
        /// after-call receives it by value.
        /// </summary>
        bool OnLabelRendering(
            IRenderEngine engine,
            ref string text,
            object item,
            _Point pt);

        void OnLabelRendered(
            IRenderEngine engine, 
            string text, 
            object item, 
            _Point pt);

        /// <summary>
        /// Receives the node's rectangle as x, y, width and height, plus its depth and whether it
        /// is a title.
        /// </summary>
        void OnNodeRendering(
            IRenderEngine engine,
            object item,
            double x,
            double y,
            double width,
            double height,
            int depth,
            bool isTitle);

        void OnNodeRendered(
            IRenderEngine engine,
            object item,
            double x,
            double y,
            double width,
            double height,
            int depth,
            bool isTitle);
    }
}
