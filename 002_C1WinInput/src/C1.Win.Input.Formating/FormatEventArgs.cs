namespace C1.Win.Input.Formating
{
  /// <summary>
  /// Provides data for a formatting event.
  /// </summary>
  public class FormatEventArgs : FormatErrorEventArgs
  {
    /// <summary>
    /// Initializes a new instance of the <see cref="FormatEventArgs"/> class.
    /// </summary>
    /// <param name="value">The object to format for display.</param>
    /// <param name="target">Indicates the formatting target. See <see cref="FormatTarget"/> enumeration.</param>
    /// <param name="text">The object text to format for display.</param>
    /// <param name="format">The format string containing formatting specifications.</param>
    internal FormatEventArgs(object value, FormatTarget target, string text, FormatInfo format)
      : base(value, target, text, format, string.Empty)
    {
    }

    /// <summary>
    /// Gets or sets a value indicating whether formatting was successful.
    /// </summary>
    public bool Succeeded { get; set; } = true;

    /// <summary>
    /// Gets or sets the object text to format for display.
    /// </summary>
    public override string Text
    {
      // These overrides only forward to the base class, so reads and writes through either type
      // reach the same stored value.
      get
      {
        return base.Text;
      }
      set
      {
        base.Text = value;
      }
    }

    /// <summary>
    /// Indicates the format error message.
    /// </summary>
    public override string ErrorMessage
    {
      // Starts as an empty string because the constructor passes string.Empty. Succeeded
      // separately starts as true.
      get
      {
        return base.ErrorMessage;
      }
      set
      {
        base.ErrorMessage = value;
      }
    }
  }
}
