using System;

namespace C1.Win.Input.Formating
{
  /// <summary>
  /// Provides data for a format error event.
  /// </summary>
  public class FormatErrorEventArgs : EventArgs
  {
    /// <summary>
    /// Only this assembly can create these arguments. Value, Target and FormatInfo are fixed here.
    /// Text and ErrorMessage stay settable, so an event handler can replace them.
    /// </summary>
    internal FormatErrorEventArgs(object value, FormatTarget target, string text, FormatInfo format, string message)
    {
      Value = value;
      Target = target;
      FormatInfo = format;
      Text = text;
      ErrorMessage = message;
    }

    /// <summary>
    /// Gets the object to format for display.
    /// </summary>
    public object Value { get; }

    /// <summary>
    /// Indicates the format error target.
    /// </summary>
    public FormatTarget Target { get; }

    /// <summary>
    /// Gets the object text to format for display.
    /// </summary>
    public virtual string Text { get; set; }

    /// <summary>
    /// Gets the format string containing formatting specifications.
    /// </summary>
    public FormatInfo FormatInfo { get; }

    /// <summary>
    /// Indicates the format error message.
    /// </summary>
    public virtual string ErrorMessage { get; set; }
  }
}
