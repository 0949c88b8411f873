/*
 * Draws a treemap chart for an ITreeMap and answers hit tests against what it drew. Each
 * RenderContent call trims header, footer and legend space from the bounds. PrepareData then
 * rebuilds the item tree from the bound data: leaf values are read, parents summed, levels sorted
 * by value, and TreeMapItems built and colored by top-level branch. DrawContent lays out
 * rectangles through TreeMapLayout, draws items and the selection outline, and records one hit
 * area per item, which RenderLabels and HitTest later read by index. _itemMap links each data
 * object to its TreeMapItem for selection and label formatting, and setting DrillDownItems
 * confines drawing to one branch's children.
 */
using C1.Chart;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

#region TreeMapRenderer

internal class TreeMapRenderer : ChartRendererBase, IRenderer
{
    #region ** fields
    private ITreeMap _treemap;
    /// <summary>
    /// Full tree built from the bound data; SelectedIndex looks drilled branches up in it.
    /// </summary>
    private List<TreeItem> _items = new List<TreeItem>();
    /// <summary>
    /// Top-level nodes currently drawn: the whole tree, or the drilled-down children.
    /// </summary>
    private List<TreeItem> _renderItemsView = new List<TreeItem>();
    /// <summary>
    /// Deepest level seen by CalculateSumRecursive; Reset puts it back to 1.
    /// </summary>
    private int _maxDepth = 1;
    /// <summary>
    /// Top-level TreeMapItems matching _renderItemsView; nested items hang off each item's Items.
    /// </summary>
    private List<TreeMapItem> _treemapItems = new List<TreeMapItem>();
    private TreeMapItem _drillDownItem;
    /// <summary>
    /// Values and names appended by PopulateData, children before their parent.
    /// </summary>
    private List<double> _renderValues = new List<double>();
    private List<string> _renderNames = new List<string>();
    /// <summary>
    /// One entry per drawn item, children before their parent; RenderLabels and HitTest index into
    /// it.
    /// </summary>
    private List<IHitArea> _hitAreas = new List<IHitArea>();
    private _Rect _chartRect;
    private double _sum;
    private int _hitIndex;
    /// <summary>
    /// Maps each data object to its TreeMapItem; a later item with the same data object replaces
    /// the earlier one.
    /// </summary>
    private Dictionary<object, TreeMapItem> _itemMap = new Dictionary<object, TreeMapItem>();
    #endregion

    #region ** ctor
    public TreeMapRenderer(ITreeMap treemap)
    {
        _chartBase = _treemap = treemap;
    }
    #endregion

    #region ** overrides
    public override void RenderChart(IChartBase plotter, IRenderEngine engine, double x, double y, double width, double height)
    {
        this.RenderContent(engine, x, y, width, height);
    }
    #endregion

    #region ** public
    public void Render(IRenderEngine engine, double width, double height)
    {
        this.RenderContent(engine, 0, 0, width, height);
    }

    public void RenderContent(IRenderEngine engine, double x, double y, double width, double height)
    {
        // A zero-sized target draws nothing, fires no events and leaves data and hit areas from
        // the last render.
        if (width == 0d || height == 0d)
        {
            return;
        }

        _Rect rect = new _Rect(x, y, width, height);

        // title exception to size
        rect = DrawTitle(engine, rect, _treemap.Header, false);
        rect = DrawTitle(engine, rect, _treemap.Footer, true);

        // Data is rebuilt on every render, so changes in the bound items appear without a separate
        // refresh.
        this.PrepareData();

        // legend calculation
        ILegend legend = _treemap.Legend;
        // The legend's space is removed from rect here, before the plot is laid out in what is
        // left.
        rect = MeasureLegend(engine, legend, rect);

        // fires Rendering event
        _treemap.OnRendering(engine, width, height);

        this.DrawContent(engine, rect);
        _chartRect = rect;

        // draw legend
        if (legend.Position != Position.None)
        {
            legend.Render(engine, this._legendPosition, _legendRect);
        }
        else
        {
            legend.Render(engine, Position.None, _legendRect);
        }

        // fires Rendered event
        _treemap.OnRendered(engine, width, height);
    }

