using System;
using System.Collections.Generic;
using System.Drawing;

namespace C1.Framework
{
    /// <summary>
    /// A panel that places elements in the cells of a grid of rows and columns. A band (row or column) is hidden when
    /// it is not visible; it has a fixed size when its Width/Height is set, the size of its content when set to -1 (or
    /// a row by default), else (a column by default, or a row with AutoHeight off) a share of the space left.
    /// </summary>
    public class GridPanel : BasePanel
    {
        /// <summary>The rows; their children are the elements of their cells.</summary>
        protected readonly GridBandList _rows;
        /// <summary>The columns.</summary>
        protected readonly GridBandList _cols;
        private readonly Dictionary<long, GridCell> _cells = new Dictionary<long, GridCell>();

        /// <summary>Creates an empty grid.</summary>
        public GridPanel()
        {
            _rows = new GridBandList(this, () => new GridRow());
            _cols = new GridBandList(this, () => new GridColumn());
        }

        /// <summary>Creates a grid of <paramref name="rows"/> rows and <paramref name="columns"/> columns.</summary>
        public GridPanel(int rows, int columns) : this()
        {
            while (_rows.Count < rows)
                _rows.Add();
            while (_cols.Count < columns)
                _cols.Add();
        }

        /// <summary>Gets or sets whether a focus rectangle is drawn around the grid while it has the focus.</summary>
        public bool ShowFocusRectangle { get; set; } = true;

        /// <summary>Gets the rows.</summary>
        public GridBandList Rows => _rows;

        /// <summary>Gets the columns.</summary>
        public GridBandList Columns => _cols;

        /// <summary>Gets or sets whether all visible columns share the width equally.</summary>
        public bool UniformColumnWidths { get; set; }

        /// <summary>Gets the cell at a row and a column.</summary>
        public GridCell this[int row, int col]
        {
            get
            {
                if (row < 0 || row >= _rows.Count || col < 0 || col >= _cols.Count)
                    throw new ArgumentOutOfRangeException(row < 0 || row >= _rows.Count ? nameof(row) : nameof(col));
                // Row goes in the high 32 bits and the column in the low 32. The uint cast keeps
                // the column from being sign-extended over the row bits. For example, row 2 and
                // column 3 give 0x0000000200000003.
                long key = ((long)row << 32) | (uint)col;
                // A cell is made the first time it is asked for and is kept afterwards, so the
                // same indexes always return the same GridCell.
                if (!_cells.TryGetValue(key, out GridCell cell))
                    _cells[key] = cell = new GridCell(this, row, col);
                return cell;
            }
        }

        internal void ClearCells() => _cells.Clear();

        protected override Size MeasureContent(Graphics g)
        {
            int[] w = BandSizes(g, _cols, true, -1), h = BandSizes(g, _rows, false, -1);
            int width = 0, height = 0;
            foreach (int x in w) width += x;
            foreach (int y in h) height += y;
            return new Size(width, height);
        }

        protected override void LayoutChildren(Graphics g)
        {
            Rectangle area = ContentBounds;
            int[] w = BandSizes(g, _cols, true, area.Width), h = BandSizes(g, _rows, false, area.Height);
            int[] x = Offsets(w, area.X), y = Offsets(h, area.Y);
            for (int r = 0; r < _rows.Count; r++)
                _rows[r].Bounds = new Rectangle(area.X, y[r], area.Width, h[r]);
            foreach (GridCell cell in _cells.Values)
            {
                // Cells with no element, and cells left outside the grid after bands were removed,
                // are not placed.
                if (cell.Element == null || cell.Row >= _rows.Count || cell.Column >= _cols.Count)
                    continue;
                int r2 = Math.Min(_rows.Count, cell.Row + cell.RowSpan), c2 = Math.Min(_cols.Count, cell.Column + cell.ColSpan);
                // The rectangle runs from the first spanned band to the end of the last one. Spans
                // past the last band are cut by r2 and c2: with widths 50, 30, 20, column 1 with
                // span 5 gives 50 to 100.
                Rectangle rect = Rectangle.FromLTRB(x[cell.Column], y[cell.Row], x[c2 - 1] + w[c2 - 1], y[r2 - 1] + h[r2 - 1]);
                // Hidden bands have size 0, so a cell over them can come out empty; it keeps its
                // location with no size.
                cell.Element.SetBounds(g, rect.Width > 0 && rect.Height > 0 ? rect : new Rectangle(rect.Location, Size.Empty));
            }
        }

