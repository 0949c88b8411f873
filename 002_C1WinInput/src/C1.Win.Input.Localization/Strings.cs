using System;
using System.Text;
using System.Resources;
using System.Globalization;
using System.ComponentModel;
using System.Reflection;

using C1.Win.Localization;

namespace C1.Win.Input.Localization
{
  //------------------------------------------------------------------------
  /// <summary>
  /// Localized resource strings accessor.
  /// </summary>
  public static class Strings
  {
    /// <summary>
    /// Held for the whole process, so whatever is assigned through ResourceManager is shared by
    /// every caller.
    /// </summary>
    private static ResourceManager s_ResourceManager;

    /// <summary>
    /// ResourceManager
    /// </summary>
    public static ResourceManager ResourceManager
    {
      get { return Strings.s_ResourceManager; }
      set { Strings.s_ResourceManager = value; }
    }

    /// <summary>
    /// UICulture
    /// </summary>
    public static CultureInfo UICulture
    {
      get
      {
        // Read fresh on each access, so it follows the calling thread's current UI culture and not
        // a value captured earlier.
        return CultureInfo.CurrentUICulture;
      }
    }


    /// <summary>
    /// Each getter passes itself, through MethodBase.GetCurrentMethod, to StringsManager together
    /// with English text. The getter's name follows the property name, so renaming a property
    /// changes what the lookup receives. Nothing is cached, so every read goes through
    /// StringsManager again.
    /// </summary>
    public static class MiscStrings
    {
      public static string StrEmptyPlaceholderName
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Empty");
        }
      } // Empty