    /// <summary>
    /// Returns the labels collection of treemap items
    /// </summary>
    public string[] GetLabels()
    {
        return _treemapItems.Select(item => item.Label).ToArray();
    }

    #endregion

    #region ** protected
    /// <summary>
    /// Render TreemMap
    /// </summary>
    private void DrawContent(IRenderEngine engine, _Rect consumedRect)
    {
        // Cleared first because RenderSeries appends one area per drawn item and RenderLabels
        // walks the whole list.
        _hitAreas.Clear();

        _chartRect = consumedRect;
        // With _drillDownItem set, only that item is laid out, scaled against its own value rather
        // than the overall total.
        var seriesItems = _drillDownItem != null 
            ? new List<TreeMapItem>() { _drillDownItem} 
            : _treemapItems;
        int maxDepth = _treemap.MaxDepth;
        double sum = _drillDownItem != null ? _drillDownItem.Value : _sum;
        this.RenderSeries(engine, consumedRect, seriesItems, sum, maxDepth);
        this.RenderLabels(engine);
    }

    /// <summary>
    /// Get the node at the specific index.
    /// </summary>
    internal object GetOriginalItem(int pointIndex)
    {
        // The index refers to the top-level nodes of the current view; an index out of range
        // returns null.
        if (pointIndex >= 0 && pointIndex < _renderItemsView.Count)
            return _renderItemsView[pointIndex].OriginalItem;
        return null;
    }

    /// <summary>
    /// Clears per-render state; _renderItemsView and _items are left for PrepareData to replace.
    /// </summary>
    private void Reset()
    {
        _sum = 0d;
        _treemapItems.Clear();
        _drillDownItem = null;
        _renderValues.Clear();
        _renderNames.Clear();
        _maxDepth = 1;
        _itemMap.Clear();
    }

    /// <summary>
    /// Depth-first search comparing data objects by reference, checking a node before its
    /// descendants; returns null when nothing matches.
    /// </summary>
    internal TreeItem FindItem(IList<TreeItem> items, object originalItem)
    {
        foreach (TreeItem item in items)
        {
            if (item.OriginalItem == originalItem)
            {
                return item;
            }
            TreeItem found = FindItem(item.Items, originalItem);
            if (found != null)
            {
                return found;
            }
        }
        return null;
    }

    /// <summary>
    /// Prepare FlexChart.TreeMap data for internal use
    /// </summary>
    private void PrepareData()
    {
        this.Reset();

        IEnumerable items = _treemap.Items;
        if (items != null)
        {
            // While drilling down, the tree is rebuilt from current data and DrillDownItems is
            // swapped for the fresh children of the same parent data object, so the view follows
            // data changes; if that parent is null or no longer found, the old DrillDownItems
            // stay.
            if (DrillDownItems != null && DrillDownItems.Any())
            {
                var view = DrillDownItems.First()?.ParentItem?.OriginalItem;
                if (view != null)
                {
                    _items.Clear();
                    _items = TreeItemSource.GetItems(items, _treemap.Binding, _treemap.BindingName, _treemap.ChildItemsPath);
                    // Sums and sorts the full tree so the found node's children carry current
                    // values and order.
                    CalculateSumRecursive(_items, 1);
                    SortTree(_items);

                    var item = FindItem(_items, view);
                    if (item != null)
                    {
                        var viewItems = new List<TreeItem>();
                        viewItems.AddRange(item.Items);
                        DrillDownItems = viewItems;
                    }
                }
                _renderItemsView = DrillDownItems;
            }
            else
            {
                // Without drill-down the rendered view is the whole tree, and both fields refer to
                // the same list.
                _renderItemsView.Clear();
                _items.Clear();
                _items = _renderItemsView = TreeItemSource.GetItems(items, _treemap.Binding, _treemap.BindingName, _treemap.ChildItemsPath);
            }
        }

        if (_renderItemsView != null && _renderItemsView.Count > 0)
        {
            // Sums are recomputed over the view; _renderValues is then cleared so it holds only
            // what PopulateData appends.
            _sum = CalculateSumRecursive(_renderItemsView, 1);
            SortTree(_renderItemsView);
            _renderValues.Clear();
            PopulateData(_renderItemsView, _treemapItems, 1, null);
            PopulateBaseItems(_treemapItems);
        }
    }

