using System.ComponentModel;
using C1.Framework;
using System.Drawing;
using C1.Win.Input.Localization;
using C1.Win.Themes;

namespace C1.Win.Input.Styles
{
  /// <summary>
  /// The StateBarStyle class stores the <see cref="C1.Win.Themes.BaseC1FrameworkStyle"/> objects that define 
  /// the appearance of a control or its in different situations e.g. when the mouse is over an element.
  /// </summary>
  public class StateBarStyle : StateElementBaseStyle
  {
    /// <summary>
    /// The System.Drawing.Color used to draw the border around the element.
    /// </summary>
    [C1Description("Style.BorderColor", "The System.Drawing.Color used to draw the border around the element.")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public virtual Color BorderColor
    {
      get
      {
        // The cast assumes the stored value under "BorderColor" is a Color. Any other type throws
        // InvalidCastException.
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
      return !IsDefaultProperty("BorderColor");
    }

    /// <ignore/>
    protected void ResetBorderColor()
    {
      ResetProperty("BorderColor");
    }

    /// <summary>
    /// The System.Drawing.Color used to paint the background.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [C1Description("Style.BackColor", "The System.Drawing.Color used to paint the background.")]
    public Color BackColor
    {
      get
      {
        // An assigned brush provider wins over the stored color, so the getter reports the brush's
        // color instead.
        if (BackBrushProvider != null)
          return BackBrushProvider.GetBrushColor();
        else
          return (Color)GetProperty("BackColor");
      }
      set
      {
        // The provider is cleared before storing the color. Otherwise the getter would keep
        // returning the brush color and the new value would have no visible effect.
        BackBrushProvider = null;
        SetProperty(value, "BackColor");
      }
    }

    /// <ignore/>
    protected bool ShouldSerializeBackColor()
    {
      return !IsDefaultProperty("BackColor");
    }

    /// <ignore/>
    protected void ResetBackColor()
    {
      ResetProperty("BackColor");
    }

    /// <summary>
    /// The color used to paint the foreground.
    /// </summary>
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    [C1Description("Style.ForeColor", "The color used to paint the foreground.")]
    public Color ForeColor
    {
      get
      {
        return (Color)GetProperty("ForeColor");
      }
      set
      {
        SetProperty(value, "ForeColor");
      }
    }

    /// <ignore/>
    protected bool ShouldSerializeForeColor()
    {
      return !IsDefaultProperty("ForeColor");
    }

    /// <ignore/>
    protected void ResetForeColor()
    {
      ResetProperty("ForeColor");
    }
  }
}
