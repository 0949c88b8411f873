using System;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
    /// <summary>
    /// A panel that places its children one after another along its <see cref="Orientation"/> (top to bottom by
    /// default), <see cref="Style.ChildSpacing"/> apart, and starts a new column (row) where the next child does
    /// not fit in the panel's height (width); with an automatic height (width) it makes a single column (row).
    /// This is how a ribbon group stacks its small items three to a column beside its large ones.
    /// </summary>
    public class FlowPanel : BasePanel
    {
        private Orientation _orientation = Orientation.Vertical;

        /// <summary>Gets or sets whether the children flow down in columns (Vertical) or across in rows.</summary>
        public Orientation Orientation
        {
            get => _orientation;
            set { _orientation = value; SetDirty(true, true); }
        }

        protected override Size MeasureContent(Graphics g) => Flow(g, false);

        protected override void LayoutChildren(Graphics g) => Flow(g, true);

        // Measures the flow and, when place is set, places the children in the content area.
        private Size Flow(Graphics g, bool place)
        {
            bool v = _orientation == Orientation.Vertical;
            Rectangle area = ContentBounds;
            bool open = v ? AutoHeight : AutoWidth;
            int limit = open ? int.MaxValue : (v ? area.Height : area.Width);
            int spacing = StackPanel.Spacing(Style, !v), lineSpacing = StackPanel.Spacing(Style, v);
            int along = 0, across = 0, lines = 0, longest = 0;
            foreach (Element c in Children)
            {
                if (!c.Visible)
                    continue;
                c.Layout(g);
                int ca = v ? c.Height : c.Width, cc = v ? c.Width : c.Height;
                if (along > 0 && along + spacing + ca > limit)
                {
                    lines += across + lineSpacing;
                    along = across = 0;
                }
                int pos = along == 0 ? 0 : along + spacing;
                if (place)
                    c.SetBounds(g, v ? new Rectangle(area.X + lines, area.Y + pos, cc, ca) : new Rectangle(area.X + pos, area.Y + lines, ca, cc));
                along = pos + ca;
                across = Math.Max(across, cc);
                longest = Math.Max(longest, along);
            }
            lines += across;
            return v ? new Size(lines, longest) : new Size(longest, lines);
        }
    }
}