    private void SortTree(List<TreeItem> items)
    {
        items.ForEach(d =>
        {
            if (d.HasItems)
                SortTree(d.Items);
        });
        // Children are sorted before their own level, largest Value first; e.g. 2, 7, 5 becomes 7,
        // 5, 2. List.Sort is unstable, so equal values may swap places.
        items.Sort((x, y) => y.Value > x.Value ? 1 : (y.Value < x.Value ? -1 : 0));
    }

    private void PopulateData(List<TreeItem> items, List<TreeMapItem> treemapItems, int depth, TreeMapItem parentItem)
    {
        if (items != null && items.Count > 0)
        {
            items.ForEach(item =>
            {
                TreeMapItem treemapItem = new TreeMapItem(_treemap, _treemap.DataLabel.Border ? 24 : 20);
                treemapItem.Parent = parentItem;
                treemapItem.Depth = depth;
                // A node without its own data object falls back to its first flat item, so it can
                // still be keyed in _itemMap and tagged on its hit area.
                treemapItem.Item = item.OriginalItem != null ? item.OriginalItem : item.OriginalFlatItems[0];
                if (treemapItem.Item != null)
                {
                    _itemMap[treemapItem.Item] = treemapItem;
                }

                if (item.HasItems)
                {
                    // Children are built before this node's label and value are set, so their
                    // names and values land in _renderNames and _renderValues ahead of the
                    // parent's.
                    PopulateData(item.Items, treemapItem.Items, depth + 1, treemapItem);
                }
                // A node without a name is labeled with its value as text.
                string label = !string.IsNullOrEmpty(item.Name) ? item.Name : item.Value.ToString();
                treemapItem.Label = label;
                treemapItem.Value = item.Value;

                // calculate max/min of collection
                if (parentItem != null)
                {
                    // Widens the parent's Max and Min with each child's value.
                    if (item.Value > parentItem.Max)
                    {
                        parentItem.Max = item.Value;
                    }
                    if (item.Value < parentItem.Min)
                    {
                        parentItem.Min = item.Value;
                    }
                }

                treemapItems.Add(treemapItem);
                _renderNames.Add(label);
                _renderValues.Add(item.Value);
            });
        }
    }

    /// <summary>
    /// Returns the total of this level and writes rolled-up values into parents; e.g. a parent over
    /// leaves 2 and 3 gets Value 5, and that 5 counts toward its own level's sum.
    /// </summary>
    private double CalculateSumRecursive(List<TreeItem> items, int depth)
    {
        double sum = 0;
        if (_maxDepth < depth)
        {
            _maxDepth = depth;
        }
        items.ForEach(item =>
        {
            double value = 0;
            if (item.HasItems)
            {
                value = CalculateSumRecursive(item.Items, depth + 1);
                item.Value = value;
                _renderValues.Add(value);
            }
            else
            {
                value = CalculateItemValue(item, _renderValues, "Value");
                item.Value = value;
            }
            sum += value;
        });

        return sum;
    }

    /// <summary>
    /// Reads the named property; missing, NaN and infinite values count as 0 and negatives as their
    /// magnitude, e.g. -4 becomes 4, and the result is also appended to items.
    /// </summary>
    private double CalculateItemValue(object obj, List<double> items, string path)
    {
        object val = null;
        double doubleVal = 0d;
        if (!string.IsNullOrEmpty(path))
        {
            val = DataUtils.GetValue(obj, path);
        }

        if (val != null)
        {
            doubleVal = DataUtils.ToDouble(val);
        }

        if (double.IsNaN(doubleVal) || double.IsInfinity(doubleVal)) doubleVal = 0;

        // item value should not be negative
        doubleVal = Math.Abs(doubleVal);
        items.Add(doubleVal);
        return doubleVal;
    }

    protected object ApplyOpacity(object color)
    {
        // Only int colors get opacity 0.7; color objects of other types are returned unchanged.
        if (color is int)
        {
            color = RenderUtils.SetOpacity(color, 0.7);
        }
        return color;
    }

