using C1.Framework;
using System.ComponentModel;
using C1.Win.Input.Localization;
using C1.Win.Themes;
using C1.Win.Input;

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
  public class ItemStyle : ItemStyle<StateElementStyle>
  {
    /// <ignore />
    public ItemStyle()
    {
    }
  }

  /// <ignore/>
  public class ItemStyle<T> : BaseC1FrameworkStyle, IStyledOwner where T : BaseC1FrameworkStyle, new()
  {
    /// <summary>
    /// The constructor is internal, so code outside this assembly cannot derive from
    /// ItemStyle&lt;T&gt; directly. The non-generic ItemStyle has a public constructor for that.
    /// </summary>
    internal ItemStyle()
    {
      // Corners and Margins start empty. The five state styles are built through the new()
      // constraint so the ShouldSerialize and Reset methods can dereference them.
      this.Corners = Corners.Empty;
      this.Margins = Thickness.Empty;

      this.Default = new T();
      this.Hot = new T();
      this.Pressed = new T();
      this.HotPressed = new T();
      this.Disabled = new T();
    }

    StyledPropertyCollection IStyledOwner.GetParent()
    {
      // This goes through the virtual Parent, so an override such as the Checked fallback in
      // CheckBoxGlyphItemStyle is what IStyledOwner callers see.
      return Parent;
    }

    #region ** style properties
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
    /// The thickness of the margins around the element.
    /// </summary>
    [C1Description("Style.Margins", "The thickness of the margins around the element.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public Thickness Margins
    {
      get
      {
        return (Thickness)GetProperty("Margins");
      }
      set
      {
        SetProperty(value, "Margins");
      }
    }

    /// <ignore/>
    protected bool ShouldSerializeMargins()
    {
      return !IsDefaultProperty("Margins");
    }

    /// <ignore/>
    protected void ResetMargins()
    {
      ResetProperty("Margins");
    }

    /// <summary>
    /// The style containing display attributes that determine the general appearance of the element in the default state.
    /// </summary>
    [C1Description("Style.Default", "The style containing display attributes that determine the general appearance of the element in the default state.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public T Default
    {
      get
      {
        return (T)GetProperty("Default");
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
      Default.Reset();
    }

    /// <summary>
    /// The style containing display attributes that determine the general appearance of element on the screen when the cursor is over it.
    /// </summary>
    [C1Description("Style.Hot", "The style containing display attributes that determine the general appearance of element on the screen when the cursor is over it.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public T Hot
    {
      get
      {
        return (T)GetProperty("Hot");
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
    public T Pressed
    {
      get
      {
        return (T)GetProperty("Pressed");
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
    public T HotPressed
    {
      get
      {
        return (T)GetProperty("HotPressed");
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
    public T Disabled
    {
      get
      {
        return (T)GetProperty("Disabled");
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

    /// <ignore/>
    public override bool ApplyToStyle(C1.Framework.Style dst)
    {
      // Shared item values go first, then Default onto dst itself. dst is dereferenced without a
      // check, so it must not be null.
      base.ApplyToStyle(dst);
      this.Default.ApplyToStyle(dst);
      // Each state target present in dst gets the shared values again and then its own state
      // values on top, so state values win where both write the same property. A missing target is
      // skipped.
      if (dst.Hot != null)
      {        
        // This calls the BaseC1FrameworkStyle version, not this override, so the state target is
        // not refilled from Default and the other states.
        base.ApplyToStyle(dst.Hot);
        this.Hot.ApplyToStyle(dst.Hot);
      }
      if (dst.Pressed != null)
      {
        base.ApplyToStyle(dst.Pressed);
        this.Pressed.ApplyToStyle(dst.Pressed);
      }
      if (dst.HotPressed != null)
      {
        base.ApplyToStyle(dst.HotPressed);
        this.HotPressed.ApplyToStyle(dst.HotPressed);
      }
      if (dst.Disabled != null)
      {
        base.ApplyToStyle(dst.Disabled);
        this.Disabled.ApplyToStyle(dst.Disabled);
      }
      // This reports true even when some state targets were absent and skipped.
      return true;
    }
  }
}
