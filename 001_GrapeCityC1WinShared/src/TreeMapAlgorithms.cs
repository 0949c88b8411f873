/*
 * Computes rectangles for treemap items and finds the observable collections inside bound data.
 * Each public layout method scales item values to pixel areas in proportion to the target
 * rectangle and groups the items into rows. It hands every row to ModifyRect, which writes each
 * item's Rect and returns the rectangle left over for the next row. The squarified layout builds
 * each row with SquareItems, which keeps adding items while WorstRatio says the row's worst aspect
 * ratio improves; the horizontal and vertical layouts give every item a row of its own.
 * GetCollectionNotifiers walks the data along the comma-separated child path and gathers each
 * INotifyCollectionChanged it meets.
 */
using C1.Chart;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;

internal class TreeMapLayout
{
    /// <summary>
    /// Pairs a treemap item with the pixel area it must fill; ModifyRect divides that area by the
    /// strip thickness to get the item's length.
    /// </summary>
    private class LayoutItem
    {
        private TreeMapItem _item;
        private double _height;

        public LayoutItem(TreeMapItem item, double height)
        {
            this.MapItem = item;
            this.Area = height;
        }

        public TreeMapItem MapItem
        {
            get { return _item; }
            set { _item = value; }
        }

        public double Area
        {
            get { return _height; }
            set { _height = value; }
        }
    }

    /// <summary>
    /// Squarified treemap
    /// </summary>
    public static void LayoutSquarified(List<TreeMapItem> items, _Rect rect, double totalArea)
    {
        List<TreeMapItem> itemsToProcess = new List<TreeMapItem>();
        itemsToProcess.AddRange(items);
        _Rect currentRect = rect;
        // Pixels per unit of value, so an item's area is Value * scale; e.g. a 200x100 rect with
        // totalArea 50 gives 400 square pixels per unit.
        double scale = (rect.Width * rect.Height) / totalArea;
        // Each pass takes the first remaining item unconditionally, so the list shrinks and the
        // loop ends; the list must be non-empty on entry because SquareItems reads its first
        // element.
        do
        {
            // finds the best differentiated row list
            List<LayoutItem> rowedItems = SquareItems(itemsToProcess, currentRect, scale);
            // A wider-than-tall remainder gets a column on its left edge, otherwise a row across
            // its top, so strips run along the shorter side.
            currentRect = ModifyRect(rect, rowedItems, currentRect, currentRect.Width > currentRect.Height);
        } while (itemsToProcess.Count > 0);

    }

    /// <summary>
    /// Horizontal treemap
    /// </summary>
    public static void LayoutHorizontal(List<TreeMapItem> items, _Rect rect, double totalArea)
    {
        _Rect currentRect = rect;
        double scale = totalArea;
        // Each item becomes a full-width band stacked downward, its height proportional to its
        // share of totalArea; e.g. values 3 and 1 in a 200x100 rect give bands 75 and 25 tall.
        items.ForEach((v) =>
        {
            List<LayoutItem> rowedItems = new List<LayoutItem>();
            rowedItems.Add(new LayoutItem(v, v.Value * rect.Width * rect.Height / scale));
            currentRect = ModifyRect(rect, rowedItems, currentRect, false);
        });

    }

    /// <summary>
    /// vertical treemap
    /// </summary>
    public static void LayoutVertical(List<TreeMapItem> items, _Rect rect, double totalArea)
    {
        _Rect currentRect = rect;
        double scale = totalArea;
        // Same as LayoutHorizontal but passes true, so each item becomes a full-height column
        // placed left to right.
        items.ForEach((v) =>
        {
            List<LayoutItem> rowedItems = new List<LayoutItem>();
            rowedItems.Add(new LayoutItem(v, v.Value * rect.Width * rect.Height / scale));
            currentRect = ModifyRect(rect, rowedItems, currentRect, true);
        });

    }

    /// <summary>
    /// Get minimum size
    /// </summary>
    private static double GetMinValue(_Rect rect)
    {
        // The shorter side is the strip length that WorstRatio measures a squarified row against.
        return (rect.Width > rect.Height) ? rect.Height : rect.Width;
    }

    /// <summary>
    /// Initial square item creation
    /// </summary>
    private static LayoutItem CreateSquaredItem(TreeMapItem item, _Rect rect, double rectArea)
    {
        // rectArea here is the pixels-per-value scale from LayoutSquarified, so this turns a value
        // into square pixels.
        double area = rectArea * item.Value;
        return new LayoutItem(item, area);
    }

    /// <summary>
    /// Get Squarified list
    /// </summary>
    private static List<LayoutItem> SquareItems(List<TreeMapItem> items, _Rect rect, double rectArea)
    {
        TreeMapItem item = items[0];
        items.RemoveAt(0);
        List<LayoutItem> bestRow = new List<LayoutItem>();
        List<LayoutItem> currentRow = new List<LayoutItem>();

        double minValue = GetMinValue(rect); // to determine optimal row
        LayoutItem boundItem = CreateSquaredItem(item, rect, rectArea); // pre efected values
        bestRow.Add(boundItem);
        currentRow.Add(boundItem);

        if (items.Count > 0)
        {
            do
            {
                // Tentatively appends the next item; it is removed from items only when the longer
                // row is strictly better, so a tie ends the row and leaves the item for the next
                // call.
                currentRow.Add(CreateSquaredItem(items[0], rect, rectArea));
                // compare row
                if (WorstRatio(bestRow, minValue) > WorstRatio(currentRow, minValue))
                {
                    bestRow.Clear();
                    bestRow.AddRange(currentRow);
                    items.RemoveAt(0);
                }
                else
                {
                    break; // finish squarify cycle
                }

            } while (items.Count > 0);

        }

        return bestRow;
    }

