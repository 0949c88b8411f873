using System.Drawing;
using System.ComponentModel;
using C1.Win.Input.Localization;
using C1.Framework;
using C1.Win.Themes;

namespace C1.Win.Input.Styles
{
  /// <summary>
  /// Represents a style of the drop-down window of the <see cref="C1.Win.Input.C1DropDownControl"/>.
  /// </summary>
  public class DropDownStyle : C1.Win.Themes.BaseC1FrameworkStyle
  {

    /// <summary>
    /// Creates and initializes a new instance of the <see cref="C1.Win.Input.Styles.DropDownStyle"/> class.
    /// </summary>
    public DropDownStyle()
    {
      // Every styled property starts as an empty value rather than a theme color or radius.
      this.BackColor = Color.Empty;
      this.BorderColor = Color.Empty;
      this.Corners = Corners.Empty;
    }

    /// <summary>
    /// The System.Drawing.Color used to paint the background.
    /// </summary>
    [C1Description("Style.BackColor", "The System.Drawing.Color used to paint the background.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public Color BackColor
    {
      get
      {
        // A brush provider, when present, decides the reported color, so the stored BackColor is
        // only returned while no provider is set.
        if (BackBrushProvider != null)
          return BackBrushProvider.GetBrushColor();
        else
          return (Color)GetProperty("BackColor");
      }
      set
      {
        // Clearing the provider first makes the assigned color the one the getter reports.
        BackBrushProvider = null;
        SetProperty(value, "BackColor");
      }
    }

    /// <ignore/>
    protected bool ShouldSerializeBackColor()
    {
      // WinForms finds ShouldSerializeBackColor and ResetBackColor by name, so both must match the
      // property name; they check and clear only the stored value.
      return !IsDefaultProperty("BackColor");
    }

    /// <ignore/>
    protected void ResetBackColor()
    {
      ResetProperty("BackColor");
    }

    /// <summary>
    /// The System.Drawing.Color used to draw the border around the element.
    /// </summary>
    [C1Description("Style.BorderColor", "The System.Drawing.Color used to draw the border around the element.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public virtual Color BorderColor
    {
      get
      {
        return (Color)GetProperty("BorderColor");
      }
      set
      {
        SetProperty(value, "BorderColor");
      }
    }

    /// <ignore/>
    protected bool ShouldSerializeBorderColor()
    {
      // Found by name like the BackColor pair; renaming BorderColor requires renaming this and
      // ResetBorderColor.
      return !IsDefaultProperty("BorderColor");
    }

    /// <ignore/>
    protected void ResetBorderColor()
    {
      ResetProperty("BorderColor");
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
  }
}