    private void PopulateBaseItems(List<TreeMapItem> items, object color = null)
    {
        items.ForEach(item =>
        {
            // While drilled down, SelectedIndex is the branch's position in the full tree, so
            // every top-level item in the view takes that branch's palette color; otherwise each
            // item's own index picks it.
            int index = SelectedIndex >= 0 ? SelectedIndex : items.IndexOf(item);
            object itemColor = color;
            if (item.Depth == 1)
            {
                // Only depth-1 items pick a palette color; deeper items inherit the color passed
                // down from their ancestor.
                itemColor = _treemap.GetColor(index);
            }
            object nColor = itemColor;
            object aColor = ApplyOpacity(nColor);
            item.TitleFill = nColor;
            item.TitleStroke = nColor;
            // Fill uses the translucent color while title and strokes keep the full color.
            item.Fill = aColor;
            item.Stroke = nColor;

            if (item.Items.Count > 0)
            {
                PopulateBaseItems(item.Items, itemColor);
            }
        });

    }

    /// <summary>
    /// Render Treemap series
    /// </summary>
    private void RenderSeries(IRenderEngine engine, _Rect consumedRect, List<TreeMapItem> items, double sum, int maxDepth)
    {
        // Nothing is laid out or drawn when the total is 0, so the layout never scales by a zero
        // total.
        if (sum > 0d)
        {
            _hitIndex = 0;

            // clear internal variables
            ResetSize(_treemapItems);
            PopulateRect(consumedRect, items, sum, 1, maxDepth);
            RenderSeries(engine, consumedRect, _treemapItems, sum, 1, maxDepth);
        }
    }

    private void ResetSize(List<TreeMapItem> items)
    {
        items.ForEach(item =>
        {
            item.Rect = new _Rect(0, 0, 0, 0);
            item.IsTitle = false;
            item.Type = _treemap.ChartType;
            if (item.Items.Count > 0)
            {
                ResetSize(item.Items);
            }
        });
    }

    private void PopulateRect(_Rect consumedRect, List<TreeMapItem> items, double sum, int depth, int maxDepth)
    {
        // Any ChartType other than the three handled leaves these items at the zero size set by
        // ResetSize.
        switch (_treemap.ChartType)
        {
            case TreeMapType.Horizontal:
                TreeMapLayout.LayoutHorizontal(items, consumedRect, sum);
                break;
            case TreeMapType.Vertical:
                TreeMapLayout.LayoutVertical(items, consumedRect, sum);
                break;
            case TreeMapType.Squarified:
                TreeMapLayout.LayoutSquarified(items, consumedRect, sum);
                break;
        }

        items.ForEach(item =>
        {
            // Children are laid out inside the parent's ItemsRect, with the parent's value as
            // total, until depth reaches maxDepth; a maxDepth below 1 never equals depth, so all
            // levels are laid out. E.g. with maxDepth 2, depth-1 parents are titled and their
            // children placed, and depth-2 parents stop there.
            if (item.Items.Count > 0 && depth != maxDepth)
            {
                if (depth <= maxDepth || maxDepth < 1)
                {
                    // title in rect
                    item.IsTitle = true;
                    PopulateRect(item.ItemsRect, item.Items, item.Value, depth + 1, maxDepth);
                }
            }
        });
    }