        private static int[] Offsets(int[] sizes, int start)
        {
            int[] o = new int[sizes.Length];
            for (int i = 0; i < sizes.Length; i++)
            {
                o[i] = start;
                start += sizes[i];
            }
            return o;
        }

        // The sizes of the bands; 'space' < 0 measures (shared bands take their content size).
        private int[] BandSizes(Graphics g, GridBandList bands, bool columns, int space)
        {
            int n = bands.Count, used = 0, shared = 0;
            int[] sizes = new int[n];
            bool[] share = new bool[n];
            bool uniform = columns && UniformColumnWidths;
            for (int i = 0; i < n; i++)
            {
                Element band = bands[i];
                if (!band.Visible)
                    continue;
                bool auto = columns ? band.AutoWidth : band.AutoHeight;
                bool set = columns ? band.WidthSet : band.HeightSet;
                // With UniformColumnWidths every visible column shares, even one whose Width is
                // set.
                if (uniform || (!auto && !set))
                {
                    share[i] = true;
                    shared++;
                    // In a layout the shared bands get their size from the space left afterwards,
                    // so they are not measured and add nothing to 'used'.
                    if (space >= 0)
                        continue;
                }
                sizes[i] = auto || share[i] ? ContentSize(g, columns, i) : (columns ? band.Width : band.Height);
                used += sizes[i];
            }
            // When measuring uniform columns, every visible one takes the widest content, so the
            // equal share can hold the widest.
            if (uniform && space < 0)
            {
                int max = 0;
                foreach (int s in sizes) max = Math.Max(max, s);
                for (int i = 0; i < n; i++)
                    if (share[i])
                        sizes[i] = max;
            }
            if (space >= 0 && shared > 0)
            {
                // When fixed and content-sized bands already use more than the space, the shared
                // bands get 0.
                int rest = Math.Max(0, space - used);
                for (int i = 0, k = 0; i < n; i++)
                    if (share[i])
                    {
                        // The space left is split evenly, and the remainder goes one pixel each to
                        // the first shared bands: 10 over 3 gives 4, 3, 3. Hidden bands stay at 0.
                        sizes[i] = rest / shared + (k < rest % shared ? 1 : 0);
                        k++;
                    }
            }
            return sizes;
        }

        private int ContentSize(Graphics g, bool columns, int index)
        {
            int size = 0;
            foreach (GridCell cell in _cells.Values) // a cell spanning columns needs its share of its width in each
                if (cell.Element != null && cell.Element.Visible && (columns ? cell.Column <= index && index < cell.Column + cell.ColSpan : cell.Row == index && cell.RowSpan == 1))
                {
                    cell.Element.SetDirty(); // measured afresh: a layout in a smaller band may have left it smaller
                    cell.Element.Layout(g);
                    // A cell spanning several columns asks each of them for its width divided by
                    // the span, rounded up: 101 over 2 columns gives 51 each. For rows only cells
                    // with RowSpan 1 count, so a cell spanning rows never sizes a row.
                    size = Math.Max(size, columns ? (cell.Element.Width + cell.ColSpan - 1) / cell.ColSpan : cell.Element.Height);
                }
            return size;
        }

        public override void RenderContent(Graphics g, Rectangle clipRect)
        {
            base.RenderContent(g, clipRect);
            // Only the rows are drawn, because the cells' elements are the rows' children.
            foreach (Element row in _rows)
                if (row.Visible)
                    row.RenderContent(g, clipRect);
            if (ShowFocusRectangle && Focused)
                System.Windows.Forms.ControlPaint.DrawFocusRectangle(g, ContentBounds);
        }

