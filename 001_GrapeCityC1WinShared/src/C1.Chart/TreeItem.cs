using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace C1.Chart
{
    /// <summary>
    /// A node of hierarchical chart data (Sunburst, TreeMap).
    /// </summary>
    public class TreeItem
    {
        public TreeItem()
        {
            Items = new List<TreeItem>();
        }

        public string Name { get; set; }

        public double Value { get; set; }

        public List<TreeItem> Items { get; private set; }

        public bool HasItems
        {
            get { return Items.Count > 0; }
        }

        public TreeItem ParentItem { get; set; }

        /// <summary>
        /// Gets the data item of the node (for grouped flat data, the list of the items of the group).
        /// </summary>
        public object OriginalItem { get; set; }

        /// <summary>
        /// Gets the data items grouped in the node (flat data grouped by several bindings).
        /// </summary>
        public List<object> OriginalFlatItems { get; set; }

        public bool IsSelected { get; set; }

        public int Index { get; set; }

        public int RootIndex { get; set; }
    }

    /// <summary>
    /// A chart whose slices are tree items.
    /// </summary>
    public interface ITreeChart
    {
        /// <summary>
        /// Gets the tree item drawn as the slice with the index.
        /// </summary>
        TreeItem GetItem(int index);
    }

    /// <summary>
    /// Builds tree items from a data source.
    /// </summary>
    internal static class TreeItemSource
    {
        /// <summary>
        /// Builds the tree: from the child items path when given, else by grouping the flat items
        /// on each of the comma-separated names of bindingName in turn.
        /// </summary>
        /// <param name="source">The data items.</param>
        /// <param name="binding">The path of the value.</param>
        /// <param name="bindingName">The path (or comma-separated paths) of the name.</param>
        /// <param name="childItemsPath">The path of the child items, or null for flat data.</param>
        public static List<TreeItem> GetItems(object source, string binding, string bindingName, string childItemsPath)
        {
            var items = source as IEnumerable;
            if (items == null)
                return new List<TreeItem>();
            if (!string.IsNullOrEmpty(childItemsPath))
                return GetHierarchy(items, binding, bindingName, childItemsPath, null);
            return GetGroups(items.Cast<object>().ToList(), binding, DataUtils.SplitBindings(bindingName), 0, null);
        }

        static List<TreeItem> GetHierarchy(IEnumerable items, string binding, string bindingName, string childItemsPath, TreeItem parent)
        {
            var list = new List<TreeItem>();
            foreach (var o in items)
            {
                var item = new TreeItem
                {
                    Name = (DataUtils.GetValue(o, bindingName) ?? string.Empty).ToString(),
                    Value = DataUtils.ToDouble(DataUtils.GetValue(o, binding)),
                    OriginalItem = o,
                    OriginalFlatItems = new List<object> { o },
                    ParentItem = parent
                };
                var children = DataUtils.GetValue(o, childItemsPath) as IEnumerable;
                if (children != null && !(children is string))
                    item.Items.AddRange(GetHierarchy(children, binding, bindingName, childItemsPath, item));
                list.Add(item);
            }
            return list;
        }

        static List<TreeItem> GetGroups(List<object> items, string binding, string[] names, int level, TreeItem parent)
        {
            var list = new List<TreeItem>();
            if (names.Length == 0)
                return list;
            foreach (var g in items.GroupBy(o => (DataUtils.GetValue(o, names[level]) ?? string.Empty).ToString()))
            {
                var flat = g.ToList();
                var item = new TreeItem { Name = g.Key, OriginalFlatItems = flat, ParentItem = parent };
                if (level < names.Length - 1)
                    item.Items.AddRange(GetGroups(flat, binding, names, level + 1, item));
                else
                    item.Value = flat.Select(o => DataUtils.ToDouble(DataUtils.GetValue(o, binding))).Where(v => DataUtils.IsValid(v)).Sum();
                // a node stands for its one data item, or for the list of the items it groups
                item.OriginalItem = flat.Count == 1 && !item.HasItems ? flat[0] : flat;
                list.Add(item);
            }
            return list;
        }
    }
}
