using System.ComponentModel;
using C1.Framework;
using C1.Win.Themes;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Styles
{
  /// <summary>
  /// Represents a style of the <see cref="C1.Win.Input.C1CheckBox"/>.
  /// </summary>
  public class CheckBoxStyle : BaseC1FrameworkStyle
  {
    internal CheckBoxStyle()
    {
      // Border starts as Thickness.Empty. Text and Glyph are created here because the
      // ShouldSerialize and Reset methods dereference them without a null check.
      this.Border = Thickness.Empty;
      this.Text = new CheckBoxTextStyle();
      this.Glyph = new CheckBoxGlyphStyle();
    }

    #region ** style properties
    /// <summary>
    /// The thickness of the border around the element.
    /// </summary>
    [C1Description("Style.Border", "The thickness of the border around the element.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public virtual Thickness Border
    {
      get
      {
        return (Thickness)GetProperty("Border");
      }
      set
      {
        SetProperty(value, "Border");
      }
    }

    /// <ignore/>
    protected bool ShouldSerializeBorder()
    {
      return !IsDefaultProperty("Border");
    }

    /// <ignore/>
    protected void ResetBorder()
    {
      ResetProperty("Border");
    }

    /// <summary>
    /// The style containing display attributes that determine the general appearance of the text.
    /// </summary>
    [C1Description("CheckBoxStyle.Text", "The style containing display attributes that determine the general appearance of the text.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CheckBoxTextStyle Text
    {
      get
      {
        return (CheckBoxTextStyle)GetProperty("Text");
      }
      set
      {
        SetProperty(value, "Text");
      }
    }

    /// <ignore/>
    protected bool ShouldSerializeText()
    {
      // The designer writes Text only when some value nested in it differs from its default.
      return !Text.IsDefault;
    }

    /// <ignore/>
    protected void ResetText()
    {
      Text.Reset();
    }

    /// <summary>
    /// The style containing display attributes that determine the general appearance of the glyph
    /// </summary>
    [C1Description("CheckBoxStyle.Glyph", "The style containing display attributes that determine the general appearance of the glyph")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CheckBoxGlyphStyle Glyph
    {
      get
      {
        return (CheckBoxGlyphStyle)GetProperty("Glyph");
      }
      set
      {
        SetProperty(value, "Glyph");
      }
    }
    #endregion

    #region ** style data serialization
    /// <ignore/>
    protected bool ShouldSerializeGlyph()
    {
      // This sits outside the properties region, but the designer still binds it to Glyph by the
      // ShouldSerializeGlyph and ResetGlyph names. Renaming either breaks serialization and reset.
      return !Glyph.IsDefault;
    }

    /// <ignore/>
    protected void ResetGlyph()
    {
      Glyph.Reset();
    }
    #endregion
  }
}
