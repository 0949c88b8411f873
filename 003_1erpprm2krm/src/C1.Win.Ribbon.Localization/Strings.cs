namespace C1.Win.Ribbon.Localization
{
	/// <summary>
	/// <para>All constant strings need to be localized are put here. We use
	/// <see cref="StringsManager.GetString"/> and <see cref="StringsManager.GetCustomString"/>
	/// to retrieve a value from the resource, if no resource is found, we return the default value.</para>
	///
	/// <para>Please notice the <see cref="StringsManager.GetString"/> and <see cref="StringsManager.GetCustomString"/>
	/// don't support concatention of string. Use formatting style instead: string.Format("Value is: {0}", 100)</para>
	/// </summary>
	/// <example>
	/// <para>Using <see cref="StringsManager.GetString"/>:</para>
	///
	/// <para><![CDATA[// In Strings.cs, add:
	/// public static class ClassName
	/// {
	///     public static string StringName
	///     {
	///         get
	///         {
	///             return C1.Win.Localization.StringsManager.GetString("Value of the string");
	///         }
	///     }
	/// }
	/// 
	/// // Usage in code file:
	/// string str = Strings.ClassName.StringName;
	/// ]]></para>
	///
	/// <para>Using <see cref="StringsManager.GetCustomString"/>:</para>
	///
	/// <para><![CDATA[// In Strings.cs, add:
	/// public static class ClassName
	/// {
	///     // Hash table for default string values
	///     static Hashtable table;
	/// 
	///     // Initialize the hash table
	///     public static ClassName()
	///     {
	///         table = new Hashtable();
	///         table.Add("StringName", "Value of the string");
	/// 
	///         // Add more items...
	///     }
	/// 
	///     /*
	///      * Used by follwing properties.
	///      */
	///     private static string GetString(string item)
	///     {
	///         return C1.Win.Localization.StringsManager.GetCustomString(typeof(Strings), "ClassName." + item, (string)table[item], Strings.UICulture);
	///     }
	/// 
	///     /*
	///      * Method returns a property. Property name is same as item, so we can directly use following line to list all properties
	///      * 
	///      *   foreach(string item in table.Keys)
	///      *       Console.WriteLine(GetText(item)); // Notice the GetText is wrapped in a property below
	///      */
	///     private static string GetProperty(MethodBase method)
	///     {
	///         string item = method.Name.Substring(4); // Strip the get_-prefix
	///         return GetString(item);
	///     }
	/// 
	///     public static string StringName
	///     {
	///         get
	///         {
	///             return GetProperty(System.Reflection.MethodBase.GetCurrentMethod());
	///         }
	///     }
	///     // Add more properties...
	/// }
	/// 
	/// // Usage in code file:
	/// string str = Strings.ClassName.StringName;
	/// ]]></para>
	/// </example>
	public static class Strings
	{
		/// <summary>
		/// Resource manager used to search strings of different language file.
		/// </summary>
		private static System.Resources.ResourceManager _resourceManager;

		/// <summary>
		/// Gets or sets the resource manager used to search localized strings.
		/// </summary>
		public static System.Resources.ResourceManager ResourceManager
		{
			// The field stays null until something assigns it. Nothing else shown in this class
			// reads it.
			get { return _resourceManager; }
			// Stores the value as given, null included, with no check.
			set { _resourceManager = value; }
		}

		/// <summary>
		/// Return current UI culture, cultrue for localization. Used by <see cref="StringsManager"/>.
		/// </summary>
		public static System.Globalization.CultureInfo UICulture
		{
			// Read on every call, never cached here. CurrentUICulture belongs to the calling
			// thread, so a culture set on one thread does not affect lookups made on another. A
			// change takes effect at the next property read.
			get { return System.Globalization.CultureInfo.CurrentUICulture; }
		}

		/// <summary>
		/// strings of Calendar
		/// </summary>
		public static class Calendar
		{
			// Hash table for default string values
			static System.Collections.Hashtable _table;

			/// <summary>
			/// Initialize the hash table
			/// </summary>
			static Calendar()
			{
				// Runs once, before the first use of any member of Calendar, so _table is filled
				// before GetString reads it. Hashtable.Add throws on a duplicate key. A throw here
				// becomes a TypeInitializationException, and every Calendar string stays unusable
				// for the rest of the application domain. After this constructor the table is only
				// read.
				_table = new System.Collections.Hashtable();
				_table.Add("NextMonth", @"Next Month");
				_table.Add("NextYear", @"Next Year");
				_table.Add("PreviousMonth", @"Previous Month");
				_table.Add("PreviousYear", @"Previous Year");
				// The default keeps a {0} placeholder, so callers pass one argument to
				// string.Format. A translation must keep {0} and must not add a bare { or }, or
				// Format throws FormatException.
				_table.Add("Today", @"Today: {0}");
			}

			/*
			 * Used by follwing properties.
			 */
			private static string GetString(string item)
			{
				// The key is the nested class name plus the item, for example
				// "Calendar.NextMonth". Every group passes typeof(Strings), so this prefix is the
				// only thing that keeps items of different groups apart. Renaming the class
				// without changing the prefix changes every key this group looks up. For an item
				// missing from _table, the Hashtable indexer yields null, and that null is passed
				// on as the default.
				return C1.Win.Localization.StringsManager.GetCustomString(typeof(Strings), "Calendar." + item, (string)_table[item], Strings.UICulture);
			}

			/// <summary>
			/// Looks up a localized string similar to Next Month.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string NextMonth
			{
				// The literal must equal both the _table key and the property name. A misspelt
				// literal finds no entry, and the lookup then runs with a null default.
				get { return GetString("NextMonth"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Next Year.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string NextYear
			{
				get { return GetString("NextYear"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Previous Month.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string PreviousMonth
			{
				get { return GetString("PreviousMonth"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Previous Year.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string PreviousYear
			{
				get { return GetString("PreviousYear"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Today: {0}.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Today
			{
				// Returns the template, not finished text. The caller fills {0}.
				get { return GetString("Today"); }
			}
		}

		/// <summary>
		/// strings of MiscStrings
		/// </summary>
		public static class MiscStrings
		{
			/// <summary>
			/// Looks up a localized string similar to BackstageView LeftPaneItems Collection Editor.
			/// </summary>
			public static string BackstageViewLeftCE
			{
				// The getter itself (get_BackstageViewLeftCE) is passed instead of a literal key,
				// so the lookup is tied to this member's identity. Renaming the property changes
				// what StringsManager receives. The second argument is the text returned when no
				// resource matches, as stated in the class summary.
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "BackstageView LeftPaneItems Collection Editor"); }
			}
			/// <summary>
			/// Looks up a localized string similar to BackstageView LeftBottomPaneItems Collection Editor.
			/// </summary>
			public static string BackstageViewLeftBottomCE
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "BackstageView LeftBottomPaneItems Collection Editor"); }
			}
			/// <summary>
			/// Looks up a localized string similar to RibbonApplicationMenu BottomPaneItems Collection Editor.
			/// </summary>
			public static string AppMenuBottomCE
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonApplicationMenu BottomPaneItems Collection Editor"); }
			}
			/// <summary>
			/// Looks up a localized string similar to RibbonApplicationMenu LeftPaneItems Collection Editor.
			/// </summary>
			public static string AppMenuLeftCE
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonApplicationMenu LeftPaneItems Collection Editor"); }
			}
			/// <summary>
			/// Looks up a localized string similar to RibbonApplicationMenu RightPaneItems Collection Editor.
			/// </summary>
			public static string AppMenuRightCE
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonApplicationMenu RightPaneItems Collection Editor"); }
			}
			/// <summary>
			/// Looks up a localized string similar to RibbonComboBox Items Collection Editor.
			/// </summary>
			public static string ComboBoxItemsCE
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonComboBox Items Collection Editor"); }
			}
			/// <summary>
			/// Looks up a localized string similar to RibbonComboBox Menu Items Collection Editor.
			/// </summary>
			public static string ComboBoxMenuCE
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonComboBox Menu Items Collection Editor"); }
			}
			/// <summary>
			/// Looks up a localized string similar to RibbonConfigToolBar Items Collection Editor.
			/// </summary>
			public static string ConfigToolBarItemsCE
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonConfigToolBar Items Collection Editor"); }
			}
			/// <summary>
			/// Looks up a localized string similar to RibbonFontComboBox Menu Items Collection Editor.
			/// </summary>
			public static string FontComboBoxMenuCE
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonFontComboBox Menu Items Collection Editor"); }
			}
			/// <summary>
			/// Looks up a localized string similar to RibbonGallery Items Collection Editor.
			/// </summary>
			public static string GalleryItemsCE
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonGallery Items Collection Editor"); }
			}
			/// <summary>
			/// Looks up a localized string similar to RibbonGallery Menu Items Collection Editor.
			/// </summary>
			public static string GalleryMenuCE
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonGallery Menu Items Collection Editor"); }
			}
			/// <summary>
			/// Looks up a localized string similar to RibbonGroup Items Collection Editor.
			/// </summary>
			public static string GroupItemsCE
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonGroup Items Collection Editor"); }
			}
			/// <summary>
			/// Looks up a localized string similar to RibbonListItem Items Collection Editor.
			/// </summary>
			public static string ListItemItemsCE
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonListItem Items Collection Editor"); }
			}
			/// <summary>
			/// Looks up a localized string similar to RibbonMenu Items Collection Editor.
			/// </summary>
			public static string MenuItemsCE
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonMenu Items Collection Editor"); }
			}
			/// <summary>
			/// Looks up a localized string similar to RibbonSplitButton Items Collection Editor.
			/// </summary>
			public static string SplitButtonItemsCE
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonSplitButton Items Collection Editor"); }
			}
			/// <summary>
			/// Looks up a localized string similar to RibbonToggleGroup Items Collection Editor.
			/// </summary>
			public static string ToggleGroupItemsCE
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonToggleGroup Items Collection Editor"); }
			}
			/// <summary>
			/// Looks up a localized string similar to RibbonToolBar Items Collection Editor.
			/// </summary>
			public static string ToolBarItemsCE
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonToolBar Items Collection Editor"); }
			}
			/// <summary>
			/// Looks up a localized string similar to RibbonTopToolBar Items Collection Editor.
			/// </summary>
			public static string TopToolBarItemsCE
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonTopToolBar Items Collection Editor"); }
			}
			/// <summary>
			/// Looks up a localized string similar to RibbonBottomToolBar Items Collection Editor.
			/// </summary>
			public static string BottomToolBarItemsCE
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "RibbonBottomToolBar Items Collection Editor"); }
			}
			/// <summary>
			/// Looks up a localized string similar to '{0}' is not valid for '{1}'. It must be greater than or equal to {2}..
			/// </summary>
			public static string MustBeGreaterOrEqual
			{
				// The arguments are the rejected value, the property name and the bound. For
				// example, string.Format(MustBeGreaterOrEqual, -1, "Width", 0) gives "'-1' is not
				// valid for 'Width'. It must be greater than or equal to 0."
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "'{0}' is not valid for '{1}'. It must be greater than or equal to {2}."); }
			}
			/// <summary>
			/// Looks up a localized string similar to '{0}' is not valid for '{1}'. It must be less than or equal to {2}..
			/// </summary>
			public static string MustBeLessOrEqual
			{
				// Same argument order as MustBeGreaterOrEqual, with {2} now the upper bound.
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "'{0}' is not valid for '{1}'. It must be less than or equal to {2}."); }
			}
			/// <summary>
			/// Looks up a localized string similar to (default).
			/// </summary>
			public static string PaDefault
			{
				// The parentheses are part of the displayed text.
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "(default)"); }
			}
			/// <summary>
			/// Looks up a localized string similar to --- (separator) ---.
			/// </summary>
			public static string Separator
			{
				// The dashes and parentheses are part of the displayed text.
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "--- (separator) ---"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Button.
			/// </summary>
			public static string Button
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Button"); }
			}
			/// <summary>
			/// Looks up a localized string similar to C1StatusBar LeftPaneItems Collection Editor.
			/// </summary>
			public static string SbLeftPaneItemsCE
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "C1StatusBar LeftPaneItems Collection Editor"); }
			}
			/// <summary>
			/// Looks up a localized string similar to C1StatusBar RightPaneItems Collection Editor.
			/// </summary>
			public static string SbRightPaneItemsCE
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "C1StatusBar RightPaneItems Collection Editor"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Cannot find RibbonGalleryItem '{0}'..
			/// </summary>
			public static string GalleryItemNotFound
			{
				// {0} receives the name of the gallery item that was not found.
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Cannot find RibbonGalleryItem '{0}'."); }
			}
			/// <summary>
			/// Looks up a localized string similar to Cannot find RibbonItem '{0}'..
			/// </summary>
			public static string RibbonItemNotFound
			{
				// {0} receives the name of the ribbon item that was not found.
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Cannot find RibbonItem '{0}'."); }
			}
			/// <summary>
			/// Looks up a localized string similar to Check Box.
			/// </summary>
			public static string CheckBox
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Check Box"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Radio Button.
			/// </summary>
			public static string RadioButton
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Radio Button"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Combo Box.
			/// </summary>
			public static string ComboBox
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Combo Box"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Date Picker.
			/// </summary>
			public static string DatePicker
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Date Picker"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Gallery.
			/// </summary>
			public static string Gallery
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Gallery"); }
			}
			/// <summary>
			/// Looks up a localized string similar to All.
			/// </summary>
			public static string GalleryFilterAll
			{
				// The member name (GalleryFilterAll), not the default text "All", identifies this
				// string, so the two can differ freely.
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "All"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Gallery Item.
			/// </summary>
			public static string GalleryItem
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Gallery Item"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Group.
			/// </summary>
			public static string Group
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Group"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Group does not derive from 'RibbonGroup'..
			/// </summary>
			public static string GroupNotDeriveFromRibbonGroup
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Group does not derive from 'RibbonGroup'."); }
			}
			/// <summary>
			/// Looks up a localized string similar to Ribbon button does not derive from 'RibbonButton'..
			/// </summary>
			public static string ButtonNotDeriveFromRibbonButton
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Ribbon button does not derive from 'RibbonButton'."); }
			}
			/// <summary>
			/// Looks up a localized string similar to Label.
			/// </summary>
			public static string Label
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Label"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Menu.
			/// </summary>
			public static string Menu
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Menu"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Numeric Box.
			/// </summary>
			public static string NumericBox
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Numeric Box"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Split Button.
			/// </summary>
			public static string SplitButton
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Split Button"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Tab.
			/// </summary>
			public static string Tab
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Tab"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Tab does not derive from 'RibbonTab'..
			/// </summary>
			public static string TabNotDeriveFromRibbonTab
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Tab does not derive from 'RibbonTab'."); }
			}
			/// <summary>
			/// Looks up a localized string similar to Tab Group.
			/// </summary>
			public static string TabGroup
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Tab Group"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Text Box.
			/// </summary>
			public static string TextBox
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Text Box"); }
			}
			/// <summary>
			/// Looks up a localized string similar to The ApplicationMenu has already been assigned..
			/// </summary>
			public static string ApplicationMenuAlreadyAssigned
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The ApplicationMenu has already been assigned."); }
			}
			/// <summary>
			/// Looks up a localized string similar to The ConfigToolBar has already been assigned..
			/// </summary>
			public static string ConfigToolBarAlreadyAssigned
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The ConfigToolBar has already been assigned."); }
			}
			/// <summary>
			/// Looks up a localized string similar to The TopToolBar has already been assigned..
			/// </summary>
			public static string TopToolBarAlreadyAssigned
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The TopToolBar has already been assigned."); }
			}
			/// <summary>
			/// Looks up a localized string similar to The BottomToolBar has already been assigned..
			/// </summary>
			public static string BottomToolBarAlreadyAssigned
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The BottomToolBar has already been assigned."); }
			}
			/// <summary>
			/// Looks up a localized string similar to The QAT has already been assigned..
			/// </summary>
			public static string QatAlreadyAssigned
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The QAT has already been assigned."); }
			}
			/// <summary>
			/// Looks up a localized string similar to The value assigned to the {0} property must be positive..
			/// </summary>
			public static string ValueMustBePositive
			{
				// One placeholder, {0}, which receives the property name.
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The value assigned to the {0} property must be positive."); }
			}
			/// <summary>
			/// Looks up a localized string similar to The value of the RibbonComboBox.SelectedIndex property is out of range..
			/// </summary>
			public static string IndexOutOfRange
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "The value of the RibbonComboBox.SelectedIndex property is out of range."); }
			}
			/// <summary>
			/// Looks up a localized string similar to These keys cannot be used as a shortcut: {0}..
			/// </summary>
			public static string KeysNotShortcut
			{
				// {0} receives the rejected keys as the caller formats them.
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "These keys cannot be used as a shortcut: {0}."); }
			}
			/// <summary>
			/// Looks up a localized string similar to This collection can't contain items of the type:
			///{0}.
			/// </summary>
			public static string CollectionCantContainType
			{
				// This is a regular literal, not a verbatim one, so \n is a real line break
				// between the sentence and the type filled into {0}.
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "This collection can't contain items of the type:\n{0}."); }
			}
			/// <summary>
			/// Looks up a localized string similar to Time Picker.
			/// </summary>
			public static string TimePicker
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Time Picker"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Toggle Button.
			/// </summary>
			public static string ToggleButton
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Toggle Button"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Unknown Ribbon item type: '{0}' (case-sensitive...).
			/// </summary>
			public static string UnknownItemType
			{
				// The parenthesised text and the quotes around {0} are part of the message, so a
				// translation should keep the quotes.
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Unknown Ribbon item type: '{0}' (case-sensitive...)"); }
			}
		}

		/// <summary>
		/// strings of RibbonCustomization
		/// </summary>
		public static class RibbonCustomization
		{
			// Hash table for default string values
			static System.Collections.Hashtable _table;

			/// <summary>
			/// Initialize the hash table
			/// </summary>
			static RibbonCustomization()
			{
				// Same rules as the Calendar constructor. A duplicate key throws during type
				// initialization and leaves the whole group unusable.
				_table = new System.Collections.Hashtable();
				// In Windows Forms menu text, & marks the access key: here A is underlined and
				// selects the item. A translation should keep exactly one & before its chosen
				// letter. A literal ampersand must be written as &&.
				_table.Add("AddToQat", @"&Add to Quick Access Toolbar");
				_table.Add("CustomizeQat", @"Customize Quick Access Toolbar");
				// The & sits mid-word, so N is the access key here, not M.
				_table.Add("MinimizeRibbon", @"Mi&nimize the Ribbon");
				_table.Add("MoreControls", @"More Controls");
				_table.Add("RemoveFromQat", @"&Remove from Quick Access Toolbar");
				// "ShowAboveRibbon" and "ShowQatAboveRibbon" both put & before S.
				_table.Add("ShowAboveRibbon", @"&Show Above the Ribbon");
				_table.Add("ShowBelowRibbon", @"&Show Below the Ribbon");
				_table.Add("ShowQatAboveRibbon", @"&Show Quick Access Toolbar Above the Ribbon");
				_table.Add("ShowQatBelowRibbon", @"&Show Quick Access Toolbar Below the Ribbon");
			}

			/*
			 * Used by follwing properties.
			 */
			private static string GetString(string item)
			{
				// The prefix "RibbonCustomization." must match the class name. Several items here
				// share words with other groups, and only the prefix separates their keys.
				return C1.Win.Localization.StringsManager.GetCustomString(typeof(Strings), "RibbonCustomization." + item, (string)_table[item], Strings.UICulture);
			}

			/// <summary>
			/// Looks up a localized string similar to &amp;Add to Quick Access Toolbar.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string AddToQat
			{
				// Returns the text with its & intact, so the consumer decides how the access key
				// is shown.
				get { return GetString("AddToQat"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Customize Quick Access Toolbar.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string CustomizeQat
			{
				get { return GetString("CustomizeQat"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Mi&amp;nimize the Ribbon.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string MinimizeRibbon
			{
				get { return GetString("MinimizeRibbon"); }
			}
			/// <summary>
			/// Looks up a localized string similar to More Controls.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string MoreControls
			{
				get { return GetString("MoreControls"); }
			}
			/// <summary>
			/// Looks up a localized string similar to &amp;Remove from Quick Access Toolbar.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string RemoveFromQat
			{
				get { return GetString("RemoveFromQat"); }
			}
			/// <summary>
			/// Looks up a localized string similar to &amp;Show Above the Ribbon.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string ShowAboveRibbon
			{
				get { return GetString("ShowAboveRibbon"); }
			}
			/// <summary>
			/// Looks up a localized string similar to &amp;Show Below the Ribbon.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string ShowBelowRibbon
			{
				get { return GetString("ShowBelowRibbon"); }
			}
			/// <summary>
			/// Looks up a localized string similar to &amp;Show Quick Access Toolbar Above the Ribbon.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string ShowQatAboveRibbon
			{
				get { return GetString("ShowQatAboveRibbon"); }
			}
			/// <summary>
			/// Looks up a localized string similar to &amp;Show Quick Access Toolbar Below the Ribbon.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string ShowQatBelowRibbon
			{
				get { return GetString("ShowQatBelowRibbon"); }
			}
		}

		/// <summary>
		/// strings of WindowButtons
		/// </summary>
		public static class WindowButtons
		{
			// Hash table for default string values
			static System.Collections.Hashtable _table;

			/// <summary>
			/// Initialize the hash table
			/// </summary>
			static WindowButtons()
			{
				// Nine entries. Close and CloseWindow, Minimize and MinimizeWindow, and the three
				// Restore entries are distinct keys, each with its own default text.
				_table = new System.Collections.Hashtable();
				_table.Add("Close", @"Close");
				_table.Add("CloseWindow", @"Close Window");
				_table.Add("Help", @"Help");
				_table.Add("Maximize", @"Maximize");
				_table.Add("Minimize", @"Minimize");
				_table.Add("MinimizeWindow", @"Minimize Window");
				_table.Add("RestoreDown", @"Restore Down");
				_table.Add("RestoreUp", @"Restore Up");
				_table.Add("RestoreWindow", @"Restore Window");
			}

			/*
			 * Used by follwing properties.
			 */
			private static string GetString(string item)
			{
				// The prefix "WindowButtons." keeps, for example, "WindowButtons.Minimize" apart
				// from the key any other group would build for the same item name.
				return C1.Win.Localization.StringsManager.GetCustomString(typeof(Strings), "WindowButtons." + item, (string)_table[item], Strings.UICulture);
			}

			/// <summary>
			/// Looks up a localized string similar to Close.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Close
			{
				// The literal matches the WindowButtons table key "Close", not any other group's
				// key.
				get { return GetString("Close"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Close Window.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string CloseWindow
			{
				get { return GetString("CloseWindow"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Help.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Help
			{
				get { return GetString("Help"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Maximize.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Maximize
			{
				get { return GetString("Maximize"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Minimize.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Minimize
			{
				get { return GetString("Minimize"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Minimize Window.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string MinimizeWindow
			{
				get { return GetString("MinimizeWindow"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Restore Down.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string RestoreDown
			{
				get { return GetString("RestoreDown"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Restore Up.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string RestoreUp
			{
				get { return GetString("RestoreUp"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Restore Window.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string RestoreWindow
			{
				get { return GetString("RestoreWindow"); }
			}
		}

		/// <summary>
		/// strings of ColorPickerStrings
		/// </summary>
		public static class ColorPickerStrings
		{
			// Hash table for default string values
			static System.Collections.Hashtable _table;

			/// <summary>
			/// Initialize the hash table
			/// </summary>
			static ColorPickerStrings()
			{
				// Eleven entries, four of them format templates with placeholders. Duplicates
				// throw during type initialization.
				_table = new System.Collections.Hashtable();
				_table.Add("Automatic", @"Automatic");
				// Differs from Automatic only by the & before A. The plain entry carries no access
				// key, so the two must stay separate entries when translated.
				_table.Add("AutomaticWithHotkey", @"&Automatic");
				// The arguments are name, then description. For example, ("Olive Green", "Accent
				// 3") gives "Olive Green, Accent 3".
				_table.Add("ColorWithDescription", @"{0}, {1}");
				// The % is plain text to string.Format; only {0} and {1} are replaced. For
				// example, string.Format(DarkerColor, "Green", 25) gives "Green, Darker 25%",
				// matching the attribute's description.
				_table.Add("DarkerColor", @"{0}, Darker {1}%");
				// The arguments are name, description and percent, in that order. For example,
				// ("Teal", "Background 2", 50) gives "Teal, Background 2, Darker 50%". A
				// translation may reorder the placeholders but must keep all three.
				_table.Add("DarkerColorWithDescription", @"{0}, {1}, Darker {2}%");
				// Same shape as DarkerColor. For example, ("Blue-Gray", 80) gives "Blue-Gray,
				// Lighter 80%".
				_table.Add("LighterColor", @"{0}, Lighter {1}%");
				// Same argument order as DarkerColorWithDescription. For example, ("Periwinkle",
				// "Accent 5", 60) gives "Periwinkle, Accent 5, Lighter 60%".
				_table.Add("LighterColorWithDescription", @"{0}, {1}, Lighter {2}%");
				_table.Add("MoreColors", @"More Colors");
				// Besides the access key, this default ends with "...", which MoreColors does not
				// have.
				_table.Add("MoreColorsWithHotkey", @"&More Colors...");
				_table.Add("StandardColors", @"Standard Colors");
				_table.Add("ThemeColors", @"Theme Colors");
			}

			/*
			 * Used by follwing properties.
			 */
			private static string GetString(string item)
			{
				// The prefix "ColorPickerStrings." must match the class name for keys to stay as
				// built.
				return C1.Win.Localization.StringsManager.GetCustomString(typeof(Strings), "ColorPickerStrings." + item, (string)_table[item], Strings.UICulture);
			}

			/// <summary>
			/// Looks up a localized string similar to Automatic.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Automatic
			{
				// Plain text with no access key, unlike AutomaticWithHotkey.
				get { return GetString("Automatic"); }
			}
			/// <summary>
			/// Looks up a localized string similar to &amp;Automatic.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string AutomaticWithHotkey
			{
				// Returns text containing &, so it is meant for a control that interprets the
				// access-key marker.
				get { return GetString("AutomaticWithHotkey"); }
			}
			/// <summary>
			/// Looks up a localized string similar to {0}, {1}.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions(StringsType = typeof(Strings), Key = "ColorWithDescription", Description = "template for phrases such as \"Olive Green, Accent 3\"")]
			public static string ColorWithDescription
			{
				// Key in the attribute names the same entry as the _table key and the literal
				// below. When one of the three is renamed, the other two must be renamed with it.
				get { return GetString("ColorWithDescription"); }
			}
			/// <summary>
			/// Looks up a localized string similar to {0}, Darker {1}%.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions(StringsType = typeof(Strings), Key = "DarkerColor", Description = "template for phrases such as \"Green, Darker 25%\"")]
			public static string DarkerColor
			{
				// Returns the template. The caller supplies the name and the percentage.
				get { return GetString("DarkerColor"); }
			}
			/// <summary>
			/// Looks up a localized string similar to {0}, {1}, Darker {2}%.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions(StringsType = typeof(Strings), Key = "DarkerColorWithDescription", Description = "template for phrases such as \"Teal, Background 2, Darker 50%\"")]
			public static string DarkerColorWithDescription
			{
				// Returns the template. The caller supplies the name, the description and the
				// percentage.
				get { return GetString("DarkerColorWithDescription"); }
			}
			/// <summary>
			/// Looks up a localized string similar to {0}, Lighter {1}%.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions(StringsType = typeof(Strings), Key = "LighterColor", Description = "template for phrases such as \"Blue-Gray, Lighter 80%\"")]
			public static string LighterColor
			{
				get { return GetString("LighterColor"); }
			}
			/// <summary>
			/// Looks up a localized string similar to {0}, {1}, Lighter {2}%.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions(StringsType = typeof(Strings), Key = "LighterColorWithDescription", Description = "template for phrases such as \"Periwinkle, Accent 5, Lighter 60%\"")]
			public static string LighterColorWithDescription
			{
				get { return GetString("LighterColorWithDescription"); }
			}
			/// <summary>
			/// Looks up a localized string similar to More Colors.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string MoreColors
			{
				get { return GetString("MoreColors"); }
			}
			/// <summary>
			/// Looks up a localized string similar to &amp;More Colors....
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string MoreColorsWithHotkey
			{
				get { return GetString("MoreColorsWithHotkey"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Standard Colors.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string StandardColors
			{
				get { return GetString("StandardColors"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Theme Colors.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string ThemeColors
			{
				get { return GetString("ThemeColors"); }
			}
		}

		/// <summary>
		/// strings of Colors
		/// </summary>
		public static class Colors
		{
			// Hash table for default string values
			static System.Collections.Hashtable _table;

			/// <summary>
			/// Initialize the hash table
			/// </summary>
			static Colors()
			{
				// Forty entries in total. A duplicate among them throws during type initialization
				// and makes every color name unavailable.
				_table = new System.Collections.Hashtable();
				// The default Hashtable comparer is case-sensitive, so "BlueGray" is found and
				// "Bluegray" is not. Keys carry no spaces or dashes so they can match the property
				// names below, while the values may contain both, as in "Blue-Gray".
				_table.Add("Aqua", @"Aqua");
				_table.Add("Black", @"Black");
				_table.Add("Blue", @"Blue");
				_table.Add("BlueGray", @"Blue-Gray");
				_table.Add("BrightGreen", @"Bright Green");
				_table.Add("Brown", @"Brown");
				_table.Add("DarkBlue", @"Dark Blue");
				_table.Add("DarkGreen", @"Dark Green");
				_table.Add("DarkPurple", @"Dark Purple");
				_table.Add("DarkRed", @"Dark Red");
				_table.Add("DarkTeal", @"Dark Teal");
				_table.Add("DarkYellow", @"Dark Yellow");
				_table.Add("Gold", @"Gold");
				// The % here is part of the display name. It is plain text to string.Format,
				// including when the name is passed as an argument into a template such as
				// DarkerColor.
				_table.Add("Gray25", @"Gray-25%");
				_table.Add("Gray50", @"Gray-50%");
				_table.Add("Gray80", @"Gray-80%");
				_table.Add("Green", @"Green");
				_table.Add("IceBlue", @"Ice Blue");
				_table.Add("Indigo", @"Indigo");
				_table.Add("Lavender", @"Lavender");
				_table.Add("LightBlue", @"Light Blue");
				_table.Add("LightGreen", @"Light Green");
				_table.Add("LightTurquoise", @"Light Turquoise");
				_table.Add("LightYellow", @"Light Yellow");
				_table.Add("Lime", @"Lime");
				_table.Add("OliveGreen", @"Olive Green");
				_table.Add("Orange", @"Orange");
				_table.Add("Periwinkle", @"Periwinkle");
				_table.Add("Pink", @"Pink");
				_table.Add("Plum", @"Plum");
				_table.Add("Purple", @"Purple");
				_table.Add("Red", @"Red");
				_table.Add("Rose", @"Rose");
				_table.Add("SkyBlue", @"Sky Blue");
				_table.Add("Tan", @"Tan");
				_table.Add("Teal", @"Teal");
				_table.Add("Turquoise", @"Turquoise");
				_table.Add("Violet", @"Violet");
				_table.Add("White", @"White");
				_table.Add("Yellow", @"Yellow");
			}

			/*
			 * Used by follwing properties.
			 */
			private static string GetString(string item)
			{
				// The prefix "Colors." must match the class name, and item must be one of the keys
				// added above. Otherwise the default passed on is null.
				return C1.Win.Localization.StringsManager.GetCustomString(typeof(Strings), "Colors." + item, (string)_table[item], Strings.UICulture);
			}

			/// <summary>
			/// Looks up a localized string similar to Aqua.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Aqua
			{
				// Name, key and literal all agree. The same holds for every color below and must
				// stay so when entries are added.
				get { return GetString("Aqua"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Black.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Black
			{
				get { return GetString("Black"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Blue.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Blue
			{
				get { return GetString("Blue"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Blue-Gray.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string BlueGray
			{
				get { return GetString("BlueGray"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Bright Green.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string BrightGreen
			{
				get { return GetString("BrightGreen"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Brown.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Brown
			{
				get { return GetString("Brown"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Dark Blue.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string DarkBlue
			{
				get { return GetString("DarkBlue"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Dark Green.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string DarkGreen
			{
				get { return GetString("DarkGreen"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Dark Purple.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string DarkPurple
			{
				get { return GetString("DarkPurple"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Dark Red.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string DarkRed
			{
				get { return GetString("DarkRed"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Dark Teal.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string DarkTeal
			{
				get { return GetString("DarkTeal"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Dark Yellow.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string DarkYellow
			{
				get { return GetString("DarkYellow"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Gold.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Gold
			{
				get { return GetString("Gold"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Gray-25%.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Gray25
			{
				get { return GetString("Gray25"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Gray-50%.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Gray50
			{
				get { return GetString("Gray50"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Gray-80%.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Gray80
			{
				get { return GetString("Gray80"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Green.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Green
			{
				get { return GetString("Green"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Ice Blue.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string IceBlue
			{
				get { return GetString("IceBlue"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Indigo.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Indigo
			{
				get { return GetString("Indigo"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Lavender.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Lavender
			{
				get { return GetString("Lavender"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Light Blue.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string LightBlue
			{
				get { return GetString("LightBlue"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Light Green.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string LightGreen
			{
				get { return GetString("LightGreen"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Light Turquoise.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string LightTurquoise
			{
				get { return GetString("LightTurquoise"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Light Yellow.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string LightYellow
			{
				get { return GetString("LightYellow"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Lime.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Lime
			{
				get { return GetString("Lime"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Olive Green.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string OliveGreen
			{
				get { return GetString("OliveGreen"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Orange.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Orange
			{
				get { return GetString("Orange"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Periwinkle.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Periwinkle
			{
				get { return GetString("Periwinkle"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Pink.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Pink
			{
				get { return GetString("Pink"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Plum.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Plum
			{
				get { return GetString("Plum"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Purple.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Purple
			{
				get { return GetString("Purple"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Red.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Red
			{
				get { return GetString("Red"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Rose.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Rose
			{
				get { return GetString("Rose"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Sky Blue.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string SkyBlue
			{
				get { return GetString("SkyBlue"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Tan.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Tan
			{
				get { return GetString("Tan"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Teal.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Teal
			{
				get { return GetString("Teal"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Turquoise.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Turquoise
			{
				get { return GetString("Turquoise"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Violet.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Violet
			{
				get { return GetString("Violet"); }
			}
			/// <summary>
			/// Looks up a localized string similar to White.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string White
			{
				get { return GetString("White"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Yellow.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Yellow
			{
				get { return GetString("Yellow"); }
			}
		}

		/// <summary>
		/// strings of Palettes
		/// </summary>
		public static class Palettes
		{
			/// <summary>
			/// Looks up a localized string similar to Office.
			/// </summary>
			public static string Office
			{
				// Like MiscStrings, this group has no _table. Each default is the literal in the
				// getter, and the key comes from the getter passed in. None of these members
				// carries EndUserLocalizeOptions, unlike the table-backed groups.
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Office"); }
			}
			/// <summary>
			/// Looks up a localized string similar to GrayScale.
			/// </summary>
			public static string GrayScale
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "GrayScale"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Apex.
			/// </summary>
			public static string Apex
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Apex"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Aspect.
			/// </summary>
			public static string Aspect
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Aspect"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Civic.
			/// </summary>
			public static string Civic
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Civic"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Concourse.
			/// </summary>
			public static string Concourse
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Concourse"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Equity.
			/// </summary>
			public static string Equity
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Equity"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Flow.
			/// </summary>
			public static string Flow
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Flow"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Foundry.
			/// </summary>
			public static string Foundry
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Foundry"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Median.
			/// </summary>
			public static string Median
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Median"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Metro.
			/// </summary>
			public static string Metro
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Metro"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Module.
			/// </summary>
			public static string Module
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Module"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Opulent.
			/// </summary>
			public static string Opulent
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Opulent"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Oriel.
			/// </summary>
			public static string Oriel
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Oriel"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Origin.
			/// </summary>
			public static string Origin
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Origin"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Paper.
			/// </summary>
			public static string Paper
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Paper"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Solstice.
			/// </summary>
			public static string Solstice
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Solstice"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Technic.
			/// </summary>
			public static string Technic
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Technic"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Trek.
			/// </summary>
			public static string Trek
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Trek"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Urban.
			/// </summary>
			public static string Urban
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Urban"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Verve.
			/// </summary>
			public static string Verve
			{
				get { return C1.Win.Localization.StringsManager.GetString(System.Reflection.MethodBase.GetCurrentMethod(), "Verve"); }
			}
		}

		/// <summary>
		/// strings of OfficeColorDescriptions
		/// </summary>
		public static class OfficeColorDescriptions
		{
			// Hash table for default string values
			static System.Collections.Hashtable _table;

			/// <summary>
			/// Initialize the hash table
			/// </summary>
			static OfficeColorDescriptions()
			{
				// Ten entries. The numbered keys (Accent1, Background2, Text1 and so on) have
				// spaced display text ("Accent 1").
				_table = new System.Collections.Hashtable();
				_table.Add("Accent1", @"Accent 1");
				_table.Add("Accent2", @"Accent 2");
				_table.Add("Accent3", @"Accent 3");
				_table.Add("Accent4", @"Accent 4");
				_table.Add("Accent5", @"Accent 5");
				_table.Add("Accent6", @"Accent 6");
				_table.Add("Background1", @"Background 1");
				_table.Add("Background2", @"Background 2");
				_table.Add("Text1", @"Text 1");
				_table.Add("Text2", @"Text 2");
			}

			/*
			 * Used by follwing properties.
			 */
			private static string GetString(string item)
			{
				// The prefix "OfficeColorDescriptions." must match the class name for keys to stay
				// as built.
				return C1.Win.Localization.StringsManager.GetCustomString(typeof(Strings), "OfficeColorDescriptions." + item, (string)_table[item], Strings.UICulture);
			}

			/// <summary>
			/// Looks up a localized string similar to Accent 1.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Accent1
			{
				get { return GetString("Accent1"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Accent 2.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Accent2
			{
				get { return GetString("Accent2"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Accent 3.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Accent3
			{
				get { return GetString("Accent3"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Accent 4.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Accent4
			{
				get { return GetString("Accent4"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Accent 5.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Accent5
			{
				get { return GetString("Accent5"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Accent 6.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Accent6
			{
				get { return GetString("Accent6"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Background 1.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Background1
			{
				get { return GetString("Background1"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Background 2.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Background2
			{
				get { return GetString("Background2"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Text 1.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Text1
			{
				get { return GetString("Text1"); }
			}
			/// <summary>
			/// Looks up a localized string similar to Text 2.
			/// </summary>
			[C1.Win.Localization.EndUserLocalizeOptions()]
			public static string Text2
			{
				get { return GetString("Text2"); }
			}
		}
	}

}