    /// <summary>
    /// Render treemap items
    /// </summary>
    private void RenderSeries(IRenderEngine engine, _Rect consumedRect, List<TreeMapItem> items, double sum, int depth, int maxDepth)
    {
        int count = items.Count;
        TreeMapType chartType = _treemap.ChartType;
        if (count == 0)
            return;
        for (int i = 0; i < count; i++)
        {
            TreeMapItem item = items[i];
            double value = Math.Abs(item.Value);
            // Captured before the children are drawn, the item's rect becomes its hit area.
            _Rect renderedRect = item.Rect;
            item.Draw(engine);
            RectArea ha = new RectArea(renderedRect);
            // Children are drawn after their parent, so they paint over it.
            if (item.Items.Count > 0)
            {
                RenderSeries(engine, item.ItemsRect, item.Items, value, depth + 1, maxDepth);
            }
            // The hit area is added after the children's, so nested cells precede their parent in
            // _hitAreas and HitTest's first containing match is the innermost item.
            ha.Tag = item.Item;
            _hitAreas.Add(ha);
            _hitIndex++;
        }

        // Runs at the end of every call, nested ones included, outlining the selected data
        // object's item over what has been drawn; the rect is inset by 1 on each side, so width
        // and height shrink by 2.
        if (_treemap.SelectionMode == ChartSelectionMode.Point && _treemap.SelectedItem != null)
        {
            if (_itemMap.TryGetValue(_treemap.SelectedItem, out var selectedItem))
            {
                if (selectedItem != null)
                {
                    _Style selectedStyle = _treemap.GetStyle("Selected");

                    if (selectedStyle != null)
                    {
                        engine.SetFill(selectedStyle.Fill);
                        engine.SetStroke(selectedStyle.Stroke);
                        engine.SetStrokeThickness(selectedStyle.StrokeThickness);
                        engine.SetStrokePattern(selectedStyle.StrokePattern);

                        // A titled item gets both its full rect and its ItemsRect outlined.
                        if (selectedItem.IsTitle)
                        {
                            _Rect renderedRect = selectedItem.Rect;
                            engine.DrawRect(renderedRect.Left + 1, renderedRect.Top + 1, renderedRect.Width - 2, renderedRect.Height - 2);
                            renderedRect = selectedItem.ItemsRect;
                            engine.DrawRect(renderedRect.Left + 1, renderedRect.Top + 1, renderedRect.Width - 2, renderedRect.Height - 2);
                        }
                        else
                        {
                            _Rect renderedRect = selectedItem.Rect;
                            engine.DrawRect(renderedRect.Left + 1, renderedRect.Top + 1, renderedRect.Width - 2, renderedRect.Height - 2);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Render labels of FlexChart.TreeMap
    /// </summary>
    private void RenderLabels(IRenderEngine engine)
    {
        IDataLabel dataLabel = _treemap.DataLabel;
        if (dataLabel.Position == LabelPosition.None)
        {
            return;
        }

        bool connLine = dataLabel.ConnectingLine;
        int offset = dataLabel.Offset;
        if (connLine && offset == 0)
        {
            offset = 8;
        }

        _Style enumText = ((IStyleProvider)dataLabel).GetStyle(null);
        // Text is drawn with the style's stroke color used as its fill.
        engine.SetFill(enumText.Stroke);
        engine.SetStrokeThickness(enumText.StrokeThickness);
        engine.SetStroke(enumText.Stroke);
        engine.SetFont(enumText.Font);

        _Style borderStyle = dataLabel.Border ? ((IStyleProvider)dataLabel).GetStyle("Border") : null;

        int count = _hitAreas.Count;
        // Hit areas are walked in stored order, so i is also the point index given to SetData.
        for (int i = 0; i < count; i++)
        {
            RectArea rtArea = _hitAreas[i] as RectArea;
            if (rtArea != null)
            {
                _Rect renderedRect = rtArea.Rect;
                _Point ptCenter = new _Point(renderedRect.Left + renderedRect.Width / 2.0, renderedRect.Top + renderedRect.Height / 2.0);
                HitTestInfo hi = new HitTestInfo(_treemap, ptCenter, ChartElement.None);
                hi.SetData(null, i);
                hi.Item = rtArea.Tag;
                string labelcont = FormatLabel(hi, dataLabel.Content);
                // A label is drawn only when the text is non-empty, the cell has area and the
                // OnLabelRendering handler returns true; the handler can also change the text
                // through ref.
                if (!string.IsNullOrEmpty(labelcont) && renderedRect.Width > 0 && renderedRect.Height > 0 && _treemap.OnLabelRendering(engine, ref labelcont, hi.Item, ptCenter))
                {
                    int paddingSize = 2; // padding for chart element
                    // With a border, the usable area shrinks by 2 on every side, clamped at zero,
                    // leaving room for the frame.
                    if (borderStyle != null)
                    {
                        // common option to all elements
                        renderedRect.Left += paddingSize;
                        renderedRect.Top += paddingSize;
                        renderedRect.Width -= (paddingSize * 2);
                        renderedRect.Height -= (paddingSize * 2);
                        renderedRect.Width = Math.Max(0, renderedRect.Width);
                        renderedRect.Height = Math.Max(0, renderedRect.Height);
                    }

                    _Size labelSize = engine.MeasureString(labelcont);
                    _Rect itemLblRect = renderedRect;
                    // Text that is too wide is ellipsized at the end under Trim or wrapped under
                    // WordWrap and then remeasured; other options keep the text as it is.
                    if (labelSize.Width > renderedRect.Width)
                    {
                        if (dataLabel.ContentOptions == ContentOptions.Trim)
                            labelcont = RenderUtils.Compact(engine, labelcont, renderedRect.Width, EllipsisFormat.End);
                        else if (dataLabel.ContentOptions == ContentOptions.WordWrap)
                        {
                            labelcont = RenderUtils.Wrap(engine, labelcont, renderedRect.Width, 0);
                        }
                        labelSize = engine.MeasureString(labelcont);
                    }

                    // overflow. skip for now.
                    if (labelSize.Height > renderedRect.Height) continue;

                    // itemLblRect starts at the cell's top-left corner and each case moves it;
                    // e.g. Center with a cell at left 10, width 100 and label width 40 puts the
                    // text at 10 + 0.5 * 60 = 40.
                    switch (dataLabel.Position)
                    {
                        case LabelPosition.Center:
                            // labelSize will always be smaller than original size
                            if (labelSize.Width < renderedRect.Width)
                            {
                                itemLblRect.Left = renderedRect.Left + 0.5 * (renderedRect.Width - labelSize.Width);
                            }

                            if (labelSize.Height < renderedRect.Height)
                            {
                                itemLblRect.Top = renderedRect.Top + 0.5 * (renderedRect.Height - labelSize.Height);
                            }
                            break;
                        // Left keeps the left edge and only centers vertically; Top keeps the top
                        // edge and only centers horizontally.
                        case LabelPosition.Left:

                            if (labelSize.Height < renderedRect.Height)
                            {
                                itemLblRect.Top = renderedRect.Top + 0.5 * (renderedRect.Height - labelSize.Height);
                            }
                            break;
                        case LabelPosition.Right:
                            // labelSize will always be smaller than original size
                            if (labelSize.Width < renderedRect.Width)
                            {
                                itemLblRect.Left = renderedRect.Left + (renderedRect.Width - labelSize.Width);
                            }
                            if (labelSize.Height < renderedRect.Height)
                            {
                                itemLblRect.Top = renderedRect.Top + 0.5 * (renderedRect.Height - labelSize.Height);
                            }
                            break;
                        case LabelPosition.Top:
                            if (labelSize.Width < renderedRect.Width)
                            {
                                itemLblRect.Left = renderedRect.Left + 0.5 * (renderedRect.Width - labelSize.Width);
                            }
                            break;
                        case LabelPosition.Bottom:
                            // labelSize will always be smaller than original size
                            if (labelSize.Width < renderedRect.Width)
                            {
                                itemLblRect.Left = renderedRect.Left + 0.5 * (renderedRect.Width - labelSize.Width);
                            }
                            if (labelSize.Height < renderedRect.Height)
                            {
                                itemLblRect.Top = renderedRect.Top + (renderedRect.Height - labelSize.Height);
                            }
                            break;
                    }

                    // The frame extends paddingSize beyond the label on every side.
                    if (borderStyle != null)
                    {
                        engine.MeasureString(labelcont, labelSize);
                        engine.SetFill(borderStyle.Fill);
                        engine.SetStroke(borderStyle.Stroke);
                        engine.SetStrokeThickness(borderStyle.StrokeThickness);
                        engine.DrawRect(itemLblRect.Left - paddingSize, itemLblRect.Top - paddingSize, labelSize.Width + paddingSize * 2, labelSize.Height + paddingSize * 2);
                    }

                    // The text style is applied again because the border drawing changed fill and
                    // stroke.
                    if (enumText != null)
                    {
                        engine.SetFill(enumText.Stroke);
                        engine.SetStrokeThickness(enumText.StrokeThickness);
                        engine.SetStroke(enumText.Stroke);
                    }

                    engine.DrawString(labelcont, new _Point(itemLblRect.Left, itemLblRect.Top));
                    _treemap.OnLabelRendered(engine, labelcont, hi.Item, ptCenter);
                }
            }
        }
    }

    /// <summary>
    /// Get the HitTestInfo for the specific point
    /// </summary>
    /// <param name="tp">The point to test.</param>
    internal HitTestInfo HitTest(_Point tp)
    {
        // Regions are checked in the order header, footer, legend, plot; a point in none of them
        // keeps ChartElement.None.
        HitTestInfo result = new HitTestInfo(_treemap, tp, ChartElement.None);

        if (_headerRect.Contains(tp.X, tp.Y))
        {
            result.ChartElement = ChartElement.Header;
        }
        else if (_footerRect.Contains(tp.X, tp.Y))
        {
            result.ChartElement = ChartElement.Footer;
        }
        else if (_legendRect.Contains(tp.X, tp.Y))
        {
            result.ChartElement = ChartElement.Legend;
        }
        else if (_chartRect.Contains(tp.X, tp.Y))
        {
            int hitAreaCount = _hitAreas.Count;
            double nearestDistance = double.NaN;
            IHitArea nearestArea = null;
            for (int i = 0; i < hitAreaCount; i++)
            {
                _Point testPointModified = tp;
                IHitArea ha = _hitAreas[i];
                // The first area that contains the point wins with distance 0; since children
                // precede parents in the list, that is the innermost cell.
                if (ha.Contains(testPointModified))
                {
                    result.SetData(null, i);
                    result.Distance = 0;
                    result.Item = ha.Tag;
                    break;
                }

                // The closest area by Distance is tracked along the way, ignoring NaN distances.
                double dist = ha.Distance(testPointModified);
                if (!double.IsNaN(dist))
                {
                    if (double.IsNaN(nearestDistance) || dist < nearestDistance)
                    {
                        nearestDistance = dist;
                        nearestArea = ha;
                    }
                }
            }

            // Uses the nearest area when no containing match set Distance to 0.
            if (result.Distance != 0 && nearestArea != null)
            {
                result.SetData(null, _hitAreas.IndexOf(nearestArea));
                result.Distance = nearestDistance;
                result.Item = nearestArea.Tag;
            }

            // Any point inside the plot reports ChartArea, whether or not an area was hit.
            result.ChartElement = ChartElement.ChartArea;
        }

        return result;
    }

    public string FormatLabel(HitTestInfo hi, string result)
    {
        // An empty template falls back to the series name and y value on separate lines.
        if (string.IsNullOrEmpty(result))
            result = "{seriesName}\n{y}";

        if (hi.Item == null)
            return result;

        // hi.Item must be a data object recorded in _itemMap by the last PopulateData, as the
        // indexer throws for a missing key.
        var item = _itemMap[hi.Item];

        var evalInfo = new HitTestFormatter(hi);
        // Exposes the item's label and value to the template under name and value.
        evalInfo["name"] = item.Label;
        evalInfo["value"] = item.Value;

        return evalInfo.FormatTemplate(result);
    }

    #endregion

    #region ** property
    internal List<TreeItem> RootItems
    {
        get { return _renderItemsView; }
    }

    internal List<TreeItem> DrillDownItems { get; set; }

    /// <summary>
    /// Position of the drilled branch's top-level ancestor within _items, or -1 when not drilling
    /// or not found; PopulateBaseItems uses it to keep the branch color.
    /// </summary>
    internal int SelectedIndex
    {
        get
        {
            if (DrillDownItems != null && DrillDownItems.Any())
            {
                var item = GetTopLevelItem(DrillDownItems.FirstOrDefault());
                return _items.IndexOf(item);
            }
            return -1;
        }
    }

    /// <summary>
    /// Follows ParentItem links up to the root node.
    /// </summary>
    private TreeItem GetTopLevelItem(TreeItem item)
    {
        if (item.ParentItem != null)
        {
            return GetTopLevelItem(item.ParentItem);
        }
        return item;
    }
    #endregion

}

#endregion