    /// <summary>
    /// Modify layout rect area
    /// </summary>
    private static _Rect ModifyRect(_Rect tmRect, List<LayoutItem> rowedItems, _Rect consumedRect, bool isHorizontal)
    {
        double left = consumedRect.Left;
        double top = consumedRect.Top;
        double maxX = left + consumedRect.Width;
        double maxY = top + consumedRect.Height;

        double areaSum = GetSumArea(rowedItems);
        if (isHorizontal)
        {
            // Strip thickness is the row's area divided by the side it spans, clamped to the
            // remaining width; a zero height yields zero-size rects instead of a division by zero.
            double rowHeight = consumedRect.Height == 0 ? 0 : areaSum / consumedRect.Height;
            if (left + rowHeight >= maxX)
            {
                rowHeight = maxX - left;
            }
            rowedItems.ForEach(item =>
            {
                double itemHeight = rowHeight == 0 ? 0 : item.Area / rowHeight;
                // The last item, or one that would overflow, is stretched to the bottom edge,
                // absorbing rounding so the strip fills the side exactly.
                if (((top + itemHeight) > maxY) || (rowedItems.IndexOf(item) == (rowedItems.Count - 1)))
                {
                    itemHeight = maxY - top;
                }
                _Rect r = new _Rect(left, top, rowHeight, itemHeight);
                item.MapItem.Rect = r;
                top += itemHeight;
            });
            // Shrinks the remaining rectangle from the left by the strip thickness; the caller
            // uses the result as the space for the next row.
            consumedRect.Left += rowHeight;
            consumedRect.Width -= rowHeight;
        }
        else
        {
            // Mirror of the branch above: thickness is area over width, items run left to right,
            // and the remainder shrinks from the top.
            double rowHeight = consumedRect.Width == 0 ? 0 : areaSum / consumedRect.Width;
            if (top + rowHeight >= maxY)
            {
                rowHeight = maxY - top;
            }
            rowedItems.ForEach(item =>
            {
                double itemWidth = rowHeight == 0 ? 0 : item.Area / rowHeight;
                if (((left + itemWidth) > maxX) || (rowedItems.IndexOf(item) == (rowedItems.Count - 1)))
                {
                    itemWidth = maxX - left;
                }
                _Rect r = new _Rect(left, top, itemWidth, rowHeight);
                item.MapItem.Rect = r;
                left += itemWidth;
            });
            consumedRect.Top += rowHeight;
            consumedRect.Height -= rowHeight;
        }
        return consumedRect;
    }

    /// <summary>
    /// Get sum area for row
    /// </summary>
    private static double GetSumArea(List<LayoutItem> rowedItems)
    {
        double sum = 0;

        int rowedItemsCount = rowedItems.Count;

        for (int i = 0; i < rowedItemsCount; i++)
        {
            sum += rowedItems[i].Area;
        }
        return sum;
    }

    /// <summary>
    /// Calculate optimal yardstick
    /// </summary>
    private static double WorstRatio(List<LayoutItem> rowedItems, double minValue)
    {
        // Worst aspect ratio with w the strip length and s the row area: max(w²·max/s²,
        // s²/(w²·min)). E.g. w=10 and one area 20 gives 5 (a 2x10 cell), while areas 20 and 20
        // give 1.25 (two 4x5 cells), so the second item joins the row.
        double sum = GetSumArea(rowedItems);
        double sumPow = sum * sum;
        double minValuePow = minValue * minValue;
        double max = rowedItems[0].Area;
        double min = rowedItems[0].Area;
        rowedItems.ForEach(item =>
        {
            if (item.Area > max)
            {
                max = item.Area;
            }
            else if (item.Area < min)
            {
                min = item.Area;
            }
        });
        return Math.Max(((minValuePow * max) / sumPow), (sumPow / (minValuePow * min)));
    }

    public static List<INotifyCollectionChanged> GetCollectionNotifiers(ITreeMap tm)
    {
        // Returns null, not an empty list, when there is no data or no child path.
        if (tm.Items == null || string.IsNullOrEmpty(tm.ChildItemsPath))
            return null;
        else
        {
            List<INotifyCollectionChanged> results = new List<INotifyCollectionChanged>();
            var paths = tm.ChildItemsPath.Split(',');
            foreach (var item in tm.Items)
                GetListenCollectionsHelper(item, paths, results);
            return results;
        }
    }

    static void GetListenCollectionsHelper(object obj, string[] paths, List<INotifyCollectionChanged> results)
    {
        if (paths == null || paths.Length == 0)
            return;

        var value = DataUtils.GetValue(obj, paths[0]);
        if (value is INotifyCollectionChanged ncc)
            results.Add(ncc);
        if (value is IEnumerable enumerator)
        {
            // The first segment is consumed per level, but a single remaining segment is kept, so
            // the last path repeats for every deeper level; e.g. "Groups,Children" reads Groups on
            // the roots and Children on everything below.
            var subpaths = paths.Length > 1
                ? paths.Skip(1).ToArray()
                : paths;
            foreach (var o in enumerator)
                GetListenCollectionsHelper(o, subpaths, results);
        }
    }
}
