using System;
using System.ComponentModel;
using System.Runtime.Serialization;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Validation
{
  /// <summary>
  /// Defines a custom placeholder used to represent a user-defined character type.
  /// A custom placeholder is defined by special character to be used in the mask, an indication whether it is optional,
  /// and a list of characters that are accepted as input place content.
  /// For example:<code>
  /// [<see cref="C1TextBox"/>masked text box].MaskInfo.CustomPlaceholders.Add(
  ///   '0', false, "0123456789.,", false);</code>
  /// ...is a placeholder where the number 0 works like an '9' in .NET, allows a decimal character, and is not optional.
  /// </summary>
  [TypeConverterAttribute(typeof(CustomPlaceholderConverter))]
  [Serializable]
  public class CustomPlaceholder : ICloneable, ISerializable
  {
    #region Constructors
    /// <summary>
    /// Creates a new instance of the <see cref="CustomPlaceholder"/> class and initializes it with default values.
    /// </summary>
    public CustomPlaceholder()
    {
    }

    /// <summary>
    /// Creates a new instance of the <see cref="CustomPlaceholder"/> class and initializes it with the specified values.
    /// </summary>
    /// <param name="placeholder">The special character representing characters of given type.</param>
    /// <param name="optionalPlace">Determines whether the placeholder allows the field to be left blank in the input.</param>
    /// <param name="lookupChars">The <see cref="string"/> representation of the list of characters matching the placeholder.</param>
    /// <param name="caseSensitive">Indicates whether comparisons should be case-sensitive.</param>
    /// <param name="excluding">Indicates that the given characters are not accepted as input for placeholder (use this to define the placeholders that work as 'anything but'). '0123456789.,'</param>
    public CustomPlaceholder(char placeholder, bool optionalPlace, string lookupChars, bool caseSensitive, bool excluding)
    {
      // Values are stored as given: a null or empty lookupChars, or a placeholder already used
      // elsewhere, is accepted without checks.
      this.Placeholder = placeholder;
      this.Optional = optionalPlace;
      this.LookupChars = lookupChars;
      this.CaseSensitive = caseSensitive;
      this.Excluding = excluding;
    }

    /// <summary>
    /// Creates a new instance of the <see cref="CustomPlaceholder"/> class and initializes it with the specified values.
    /// </summary>
    /// <param name="placeholder">The special character representing characters of given type.</param>
    /// <param name="optionalPlace">Determines whether the placeholder allows the field to be left blank in the input.</param>
    /// <param name="lookupChars">The <see cref="string"/> representation of the list of characters matching the placeholder.</param>
    /// <param name="caseSensitive">Indicates whether comparisons should be case-sensitive.</param>
    /// <param name="excluding">Indicates that the given characters are not accepted as input for placeholder (use this to define the placeholders that work as 'anything but'). '0123456789.,'</param>
    public CustomPlaceholder(int placeholder, bool optionalPlace, string lookupChars, bool caseSensitive, bool excluding)
    {
      // The cast keeps only the low 16 bits in an unchecked context, so values above 0xFFFF or
      // below zero wrap to a different character rather than failing.
      this.Placeholder = (char)placeholder;
      this.Optional = optionalPlace;
      this.LookupChars = lookupChars;
      this.CaseSensitive = caseSensitive;
      this.Excluding = excluding;
    }
    #endregion

    #region ISerializable methods
    /// <summary>
    /// Creates a new instance of the <see cref="CustomPlaceholder"/> class.
    /// </summary>
    /// <param name="info">A <see cref="SerializationInfo"/> object.</param>
    /// <param name="context">A <see cref="StreamingContext"/> object.</param>
    protected CustomPlaceholder(SerializationInfo info, StreamingContext context)
    {
      // The key names must match those written by GetObjectData exactly; renaming a key on either
      // side stops previously serialized data from being read back.
      Placeholder  = info.GetChar("Placeholder");
      Optional     = info.GetBoolean("Optional");
      LookupChars  = info.GetString("LookupChars");
      CaseSensitive = info.GetBoolean("CaseSensitive");
      Excluding    = info.GetBoolean("Excluding");
    }

    /// <summary>
    /// Explicit implementation, reachable only through an ISerializable reference; the formatter
    /// calls it and later rebuilds the object with the protected constructor above.
    /// </summary>
    void ISerializable.GetObjectData(SerializationInfo info, StreamingContext context)
    {
      info.AddValue("Placeholder", Placeholder);
      info.AddValue("Optional", Optional);
      info.AddValue("LookupChars", LookupChars);
      info.AddValue("CaseSensitive", CaseSensitive);
      info.AddValue("Excluding", Excluding);
    }
    #endregion

    #region ICloneable implementation
    /// <summary>
    /// Explicit implementation, so callers must cast to ICloneable to copy a placeholder.
    /// </summary>
    object ICloneable.Clone()
    {
      // The copy shares the LookupChars string, which is immutable, so later changes to either
      // object do not affect the other.
      return new CustomPlaceholder(Placeholder, Optional, LookupChars, CaseSensitive, Excluding);
    }
    #endregion

    #region Public properties
    /// <summary>
    /// Gets or sets the special character used as a user-defined placeholder.
    /// </summary>
    [C1Description("CustomPlaceholder.Placeholder", "The special character used as a user-defined placeholder.")]
    public char Placeholder { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether the character is optional and can be omitted.
    /// </summary>
    [C1Description("CustomPlaceholder.Optional", "Indicates whether the character is optional and can be omitted.")]
    [DefaultValue(false)]
    public bool Optional { get; set; }

    /// <summary>
    /// Gets or sets the <see cref="string"/> representation of the list of characters matching the placeholder (see also <see cref="Excluding"/>).
    /// </summary>
    [C1Description("CustomPlaceholder.LookupChars", "The string representation of the list of characters matching the placeholder (see also Excluding).")]
    public string LookupChars { get; set; }

    /// <summary>
    /// Gets or sets a value indicating whether string comparisons are case-sensitive.
    /// </summary>
    [C1Description("C1TextBox.CaseSensitive", "Indicates whether string comparisons are case-sensitive.")]
    [DefaultValue(false)]
    public bool CaseSensitive { get; set; }

    ///<summary>
    ///  Gets or sets a value indicating whether the <see cref="LookupChars"/> are interpreted as allowed or disallowed characters.
    ///</summary>
    [C1Description("CustomPlaceholder.Excluding", " Indicates whether the LookupChars are interpreted as allowed or disallowed characters.")]
    [DefaultValue(false)]
    public bool Excluding { get; set; }

    #endregion
  } // class CustomPlaceholder
} // namespace C1.Win.Input.Validation
