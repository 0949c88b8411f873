using C1.Win.Themes;

namespace C1.Win.Input.Styles
{
  /// <summary>
  /// The <see cref="CheckBoxStyles"/> class stores the <see cref="C1.Win.Themes.BaseC1FrameworkStyle"/> objects that define 
  /// the appearance of a control or its in different situations e.g. when the mouse is over an element.
  /// </summary>
  public class CheckBoxStyles : CheckBoxBaseStyles
  {
    internal CheckBoxStyles(CheckBoxControlOptions provider) : base(provider)
    {
      // The string holds a single backslash, C1Input\C1CheckBox, and replaces any root set during
      // base construction.
      this.Root = "C1Input\\C1CheckBox";
    }
  }
}
