using System;
using System.Text;
using System.Resources;
using System.Globalization;
using System.ComponentModel;
using System.Reflection;

using C1.Win.Localization;

namespace C1.Win.Input.Localization
{
  /// <summary>
  /// Ties every description to DesignStrings as its resource owner, passing the key and the English
  /// description on together.
  /// </summary>
  [AttributeUsage(AttributeTargets.All)]
  internal class C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
  {
    public C1DescriptionAttribute(string key, string description)
      : base(typeof(DesignStrings), key, description)
    {
    }
  }

  [AttributeUsage(AttributeTargets.All)]
  internal class C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
  {
    /// <summary>
    /// With no key, only the category name itself is passed on to the base.
    /// </summary>
    public C1CategoryAttribute(string categoryName) : base(typeof(DesignStrings), categoryName) { }

    public C1CategoryAttribute(string key, string categoryName) : base(typeof(DesignStrings), key, categoryName) { }
  }

  //------------------------------------------------------------------------
  /// <summary>
  /// Localized resource strings accessor.
  /// </summary>
  /// <example>
  /// <code>
  /// // access a string
  /// MessageBox.Show(DesignStrings.Action.EditItems, DesignStrings.GenericCollectionEditor.Warning);
  /// </code>
  /// </example>
  public static class DesignStrings
  {
    private static ResourceManager _resourceManager;

    static private System.Globalization.CultureInfo _uiCulture;

    /// <summary>
    /// <para>Resource Manager. </para>
    /// </summary>
    public static ResourceManager ResourceManager
    {
      get { return _resourceManager; }
      set { _resourceManager = value; }
    }

    /// <summary>
    /// <para>Currently used UI culture info. </para>
    /// </summary>
    public static CultureInfo UICulture
    {
      get
      {
        // Filled from CultureInfo.CurrentUICulture on first read and never refreshed; with no
        // setter, a later change of the thread's UI culture is not seen here.
        if (_uiCulture == null)
        {
          _uiCulture = CultureInfo.CurrentUICulture;
        }
        return _uiCulture;
      }
    }

    public static class Action
    {
      /// <summary>
      /// "Edit Items"
      /// </summary>
      public static string EditItems
      {
        get
        {
          // Each getter passes its own MethodBase instead of a string key, so the property name
          // and the nested class holding it identify the string; renaming either changes that
          // identity.
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Edit Items");
        }
      }
    }

    public static class CustomPlaceholder
    {
      /// <summary>
      /// "'{0}'  Special Character"
      /// </summary>
      public static string CustomPlaceholderCaption
      {
        get
        {
          // Callers must format this with one argument for {0}; the double space is part of the
          // text.
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "'{0}'  Special Character");
        }
      }

      /// <summary>
      /// "Empty"
      /// </summary>
      public static string EmptyPlaceholderName
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Empty");
        }
      }

      /// <summary>
      /// "Temporary"
      /// </summary>
      public static string TemporaryLookupChars
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Temporary");
        }
      }
    }

    public static class GenericCollectionEditor
    {
      /// <summary>
      /// "&Alphabetic"
      /// </summary>
      public static string Alphabetic
      {
        get
        {
          // The ampersand marks the next letter as the WinForms mnemonic access key, so
          // translations should keep one.
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "&Alphabetic");
        }
      }

      /// <summary>
      /// "&Categorized"
      /// </summary>
      public static string Categorized
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "&Categorized");
        }
      }

      /// <summary>
      /// "{0} Collection Editor"
      /// </summary>
      public static string CollectionEditorFormat
      {
        get
        {
          // Callers must format this with one argument for {0}, the edited item type name.
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "{0} Collection Editor");
        }
      }

      /// <summary>
      /// "&Description"
      /// </summary>
      public static string Description
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "&Description");
        }
      }

      /// <summary>
      /// "Duplicated {0} is detected in the collection."
      /// </summary>
      public static string DuplicationDetected
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Duplicated {0} is detected in the collection.");
        }
      }

      /// <summary>
      /// "Move the selected item down"
      /// </summary>
      public static string MoveItemDown
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Move the selected item down");
        }
      }

      /// <summary>
      /// "Move the selected item up"
      /// </summary>
      public static string MoveItemUp
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Move the selected item up");
        }
      }

      /// <summary>
      /// "&Reset"
      /// </summary>
      public static string Reset
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "&Reset");
        }
      }

      /// <summary>
      /// "Warning"
      /// </summary>
      public static string Warning
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Warning");
        }
      }

      /// <summary>
      /// "Help"
      /// </summary>
      public static string Help
      {
        get
        {
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Help");
        }
      }

      /// <summary>
      /// "The CustomPlaceHolder collection cannot contain elements with the same Placeholder value.\nThe \"Add\" button is disabled while there is an item with '_' Placeholder or duplicate Placeholder values in the collection."
      /// </summary>
      public static string CustomPlaceholderAddingBlocked
      {
        get
        {
          // The \n breaks the message into two lines and the escaped quotes keep "Add" quoted in
          // the shown text.
          return StringsManager.GetString(MethodBase.GetCurrentMethod(), "The CustomPlaceHolder collection cannot contain elements with the same Placeholder value.\nThe \"Add\" button is disabled while there is an item with '_' Placeholder or duplicate Placeholder values in the collection.");
        }
      }
    }
  }
}
