using C1.Framework;
using System.ComponentModel;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Styles
{
  /// <summary>
  /// Represents a style of the item displayed in the drop-down list of the <see cref="C1.Win.Input.C1DropDownControl"/>.
  /// </summary>
  /// <remarks>
  /// Items of the drop-down list of the <see cref="C1.Win.Input.C1DropDownControl"/> are painted with the corresponding style 
  /// which is a style of the <see cref="C1.Win.Input.Styles.ComboBoxStyles"/> class. This style is also used by a "ghost" control 
  /// which is an internal object attached directly to the <see cref="C1.Win.Input.C1DropDownControl"/>.
  /// </remarks>
  public class ComboBoxItemStyle : ItemStyle
  {
    /// <summary>
    /// Creates and initializes a new instance of the <see cref="ComboBoxItemStyle"/> class.
    /// </summary>
    public ComboBoxItemStyle()
    {
      // This starts at SelectionView.Default, which the remarks describe as highlighting an item
      // whenever it is selected.
      this.SelectionView = SelectionView.Default;
    }

    /// <summary>
    /// The item's selection view.
    /// </summary>
    /// <remarks>
    /// The <see cref="SelectionView"/> property specifies whether selected items highlighted in the drop-down list. 
    /// The default value is SelectionView.Default, which means that the item is highlighted whenever it is selected.
    /// </remarks>
    [C1Description("Style.SelectionView", "The item's selection view.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public SelectionView SelectionView
    {
      get
      {
        return (SelectionView)GetProperty("SelectionView");
      }
      set
      {
        SetProperty(value, "SelectionView");
      }
    }

    /// <ignore/>
    protected bool ShouldSerializeSelectionView()
    {
      // The designer matches ShouldSerializeSelectionView and ResetSelectionView to the property
      // by name. SelectionView is written only when IsDefaultProperty reports that it differs from
      // its default.
      return !IsDefaultProperty("SelectionView");
    }

    /// <ignore/>
    protected void ResetSelectionView()
    {
      ResetProperty("SelectionView");
    }
  }
}