        public override Element HitTest(Point pt)
        {
            if (!Visible || !Bounds.Contains(pt))
                return null;
            // Later rows and children are searched first, as they are drawn over earlier ones.
            for (int r = _rows.Count - 1; r >= 0; r--)
            {
                Element row = _rows[r];
                if (row.Visible && row.HasChildren)
                    for (int i = row.Children.Count - 1; i >= 0; i--)
                    {
                        Element e = row.Children[i].HitTest(pt);
                        if (e != null)
                            return e;
                    }
            }
            return base.HitTest(pt);
        }
    }

    /// <summary>
    /// The rows or the columns of a <see cref="GridPanel"/>.
    /// </summary>
    public class GridBandList : ElementList
    {
        private readonly Func<Element> _create;

        internal GridBandList(GridPanel owner, Func<Element> create) : base(owner)
        {
            _create = create;
        }

        /// <summary>Adds a band and returns its index.</summary>
        public int Add()
        {
            Add(_create());
            return Count - 1;
        }

        protected override void ClearItems()
        {
            ((GridPanel)Owner).ClearCells();
            base.ClearItems();
        }
    }

    /// <summary>
    /// A row of a <see cref="GridPanel"/>: its height follows its content unless AutoHeight is off or Height is set.
    /// Its children are the elements of its cells.
    /// </summary>
    public class GridRow : Element
    {
    }

    /// <summary>
    /// A column of a <see cref="GridPanel"/>: it shares the space left unless Width is set (-1: the content width).
    /// </summary>
    public class GridColumn : Element
    {
        /// <summary>Creates a column.</summary>
        public GridColumn()
        {
            // Columns turn AutoWidth off so they share the space; rows keep the default and follow
            // their content.
            AutoWidth = false;
        }
    }

    /// <summary>
    /// A cell of a <see cref="GridPanel"/>: the element it shows and the rows and columns it spans.
    /// </summary>
    public class GridCell
    {
        private readonly GridPanel _grid;
        private Element _element;
        private int _rowSpan = 1, _colSpan = 1;

        internal GridCell(GridPanel grid, int row, int col)
        {
            _grid = grid;
            Row = row;
            Column = col;
        }

        /// <summary>Gets the row index.</summary>
        public int Row { get; }

        /// <summary>Gets the column index.</summary>
        public int Column { get; }

        /// <summary>Gets or sets the element shown in the cell.</summary>
        public Element Element
        {
            get => _element;
            set
            {
                if (_element == value)
                    return;
                // The row keeps its cells' elements at their column index (hidden placeholders in the empty cells),
                // so that the index of an element among its row's children is its column.
                Element placeholder = new Element { Visible = false };
                // The old element's slot becomes a hidden placeholder so its row's other children
                // keep their column indexes.
                if (_element?.Parent is GridRow oldRow)
                    oldRow.Children[oldRow.Children.IndexOf(_element)] = placeholder;
                if (value?.Parent is GridRow otherRow)
                {
                    // An element already in a row of this grid is taken from the cell at that row
                    // and at its index (its column), and its slot there is filled with a
                    // placeholder.
                    int r = _grid.Rows.IndexOf(otherRow), c = otherRow.Children.IndexOf(value);
                    if (r >= 0 && c < _grid.Columns.Count)
                        _grid[r, c]._element = null;
                    otherRow.Children[c] = new Element { Visible = false };
                }
                else
                    value?.Parent?.Children.Remove(value);
                _element = value;
                ElementList cells = _grid.Rows[Row].Children;
                // The row's children are padded with placeholders up to this column, so the
                // element's index is its column.
                while (cells.Count <= Column)
                    cells.Add(new Element { Visible = false });
                cells[Column] = value ?? placeholder;
                _grid.SetDirty(true, true);
            }
        }

        /// <summary>Gets or sets the number of rows the cell spans.</summary>
        public int RowSpan
        {
            get => _rowSpan;
            // A span below 1 becomes 1.
            set { _rowSpan = Math.Max(1, value); _grid.SetDirty(true, true); }
        }

        /// <summary>Gets or sets the number of columns the cell spans.</summary>
        public int ColSpan
        {
            get => _colSpan;
            set { _colSpan = Math.Max(1, value); _grid.SetDirty(true, true); }
        }
    }
}
