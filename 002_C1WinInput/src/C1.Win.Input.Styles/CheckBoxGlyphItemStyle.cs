using C1.Framework;
using System.ComponentModel;
using C1.Win.Input.Localization;
using C1.Win.Themes;

namespace C1.Win.Input.Styles
{
  /// <summary>
  /// Represents a style of the glyph of the <see cref="C1.Win.Input.C1CheckBox"/> in the checked or unchecked state.
  /// </summary>
  /// <remarks>
  /// A style other than the checked one takes its unset values from the checked glyph style.
  /// </remarks>
  public class CheckBoxGlyphItemStyle : ItemStyle<StateGlyphStyle>
  {

    [Browsable(false), StyledPropertyCollection.ExcludeFromStyledPropertyAttribute]
    protected override StyledPropertyCollection Parent
    {
      get
      {
        StyledPropertyCollection owner = base.Owner;
        object checkedStyle;
        // Only a non-Checked item whose owner has a Checked entry gets a parent. Checked itself
        // has none, so the fallback is only one level deep.
        if ((owner != null) && (Name != CheckedStyleName) && (owner.TryGetProperty(out checkedStyle, CheckedStyleName)))
        {

          return checkedStyle as StyledPropertyCollection;
        }
        return null;
      }
    }

    /// <ignore />
    public CheckBoxGlyphItemStyle()
    {
    }
    static string CheckedStyleName = "Checked";
  }
}
