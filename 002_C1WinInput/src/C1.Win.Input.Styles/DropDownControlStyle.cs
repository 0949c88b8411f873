using System.ComponentModel;
using C1.Framework;
using C1.Win.Input.Localization;
using C1.Win.Themes;
using C1.Win.Input.Styles;

namespace C1.Win.Input.Styles
{
  /// <summary>
  /// The DropDownControlStyles class stores the <see cref="C1.Win.Themes.BaseC1FrameworkStyle"/> objects that define 
  /// the appearance of C1DropDownControl or its in different situations e.g. when the mouse is over an element.
  /// </summary>
  public class DropDownControlStyles : DropDownControlStyles<DropDownStyle>
  {
    internal protected DropDownControlStyles(BaseThemeProvider provider) : base(provider)
    {
      // This is set after the generic base has run. Subclasses such as ComboBoxStyles overwrite it
      // again in their own constructors.
      this.Root = "C1Input\\C1DropDownControl";
    }
  }

  /// <summary>
  /// The DropDownControlStyles class stores the <see cref="C1.Win.Themes.BaseC1FrameworkStyle"/> objects that define 
  /// the appearance of a drop-down control and its drop-down window in different situations e.g. when the mouse is over an element.
  /// </summary>
  public class DropDownControlStyles<T> : TextBoxStyles, IDropDownStyles<T> where T : DropDownStyle, new()
  {
    internal protected DropDownControlStyles(BaseThemeProvider provider) : base(provider)
    {
      // The new() constraint lets the base create a DropDown of the concrete type T, so it exists
      // before ShouldSerializeDropDown or ResetDropDown run.
      this.DropDown = new T();
    }

    /// <summary>
    /// The style containing display attributes that determine the general appearance of the drop down form form on the screen
    /// </summary>
    [C1Description("SplitButtonStyles.DropDown", "The style containing display attributes that determine the general appearance of the drop down form form on the screen")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    public T DropDown
    {
      get
      {
        return (T)GetProperty("DropDown");
      }
      set
      {
        SetProperty(value, "DropDown");
      }
    }

    /// <ignore/>
    protected bool ShouldSerializeDropDown()
    {
      return !DropDown.IsDefault;
    }

    /// <ignore/>
    protected void ResetDropDown()
    {
      DropDown.Reset();
    }
  }
}
