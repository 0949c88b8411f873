using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace C1.Framework
{
    /// <summary>
    /// The base of the elements that arrange child elements.
    /// </summary>
    public class BasePanel : Element
    {
        /// <summary>Creates a panel.</summary>
        public BasePanel() { }

        /// <summary>Creates a panel with a style.</summary>
        public BasePanel(Style style) : base(style) { }

        // Places a block of the given size in the area, following an alignment on each axis.
        internal static Rectangle Align(Rectangle area, Size size, Alignment horizontal, Alignment vertical)
        {
            int w = horizontal == Alignment.Stretch ? area.Width : Math.Min(size.Width, area.Width);
            int h = vertical == Alignment.Stretch ? area.Height : Math.Min(size.Height, area.Height);
            // Centring splits the free space: an area of 100 with a block of 30 starts at 35.
            // Stretch takes the whole area, and other sizes are clamped to the area.
            int x = area.X + (horizontal == Alignment.Center ? (area.Width - w) / 2 : horizontal == Alignment.Far ? area.Width - w : 0);
            int y = area.Y + (vertical == Alignment.Center ? (area.Height - h) / 2 : vertical == Alignment.Far ? area.Height - h : 0);
            return new Rectangle(x, y, w, h);
        }
    }

    /// <summary>
    /// A panel that docks its children to its sides in the order they were added; a Fill child takes the rest.
    /// </summary>
    public class DockPanel : BasePanel
    {
        private readonly Dictionary<Element, DockStyle> _docks = new Dictionary<Element, DockStyle>();

        /// <summary>Sets the side a child is docked to (Fill when not set).</summary>
        public void SetDock(Element element, DockStyle dock)
        {
            _docks[element] = dock;
            SetDirty(true, true);
        }

        /// <summary>Gets the side a child is docked to.</summary>
        public DockStyle GetDock(Element element)
        {
            // An unset side or None counts as Fill.
            return _docks.TryGetValue(element, out DockStyle d) && d != DockStyle.None ? d : DockStyle.Fill;
        }

        /// <summary>Adds a child docked to the given side.</summary>
        public void AddChild(Element element, DockStyle dock)
        {
            Children.Add(element);
            SetDock(element, dock);
        }

        protected override Size MeasureContent(Graphics g)
        {
            int width = 0, height = 0, usedW = 0, usedH = 0;
            foreach (Element c in Children)
            {
                if (!c.Visible)
                    continue;
                c.SetDirty(); // measured afresh: a layout in a smaller space may have left it smaller
                c.Layout(g);
                switch (GetDock(c))
                {
                    case DockStyle.Left:
                    case DockStyle.Right:
                        height = Math.Max(height, usedH + c.Height);
                        usedW += c.Width;
                        break;
                    case DockStyle.Top:
                    case DockStyle.Bottom:
                        width = Math.Max(width, usedW + c.Width);
                        usedH += c.Height;
                        break;
                    default:
                        width = Math.Max(width, usedW + c.Width);
                        height = Math.Max(height, usedH + c.Height);
                        break;
                }
            }
            // Side children add width, and their height is added to the height used above them;
            // top and bottom children do the same the other way. Top 100x20 then Left 30x50 gives
            // 100x70.
            return new Size(Math.Max(width, usedW), Math.Max(height, usedH));
        }

        protected override void LayoutChildren(Graphics g)
        {
            Rectangle rest = ContentBounds;
            foreach (Element c in Children)
            {
                if (!c.Visible)
                    continue;
                c.SetDirty(); // measured afresh, as in MeasureContent
                c.Layout(g);
                // A Fill child gets all that is left and does not use it up, so later children are
                // placed over it.
                Rectangle r = rest;
                // a docked child keeps its size where the rest is too small (squeezed once, a fixed size would be lost)
                switch (GetDock(c))
                {
                    case DockStyle.Left:
                        r.Width = c.Width;
                        // Rest moves at most its own width, so it never passes its right edge.
                        rest.X += Math.Min(r.Width, rest.Width);
                        rest.Width = Math.Max(0, rest.Width - r.Width);
                        break;
                    case DockStyle.Right:
                        r.Width = c.Width;
                        r.X = rest.Right - r.Width;
                        rest.Width = Math.Max(0, rest.Width - r.Width);
                        break;
                    case DockStyle.Top:
                        r.Height = c.Height;
                        rest.Y += Math.Min(r.Height, rest.Height);
                        rest.Height = Math.Max(0, rest.Height - r.Height);
                        break;
                    case DockStyle.Bottom:
                        r.Height = c.Height;
                        r.Y = rest.Bottom - r.Height;
                        rest.Height = Math.Max(0, rest.Height - r.Height);
                        break;
                }
                c.SetBounds(g, r);
            }
        }
    }

    /// <summary>
    /// A panel that stacks its children in a row or a column, <see cref="Style.ChildSpacing"/> apart; the stack is
    /// placed in the panel by the style's alignments.
    /// </summary>
    public class StackPanel : BasePanel
    {
        private Orientation _orientation = Orientation.Vertical;

        /// <summary>Creates a column.</summary>
        public StackPanel() { }

        /// <summary>Creates a row (<paramref name="horizontal"/>) or a column with a style.</summary>
        public StackPanel(Style style, bool horizontal) : base(style)
        {
            _orientation = horizontal ? Orientation.Horizontal : Orientation.Vertical;
        }

        /// <summary>Gets or sets whether the children are stacked in a row or a column.</summary>
        public Orientation Orientation
        {
            get => _orientation;
            set { _orientation = value; SetDirty(true, true); }
        }

        // A layout pass is the outermost measure or layout of a stack panel: within it a panel measures its children
        // once (laid out again at each level, nested stacks took a time exponential in their depth).
        private static int s_depth, s_pass;
        private int _pass;
        private Size _measured;

        protected override Size MeasureContent(Graphics g)
        {
            // Within a pass, a panel already measured returns its stored size instead of laying
            // out its children again.
            if (s_depth > 0 && _pass == s_pass)
                return _measured;
            if (s_depth++ == 0)
                s_pass++;
            // The pass is recorded only after a measure succeeds, and the depth is restored even
            // when a child throws.
            try { _measured = Measure(g); _pass = s_pass; }
            finally { s_depth--; }
            return _measured;
        }

        private Size Measure(Graphics g)
        {
            int along = 0, across = 0, n = 0;
            bool h = _orientation == Orientation.Horizontal;
            foreach (Element c in Children)
            {
                if (!c.Visible)
                    continue;
                c.SetDirty(); // measured afresh: a layout in a smaller space may have left it smaller
                c.Layout(g);
                along += h ? c.Width : c.Height;
                across = Math.Max(across, h ? c.Height : c.Width);
                n++;
            }
            if (n > 1)
                along += (n - 1) * Spacing(RenderStyle, h);
            return h ? new Size(along, across) : new Size(across, along);
        }

        protected override void LayoutChildren(Graphics g)
        {
            // A layout opens a pass too, so the MeasureContent below and the children's measures
            // within it reuse sizes already found.
            if (s_depth++ == 0)
                s_pass++;
            try
            {
                Style s = RenderStyle;
                bool h = _orientation == Orientation.Horizontal;
                Rectangle block = Align(ContentBounds, MeasureContent(g), s.HorizontalAlignment, s.VerticalAlignment);
                int pos = h ? block.X : block.Y;
                // stretched along the stack, a single child fills it (a menu row takes clicks over its whole width)
                int shown = 0;
                foreach (Element c in Children)
                    shown += c.Visible ? 1 : 0;
                bool fill = shown == 1 && (h ? s.HorizontalAlignment : s.VerticalAlignment) == Alignment.Stretch;
                foreach (Element c in Children)
                {
                    if (!c.Visible)
                        continue;
                    // Across the stack every child gets the block's full size.
                    Rectangle r = h ? new Rectangle(pos, block.Y, fill ? block.Width : c.Width, block.Height) : new Rectangle(block.X, pos, block.Width, fill ? block.Height : c.Height);
                    c.SetBounds(g, r);
                    // Pos moves by the child's own size, not its filled size, which only matters
                    // with a single child.
                    pos += (h ? c.Width : c.Height) + Spacing(s, h);
                }
            }
            finally { s_depth--; }
        }

        // The spacing along the stack: the width of ChildSpacing in a row, its height in a column.
        internal static int Spacing(Style s, bool horizontal) => s == null ? 0 : horizontal ? s.ChildSpacing.Width : s.ChildSpacing.Height;
    }
}

namespace C1.Framework
{
    /// <summary>
    /// A panel that places its children in a row, left to right.
    /// </summary>
    public class RowPanel : StackPanel
    {
        /// <summary>Creates a row.</summary>
        public RowPanel()
        {
            Orientation = Orientation.Horizontal;
        }
    }

    /// <summary>
    /// A panel that places its children in a column, top to bottom.
    /// </summary>
    public class ColumnPanel : StackPanel
    {
        /// <summary>Creates a column.</summary>
        public ColumnPanel()
        {
            Orientation = Orientation.Vertical;
        }
    }

    /// <summary>
    /// An element that handles the mnemonic (Alt + letter) of its text.
    /// </summary>
    public interface IMnemonicElement
    {
        /// <summary>Performs the element's action for its mnemonic; returns whether it did.</summary>
        bool HandleMnemonic();
    }

    /// <summary>
    /// An element that has a tooltip text.
    /// </summary>
    public interface IToolTipElement
    {
        /// <summary>Gets the tooltip text.</summary>
        string ToolTipText { get; }
    }
}
