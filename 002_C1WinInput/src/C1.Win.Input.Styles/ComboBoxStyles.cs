using C1.Win.Input.Localization;
using System.ComponentModel;
using C1.Win.Themes;
using C1.Win.Input;

namespace C1.Win.Input.Styles
{
  /// <summary>
  /// The <see cref="ComboBoxStyles"/> class stores the <see cref="C1.Win.Themes.BaseC1FrameworkStyle"/> objects that define 
  /// the appearance of a control or its in different situations e.g. when the mouse is over an element.
  /// </summary>
  public class ComboBoxStyles : DropDownControlStyles
  {
    internal ComboBoxStyles(ComboBoxStylesSource provider) : base(provider)
    {
      // This runs after DropDownControlStyles has set C1Input\C1DropDownControl, so combo boxes
      // end up with C1Input\C1ComboBox.
      Root = "C1Input\\C1ComboBox";

      // Item is created here so ShouldSerializeItem and ResetItem can dereference it. The
      // drop-down style comes from the base constructor.
      this.Item = new ComboBoxItemStyle();
    }

    /// <summary>
    /// The style containing display attributes that determine the drop down item on the screen.
    /// </summary>
    [C1Description("ComboBoxStyles.Item", "The style containing display attributes that determine the drop down item on the screen.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public ComboBoxItemStyle Item
    {
      get
      {
        return (ComboBoxItemStyle)GetProperty("Item");
      }
      set
      {
        SetProperty(value, "Item");
      }
    }

    /// <ignore/>
    protected bool ShouldSerializeItem()
    {
      return !Item.IsDefault;
    }

    /// <ignore/>
    protected void ResetItem()
    {
      Item.Reset();
    }

  
  }
}
