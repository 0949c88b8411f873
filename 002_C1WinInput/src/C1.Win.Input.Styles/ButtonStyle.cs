using System.ComponentModel;
using C1.Framework;
using C1.Win.Themes;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Styles
{
  /// <summary>
  /// Represents a style of a button element.
  /// </summary>
  public class ButtonStyle : BaseC1FrameworkStyle, IStyledOwner
  {
    /// <summary>
    /// All five state styles are created here, because the ShouldSerialize and Reset methods
    /// dereference them without a null check.
    /// </summary>
    internal ButtonStyle()
    {
      Default = new StateElementStyle();
      Hot = new StateElementStyle();
      Pressed = new StateElementStyle();
      HotPressed = new StateElementStyle();
      Disabled = new StateElementStyle();
    }

    /// <summary>
    /// Copies this button's Corners and Border into one state target, then lets the state style
    /// apply its own values on top. A null target is skipped.
    /// </summary>
    void UpdateStyle(C1.Framework.Style style, BaseC1FrameworkStyle source)
    {
      if (style != null)
      {
        // These are assigned before source.ApplyToStyle runs, so anything the state style writes
        // to the same properties replaces them.
        style.Corners = this.Corners;
        style.Border = this.Border;
        source.ApplyToStyle(style);
      }
    }

    /// <ignore/>
    public override bool ApplyToStyle(C1.Framework.Style dst)
    {
      // A null target is left untouched and reported with false.
      if (dst == null)
        return false;
      // Base values go in first, so the state styles applied afterwards replace them wherever both
      // set the same property.
      base.ApplyToStyle(dst);
      // Default has no sub-target of its own and is written onto dst itself. Hot, Pressed,
      // HotPressed and Disabled go to the matching sub-styles of dst.
      UpdateStyle(dst, Default);
      UpdateStyle(dst.Hot, Hot);
      UpdateStyle(dst.Pressed, Pressed);
      UpdateStyle(dst.HotPressed, HotPressed);
      UpdateStyle(dst.Disabled, Disabled);
      return true;
    }


    ///<ignore/>
    StyledPropertyCollection IStyledOwner.GetParent()
    {
      // This returns the owner directly rather than going through the Parent property, so a
      // subclass overriding Parent does not change what it reports.
      return base.Owner;
    }

    #region ** style properties
    /// <ignore/>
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
      // This relies on Default being non-null, which the constructor sets up. ResetDefault resets
      // the existing object rather than assigning a new one.
      return !Default.IsDefault;
    }

    /// <ignore/>
    protected void ResetDefault()
    {
      Default.Reset();
    }

    /// <summary>
    /// The style containing display attributes that determine the general appearance of element on the screen when the cursor is over it.
    /// </summary>
    [C1Description("Style.Hot", "The style containing display attributes that determine the general appearance of element on the screen when the cursor is over it.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public StateElementStyle Hot
    {
      get
      {
        return (StateElementStyle)GetProperty("Hot");
      }
      set
      {
        SetProperty(value, "Hot");
      }
    }

    /// <ignore/>
    protected bool ShouldSerializeHot()
    {
      return !Hot.IsDefault;
    }

    /// <ignore/>
    protected void ResetHot()
    {
      Hot.Reset();
    }

    /// <summary>
    /// The style containing display attributes that determine the general appearance of the pressed element on the screen.
    /// </summary>
    [C1Description("Style.Pressed", "The style containing display attributes that determine the general appearance of the pressed element on the screen.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public StateElementStyle Pressed
    {
      get
      {
        return (StateElementStyle)GetProperty("Pressed");
      }
      set
      {
        SetProperty(value, "Pressed");
      }
    }

    /// <ignore/>
    protected bool ShouldSerializePressed()
    {
      return !Pressed.IsDefault;
    }

    /// <ignore/>
    protected void ResetPressed()
    {
      Pressed.Reset();
    }

    /// <summary>
    /// The style containing display attributes that determine the general appearance of the pressed element on the screen when the cursor is over it.
    /// </summary>
    [C1Description("Style.HotPressed", "The style containing display attributes that determine the general appearance of the pressed element on the screen when the cursor is over it.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public StateElementStyle HotPressed
    {
      get
      {
        return (StateElementStyle)GetProperty("HotPressed");
      }
      set
      {
        SetProperty(value, "HotPressed");
      }
    }

    /// <ignore/>
    protected bool ShouldSerializeHotPressed()
    {
      return !HotPressed.IsDefault;
    }

    /// <ignore/>
    protected void ResetHotPressed()
    {
      HotPressed.Reset();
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
    #endregion
    #region ** style collection
    /// <ignore/>
    [Browsable(false), StyledPropertyCollection.ExcludeFromStyledProperty]
    protected override StyledPropertyCollection Parent
    {
      get
      {
        // The owning collection serves as parent. Browsable(false) keeps this property out of the
        // property grid.
        return base.Owner;
      }
    }
    #endregion
  }
}
