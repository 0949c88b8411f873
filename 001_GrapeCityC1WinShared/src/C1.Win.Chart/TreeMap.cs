using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Chart;
using C1.Win.Chart.Localization;

namespace C1.Win.Chart
{
    /// <summary>
    /// Represents a tree map: nested rectangles whose areas are proportional to the values bound by <see cref="Binding"/>.
    /// </summary>
    /// <remarks>
    /// With <see cref="SelectionMode"/> None, a left click drills down into the clicked node and a right click drills back up.
    /// </remarks>
    [ToolboxItem(true)]
    public class TreeMap : FlexChartBase, ITreeMap
    {
        internal TreeMapRenderer _renderer;

        object _dataSource;
        string _binding;
        string _bindingName;
        string _childItemsPath;
        int _maxDepth = 1;
        TreeMapType _chartType = TreeMapType.Squarified;
        ChartSelectionMode _selectionMode = ChartSelectionMode.None;
        object _selectedItem;
        DataLabel _dataLabel;
        ChartStyle _selectionStyle = new ChartStyle { Stroke = Brushes.Black, StrokeWidth = 3 };

        /// <summary>
        /// Initializes a new instance of the <see cref="TreeMap"/> class.
        /// </summary>
        public TreeMap()
        {
            _rendEngine = _renderer = new TreeMapRenderer(this);
            _dataLabel = new DataLabel(this) { Position = LabelPosition.Center, Content = "{name}" };
            _selectionStyle.PropertyChanged += (s, e) => Redraw();
            _observer = new CollectionObserver(Redraw);
        }

        #region object model

        /// <summary>
        /// Gets or sets the data source of the nodes.
        /// </summary>
        [DefaultValue(null)]
        [C1Category("Data")]
        [C1Description("TreeMap.DataSource", "Gets or sets the data source.")]
        [TypeConverter(typeof(DataSourceConverter))]
        public object DataSource
        {
            get { return _dataSource; }
            set { if (_dataSource != value) { _dataSource = value; DataChanged(); } }
        }

        /// <summary>
        /// Gets or sets the name of the property that gives the node values.
        /// </summary>
        [DefaultValue(null)]
        [C1Category("Data")]
        [C1Description("TreeMap.Binding", "Gets or sets the name of the property that contains the values.")]
        public string Binding
        {
            get { return _binding; }
            set { if (_binding != value) { _binding = value; DataChanged(); } }
        }

        /// <summary>
        /// Gets or sets the name of the property that gives the node names; for flat data, several comma-separated
        /// names group the items into levels.
        /// </summary>
        [DefaultValue(null)]
        [C1Category("Data")]
        [C1Description("TreeMap.BindingName", "Gets or sets the name of the property that contains the names.")]
        public string BindingName
        {
            get { return _bindingName; }
            set { if (_bindingName != value) { _bindingName = value; DataChanged(); } }
        }

        /// <summary>
        /// Gets or sets the name of the property that contains the child items of hierarchical data.
        /// </summary>
        [DefaultValue(null)]
        [C1Category("Data")]
        [C1Description("TreeMap.ChildItemsPath", "Gets or sets the name of the property that contains the child items.")]
        public string ChildItemsPath
        {
            get { return _childItemsPath; }
            set { if (_childItemsPath != value) { _childItemsPath = value; DataChanged(); } }
        }

        /// <summary>
        /// Gets or sets the number of levels shown at once; the nodes of the last level shown cover their children.
        /// </summary>
        [DefaultValue(1)]
        [C1Description("TreeMap.MaxDepth", "Gets or sets the maximum number of levels shown.")]
        public int MaxDepth
        {
            get { return _maxDepth; }
            set { if (_maxDepth != value) { _maxDepth = value; Redraw(); } }
        }

        /// <summary>
        /// Gets or sets the layout of the nodes.
        /// </summary>
        [DefaultValue(TreeMapType.Squarified)]
        [C1Description("TreeMap.ChartType", "Gets or sets the layout of the tree map.")]
        public TreeMapType ChartType
        {
            get { return _chartType; }
            set { if (_chartType != value) { _chartType = value; Redraw(); } }
        }

        /// <summary>
        /// Gets or sets whether a click selects a node.
        /// </summary>
        [DefaultValue(ChartSelectionMode.None)]
        [C1Description("TreeMap.SelectionMode", "Gets or sets the selection mode.")]
        public ChartSelectionMode SelectionMode
        {
            get { return _selectionMode; }
            set { if (_selectionMode != value) { _selectionMode = value; Redraw(); } }
        }

        /// <summary>
        /// Gets or sets the data item of the selected node.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public object SelectedItem
        {
            get { return _selectedItem; }
            set { if (_selectedItem != value) { _selectedItem = value; Redraw(); } }
        }