      public static string StrFormatYesNo_Yes
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Yes");
        }
      } // Yes

      public static string StrFormatYesNo_No
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "No");
        }
      } // No

      public static string StrFormatOnOff_On
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "On");
        }
      } // On

      public static string StrFormatOnOff_Off
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Off");
        }
      } // Off

      public static string StrIncorrectFormat
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "???");
        }
      } // ???

      /// <summary>
      /// Gets a custom indexed string of the MiscStrings group.
      /// </summary>
      /// <remarks>Includes basename 'MiscStrings'</remarks>
      public static string GetString(string baseName, int index, string defaultValue)
      {
        // The key is built at run time, so the type is passed in place of a getter. For baseName
        // "Day" and index 3 the key is "MiscStrings.Day.3".
        return StringsManager.GetCustomString(typeof(MiscStrings), string.Format("MiscStrings.{0}.{1}", baseName, index), defaultValue);
      }
    }

    /// <summary>
    /// Follows the same pattern as MiscStrings: the property's getter drives the lookup and the
    /// literal is the English text.
    /// </summary>
    public static class Errors
    {
      /// <summary>
      /// "String not found in the ExactList."
      /// </summary>
      public static string ExactListError
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "String not found in the ExactList.");
        }
      }

      /// <summary>
      /// "Wildcard Error"
      /// </summary>
      public static string WildcardError
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Wildcard Error");
        }
      }

      /// <summary>
      /// "String does not match the specified Regular expression."
      /// </summary>
      public static string RegularExpressionError
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "String does not match the specified Regular expression.");
        }
      }

      /// <summary>
      /// "String rejected by validation before parsing."
      /// </summary>
      public static string PreValidationError
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "String rejected by validation before parsing.");
        }
      }

      /// <summary>
      /// "Null value is not allowed for this field."
      /// </summary>
      public static string DbNullNotAllowed
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Null value is not allowed for this field.");
        }
      }

      /// <summary>
      /// "The value is out of range or does not belong to the list of possible values."
      /// </summary>
      public static string ValuesIntervalsError
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The value is out of range or does not belong to the list of possible values.");
        }
      }

      /// <summary>
      /// "Entered value rejected by validation after parsing."
      /// </summary>
      public static string PostValidationError
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Entered value rejected by validation after parsing.");
        }
      }

      /// <summary>
      /// "The value is not allowed, excluded from range."
      /// </summary>
      public static string ForbiddenValue
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The value is not allowed, excluded from range.");
        }
      }

      /// <summary>
      /// "The entered string cannot be parsed."
      /// </summary>
      public static string ParsingError
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The entered string cannot be parsed.");
        }
      }

      /// <summary>
      /// ErrFormattingError
      /// Unable to format value: "{0}".
      /// </summary>
      public static string ErrFormattingError
      {
        get
        {
          // Has a {0} slot, so the result must go through string.Format with one argument. For the
          // value 12 the English text becomes: Unable to format value: "12".
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Unable to format value: \"{0}\".");
        }
      }
    }

    public static class ExceptionMessages
    {
      /// <summary>
      /// "The specified value was not found in the Items collection."
      /// </summary>
      public static string ValueNotFoundInItems
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The specified value was not found in the Items collection.");
        }
      }

      #region ** C1.Win.C1Input

      /// <summary>
      /// "The MaxLength property value cannot be less than 0."
      /// </summary>
      public static string MaxLengthCantBeLess0
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The MaxLength property value cannot be less than 0.");
        }
      }

      /// <summary>
      /// Value of '{0}' is not valid for 'MaxDropDownItems'. 'MaxDropDownItems' should be between 0 and 100.
      /// </summary>
      public static string WrongMaxDropDownItems
      {
        get
        {
          // The 0 to 100 range appears only in the text, and nothing here checks it. {0} is filled
          // with the rejected value.
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Value of '{0}' is not valid for 'MaxDropDownItems'. 'MaxDropDownItems' should be between 0 and 100.");
        }
      }

      /// <summary>
      ///  "Changing the item is not possible if the ItemsDataSource property is set."
      /// </summary>
      public static string CantChangeComboboxItem
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Changing the item is not possible if the ItemsDataSource property is set.");
        }
      }

      /// <summary>
      ///  "Changing the item collection is not possible if the ItemsDataSource property is set."
      /// </summary>
      public static string CantChangeComboboxItemsCollection
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Changing the item collection is not possible if the ItemsDataSource property is set.");
        }
      }

      /// <summary>
      ///  Nothing (null) cannot be converted to any type.
      /// </summary>
      public static string TryToConvertNull
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Nothing (null) cannot be converted to any type.");
        }
      }

      /// <summary>
      /// "TypeConverter not found for the type \"{0}\"."
      /// </summary>
      public static string NoTypeConverter
      {
        get
        {
          // {0} takes the type name. The backslash-quote escapes put literal quotes around it.
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "TypeConverter not found for the type \"{0}\".");
        }
      }

      /// <summary>
      /// "Parsing error: Value \"{0}\" cannot be converted\nto the destination type {1}\nusing format \"{2}\"."
      /// </summary>
      public static string ParsingFormatTypeError
      {
        get
        {
          // Takes three arguments: the value, the destination type and the format. The \n escapes
          // split the message over three lines.
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Parsing error: Value \"{0}\" cannot be converted\nto the destination type {1}\nusing format \"{2}\".");
        }
      }
      #endregion ** InputNumeric

      #region ** C1.Win.C1Input Mask
      /// <summary>
      ///  "PromptChar must be a printable character."
      /// </summary>
      public static string NonPrintablePromptChar
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "PromptChar must be a printable character.");
        }
      }
      /// <summary>
      /// "The content \"{0}\" is too long for the mask: \"{1}\"."
      /// </summary>
      public static string LongContentError
      {
        get
        {
          // {0} is the content and {1} the mask, and each ends up in quotes.
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The content \"{0}\" is too long for the mask: \"{1}\".");
        }
      }

      /// <summary>
      /// "Formats 'r' and 'R' are used with Single and Double types only."
      /// </summary>
      public static string InvalidRFormat
      {
        get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Formats 'r' and 'R' are used with Single and Double types only."); }
      }

      /// <summary>
      /// "Hexadecimal formats apply to integer numbers only."
      /// </summary>
      public static string InvalidXFormat
      {
        get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Hexadecimal formats apply to integer numbers only."); }
      }

      /// <summary>
      /// "Increment is DbNull."
      /// </summary>
      public static string DBNullArg
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Increment is DbNull.");
        }
      }

      /// <summary>
      /// ValidationError
      /// Error occurred: {0}
      /// </summary>
      public static string ValidationError
      {
        // Has one {0} slot, to be filled by string.Format.
        get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Error occurred: {0}"); }
      }
      #endregion

      #region ** 8.0

      /// <summary>
      /// There are duplicate placeholders in the collection.
      /// </summary>
      public static string DuplicatePlaceholder { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "There are duplicate placeholders in the collection."); } }

      /// <summary>
      /// Placeholders with empty PlaceHolder char are not allowed.
      /// </summary>
      public static string EmptyPlaceholder { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Placeholders with empty PlaceHolder char are not allowed."); } }

      /// <summary>
      /// The placeholder '{0}' is reserved as a special character.
      /// </summary>
      public static string ReservedPlaceholder { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The placeholder '{0}' is reserved as a special character."); } }

      /// <summary>
      /// Placeholders with empty LookupChars are not allowed.
      /// </summary>
      public static string LookupCharsWanted { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Placeholders with empty LookupChars are not allowed."); } }

      /// <summary>
      /// Item separator cannot be an empty string.
      /// </summary>
      public static string EmptyItemSeparator { get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Item separator cannot be an empty string."); } }

      /// <summary>
      /// ValidatonErrorCaption
      /// "Validation Error"
      /// </summary>
      public static string ValidatonErrorCaption
      {
        get
        {
          // The getter name, spelled exactly as ValidatonErrorCaption, is what reaches
          // StringsManager, so any rename changes the lookup.
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Validation Error");
        }
      }

      /// <summary>
      /// ValueOnErrorCaption
      /// "Data Type Conversion Error"
      /// </summary>
      public static string ValueOnErrorCaption
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Data Type Conversion Error");
        }
      }

      /// <summary>
      /// "Unable to convert ValueOnError to the destination type.\nErrorInfo.ValueOnError will be set to DbNull."
      /// </summary>
      public static string ValueOnErrorSetToDbNull
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Unable to convert ValueOnError to the destination type.\nErrorInfo.ValueOnError will be set to DbNull.");
        }
      }

      /// <summary>
      /// "\"{0}\" does not conform to the mask: \"{1}\"."
      /// </summary>
      public static string EditMaskError
      {
        get
        {
          // {0} is the text and {1} the mask. The literal quotes come from the \" escapes.
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "\"{0}\" does not conform to the mask: \"{1}\".");
        }
      }

      /// <summary>
      /// "Format is not valid: incorrect square brackets sequence in \"{0}\"."
      /// </summary>
      public static string RegexpMaskSquareBracketsError
      {
        get
        {
          // {0} takes the format string being checked.
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Format is not valid: incorrect square brackets sequence in \"{0}\".");
        }
      }
      /// <summary>
      /// "Format is not valid: incorrect figure brackets sequence in \"{0}\"."
      /// </summary>
      public static string RegexpMaskFigureBracketsError
      {
        get
        {
          // {0} takes the format string being checked, as in RegexpMaskSquareBracketsError.
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Format is not valid: incorrect figure brackets sequence in \"{0}\".");
        }
      }

      /// <summary>
      /// RegularExpressionError
      /// "String does not match the specified Regular expression."
      /// </summary>
      public static string RegularExpressionError
      {
        get
        {
          // Has the same English text as Errors.RegularExpressionError but is a separate getter in
          // another class. Editing one literal leaves the other unchanged.
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "String does not match the specified Regular expression.");
        }
      }

      /// <summary>
      /// NullParameter
      /// "Parameter should not be null."
      /// </summary>
      public static string NullParameter
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Parameter should not be null.");
        }
      }

      /// <summary>
      /// ExpectedSplitElementList
      /// "SplitElementList is expected for SplitItemsPanel."
      /// </summary>
      public static string ExpectedSplitElementList
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "SplitElementList is expected for SplitItemsPanel.");
        }
      }
      #endregion
    }
  }
}
