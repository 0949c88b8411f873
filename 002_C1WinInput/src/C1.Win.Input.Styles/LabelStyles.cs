using System.ComponentModel;
using C1.Framework;
using C1.Win.Input.Localization;
using C1.Win.Themes;

namespace C1.Win.Input.Styles
{
  /// <summary>
  /// The <see cref="LabelStyles"/> class stores the <see cref="C1.Win.Themes.BaseC1FrameworkStyle"/> objects that define 
  /// the appearance of a control or its in different situations e.g. when the mouse is over an element.
  /// </summary>
  public class LabelStyles : InputStyles
  {
    ///<ignore/>
    internal LabelStyles(LabelRenderer owner) : base(owner)
    {
      // The string holds a single backslash: C1Input\C1Label.
      this.Root = "C1Input\\C1Label";

      // A label starts with an empty border and empty corners. ShouldSerializeBorder and
      // ShouldSerializeCorners report a value only once IsDefaultProperty sees it as changed.
      this.Border = Thickness.Empty;
      this.Corners = Corners.Empty;
      
      // Labels keep only Default and Disabled states. Both are created here because the serialize
      // and reset methods dereference them without a null check.
      this.Default = new StateElementStyle();
      this.Disabled = new StateElementStyle();
    }

    /// <summary>
    /// The thickness of the border around the element.
    /// </summary>
    [C1Description("Style.Border", "The thickness of the border around the element.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public virtual Thickness Border
    {
      // Border is virtual, but the designer still resolves ShouldSerializeBorder and ResetBorder
      // by name, so renaming either breaks serialization and reset.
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
    /// The radii of the element corners.
    /// </summary>
    [C1Description("Style.Corners", "The radii of the element corners.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public Corners Corners
    {
      get
      {
        return (Corners)GetProperty("Corners");
      }
      set
      {
        SetProperty(value, "Corners");
      }
    }

    /// <ignore/>
    protected bool ShouldSerializeCorners()
    {
      return !IsDefaultProperty("Corners");
    }

    /// <ignore/>
    protected void ResetCorners()
    {
      ResetProperty("Corners");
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
      return !Default.IsDefault;
    }

    /// <ignore/>
    protected void ResetDefault()
    {
      // This resets the existing Default object rather than replacing it, so any reference to it
      // keeps pointing at the live style.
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
