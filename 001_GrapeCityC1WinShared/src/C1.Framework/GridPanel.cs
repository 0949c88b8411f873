using System;
using System.Collections.Generic;
using System.Drawing;

namespace C1.Framework
{
    /// <summary>
    /// A panel that places elements in the cells of a grid of rows and columns. A column is as wide as its
    /// <see cref="GridColumn.Width"/> when that is positive, as its widest element when it is negative, and shares
    /// the width left over when it is 0. A row with <see cref="Element.AutoHeight"/> is as high as its highest element
    /// (the rows with content share the height left over, and give it back from the last one when there is too little), other rows are as high as their <see cref="Element.Height"/>.
    /// A cell may span several rows.
    /// </summary>
    public class GridPanel : BasePanel
    {
        /// <summary>Creates an empty grid.</summary>
        public GridPanel()
        {
            Rows = new GridRowCollection(this);
            Columns = new GridColumnCollection(this);
        }

        /// <summary>Gets the rows; each row's children are the elements of its cells, one per column.</summary>
        public GridRowCollection Rows { get; }

        /// <summary>Gets the columns.</summary>
        public GridColumnCollection Columns { get; }

        /// <summary>Gets the cell at a row and a column.</summary>
        public GridCell this[int row, int column] => ((GridRow)Rows[row]).Cells[column];

        internal void ColumnAdded()
        {
            foreach (GridRow r in Rows)
                r.AddCell();
            SetDirty(true, true);
        }

        private int[] ColumnWidths(Graphics g, int available)
        {
            int n = Columns.Count, used = 0, stars = 0;
            int[] w = new int[n];
            for (int c = 0; c < n; c++)
            {
                GridColumn col = Columns[c];
                if (!col.Visible)
                    continue;
                if (col.Width > 0)
                    w[c] = col.Width;
                else if (col.Width < 0)
                    foreach (GridRow r in Rows)
                    {
                        Element e = r.Children[c];
                        if (e.Visible)
                        {
                            e.Layout(g);
                            w[c] = Math.Max(w[c], e.Width);
                        }
                    }
                else
                    stars++;
                used += w[c];
            }
            int rest = Math.Max(0, available - used);
            for (int c = 0; c < n && stars > 0; c++)
                if (Columns[c].Visible && Columns[c].Width == 0)
                {
                    w[c] = rest / stars;
                    rest -= w[c];
                    stars--;
                }
            return w;
        }

        private int[] RowHeights(Graphics g, int available, out int spanned)
        {
            int[] h = new int[Rows.Count];
            bool[] content = new bool[h.Length];
            spanned = 0;
            for (int r = 0; r < h.Length; r++)
            {
                GridRow row = (GridRow)Rows[r];
                if (!row.AutoHeight)
                {
                    h[r] = row.Height;
                    continue;
                }
                for (int c = 0; c < Columns.Count; c++)
                {
                    Element e = row.Children[c];
                    if (!Columns[c].Visible || !e.Visible || e.GetType() == typeof(Element))
                        continue;
                    e.Layout(g);
                    if (row.Cells[c].RowSpan > 1)
                        spanned = Math.Max(spanned, e.Height);
                    else
                    {
                        h[r] = Math.Max(h[r], e.Height);
                        content[r] = true;
                    }
                }
            }
            int used = 0, shares = 0;
            for (int r = 0; r < h.Length; r++)
            {
                used += h[r];
                if (content[r])
                    shares++;
            }
            int rest = available - used;
            for (int r = h.Length - 1; r >= 0 && rest < 0 && available > 0; r--)
                if (content[r])
                {
                    int cut = Math.Min(h[r], -rest);
                    h[r] -= cut;
                    rest += cut;
                }
            for (int r = 0; r < h.Length && rest > 0 && shares > 0; r++)
                if (content[r])
                {
                    int add = rest / shares;
                    h[r] += add;
                    rest -= add;
                    shares--;
                }
            return h;
        }

        protected override Size MeasureContent(Graphics g)
        {
            int width = 0, height = 0;
            foreach (int w in ColumnWidths(g, 0))
                width += w;
            int[] heights = RowHeights(g, 0, out int spanned);
            foreach (int h in heights)
                height += h;
            height = Math.Max(height, spanned);
            for (int c = 0; c < Columns.Count; c++)
                if (Columns[c].Visible && Columns[c].Width == 0)
                    foreach (GridRow r in Rows)
                        if (r.Children[c].Visible)
                        {
                            r.Children[c].Layout(g);
                            width += r.Children[c].Width;
                        }
            return new Size(width, height);
        }