        /// <summary>
        /// Gets the style of the frame drawn around the selected node.
        /// </summary>
        [C1Description("TreeMap.SelectionStyle", "Gets the selection style.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ChartStyle SelectionStyle
        {
            get { return _selectionStyle; }
        }

        /// <summary>
        /// Gets the data labels of the nodes.
        /// </summary>
        [C1Description("TreeMap.DataLabel", "Gets the data labels.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DataLabel DataLabel
        {
            get { return _dataLabel; }
        }

        /// <summary>
        /// Occurs before a node is rendered.
        /// </summary>
        public event EventHandler<RenderNodeEventArgs> NodeRendering;

        /// <summary>
        /// Occurs after a node is rendered.
        /// </summary>
        public event EventHandler<RenderNodeEventArgs> NodeRendered;

        /// <summary>
        /// Gets the chart element and the node at a point of the control.
        /// </summary>
        public HitTestInfo HitTest(Point pt)
        {
            return _renderer.HitTest(new _Point(pt.X, pt.Y));
        }

        #endregion

        #region implementation

        // shows the children of the node of a data item (or of its parent, for a leaf) in place of the current view
        void DrillDown(object item)
        {
            var node = _renderer.RootItems == null ? null : _renderer.FindItem(_renderer.RootItems, item);
            if (node != null && !node.HasItems)
                node = node.ParentItem;
            if (node != null && node.HasItems && node.Items != _renderer.RootItems)
            {
                _renderer.DrillDownItems = node.Items;
                Redraw();
            }
        }

        // shows again the level above the current view
        void DrillUp()
        {
            var items = _renderer.DrillDownItems;
            if (items != null && items.Count > 0)
            {
                var parent = items[0].ParentItem == null ? null : items[0].ParentItem.ParentItem;
                _renderer.DrillDownItems = parent != null ? parent.Items : null;
                Redraw();
            }
        }

        void DataChanged()
        {
            _renderer.DrillDownItems = null;
            var ncc = new List<INotifyCollectionChanged>(TreeMapLayout.GetCollectionNotifiers(this) ?? new List<INotifyCollectionChanged>());
            if (_dataSource is INotifyCollectionChanged)
                ncc.Add((INotifyCollectionChanged)_dataSource);
            _observer.Observe(ncc);
            Redraw();
        }

        internal override string GetTooltipText(Point pt)
        {
            var hti = HitTest(pt);
            if (hti.Distance != 0 || hti.Item == null)
                return null;
            return _renderer.FormatLabel(hti, string.IsNullOrEmpty(ToolTip.Content) ? "{name}: {value}" : ToolTip.Content);
        }

        /// <summary>
        /// Selects the node under the mouse, or drills down (left button) or up (right button).
        /// </summary>
        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            var hti = HitTest(e.Location);
            if (_selectionMode == ChartSelectionMode.Point)
                SelectedItem = hti.Distance == 0 ? hti.Item : null;
            else if (e.Button == MouseButtons.Left && hti.Distance == 0)
                DrillDown(hti.Item);
            else if (e.Button == MouseButtons.Right)
                DrillUp();
        }

        /// <summary>
        /// Gets the chart style or the style of a named chart element.
        /// </summary>
        protected override _Style GetStyle(string name)
        {
            if (name == "Selected")
                return _selectionStyle.ToStyle();
            return base.GetStyle(name);
        }

        #endregion

        #region ITreeMap

        IEnumerable ITreeMap.Items
        {
            get { return GetItems(_dataSource); }
        }

        IDataLabel ITreeMap.DataLabel
        {
            get { return _dataLabel; }
        }

        string[] ITreeMap.GetLegendLabels()
        {
            return _renderer.GetLabels();
        }

        bool ITreeMap.OnLabelRendering(IRenderEngine engine, ref string text, object item, _Point pt)
        {
            return true;
        }

        void ITreeMap.OnLabelRendered(IRenderEngine engine, string text, object item, _Point pt)
        {
        }

        void ITreeMap.OnNodeRendering(IRenderEngine engine, object item, double x, double y, double width, double height, int depth, bool isTitle)
        {
            NodeRendering?.Invoke(this, new RenderNodeEventArgs(engine, item, x, y, width, height, depth, isTitle));
        }

        void ITreeMap.OnNodeRendered(IRenderEngine engine, object item, double x, double y, double width, double height, int depth, bool isTitle)
        {
            NodeRendered?.Invoke(this, new RenderNodeEventArgs(engine, item, x, y, width, height, depth, isTitle));
        }

        string IChartBase.Header
        {
            get { return Header.Content; }
        }

        string IChartBase.Footer
        {
            get { return Footer.Content; }
        }

        ILegend IChartBase.Legend
        {
            get { return Legend; }
        }

        _Margin IChartBase.GetMargin()
        {
            return GetMargin();
        }

        void IChartBase.OnRendering(IRenderEngine engine, double width, double height)
        {
            OnRendering(engine);
        }

        void IChartBase.OnRendered(IRenderEngine engine, double width, double height)
        {
            OnRendered(engine);
        }

        object IPalette.GetColor(int index)
        {
            return GetColor(index);
        }

        #endregion
    }
}
