using C1.Chart;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.ComponentModel;
using C1.Win.Chart.Localization;
using System.Collections.Generic;
using System.Linq;

namespace C1.Win.Chart
{
  /// <summary>
  /// Represents a Sunburst chart control.
  /// </summary>
  [C1Description("Sunburst", "Represents a Sunburst chart control.")]
  [ToolboxItem(true)]
  [ToolboxBitmap(typeof(FlexChart), "FlexChart.png")]
  public class Sunburst : FlexPie, ITreeChart, IPieChart
  {
    private List<string> _names;
    private List<string> _legendLabels;
    private List<double> _values;
    private string _childItemsPath = null;
    private bool _drilldown = false;

    /// <summary>
    /// Gets or sets a value indicating whether Drilldown is enabled.
    /// </summary>
    /// <remarks>
    /// If true, clicking a node drills down into the subitems.
    /// </remarks>
    public bool Drilldown
    {
      get
      {
        return _drilldown;
      }
      set
      {
        if (_drilldown != value)
        {
          _drilldown = value;
          if (value)
          {
            this.MouseClick -= this._Sunburst_MouseClick;
            this.MouseClick += this._Sunburst_MouseClick;
          }
          else
          {
            this.MouseClick -= this._Sunburst_MouseClick;
          }
        }
      }
    }

    /// <summary>
    /// Gets or sets the name of the property (or properties) used to generate 
    /// child items in hierarchical data.
    /// </summary>
    /// <remarks>
    /// <para>Set this property to a string to specify the name of the property 
    /// that contains an item's child items (e.g. Items).</para>
    /// 
    /// <para>If items at different levels child items with different names, 
    /// then set this property to an array containing the names of the properties.
    /// that contains child items at each level.
    /// (e.g. "accounts,checks,earnings")</para>
    /// </remarks>
    [C1Description("Sunburst.ChildItemsPath", "Gets or sets the name of the property (or properties) used to generate child items in hierarchical data. Set this property to a string to specify the name of the property that contains an item's child items (e.g. Items). If items at different levels child items with different names, then set this property to an array containing the names of the properties. that contains child items at each level. (e.g. \"accounts,checks,earnings\")")]
    public string ChildItemsPath
    {
      get
      {
        return _childItemsPath;
      }
      set
      {
        if (_childItemsPath != value)
        {
          _childItemsPath = value;
          _dirty = true;
          this.Redraw();
        }
      }
    }

    #region IPieChart

    /// <summary>
    /// Returns all the legend labels.
    /// </summary>
    /// <returns>All the legend labels.</returns>
    string[] IPieChart.GetLegendLabels()
    {
      if (_dirty)
        Bind();
      if (_legendLabels != null)
        return _legendLabels.ToArray();
      return null;
    }

    /// <summary>
    /// Returns all the values.
    /// </summary>
    /// <returns>All the values.</returns>
    double[] IPieChart.GetValues()
    {
      if (_dirty)
        Bind();
      if (_values != null)
        return _values.ToArray();
      return null;
    }

    /// <summary>
    /// Returns all the names.
    /// </summary>
    /// <returns>All the names.</returns>
    string[] IPieChart.GetNames()
    {
      if (_dirty)
        Bind();
      if (_names != null)
        return _names.ToArray();
      return null;
    }

    /// <summary>
    /// Gets the index'th member of the data source.
    /// </summary>
    /// <param name="index">The index'th member of the data source.</param>
    /// <returns>A created chart item.</returns>
    object IPieChart.GetItem(int index)
    {
      return ((TreePieChartRenderer)_renderer).GetOriginalData(this.ChildItemsPath, index);
    }

    #endregion IPieChart

    #region ITreeChart

    TreeItem ITreeChart.GetItem(int index)
    {
      return ((TreePieChartRenderer)this._renderer).GetItem(index);
    }

    #endregion ITreeChart

    protected override void Bind()
    {
      var binding = Binding;
      var binding_name = BindingName;
      if (this.DataSource is IEnumerable<FlexPieSlice>)
      {
        binding = "Value";
        binding_name = "Name";
      }
      if (this.DataSource != null && binding != null && binding_name != null)
      {
        ((TreePieChartRenderer)this._renderer).LoadTree(
          this.DataSource, binding, binding_name, this.ChildItemsPath,
          out _names, out _legendLabels, out _values);
      }
      _dirty = false;
      return;
    }

    internal override PieChartRenderer CreateChartRenderer()
    {
      return new TreePieChartRenderer(this);
    }

    void _Sunburst_MouseClick(object sender, MouseEventArgs e)
    {
      if (this.SelectionMode != PieSelectionMode.None)
        return;

      if (e.Button == MouseButtons.Left)
      {
        // drill down
        HitTestInfo dataHT = this._renderer.HitTest(new _Point(e.X, e.Y));
        if (dataHT.Distance < 2.0) // point selected
        {
          var item = this._FindParent(this.CurrentItems, dataHT.Item);
          if (item != null && item.Items.Any())
          {
            this.CurrentItems = item.Items;
            return;
          }
        }
      }
      else if (e.Button == MouseButtons.Right)
      {
        // drill up

        if (this.CurrentItems == this.RootItems)
          return;

        var item = this.CurrentItems.FirstOrDefault();
        if(item != null && item.ParentItem != null && item.ParentItem.ParentItem != null && item.ParentItem.ParentItem.Items.Any())
        {
          this.CurrentItems = item.ParentItem.ParentItem.Items;
          return;
        }

        this.CurrentItems = this.RootItems;
      }
    }

    private TreeItem _FindParent(List<TreeItem> curitems, object item)
    {
      TreeItem var = null;
      var = curitems.Where(p => p.OriginalItem == item || p.OriginalFlatItems == item).FirstOrDefault();
      if (var == null)
      {
        foreach (TreeItem ci in curitems)
        {
          var = this._FindParent(ci.Items, item);
          if (var != null)
            break;
        }
      }
      return var;
    }

    internal List<TreeItem> CurrentItems
    {
      get
      {
        return ((TreePieChartRenderer)this._renderer).TreeItems;
      }
      set
      {
        ((TreePieChartRenderer)this._renderer).TreeItems = value;
        Invalidate();
      }
    }

    internal List<TreeItem> RootItems
    {
      get
      {
        return ((TreePieChartRenderer)this._renderer).RootItems;
      }
    }
  }
}
