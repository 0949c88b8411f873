using System.ComponentModel;
using System.Drawing;
using C1.Win.Input.Localization;
using C1.Win.Themes;
using C1.Win.Input;

namespace C1.Win.Input.Styles
{
  /// <summary>
  /// The <see cref="NumericEditStyles"/> class stores the <see cref="C1.Win.Themes.BaseC1FrameworkStyle"/> objects that define 
  /// the appearance of a control or its in different situations e.g. when the mouse is over an element.
  /// </summary>
  public class NumericEditStyles : TextBoxStyles
  {
    internal NumericEditStyles(NumericEditStylesSource provider) : base(provider)
    {
      this.Root = "C1Input\\C1NumericEdit";

      // The getter unboxes the stored value as Color, so NegativeColor must hold a Color before it
      // is first read.
      this.NegativeColor = Color.Empty;
    }

    /// <summary>
    /// The foreground color of the control which contains negative value.
    /// </summary>
    [C1Description("Style.NegativeColor", "The foreground color of the control which contains negative value.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public Color NegativeColor
    {
      get
      {
        return (Color)GetProperty("NegativeColor");
      }
      set
      {
        SetProperty(value, "NegativeColor");
      }
    }

    /// <ignore/>
    protected bool ShouldSerializeNegativeColor()
    {
      // The designer finds this method and ResetNegativeColor by name, so both must be renamed
      // together with the property.
      return !IsDefaultProperty("NegativeColor");
    }

    /// <ignore/>
    protected void ResetNegativeColor()
    {
      ResetProperty("NegativeColor");
    }
  }
}