        protected override void LayoutChildren(Graphics g)
        {
            Rectangle area = ContentBounds;
            int[] w = ColumnWidths(g, area.Width);
            int[] h = RowHeights(g, area.Height, out _);
            int y = area.Y;
            for (int r = 0; r < Rows.Count; r++)
            {
                GridRow row = (GridRow)Rows[r];
                Rectangle rowBounds = new Rectangle(area.X, y, area.Width, h[r]);
                int x = area.X;
                for (int c = 0; c < Columns.Count; c++)
                {
                    GridCell cell = row.Cells[c];
                    Element e = row.Children[c];
                    int height = 0;
                    for (int k = r; k < Math.Min(h.Length, r + Math.Max(1, cell.RowSpan)); k++)
                        height += h[k];
                    Rectangle cr = new Rectangle(x, y, w[c], height);
                    if (Columns[c].Visible && e.Visible)
                    {
                        e.SetBounds(g, cr);
                        rowBounds = Rectangle.Union(rowBounds, cr);
                    }
                    x += w[c];
                }
                row.Bounds = rowBounds;
                row.SetDirty(false);
                y += h[r];
            }
        }
    }

    /// <summary>
    /// A row of a <see cref="GridPanel"/>: its children are the elements of its cells.
    /// </summary>
    public class GridRow : Element
    {
        internal readonly List<GridCell> Cells = new List<GridCell>();

        /// <summary>Creates a row that is as high as its content.</summary>
        public GridRow()
        {
            AutoHeight = true;
        }

        internal void AddCell()
        {
            Cells.Add(new GridCell(this, Cells.Count));
            Children.Add(new Element());
        }

        // The children are placed by the grid.
        protected override void LayoutChildren(Graphics g)
        {
        }
    }

    /// <summary>
    /// A column of a <see cref="GridPanel"/>.
    /// </summary>
    public class GridColumn
    {
        private readonly GridPanel _grid;
        private int _width;
        private bool _visible = true;

        internal GridColumn(GridPanel grid)
        {
            _grid = grid;
        }

        /// <summary>Gets or sets the width: positive fixed, negative as wide as the content, 0 a share of the rest.</summary>
        public int Width
        {
            get => _width;
            set { _width = value; _grid.SetDirty(true, true); }
        }

        /// <summary>Gets or sets whether the column is shown.</summary>
        public bool Visible
        {
            get => _visible;
            set { _visible = value; _grid.SetDirty(true, true); }
        }
    }

    /// <summary>
    /// A cell of a <see cref="GridPanel"/>: the element shown in it and the rows it spans.
    /// </summary>
    public class GridCell
    {
        private readonly GridRow _row;
        private readonly int _column;
        private int _rowSpan = 1;

        internal GridCell(GridRow row, int column)
        {
            _row = row;
            _column = column;
        }

        /// <summary>Gets or sets the element shown in the cell.</summary>
        public Element Element
        {
            get => _row.Children[_column];
            set
            {
                if (value != null && value.Parent is GridRow old)
                    old.Children[old.Children.IndexOf(value)] = new Element();
                else
                    value?.Parent?.Children.Remove(value);
                _row.Children[_column] = value ?? new Element();
                _row.SetDirty(true, true);
            }
        }

        /// <summary>Gets or sets the number of rows the cell spans.</summary>
        public int RowSpan
        {
            get => _rowSpan;
            set { _rowSpan = value; _row.SetDirty(true, true); }
        }
    }

    /// <summary>
    /// The rows of a <see cref="GridPanel"/>.
    /// </summary>
    public class GridRowCollection : System.Collections.ObjectModel.ReadOnlyCollection<Element>
    {
        private readonly GridPanel _grid;

        internal GridRowCollection(GridPanel grid) : base(grid.Children)
        {
            _grid = grid;
        }

        /// <summary>Adds a row with a cell for each column.</summary>
        public GridRow Add()
        {
            GridRow row = new GridRow();
            for (int c = 0; c < _grid.Columns.Count; c++)
                row.AddCell();
            _grid.Children.Add(row);
            return row;
        }
    }

    /// <summary>
    /// The columns of a <see cref="GridPanel"/>.
    /// </summary>
    public class GridColumnCollection : System.Collections.ObjectModel.ReadOnlyCollection<GridColumn>
    {
        private readonly GridPanel _grid;

        internal GridColumnCollection(GridPanel grid) : base(new List<GridColumn>())
        {
            _grid = grid;
        }

        /// <summary>Adds a column, with a cell in each row.</summary>
        public GridColumn Add()
        {
            GridColumn column = new GridColumn(_grid);
            Items.Add(column);
            _grid.ColumnAdded();
            return column;
        }
    }
}
