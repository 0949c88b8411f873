using System.ComponentModel;
using C1.Framework;
using C1.Win.Themes;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Styles
{
  /// <summary>
  /// Represents a style of the text displayed in <see cref="C1.Win.Input.C1CheckBox"/>.
  /// </summary>
  public class CheckBoxTextStyle : BaseC1FrameworkStyle
  {
    internal CheckBoxTextStyle()
    {
      // Text has only Default and Disabled states, unlike buttons and items, which also have Hot,
      // Pressed and HotPressed.
      this.Default = new StateElementStyle();
      this.Disabled = new StateElementStyle();
    }

    /// <summary>
    /// The style containing display attributes that determine the general appearance of the element in the default state.
    /// </summary>
    [C1Description("Style.Default", "The style containing display attributes that determine the general appearance of the element in the default state.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public StateElementStyle Default
    {
      get
      {
        return (StateElementStyle)GetProperty("Default");
      }
      set
      {
        SetProperty(value, "Default");
      }
    }

    /// <ignore/>
    protected bool ShouldSerializeDefault()
    {
      // Both state styles come from the constructor, so these checks and resets dereference them
      // directly. They assume neither property has been set to null.
      return !Default.IsDefault;
    }

    /// <ignore/>
    protected void ResetDefault()
    {
      Default.Reset();
    }

    /// <summary>
    /// The style containing display attributes that determine the general appearance of the disabled element on the screen.
    /// </summary>
    [C1Description("Style.Disabled", "The style containing display attributes that determine the general appearance of the disabled element on the screen.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public StateElementStyle Disabled
    {
      get
      {
        return (StateElementStyle)GetProperty("Disabled");
      }
      set
      {
        SetProperty(value, "Disabled");
      }
    }

    /// <ignore/>
    protected bool ShouldSerializeDisabled()
    {
      return !Disabled.IsDefault;
    }

    /// <ignore/>
    protected void ResetDisabled()
    {
      Disabled.Reset();
    }
  }
}
