using System.Drawing;

namespace C1.Framework
{
    /// <summary>
    /// A row that draws only its children, not the background or border of a style: a layer laid over other
    /// elements (the ribbon's contextual tab group headers above the tab row).
    /// </summary>
    public class PlainRowPanel : RowPanel
    {
        /// <summary>Draws the visible children only.</summary>
        public override void Render(Graphics g, Rectangle clipRect)
        {
            if (Visible && Bounds.IntersectsWith(clipRect))
                RenderContent(g, clipRect);
        }
    }
}
