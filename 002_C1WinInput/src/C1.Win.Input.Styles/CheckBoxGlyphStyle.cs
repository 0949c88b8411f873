using System.ComponentModel;
using C1.Framework;
using C1.Win.Themes;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Styles
{
  /// <summary>
  /// Represents a style of the glyph displayed in <see cref="C1.Win.Input.C1CheckBox"/>.
  /// </summary>
  public class CheckBoxGlyphStyle : BaseC1FrameworkStyle
  {
    internal CheckBoxGlyphStyle()
    {
      // The property name Checked must stay as it is: CheckBoxGlyphItemStyle looks up that name in
      // its owner to give Unchecked its fallback values.
      this.Checked = new CheckBoxGlyphItemStyle();
      this.Unchecked = new CheckBoxGlyphItemStyle();
    }

    /// <summary>
    /// The style containing display attributes that determine the general appearance of the glyph element in the checked state.
    /// </summary>
    [C1Description("CheckBoxGlyphStyle.Checked", "The style containing display attributes that determine the general appearance of the glyph element in the checked state.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CheckBoxGlyphItemStyle Checked
    {
      get
      {
        return (CheckBoxGlyphItemStyle)GetProperty("Checked");
      }
      set
      {
        SetProperty(value, "Checked");
      }
    }

    /// <ignore/>
    protected bool ShouldSerializeChecked()
    {
      // Both item styles are created in the constructor, so these checks and resets dereference
      // them directly. The designer finds them by the ShouldSerializeChecked and ResetChecked
      // names.
      return !Checked.IsDefault;
    }

    /// <ignore/>
    protected void ResetChecked()
    {
      Checked.Reset();
    }


    /// <summary>
    /// The style containing display attributes that determine the general appearance of the glyph element in the unchecked state.
    /// </summary>
    [C1Description("CheckBoxGlyphStyle.Unchecked", "The style containing display attributes that determine the general appearance of the glyph element in the unchecked state.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public CheckBoxGlyphItemStyle Unchecked
    {
      get
      {
        return (CheckBoxGlyphItemStyle)GetProperty("Unchecked");
      }
      set
      {
        SetProperty(value, "Unchecked");
      }
    }

    /// <ignore/>
    protected bool ShouldSerializeUnchecked()
    {
      return !Unchecked.IsDefault;
    }

    /// <ignore/>
    protected void ResetUnchecked()
    {
      Unchecked.Reset();
    }
  }
}
