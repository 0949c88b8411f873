/*
 * Builds and holds the layout and paint styles for an IRibbonControl, with one array of
 * C1.Framework.Style per enum of style keys. The constructor sizes only the arrays the parent's
 * kind needs. A C1Ribbon parent gets form-area, ribbon, application-menu, backstage, QAT and group
 * arrays; any other parent gets the status-bar array; both get the common, element, combo,
 * drop-down, gallery, calendar and menu arrays. CreateStyles must run before the typed indexers
 * are read: it pulls fonts, flags, colors, brushes and constants from the parent's current
 * RibbonStyle, converts pixel sizes through the parent, and stores each Style through an indexer
 * that stamps the key's enum name onto it.
 */
#pragma warning disable 1591

using System;
using System.ComponentModel;
using System.Drawing;
using C1.Framework;


namespace C1.Win.Ribbon
{
	/// <summary>
	/// Hidden from IntelliSense. The class is a lookup table keyed by many enum types, and each
	/// enum has its own overloaded indexer, so a call site such as this[XMenuStyles.MenuItem] picks
	/// its array from the argument's type alone. Slots stay null until CreateStyles assigns them.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class XStyleSet
	{
		/// <summary>
		/// Names of every key of each enum, read once per type load. Enum.GetNames returns them
		/// ordered by underlying value, so entry i matches the key whose value is i only when the
		/// enum's values run 0, 1, 2 and so on with no gaps. The indexers rely on that to name a
		/// style and to size the arrays.
		/// </summary>
		private static string[] FormAreaStyles = Enum.GetNames(typeof(XFormAreaStyles));
		private static string[] RibbonStyles = Enum.GetNames(typeof(XRibbonStyles));
		private static string[] AppMenuStyles = Enum.GetNames(typeof(XAppMenuStyles));
		private static string[] BackStageViewStyles = Enum.GetNames(typeof(XBackStageViewStyles));
		private static string[] QatStyles = Enum.GetNames(typeof(XQatStyles));
		private static string[] GroupStyles = Enum.GetNames(typeof(XGroupStyles));
		private static string[] StatusBarStyles = Enum.GetNames(typeof(XStatusBarStyles));
		private static string[] CommonStyles = Enum.GetNames(typeof(XCommonStyles));
		private static string[] ElementStyles = Enum.GetNames(typeof(XElementStyles));
		private static string[] ComboEditStyles = Enum.GetNames(typeof(XComboEditStyles));
		private static string[] DropDownStyles = Enum.GetNames(typeof(XDropDownStyles));
		private static string[] GalleryStyles = Enum.GetNames(typeof(XGalleryStyles));
		private static string[] CalendarStyles = Enum.GetNames(typeof(XCalendarStyles));
		private static string[] MenuStyles = Enum.GetNames(typeof(XMenuStyles));

		/// <summary>
		/// Row heights in device pixels, each set by CreateStyles to the height of one style font
		/// plus two logical pixels converted for the parent. They stay zero until CreateStyles has
		/// run.
		/// </summary>
		internal int TextRowHeight;
		internal int GroupTextRowHeight;
		internal int MenuBoldRowHeight;
		internal int MenuHeaderRowHeight;

		/// <summary>
		/// The font-sample font resolved against the parent's Font, with its point size cached
		/// beside it; both are replaced on each CreateStyles call.
		/// </summary>
		internal Font SampleFont;
		internal float SampleFontSize;
		/// <summary>
		/// Starts as the style's SimplifiedContentAreaHeight constant in device pixels. For a
		/// C1Ribbon parent, CreateStyles then subtracts the vertical padding of the TabPagesArea
		/// and TabContentArea styles. For other parents it keeps the converted constant.
		/// </summary>
		internal int ContentAreaHeight;

		/// <summary>
		/// The control whose RibbonStyle, Font and unit conversions drive every value built here.
		/// It is also passed out unchanged through RibbonControl.
		/// </summary>
		private IRibbonControl _parent;
		/// <summary>
		/// The RibbonStyle read by the last CreateStyles call, exposed as CurrentRibbonStyle; null
		/// before the first call.
		/// </summary>
		private RibbonStyle _ribbonStyle;
		/// <summary>
		/// One array per key enum, indexed by the key's integer value. Arrays the constructor does
		/// not allocate for the parent's kind stay null, and any indexer touching them throws
		/// NullReferenceException.
		/// </summary>
		private C1.Framework.Style[] _formAreaStyles;
		private C1.Framework.Style[] _ribbonStyles;
		private C1.Framework.Style[] _appMenuStyles;
		private C1.Framework.Style[] _backstageViewStyles;
		private C1.Framework.Style[] _qatStyles;
		private C1.Framework.Style[] _groupStyles;
		private C1.Framework.Style[] _statusBarStyles;
		private C1.Framework.Style[] _commonStyles;
		private C1.Framework.Style[] _elementStyles;
		private C1.Framework.Style[] _comboEditStyles;
		private C1.Framework.Style[] _dropDownStyles;
		private C1.Framework.Style[] _galleryStyles;
		private C1.Framework.Style[] _calendarStyles;
		private C1.Framework.Style[] _menuStyles;

		/// <summary>
		/// Allocates arrays but creates no styles, so every slot is null until CreateStyles runs.
		/// The type test on the parent decides once, for the life of this object, which key
		/// families can be used.
		/// </summary>
		internal XStyleSet(IRibbonControl parent)
		{
			_parent = parent;

			// Form Area
			if (parent is C1Ribbon)
			{
				// Form-area keys only exist for a full ribbon; for other parents this array stays
				// null.
				_formAreaStyles = new C1.Framework.Style[FormAreaStyles.Length];
			}

			// Ribbon area
			if (parent is C1Ribbon)
			{
				// Ribbon-only families: ribbon body, application menu, backstage view, QAT and
				// groups. Each array gets as many slots as its enum has names.
				_ribbonStyles = new C1.Framework.Style[RibbonStyles.Length];
				_appMenuStyles = new C1.Framework.Style[AppMenuStyles.Length];
				_backstageViewStyles = new C1.Framework.Style[AppMenuStyles.Length];
				_qatStyles = new C1.Framework.Style[QatStyles.Length];
				_groupStyles = new C1.Framework.Style[GroupStyles.Length];
			}
			else
			{
				// Non-ribbon parents get the status-bar family instead. The ribbon-only arrays
				// stay null, so reading, for example, an XQatStyles key here throws.
				_statusBarStyles = new C1.Framework.Style[StatusBarStyles.Length];
			}

			// Common
			_commonStyles = new C1.Framework.Style[CommonStyles.Length];

			// Elements
			_elementStyles = new C1.Framework.Style[ElementStyles.Length];

			// ComboBox
			_comboEditStyles = new C1.Framework.Style[ComboEditStyles.Length];

			// DropDown, ComboBox pane
			_dropDownStyles = new C1.Framework.Style[DropDownStyles.Length];

			// Gallery
			_galleryStyles = new C1.Framework.Style[GalleryStyles.Length];

			//Calendar
			_calendarStyles = new C1.Framework.Style[CalendarStyles.Length];

			//Menus
			_menuStyles = new C1.Framework.Style[MenuStyles.Length];
		}


		/// <summary>
		/// All overloads share the metadata name "Items", which C# requires of every indexer in one
		/// type. The getter casts the key to int and reads the array directly: a key outside
		/// 0..length-1 throws IndexOutOfRangeException, and a key not yet set returns null.
		/// </summary>
		[System.Runtime.CompilerServices.IndexerName("Items")]
		internal C1.Framework.Style this[XFormAreaStyles styleElement]
		{
			get
			{
				return _formAreaStyles[(int)styleElement];
			}
			// Names the style before storing it. Because value.Name is written first, a null value
			// throws NullReferenceException and leaves the slot unchanged. The name comes from
			// FormAreaStyles at the same index, so it equals the key's enum name when the enum is
			// gap-free from zero.
			set
			{
				int intId = (int)styleElement;
				value.Name = FormAreaStyles[intId];
				_formAreaStyles[intId] = value;
			}
		}

		[System.Runtime.CompilerServices.IndexerName("Items")]
		internal C1.Framework.Style this[XRibbonStyles styleElement]
		{
			get
			{
				// Throws NullReferenceException when the parent is not a C1Ribbon, because the
				// constructor never allocated _ribbonStyles for that case.
				return _ribbonStyles[(int)styleElement];
			}
			set
			{
				// Same pattern as every setter here: cast the key once, stamp the matching enum
				// name, then store. Storing replaces the previous Style in the slot outright;
				// nothing is merged.
				int intId = (int)styleElement;
				value.Name = RibbonStyles[intId];
				_ribbonStyles[intId] = value;
			}
		}

		[System.Runtime.CompilerServices.IndexerName("Items")]
		internal C1.Framework.Style this[XAppMenuStyles styleElement]
		{
			get
			{
				return _appMenuStyles[(int)styleElement];
			}
			set
			{
				int intId = (int)styleElement;
				value.Name = AppMenuStyles[intId];
				_appMenuStyles[intId] = value;
			}
		}

		[System.Runtime.CompilerServices.IndexerName("Items")]
		internal C1.Framework.Style this[XBackStageViewStyles styleElement]
		{
			get
			{
				// Reads the backstage array, which, like the other ribbon-only families, exists
				// only for a C1Ribbon parent.
				return _backstageViewStyles[(int)styleElement];
			}
			set
			{
				int intId = (int)styleElement;
				value.Name = BackStageViewStyles[intId];
				_backstageViewStyles[intId] = value;
			}
		}

		[System.Runtime.CompilerServices.IndexerName("Items")]
		internal C1.Framework.Style this[XQatStyles styleElement]
		{
			get
			{
				// QAT keys, including the icon and bitmap keys that CreateStyles fills by cloning
				// QatButtonImage.
				return _qatStyles[(int)styleElement];
			}
			set
			{
				int intId = (int)styleElement;
				value.Name = QatStyles[intId];
				_qatStyles[intId] = value;
			}
		}

		[System.Runtime.CompilerServices.IndexerName("Items")]
		internal C1.Framework.Style this[XGroupStyles styleElement]
		{
			get
			{
				return _groupStyles[(int)styleElement];
			}
			set
			{
				int intId = (int)styleElement;
				value.Name = GroupStyles[intId];
				_groupStyles[intId] = value;
			}
		}

		[System.Runtime.CompilerServices.IndexerName("Items")]
		internal C1.Framework.Style this[XStatusBarStyles styleElement]
		{
			get
			{
				// The status-bar family is the mirror case: it exists only for parents that are
				// not C1Ribbon, so this getter throws NullReferenceException on a full ribbon.
				return _statusBarStyles[(int)styleElement];
			}
			set
			{
				int intId = (int)styleElement;
				value.Name = StatusBarStyles[intId];
				_statusBarStyles[intId] = value;
			}
		}

		[System.Runtime.CompilerServices.IndexerName("Items")]
		internal C1.Framework.Style this[XCommonStyles styleElement]
		{
			get
			{
				// Common styles are allocated for every parent, so this overload and the ones
				// after it never hit a null array. They can still return null for keys
				// CreateStyles did not assign.
				return _commonStyles[(int)styleElement];
			}
			set
			{
				int intId = (int)styleElement;
				value.Name = CommonStyles[intId];
				_commonStyles[intId] = value;
			}
		}


		[System.Runtime.CompilerServices.IndexerName("Items")]
		internal C1.Framework.Style this[XElementStyles styleElement]
		{
			get
			{
				return _elementStyles[(int)styleElement];
			}
			set
			{
				int intId = (int)styleElement;
				value.Name = ElementStyles[intId];
				_elementStyles[intId] = value;
			}
		}

		[System.Runtime.CompilerServices.IndexerName("Items")]
		internal C1.Framework.Style this[XComboEditStyles styleElement]
		{
			get
			{
				return _comboEditStyles[(int)styleElement];
			}
			set
			{
				int intId = (int)styleElement;
				value.Name = ComboEditStyles[intId];
				_comboEditStyles[intId] = value;
			}
		}

		[System.Runtime.CompilerServices.IndexerName("Items")]
		internal C1.Framework.Style this[XDropDownStyles styleElement]
		{
			get
			{
				return _dropDownStyles[(int)styleElement];
			}
			set
			{
				int intId = (int)styleElement;
				value.Name = DropDownStyles[intId];
				_dropDownStyles[intId] = value;
			}
		}

		[System.Runtime.CompilerServices.IndexerName("Items")]
		internal C1.Framework.Style this[XGalleryStyles styleElement]
		{
			get
			{
				return _galleryStyles[(int)styleElement];
			}
			set
			{
				int intId = (int)styleElement;
				value.Name = GalleryStyles[intId];
				_galleryStyles[intId] = value;
			}
		}

		[System.Runtime.CompilerServices.IndexerName("Items")]
		internal C1.Framework.Style this[XCalendarStyles styleElement]
		{
			get
			{
				return _calendarStyles[(int)styleElement];
			}
			set
			{
				int intId = (int)styleElement;
				value.Name = CalendarStyles[intId];
				_calendarStyles[intId] = value;
			}
		}

		[System.Runtime.CompilerServices.IndexerName("Items")]
		internal C1.Framework.Style this[XMenuStyles styleElement]
		{
			get
			{
				return _menuStyles[(int)styleElement];
			}
			set
			{
				int intId = (int)styleElement;
				value.Name = MenuStyles[intId];
				_menuStyles[intId] = value;
			}
		}



		/// <summary>
		/// Lets callers tell which RibbonStyle the stored styles were built from. It stays null
		/// until CreateStyles runs and is not updated when the parent's RibbonStyle changes later.
		/// </summary>
		internal RibbonStyle CurrentRibbonStyle
		{
			get { return _ribbonStyle; }
		}

		internal IRibbonControl RibbonControl
		{
			get { return _parent; }
		}

		/// <summary>
		/// Rebuilds the styles from the parent's current RibbonStyle. Every slot it touches gets a
		/// newly created or cloned Style, so calling it again discards earlier objects rather than
		/// editing them. The style, colour, brush and constant sets are read once at the top and
		/// reused throughout. The C1Ribbon test at the branch below must agree with the
		/// constructor's test, because each branch writes only into the arrays that test allocated.
		/// </summary>
		internal void CreateStyles()
		{
			RibbonStyle style = _parent.RibbonStyle;
			StyleColorSet colorSet = style.ColorSet;
			StyleBrushSet brushSet = style.BrushSet;
			StyleConstSet constSet = style.ConstSet;

			// Recorded before any styles are built, so CurrentRibbonStyle reports the new style
			// even while the rest of the method is still running.
			_ribbonStyle = style;

			Font baseFont = _parent.Font;
			// Two logical pixels of extra row height, converted once and added to each of the four
			// row heights below.
			int baseFontExtraHeight = _parent.LogicalToDeviceUnits(2);

			Font textFont = style.FontSet[StyleFont.Text].GetFont(baseFont);
			bool isTextFontPadded = style.FlagSet[StyleFlag.TextFontPadding];
			// Row height is the font's line height plus the converted extra. If the conversion
			// yields 2 and the text font's Height is 15, TextRowHeight is 17. The padding flag
			// read beside it is not used in this sum; it is applied to styles further down as
			// FontPadding.
			TextRowHeight = textFont.Height + baseFontExtraHeight;

			Font groupTextFont = style.FontSet[StyleFont.GroupText].GetFont(baseFont);
			bool isGroupFontPadded = style.FlagSet[StyleFlag.GroupTextFontPadding];
			GroupTextRowHeight = groupTextFont.Height + baseFontExtraHeight;

			// The bold menu font and the menu header font are kept in locals because the menu
			// label and header styles at the end reuse them, along with their padding flags.
			Font menuNameFont = style.FontSet[StyleFont.MenuBold].GetFont(baseFont);
			bool isMenuNameFontPadded = style.FlagSet[StyleFlag.MenuBoldFontPadding];
			MenuBoldRowHeight = menuNameFont.Height + baseFontExtraHeight;

			Font menuTitleFont = style.FontSet[StyleFont.MenuHeader].GetFont(baseFont);
			bool isMenuTitleFontPadded = style.FlagSet[StyleFlag.MenuHeaderFontPadding];
			MenuHeaderRowHeight = menuTitleFont.Height + baseFontExtraHeight;

			SampleFont = style.FontSet[StyleFont.FontSample].GetFont(baseFont);
			SampleFontSize = SampleFont.SizeInPoints;
			// The raw constant is converted to device units here. The ribbon branch below then
			// trims it by two paddings, so its final value depends on which branch runs.
			ContentAreaHeight = _parent.LogicalToDeviceUnits(style.ConstSet[StyleConst.SimplifiedContentAreaHeight]);

			// Two scratch variables are reused for every entry: style2 holds the Style being
			// configured, and style4 the DynamicStyle built from it. Each block assigns style2
			// afresh before use, so leftover values from the previous block are never read.
			C1.Framework.DynamicStyle style4;
			C1.Framework.Style style2;
			// Ribbon-only families are filled here. The status-bar family goes in the else branch.
			// The same type test in the constructor decided which arrays exist, so writing the
			// other family would throw.
			if (_parent is C1Ribbon)
			{
				// Styles are passed this set as their owner. Blocks that end in
				// Freeze(DynamicStyle.Empty) get no per-state brushes or borders; blocks that
				// build a DynamicStyle first attach background brushes, borders or colours to the
				// frozen style.
				style2 = new Framework.Style(this);
				style2.ImageScaling = C1.Framework.ImageScaling.ExpandSquare;
				this[XFormAreaStyles.FormIcon] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.VerticalAlignment = C1.Framework.Alignment.Near;
				// The icon area's offset comes from two style constants, converted to device
				// units, with zero on the remaining sides.
				style2.Padding = RibbonControl.LogicalToDeviceUnits(constSet[StyleConst.FormIconOffsetX], constSet[StyleConst.FormIconOffsetY], 0, 0);
				this[XFormAreaStyles.FormIconArea] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
				style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
				this[XFormAreaStyles.WindowCaptionArea] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.VerticalAlignment = C1.Framework.Alignment.Near;
				this[XFormAreaStyles.WindowButtonArea] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				// Window buttons draw a centred, unscaled back image. This block, like several
				// others below, stores the style without calling Freeze.
				style2 = new Framework.Style(this);
				style2.BackImageAlignment = C1.Framework.ImageAlignment.Center;
				style2.BackImageScaling = C1.Framework.ImageScaling.None;
				this[XFormAreaStyles.WindowButton] = style2;

				// The ribbon body uses the base text font. Its DynamicStyle takes the
				// configuration-toolbar background brush provider from the brush set, and the
				// style is frozen with that dynamic part.
				style2 = new Framework.Style(this);
				style2.Font = textFont;
				style2.FontPadding = isTextFontPadded;
				style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
				this[XRibbonStyles.Ribbon] = style2;
				style4 = new Framework.DynamicStyle(style2);
				style4.BackBrushProvider = brushSet.CreateProvider(StyleBrush.ConfigToolBarBackground);
				style2.Freeze(style4);

				style2 = new Framework.Style(this);
				style2.BackImageScaling = C1.Framework.ImageScaling.None;
				style2.BackImageAlignment = C1.Framework.ImageAlignment.Near;
				// The header area's back image is drawn unscaled and aligned to the near edge.
				this[XRibbonStyles.RibbonHeaderArea] = style2;

				style2 = new Framework.Style(this);
				style2.Padding = _parent.LogicalToDeviceUnits(1, 1, 0, 1);
				this[XRibbonStyles.RibbonBottomArea] = style2;

				// The scrollable tab area shares the configuration-toolbar background provider
				// with the ribbon body above; each gets its own provider instance from
				// CreateProvider.
				style2 = new Framework.Style(this);
				this[XRibbonStyles.TabScrollableArea] = style2;
				style4 = new Framework.DynamicStyle(style2);
				style4.BackBrushProvider = brushSet.CreateProvider(StyleBrush.ConfigToolBarBackground);
				style2.Freeze(style4);

				style2 = new Framework.Style(this);
				// Contextual tab groups have fixed horizontal padding of 5 logical pixels. The
				// vertical padding comes from the TabGroupTopLineHeight and TabGroupBottomPadding
				// constants, and all four sides go through the parent's conversion together.
				style2.Padding = _parent.LogicalToDeviceUnits(
					5,
					constSet[StyleConst.TabGroupTopLineHeight],
					5,
					constSet[StyleConst.TabGroupBottomPadding]);
				style2.HorizontalAlignment = C1.Framework.Alignment.Center;
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				this[XRibbonStyles.ContextTabGroup] = style2;

				style2 = new Framework.Style(this);
				this[XRibbonStyles.ContextTabPlace] = style2;

				style2 = new Framework.Style(this);
				style2.Font = style.FontSet[StyleFont.TabGroup].GetFont(baseFont);
				style2.FontPadding = style.FlagSet[StyleFlag.TabGroupFontPadding];
				// HotkeyPrefix.None draws an ampersand in a group caption as a literal character,
				// whereas the tab texts below use Hide, which drops the ampersand and shows no
				// underline.
				style2.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
				style2.WordWrap = false;
				this[XRibbonStyles.TabGroupText] = style2;

				style2 = new Framework.Style(this);
				style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
				this[XRibbonStyles.TabArea] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.Padding = _parent.LogicalToDeviceUnits(12, 2, 12, 2);
				style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(2, 0));
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				this[XRibbonStyles.Tab] = style2;

				// Normal, hot and selected tab text share layout, hotkey handling and no word
				// wrap. They differ only in which font key is resolved against the base font. All
				// three read the same TabTextFontPadding flag.
				style2 = new Framework.Style(this);
				style2.Font = style.FontSet[StyleFont.TabText].GetFont(baseFont);
				style2.FontPadding = style.FlagSet[StyleFlag.TabTextFontPadding];
				style2.HorizontalAlignment = C1.Framework.Alignment.Center;
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				style2.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
				style2.WordWrap = false;
				this[XRibbonStyles.TabText] = style2;

				style2 = new Framework.Style(this);
				style2.Font = style.FontSet[StyleFont.TabHotText].GetFont(baseFont);
				style2.FontPadding = style.FlagSet[StyleFlag.TabTextFontPadding];
				style2.HorizontalAlignment = C1.Framework.Alignment.Center;
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				style2.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
				style2.WordWrap = false;
				this[XRibbonStyles.TabHotText] = style2;

				style2 = new Framework.Style(this);
				style2.Font = style.FontSet[StyleFont.TabSelectedText].GetFont(baseFont);
				style2.FontPadding = style.FlagSet[StyleFlag.TabTextFontPadding];
				style2.HorizontalAlignment = C1.Framework.Alignment.Center;
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				style2.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
				style2.WordWrap = false;
				this[XRibbonStyles.TabSelectedText] = style2;

				style2 = new Framework.Style(this);
				style2.ImageAlignment = C1.Framework.ImageAlignment.Center;
				style2.ImageScaling = C1.Framework.ImageScaling.ExpandSquare;
				this[XRibbonStyles.TabImage] = style2;

				style2 = new Framework.Style(this);
				style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
				style2.HorizontalAlignment = C1.Framework.Alignment.Near;
				style2.Padding = _parent.LogicalToDeviceUnits(0, 0, 0, 1);
				// The pages area takes its corner shape from a constant cast to Corners. Its
				// margins come from two constants converted as a thickness.
				style2.Corners = (C1.Framework.Corners)constSet[StyleConst.ContentAreaCorners];
				style2.Margins = _parent.LogicalToDeviceThickness(new C1.Framework.Thickness(
					constSet[StyleConst.ContentAreaMarginsLeftRight],
					constSet[StyleConst.ContentAreaMarginsTopBottom]));
				this[XRibbonStyles.TabPagesArea] = style2;
				style4 = new Framework.DynamicStyle(style2);

				// The ContentAreaBorder flag chooses between a one-pixel border on all sides and a
				// bottom line only. Both are converted for DPI, and both use the TabBorder colour
				// brush.
				if (style.FlagSet[StyleFlag.ContentAreaBorder])
					style4.Border = _parent.LogicalToDeviceUnits(1, 1, 1, 1);
				else
					style4.Border = _parent.LogicalToDeviceUnits(0, 0, 0, 1);

				style4.BorderBrush = colorSet.GetBrush(StyleColor.TabBorder);
				style4.BackBrushProvider = brushSet.CreateProvider(StyleBrush.TabBackground2);
				style2.Freeze(style4);

				// Removes this style's vertical padding from the content height. The padding has
				// nothing above and 1 logical pixel below, so with 1:1 conversion this subtracts
				// 1. The TabContentArea block below subtracts 3 more, taking a constant of 90 to
				// 86.
				ContentAreaHeight -= style2.Padding.Height;

				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
				this[XRibbonStyles.TabContentBackgroundArea] = style2;
				style4 = new Framework.DynamicStyle(style2);
				// The content background uses a colour-based provider (colorSet) rather than the
				// brush set used for the pages area above.
				style4.BackBrushProvider = colorSet.CreateProvider(StyleColor.TabBackground);
				style2.Freeze(style4);

				style2 = new Framework.Style(this);
				style2.VerticalAlignment = C1.Framework.Alignment.Far;
				style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
				style2.Margins = (C1.Framework.Thickness)constSet[StyleConst.TabArrowMargins];
				this[XRibbonStyles.TabArrowPanel] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				// Tab scroll arrow buttons use the small-element corner constant and fixed
				// padding, and are stored without a Freeze call.
				style2 = new Framework.Style(this);
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				style2.HorizontalAlignment = C1.Framework.Alignment.Center;
				style2.Padding = _parent.LogicalToDeviceUnits(7, 4, 7, 4);
				style2.Corners = (C1.Framework.Corners)constSet[StyleConst.SmallElementCorners];
				this[XRibbonStyles.TabArrowButton] = style2;

				style2 = new Framework.Style(this);
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				style2.HorizontalAlignment = C1.Framework.Alignment.Center;
				this[XRibbonStyles.TabArrow] = style2;

				style2 = new Framework.Style(this);
				style2.Padding = _parent.LogicalToDeviceUnits(0, 3, 0, 0);
				style2.VerticalAlignment = C1.Framework.Alignment.Far;
				style2.HorizontalAlignment = C1.Framework.Alignment.Near;
				this[XRibbonStyles.TabContentArea] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				// The second and last trim of ContentAreaHeight. It runs after TabContentArea is
				// stored, so it reads that style's converted padding of 3 logical pixels on top.
				ContentAreaHeight -= style2.Padding.Height;





				// The tab popup repeats the pages-area background, border rule and corners, but
				// adds the text font and far vertical alignment.
				style2 = new Framework.Style(this);
				style2.Font = textFont;
				style2.FontPadding = isTextFontPadded;
				style2.Padding = _parent.LogicalToDeviceUnits(0, 3, 0, 1);
				style2.Corners = (C1.Framework.Corners)constSet[StyleConst.ContentAreaCorners];
				style2.Margins = new Framework.Thickness(
					constSet[StyleConst.ContentAreaMarginsLeftRight],
					constSet[StyleConst.ContentAreaMarginsTopBottom]);
				style2.VerticalAlignment = C1.Framework.Alignment.Far;
				style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
				this[XRibbonStyles.TabPopup] = style2;
				style4 = new Framework.DynamicStyle(style2);

				// Same ContentAreaBorder choice as the pages area: a full one-pixel frame when the
				// flag is set, otherwise only a bottom line.
				if (style.FlagSet[StyleFlag.ContentAreaBorder])
					style4.Border = _parent.LogicalToDeviceUnits(1, 1, 1, 1);
				else
					style4.Border = _parent.LogicalToDeviceUnits(0, 0, 0, 1);

				style4.BorderBrush = colorSet.GetBrush(StyleColor.TabBorder);
				style4.BackBrushProvider = brushSet.CreateProvider(StyleBrush.TabBackground2);
				style2.Freeze(style4);

				style2 = new Framework.Style(this);
				style2.Font = textFont;
				style2.FontPadding = isTextFontPadded;
				style2.Padding = _parent.LogicalToDeviceUnits(1, 3, 1, 1);
				// Only when the DropDownCorners flag is set does the group popup round its bottom
				// corners. Otherwise Corners keeps whatever a new Style starts with.
				if (style.FlagSet[StyleFlag.DropDownCorners])
				{
					style2.Corners = C1.Framework.Corners.Bottom;
				}
				style2.HorizontalAlignment = C1.Framework.Alignment.Near;
				style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
				this[XRibbonStyles.GroupPopup] = style2;
				style4 = new Framework.DynamicStyle(style2);
				// A one-pixel border on all sides. The converted integer is cast straight to a
				// Thickness, and the border and background take the group-popup colour and brush.
				style4.Border = (C1.Framework.Thickness)_parent.LogicalToDeviceUnits(1);
				style4.BorderBrush = colorSet.GetBrush(StyleColor.GroupPopupBorder);
				style4.BackBrushProvider = brushSet.CreateProvider(StyleBrush.GroupPopupBackground);
				style2.Freeze(style4);




				// child tool bar
				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Near;
				style2.VerticalAlignment = C1.Framework.Alignment.Near;
				// Spacing between toolbar children comes from the ToolBarChildSpacing constant,
				// horizontal only. The top toolbar and bottom toolbar below reuse the same value,
				// but without a background brush.
				style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(constSet[StyleConst.ToolBarChildSpacing], 0));
				// Top padding reuses the content-area top/bottom margin constant, so the
				// configuration toolbar lines up vertically with the content area built above.
				style2.Padding = _parent.LogicalToDeviceUnits(0, constSet[StyleConst.ContentAreaMarginsTopBottom], 0, 1);
				this[XRibbonStyles.ConfigToolBar] = style2;
				style4 = new Framework.DynamicStyle(style2);
				style4.BackBrushProvider = brushSet.CreateProvider(StyleBrush.ConfigToolBarBackground);
				style2.Freeze(style4);

				style2 = new Framework.Style(this);
				style2.VerticalAlignment = C1.Framework.Alignment.Near;
				style2.Padding = _parent.LogicalToDeviceUnits(0, 0, 0, 1);
				this[XRibbonStyles.ChildButtonArea] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Near;
				style2.VerticalAlignment = C1.Framework.Alignment.Near;
				style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(constSet[StyleConst.ToolBarChildSpacing], 0));
				this[XRibbonStyles.TopToolBar] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Near;
				style2.VerticalAlignment = C1.Framework.Alignment.Near;
				style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(constSet[StyleConst.ToolBarChildSpacing], 0));
				this[XRibbonStyles.BottomToolBar] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);



				//AppMenu
				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
				this[XAppMenuStyles.AppMenu] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.Padding = _parent.LogicalToDeviceUnits(0, 0, 1, 0);
				this[XAppMenuStyles.AppMenuArea] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				// The application button and its pane button share identical padding, child
				// spacing and centring; the backstage view builds the same pair again for its own
				// keys.
				style2.Padding = _parent.LogicalToDeviceUnits(10, 2, 12, 2);
				style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(2, 0));
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				this[XAppMenuStyles.AppButton] = style2;

				style2 = new Framework.Style(this);
				style2.Padding = _parent.LogicalToDeviceUnits(10, 2, 12, 2);
				style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(2, 0));
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				this[XAppMenuStyles.AppPaneButton] = style2;

				style2 = new Framework.Style(this);
				// Normal and hot application-button captions differ only in their font keys. Both
				// read the AppButtonTextFontPadding flag and keep a small horizontal margin around
				// the text.
				style2.Font = style.FontSet[StyleFont.AppButtonText].GetFont(baseFont);
				style2.FontPadding = style.FlagSet[StyleFlag.AppButtonTextFontPadding];
				style2.HorizontalAlignment = C1.Framework.Alignment.Center;
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				style2.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
				style2.Margins = _parent.LogicalToDeviceUnits(4, 0, 2, 0);
				style2.WordWrap = false;
				this[XAppMenuStyles.AppButtonText] = style2;

				style2 = new Framework.Style(this);
				style2.Font = style.FontSet[StyleFont.AppButtonHotText].GetFont(baseFont);
				style2.FontPadding = style.FlagSet[StyleFlag.AppButtonTextFontPadding];
				style2.HorizontalAlignment = C1.Framework.Alignment.Center;
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				style2.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
				style2.Margins = _parent.LogicalToDeviceUnits(4, 0, 2, 0);
				style2.WordWrap = false;
				this[XAppMenuStyles.AppButtonHotText] = style2;

				style2 = new Framework.Style(this);
				style2.Margins = _parent.LogicalToDeviceThickness(new C1.Framework.Thickness(2, 0));
				this[XAppMenuStyles.AppButtonImage] = style2;

				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Near;
				style2.VerticalAlignment = C1.Framework.Alignment.Near;

				// With DropDownCorners set, the top area of the application menu gets
				// LeftTopCorners(2) from RibbonUtil, and the bottom area further down gets
				// RightBottomCorners(2). Without the flag both keep their default corners.
				if (style.FlagSet[StyleFlag.DropDownCorners])
				{
					style2.Corners = RibbonUtil.LeftTopCorners(2);
				}
				this[XAppMenuStyles.AppMenuTopArea] = style2;

				style2 = new Framework.Style(this);
				style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
				style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
				this[XAppMenuStyles.AppMenuMiddleArea] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
				this[XAppMenuStyles.AppMenuLeftRightPane] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);


				// The vertical border has no Border thickness. It is drawn by filling its own
				// background with the drop-down border colour, so its size comes from layout
				// rather than from a border setting.
				style2 = new Framework.Style(this);
				this[XAppMenuStyles.AppMenuVerticalBorder] = style2;
				style4 = new Framework.DynamicStyle(style2);
				style4.BackBrushProvider = colorSet.CreateProvider(StyleColor.DropDownBorder);
				style2.Freeze(style4);

				style2 = new Framework.Style(this);
				// Separators in the application menu are indented on the left by the
				// LargeMenuSeparatorLeftPadding constant and painted with the drop-down border
				// colour.
				style2.Margins = _parent.LogicalToDeviceUnits(constSet[StyleConst.LargeMenuSeparatorLeftPadding], 0, 0, 0);
				this[XAppMenuStyles.AppMenuItemSeparator] = style2;
				style4 = new Framework.DynamicStyle(style2);
				style4.BackBrushProvider = colorSet.CreateProvider(StyleColor.DropDownBorder);
				style2.Freeze(style4);

				style2 = new Framework.Style(this);
				style2.Padding = _parent.LogicalToDeviceUnits(1, 4, 4, 4);

				if (style.FlagSet[StyleFlag.DropDownCorners])
				{
					style2.Corners = RibbonUtil.RightBottomCorners(2);
				}

				style2.HorizontalAlignment = C1.Framework.Alignment.Far;
				style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
				this[XAppMenuStyles.AppMenuBottomArea] = style2;
				style4 = new Framework.DynamicStyle(style2);
				// The bottom area is framed by a one-pixel border in the drop-down border colour
				// and aligns its content to the far side.
				style4.Border = (C1.Framework.Thickness)_parent.LogicalToDeviceUnits(1);
				style4.BorderBrush = colorSet.GetBrush(StyleColor.DropDownBorder);
				style2.Freeze(style4);

				style2 = new Framework.Style(this);
				style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(3, 0));
				this[XAppMenuStyles.AppMenuBottomPane] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Near;
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(3, 0));
				style2.Padding = _parent.LogicalToDeviceUnits(3, 3, 5, 3);
				style2.Corners = (C1.Framework.Corners)constSet[StyleConst.SmallElementCorners];
				this[XAppMenuStyles.BottomButton] = style2;

				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
				style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
				this[XAppMenuStyles.ListItem] = style2;

				// The list separator pairs a DPI-converted padding with a border and a background
				// from the drop-down border colour. Its back image is squeezed to fit.
				style2 = new Framework.Style(this);
				style2.Padding = _parent.LogicalToDeviceThickness(new C1.Framework.Thickness(0, 1));
				style2.BackImageScaling = C1.Framework.ImageScaling.Squeeze;
				this[XAppMenuStyles.ListItemSeparator] = style2;
				style4 = new Framework.DynamicStyle(style2);
				style4.Border = _parent.LogicalToDeviceThickness(new C1.Framework.Thickness(0, 1));
				style4.BackBrushProvider = colorSet.CreateProvider(StyleColor.DropDownBorder);
				style2.Freeze(style4);

				style2 = new Framework.Style(this);
				// Header labels and item labels differ by one logical pixel of bottom padding.
				// Item labels also space their children 4 pixels apart.
				style2.Padding = _parent.LogicalToDeviceUnits(6, 3, 4, 1);
				style2.HorizontalAlignment = C1.Framework.Alignment.Near;
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				this[XAppMenuStyles.ListItemHeaderLabel] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.Padding = _parent.LogicalToDeviceUnits(6, 3, 4, 2);
				style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(4, 0));
				style2.HorizontalAlignment = C1.Framework.Alignment.Near;
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				this[XAppMenuStyles.ListItemLabel] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Near;
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				style2.Margins = _parent.LogicalToDeviceUnits(0, 0, 1, 0);
				style2.Padding = _parent.LogicalToDeviceUnits(4, 3, 4, 2);
				style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(4, 0));
				this[XAppMenuStyles.ListItemButton] = style2;





				// BackstageView
				style2 = new Framework.Style(this);
				this[XBackStageViewStyles.BackstageView] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.Padding = _parent.LogicalToDeviceUnits(10, 2, 12, 2);
				style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(2, 0));
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				this[XBackStageViewStyles.AppButton] = style2;

				style2 = new Framework.Style(this);
				style2.Padding = _parent.LogicalToDeviceUnits(10, 2, 12, 2);
				style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(2, 0));
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				this[XBackStageViewStyles.AppPaneButton] = style2;

				style2 = new Framework.Style(this);
				style2.Margins = _parent.LogicalToDeviceUnits(constSet[StyleConst.LargeMenuSeparatorLeftPadding], 0, 0, 0);
				this[XBackStageViewStyles.ItemSeparator] = style2;
				style4 = new Framework.DynamicStyle(style2);
				style4.BackBrushProvider = colorSet.CreateProvider(StyleColor.AppMenuTabLine);
				style2.Freeze(style4);

				style2 = new Framework.Style(this);
				this[XBackStageViewStyles.TopArea] = style2;

				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
				style2.VerticalAlignment = C1.Framework.Alignment.Near;
				this[XBackStageViewStyles.LeftPane] = style2;

				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
				this[XBackStageViewStyles.LeftTopPane] = style2;

				// Of the backstage panes, only the right pane is frozen here. The top area, left
				// pane and left-top pane are stored without a Freeze call.
				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
				this[XBackStageViewStyles.RightPane] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				this[XBackStageViewStyles.TabBorder] = style2;

				style2 = new Framework.Style(this);
				style2.Padding = _parent.LogicalToDeviceThickness(new C1.Framework.Thickness(3, 0));
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				style2.HorizontalAlignment = C1.Framework.Alignment.Center;
				this[XBackStageViewStyles.TabBorderPanel] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);




				//QAT
				style2 = new Framework.Style(this);
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				this[XQatStyles.TopQatArea] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				this[XQatStyles.QatRowPanel] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
				style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
				this[XQatStyles.QatDropDownRowPanel] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				this[XQatStyles.QatDropDownOuter] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				// The drop-down's horizontal padding comes from the QatDropDownPadding constant,
				// and its corners from the small-element corner constant.
				style2.Padding = _parent.LogicalToDeviceThickness(new Thickness(constSet[StyleConst.QatDropDownPadding], 0));
				style2.Corners = (C1.Framework.Corners)constSet[StyleConst.SmallElementCorners];
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				this[XQatStyles.QatDropDown] = style2;

				style2 = new Framework.Style(this);
				style2.Padding = _parent.LogicalToDeviceThickness(new Thickness(2, 0));
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				this[XQatStyles.QatShevron] = style2;

				style2 = new Framework.Style(this);
				this[XQatStyles.QatDropDownArrow] = style2;

				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Near;
				style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
				// The bottom QAT's right padding is the QatIndent constant. The shevron pane
				// reuses the same constant as its horizontal child spacing.
				style2.Padding = _parent.LogicalToDeviceUnits(0, 0, constSet[StyleConst.QatIndent], 0);
				this[XQatStyles.BottomQat] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);


				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Near;
				style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
				this[XQatStyles.QatOuter] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Near;
				style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
				style2.Margins = _parent.LogicalToDeviceThickness(new C1.Framework.Thickness(2, 0));
				this[XQatStyles.QatLeftRightCell] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.Padding = _parent.LogicalToDeviceThickness(new C1.Framework.Thickness(1));
				style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(constSet[StyleConst.QatIndent], 0));
				this[XQatStyles.ShevronPane] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Near;
				style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
				this[XQatStyles.ShevronScrollableStack] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.Padding = _parent.LogicalToDeviceThickness(new Thickness(3, 0));
				this[XQatStyles.Separator] = style2;
				style4 = new Framework.DynamicStyle(style2);
				style4.BackBrushProvider = colorSet.CreateProvider(StyleColor.ItemSeparator);
				// The QAT separator paints its background with the item-separator colour and
				// carries a converted border, with 3 logical pixels at each side.
				style4.Border = _parent.LogicalToDeviceUnits(3, 0, 3, 1);
				style2.Freeze(style4);

				style2 = new Framework.Style(this);
				style2.Font = textFont;
				style2.FontPadding = isTextFontPadded;
				style2.HorizontalAlignment = C1.Framework.Alignment.Near;
				style2.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
				style2.WordWrap = false;
				this[XQatStyles.QatText] = style2;

				style2 = new Framework.Style(this);
				style2.ImageScaling = C1.Framework.ImageScaling.None;
				style2.ImageAlignment = C1.Framework.ImageAlignment.Center;
				this[XQatStyles.QatButtonImage] = style2;

				style2 = new Framework.Style(this);
				style2.ImageScaling = C1.Framework.ImageScaling.None;
				style2.ImageAlignment = C1.Framework.ImageAlignment.Center;
				// The flip variant differs from QatButtonImage only in ImageAllowFlip, which lets
				// the image be mirrored.
				style2.ImageAllowFlip = true;
				this[XQatStyles.QatButtonImageFlip] = style2;
				// the glyph and icon keys of the newer item elements: the button image's style
				for (XQatStyles k = XQatStyles.LargeIcon; k <= XQatStyles.QatBitmap; k++)
					this[k] = this[XQatStyles.QatButtonImage].Clone();






				// Groups
				style2 = new Framework.Style(this);
				style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
				style2.Padding = _parent.LogicalToDeviceUnits(0, 1, 0, 4);
				// The outer group button stretches vertically and has 1 logical pixel of top
				// padding and 4 of bottom.
				this[XGroupStyles.GroupButtonOuter] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.VerticalAlignment = C1.Framework.Alignment.Near;
				style2.HorizontalAlignment = C1.Framework.Alignment.Center;
				style2.Padding = _parent.LogicalToDeviceUnits(4, 0, 5, 0);
				// The inner group button takes the large-element corner constant and stacks its
				// children with 1 pixel of vertical spacing.
				style2.Corners = (C1.Framework.Corners)constSet[StyleConst.LargeElementCorners];
				style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(0, 1));
				this[XGroupStyles.GroupButtonInner] = style2;

				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Center;
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				this[XGroupStyles.GroupImageBox] = style2;
				// The image box's DynamicStyle adds a one-pixel border in the group-button box
				// border colour and the group-button box background brush.
				style4 = new Framework.DynamicStyle(style2);
				style4.Border = (C1.Framework.Thickness)_parent.LogicalToDeviceUnits(1);
				style4.BorderBrush = colorSet.GetBrush(StyleColor.GroupButtonBoxBorder);
				style4.BackBrushProvider = brushSet.CreateProvider(StyleBrush.GroupButtonBox);
				style2.Freeze(style4);

				style2 = new Framework.Style(this);
				style2.ImageAlignment = C1.Framework.ImageAlignment.Center;
				this[XGroupStyles.GroupImage] = style2;
				// GroupImage is frozen with the DynamicStyle created for GroupImageBox, since
				// style4 was not reassigned between the two blocks.
				style2.Freeze(style4);

				style2 = new Framework.Style(this);
				style2.Font = textFont;
				style2.FontPadding = isTextFontPadded;
				style2.Margins = _parent.LogicalToDeviceUnits(0, 4, 0, 0);
				style2.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
				style2.WordWrap = false;
				this[XGroupStyles.GroupButtonText] = style2;

				style2 = new Framework.Style(this);
				style2.Margins = _parent.LogicalToDeviceUnits(0, 1, 0, 4);
				this[XGroupStyles.GroupSeparator] = style2;
				style4 = new Framework.DynamicStyle(style2);
				style4.BackBrushProvider = colorSet.CreateProvider(StyleColor.GroupSeparator);
				style2.Freeze(style4);

				style2 = new Framework.Style(this);
				style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
				style2.HorizontalAlignment = C1.Framework.Alignment.Center;
				this[XGroupStyles.CenterGroupPane] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.Padding = _parent.LogicalToDeviceThickness(new Thickness(4, 0));
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				style2.ChildSpacing = new Size(0, 1);
				this[XGroupStyles.GroupContentArea] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.Padding = _parent.LogicalToDeviceThickness(new Thickness(4, 0));
				this[XGroupStyles.GroupItemSeparator] = style2;
				style4 = new Framework.DynamicStyle(style2);
				style4.BackBrushProvider = colorSet.CreateProvider(StyleColor.ItemSeparator);
				// The item separator fills with the item-separator colour and carries a border of
				// 4 logical pixels at the sides and 7 at top and bottom.
				style4.Border = _parent.LogicalToDeviceUnits(4, 7, 4, 7);
				style2.Freeze(style4);

				style2 = new Framework.Style(this);
				this[XGroupStyles.HiddenItemSeparator] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
				style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
				this[XGroupStyles.GroupCaptionArea] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Center;
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				style2.Padding = _parent.LogicalToDeviceUnits(4, 0, 2, 1);
				// Group label and trimmed label areas share padding. The plain one centres its
				// caption horizontally, and the trimmed one stretches it across the width.
				this[XGroupStyles.GroupLabelArea] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				style2.Padding = _parent.LogicalToDeviceUnits(4, 0, 2, 1);
				this[XGroupStyles.TrimmedLabelArea] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				// Group captions use the group-text font and padding flag, the same font that set
				// GroupTextRowHeight at the top of the method.
				style2.Font = groupTextFont;
				style2.FontPadding = isGroupFontPadded;
				style2.HorizontalAlignment = C1.Framework.Alignment.Center;
				style2.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
				style2.WordWrap = false;
				this[XGroupStyles.GroupLabelText] = style2;

				style2 = new Framework.Style(this);
				style2.VerticalAlignment = C1.Framework.Alignment.Far;
				this[XGroupStyles.LauncherOuter] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				// The launcher button has 4 logical pixels of padding on every side, small-element
				// corners and a centred, unscaled back image. No Freeze call follows.
				style2.Padding = (C1.Framework.Thickness)_parent.LogicalToDeviceUnits(4);
				style2.Corners = (C1.Framework.Corners)constSet[StyleConst.SmallElementCorners];
				style2.BackImageAlignment = C1.Framework.ImageAlignment.Center;
				style2.BackImageScaling = C1.Framework.ImageScaling.None;
				this[XGroupStyles.LauncherInner] = style2;
			}
			else
			{
				// status bar
				style2 = new Framework.Style(this);
				// The status bar resolves the Text font key again rather than reusing textFont.
				// Its DynamicStyle draws a top-only border in the status-bar border colour over
				// the status-bar brush.
				style2.Font = style.FontSet[StyleFont.Text].GetFont(baseFont);
				this[XStatusBarStyles.StatusBar] = style2;
				style4 = new Framework.DynamicStyle(style2);
				style4.Border = new Framework.Thickness(0, 1, 0, 0);
				style4.BorderBrush = colorSet.GetBrush(StyleColor.StatusBarBorder);
				style4.BackBrushProvider = brushSet.CreateProvider(StyleBrush.StatusBar);
				style2.Freeze(style4);

				style2 = new Framework.Style(this);
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				style2.HorizontalAlignment = C1.Framework.Alignment.Near;
				this[XStatusBarStyles.NotificationsArea] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				this[XStatusBarStyles.ViewControlsArea] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				this[XStatusBarStyles.AreaSeparator] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				this[XStatusBarStyles.SizingGrip] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);

				style2 = new Framework.Style(this);
				style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
				style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
				// The sizing-grip area stretches in both directions, with extra top padding that
				// pushes the grip down.
				style2.Padding = _parent.LogicalToDeviceUnits(2, 8, 0, 0);
				this[XStatusBarStyles.SizingGripArea] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);




				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Near;
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				// RibbonControl returns _parent, so these conversions go through the same control
				// as the _parent calls elsewhere.
				style2.ChildSpacing = RibbonControl.LogicalToDeviceUnits(new Size(3, 0));
				style2.Padding = RibbonControl.LogicalToDeviceUnits(3, 2, 3, 0);
				this[XStatusBarStyles.StatusButton] = style2;

				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Near;
				style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
				this[XStatusBarStyles.StatusSplit] = style2;

				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Near;
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				style2.Padding = RibbonControl.LogicalToDeviceUnits(3, 2, 3, 0);
				style2.ChildSpacing = RibbonControl.LogicalToDeviceUnits(new Size(3, 0));
				this[XStatusBarStyles.StatusSplitButton] = style2;

				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Near;
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				style2.Padding = RibbonControl.LogicalToDeviceUnits(2, 2, 3, 0);
				this[XStatusBarStyles.StatusSplitDropDown] = style2;

				style2 = new Framework.Style(this);
				style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
				// Status-bar separators get margins from two constants, converted together, and
				// fill with the status-bar separator colour.
				style2.Margins = _parent.LogicalToDeviceThickness(new C1.Framework.Thickness(
					constSet[StyleConst.StatusBarSeparatorHorizontalPadding],
					constSet[StyleConst.StatusBarSeparatorVerticalPadding]));
				this[XStatusBarStyles.ItemSeparator] = style2;
				style4 = new Framework.DynamicStyle(style2);
				style4.BackBrushProvider = colorSet.CreateProvider(StyleColor.StatusBarSeparator);
				style2.Freeze(style4);

				style2 = new Framework.Style(this);
				style2.HorizontalAlignment = C1.Framework.Alignment.Center;
				style2.VerticalAlignment = C1.Framework.Alignment.Center;
				style2.Padding = RibbonControl.LogicalToDeviceUnits(3, 2, 3, 0);
				style2.ChildSpacing = RibbonControl.LogicalToDeviceUnits(new Size(3, 0));
				this[XStatusBarStyles.TextArea] = style2;
				style2.Freeze(C1.Framework.DynamicStyle.Empty);
			}

			#region Common
			// Common styles are built for every parent kind, and their arrays always exist.
			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Far;
			style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
			this[XCommonStyles.FarHContents] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
			style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
			this[XCommonStyles.SpreadContents] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
			style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
			style2.Margins = RibbonControl.LogicalToDeviceUnits(4, 0, 0, 0);
			this[XCommonStyles.SpreadContentsIndent] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.Font = textFont;
			style2.FontPadding = isTextFontPadded;
			style2.HorizontalAlignment = C1.Framework.Alignment.Center;
			style2.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
			style2.WordWrap = false;
			this[XCommonStyles.CenteredText] = style2;

			style2 = new Framework.Style(this);
			style2.Font = textFont;
			style2.FontPadding = isTextFontPadded;
			style2.Margins = RibbonControl.LogicalToDeviceUnits(0, 0, 0, 0);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
			style2.WordWrap = false;
			this[XCommonStyles.NormalText] = style2;

			// ConfigText starts as a Clone of the finished NormalText style, taken after
			// NormalText was stored.
			this[XCommonStyles.ConfigText] = this[XCommonStyles.NormalText].Clone();

			style2 = new Framework.Style(this);
			style2.Font = textFont;
			style2.FontPadding = isTextFontPadded;
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
			style2.WordWrap = false;
			this[XCommonStyles.OuterText] = style2;

			style2 = new Framework.Style(this);
			style2.Font = textFont;
			style2.FontPadding = isTextFontPadded;
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			// OuterTextWithHotKey differs from OuterText only in HotkeyPrefix.Show, which
			// underlines the character after an ampersand instead of hiding it.
			style2.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
			style2.WordWrap = false;
			this[XCommonStyles.OuterTextWithHotKey] = style2;

			style2 = new Framework.Style(this);
			style2.ImageAlignment = C1.Framework.ImageAlignment.Center;
			style2.ImageScaling = C1.Framework.ImageScaling.None;
			style2.Margins = _parent.LogicalToDeviceUnits(0, 0, 0, 1);
			// Inner button images add 1 logical pixel of bottom margin. The plain ButtonImage
			// styles below have no margin.
			this[XCommonStyles.InnerButtonImage] = style2;

			style2 = new Framework.Style(this);
			style2.ImageAlignment = C1.Framework.ImageAlignment.Center;
			style2.ImageScaling = C1.Framework.ImageScaling.None;
			style2.ImageAllowFlip = true;
			style2.Margins = _parent.LogicalToDeviceUnits(0, 0, 0, 1);
			this[XCommonStyles.InnerButtonImageFlip] = style2;

			style2 = new Framework.Style(this);
			style2.ImageScaling = C1.Framework.ImageScaling.None;
			style2.ImageAlignment = C1.Framework.ImageAlignment.Center;
			this[XCommonStyles.ButtonImage] = style2;

			style2 = new Framework.Style(this);
			style2.ImageScaling = C1.Framework.ImageScaling.None;
			style2.ImageAlignment = C1.Framework.ImageAlignment.Center;
			style2.ImageAllowFlip = true;
			this[XCommonStyles.ButtonImageFlip] = style2;

			// The configuration and outer image variants are Clones of ButtonImage and
			// ButtonImageFlip. They are taken after those two slots were stored, so they start
			// from the final settings of their source.
			this[XCommonStyles.ConfigButtonImage] = this[XCommonStyles.ButtonImage].Clone();
			this[XCommonStyles.ConfigButtonImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();
			this[XCommonStyles.OuterButtonImage] = this[XCommonStyles.ButtonImage].Clone();
			this[XCommonStyles.OuterButtonImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();
			// Steps the XCommonStyles integer from LargeIcon to NormalOuterBitmap inclusive,
			// giving each key in that range its own Clone of ButtonImage. Keys inside the range
			// must be consecutive values for every one to be filled.
			for (XCommonStyles k = XCommonStyles.LargeIcon; k <= XCommonStyles.NormalOuterBitmap; k++)
				this[k] = this[XCommonStyles.ButtonImage].Clone();

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
			this[XCommonStyles.DropDownToggleGroup] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.BackImageAlignment = C1.Framework.ImageAlignment.Center;
			style2.BackImageScaling = C1.Framework.ImageScaling.None;
			style2.Padding = _parent.LogicalToDeviceThickness(new C1.Framework.Thickness(1, 0));
			this[XCommonStyles.DropDownArrow] = style2;
			// ToolBarArrow gets a Clone of the DropDownArrow style; OuterDropDownArrow below is
			// built separately with the same settings.
			this[XCommonStyles.ToolBarArrow] = style2.Clone();

			style2 = new Framework.Style(this);
			style2.BackImageAlignment = C1.Framework.ImageAlignment.Center;
			style2.BackImageScaling = C1.Framework.ImageScaling.None;
			style2.Padding = _parent.LogicalToDeviceThickness(new C1.Framework.Thickness(1, 0));
			this[XCommonStyles.OuterDropDownArrow] = style2;

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
			// The common toolbar spaces its children by the ToolBarChildSpacing constant, as the
			// ribbon's own toolbars do, and stretches vertically.
			style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(constSet[StyleConst.ToolBarChildSpacing], 0));
			this[XCommonStyles.ToolBar] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.Padding = _parent.LogicalToDeviceThickness(new C1.Framework.Thickness(4, 0));
			this[XCommonStyles.ToolBarSeparator] = style2;
			style4 = new Framework.DynamicStyle(style2);
			style4.BackBrushProvider = colorSet.CreateProvider(StyleColor.ItemSeparator);
			// Toolbar separators fill with the item-separator colour and carry a border of 4
			// logical pixels at each side.
			style4.Border = _parent.LogicalToDeviceUnits(4, 0, 4, 1);
			style2.Freeze(style4);




			// Element styles start here: track bar, progress bar, buttons, check and radio images,
			// and split buttons.
			style2 = new Framework.Style(this);
			style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
			style2.Padding = _parent.LogicalToDeviceUnits(0, 1, 0, 0);
			this[XElementStyles.TrackBarOuter] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
			this[XElementStyles.TrackBarInner] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.BackImageAlignment = C1.Framework.ImageAlignment.Center;
			style2.BackImageScaling = C1.Framework.ImageScaling.None;
			style2.Padding = _parent.LogicalToDeviceThickness(new C1.Framework.Thickness(4, 0));
			this[XElementStyles.TrackBarButton] = style2;

			style2 = new Framework.Style(this);
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			this[XElementStyles.TrackBarSlider] = style2;

			style2 = new Framework.Style(this);
			this[XElementStyles.TrackBarThumb] = style2;

			style2 = new Framework.Style(this);
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.Padding = _parent.LogicalToDeviceUnits(2, 1, 2, 0);
			this[XElementStyles.ProgressBarOuter] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			// Progress-bar inner padding is the ProgressBarPadding constant on every side,
			// converted and cast to a Thickness.
			style2.Padding = (C1.Framework.Thickness)_parent.LogicalToDeviceUnits(constSet[StyleConst.ProgressBarPadding]);
			style2.Corners = (C1.Framework.Corners)constSet[StyleConst.SmallElementCorners];
			this[XElementStyles.ProgressBarInner] = style2;

			style2 = new Framework.Style(this);
			style2.BackImageScaling = C1.Framework.ImageScaling.StretchFill;
			this[XElementStyles.ProgressBarProgress] = style2;

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Center;
			style2.VerticalAlignment = C1.Framework.Alignment.Near;
			style2.Padding = _parent.LogicalToDeviceUnits(3, 3, 3, 1);
			style2.Corners = (C1.Framework.Corners)constSet[StyleConst.LargeElementCorners];
			// Large, medium and small buttons differ in alignment, padding and which corner
			// constant they use. Large and medium use LargeElementCorners; small uses
			// SmallElementCorners.
			this[XElementStyles.LargeButton] = style2;

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(3, 0));
			style2.Padding = _parent.LogicalToDeviceThickness(new Thickness(8, 3));
			style2.Corners = (C1.Framework.Corners)constSet[StyleConst.LargeElementCorners];
			this[XElementStyles.MediumButton] = style2;

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(3, 0));
			style2.Padding = (C1.Framework.Thickness)_parent.LogicalToDeviceUnits(3);
			style2.Corners = (C1.Framework.Corners)constSet[StyleConst.SmallElementCorners];
			this[XElementStyles.SmallButton] = style2;
			// ToolBarButton and ConfigToolBarButton each receive a Clone of the SmallButton style.
			// After the reassignment style2 refers to the second clone, which is stored without
			// further changes.
			this[XElementStyles.ToolBarButton] = style2.Clone();
			style2 = style2.Clone();
			this[XElementStyles.ConfigToolBarButton] = style2;

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Center;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(3, 1));
			style2.Padding = _parent.LogicalToDeviceThickness(new Thickness(3, 1));
			this[XElementStyles.VerticalButton] = style2;

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Center;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(3, 0));
			style2.Padding = (C1.Framework.Thickness)_parent.LogicalToDeviceUnits(8);
			style2.Corners = (C1.Framework.Corners)constSet[StyleConst.LargeElementCorners];
			this[XElementStyles.MoreButton] = style2;

			style2 = new Framework.Style(this);
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(3, 0));
			this[XElementStyles.Text2ArrowCell] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.BackImageAlignment = C1.Framework.ImageAlignment.Center;
			style2.BackImageScaling = C1.Framework.ImageScaling.None;
			style2.Margins = _parent.LogicalToDeviceUnits(1, 1, 2, 2);
			style2.Corners = (C1.Framework.Corners)constSet[StyleConst.SmallElementCorners];
			this[XElementStyles.CheckBoxImage] = style2;

			style2 = new Framework.Style(this);
			style2.Margins = (C1.Framework.Thickness)_parent.LogicalToDeviceUnits(2);
			// Ellipse shapes both radio images as circles. The outer one is also centred in both
			// directions.
			style2.Ellipse = true;
			style2.HorizontalAlignment = C1.Framework.Alignment.Center;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			this[XElementStyles.RadioButtonImage] = style2;

			style2 = new Framework.Style(this);
			style2.Margins = (C1.Framework.Thickness)_parent.LogicalToDeviceUnits(2);
			style2.Ellipse = true;
			this[XElementStyles.RadioInnerImage] = style2;

			// Split Buttons
			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
			style2.VerticalAlignment = C1.Framework.Alignment.Near;

			// When the ElementBorder constant is zero, the large split button gets 1 pixel of
			// vertical spacing between its two parts. Otherwise the spacing stays at its default.
			if (constSet[StyleConst.ElementBorder] == 0)
			{
				style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(0, 1));
			}

			style2.Corners = (C1.Framework.Corners)constSet[StyleConst.LargeElementCorners];
			this[XElementStyles.LargeSplit] = style2;


			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Center;
			style2.VerticalAlignment = C1.Framework.Alignment.Near;
			style2.Padding = _parent.LogicalToDeviceUnits(3, 3, 3, 0);
			// The large split's button and drop-down parts take LeftTopCorners and
			// RightBottomCorners of the same LargeElementCorners constant, so both draw their
			// rounding from one value.
			style2.Corners = RibbonUtil.LeftTopCorners(constSet[StyleConst.LargeElementCorners]);
			this[XElementStyles.LargeSplitButton] = style2;

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Center;
			style2.VerticalAlignment = C1.Framework.Alignment.Near;
			style2.Padding = _parent.LogicalToDeviceUnits(3, 0, 3, 1);
			style2.Corners = RibbonUtil.RightBottomCorners(constSet[StyleConst.LargeElementCorners]);
			this[XElementStyles.LargeSplitDropDown] = style2;
		

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
			style2.Corners = (C1.Framework.Corners)constSet[StyleConst.LargeElementCorners];
			this[XElementStyles.MediumSplit] = style2;


			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.Padding = _parent.LogicalToDeviceThickness(new Thickness(8, 3));
			style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(3, 0));
			// The medium split divides one corner constant with HorizontalCorners for the button
			// part and VerticalCorners for the drop-down part.
			style2.Corners = RibbonUtil.HorizontalCorners(constSet[StyleConst.LargeElementCorners]);
			this[XElementStyles.MediumSplitButton] = style2;

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.Padding = _parent.LogicalToDeviceUnits(6, 3, 7, 3);
			style2.Corners = RibbonUtil.VerticalCorners(constSet[StyleConst.LargeElementCorners]);
			this[XElementStyles.MediumSplitDropDown] = style2;


			
			// Vertical split parts have no corner setting. Only their padding differs between the
			// button and drop-down halves.
			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Center;
			style2.VerticalAlignment = C1.Framework.Alignment.Near;
			style2.Padding = _parent.LogicalToDeviceUnits(3, 1, 3, 0);
			this[XElementStyles.VerticalSplitButton] = style2;

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Center;
			style2.VerticalAlignment = C1.Framework.Alignment.Near;
			style2.Padding = _parent.LogicalToDeviceUnits(3, 0, 3, 2);
			this[XElementStyles.VerticalSplitDropDown] = style2;
			
			
			
			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
			style2.Corners = (C1.Framework.Corners)constSet[StyleConst.SmallElementCorners];
			this[XElementStyles.SmallSplit] = style2;
			// ToolBarSplit is a Clone of SmallSplit. The button and drop-down parts below are
			// likewise cloned into their toolbar and configuration-toolbar keys.
			this[XElementStyles.ToolBarSplit] = style2.Clone();


			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.Padding = (C1.Framework.Thickness)_parent.LogicalToDeviceUnits(3);
			style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(3, 0));
			style2.Corners = RibbonUtil.HorizontalCorners(constSet[StyleConst.SmallElementCorners]);
			this[XElementStyles.SmallSplitButton] = style2;
			this[XElementStyles.ToolBarSplitButton] = style2.Clone();
			this[XElementStyles.ConfigToolBarSplitButton] = style2.Clone();

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.Padding = _parent.LogicalToDeviceUnits(2, 3, 3, 3);
			style2.Corners = RibbonUtil.VerticalCorners(constSet[StyleConst.SmallElementCorners]);
			this[XElementStyles.SmallSplitDropDown] = style2;
			this[XElementStyles.ToolBarSplitDropDown] = style2.Clone();
			this[XElementStyles.ConfigToolBarSplitDropDown] = style2.Clone();
			#endregion

			// ComboBox style elements
			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.Padding = _parent.LogicalToDeviceUnits(0, 0, 1, 0);
			style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(3, 0));
			this[XComboEditStyles.ComboEdit] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.Padding = _parent.LogicalToDeviceThickness(new Thickness(3, 1));
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.Corners = (C1.Framework.Corners)constSet[StyleConst.SmallElementCorners];
			this[XComboEditStyles.TextBoxPanel] = style2;

			style2 = new Framework.Style(this);
			style2.Padding = (C1.Framework.Thickness)_parent.LogicalToDeviceUnits(1);
			style2.Corners = (C1.Framework.Corners)constSet[StyleConst.SmallElementCorners];
			style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
			this[XComboEditStyles.ComboPanel] = style2;

			style2 = new Framework.Style(this);
			style2.Padding = _parent.LogicalToDeviceThickness(new Thickness(2, 0));
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			this[XComboEditStyles.ComboTextPanel] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.Padding = (C1.Framework.Thickness)_parent.LogicalToDeviceUnits(3);
			style2.Corners = RibbonUtil.VerticalCorners(constSet[StyleConst.SmallElementCorners]);
			this[XComboEditStyles.ComboDropDown] = style2;

			style2 = new C1.Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.Padding = _parent.LogicalToDeviceUnits(3, 1, 2, 1);
			this[XComboEditStyles.CalendarDropDown] = style2;

			style2 = new Framework.Style(this);
			style2.Padding = (C1.Framework.Thickness)_parent.LogicalToDeviceUnits(1);
			style2.Corners = (C1.Framework.Corners)constSet[StyleConst.SmallElementCorners];
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			this[XComboEditStyles.UpDownOuterPanel] = style2;

			style2 = new Framework.Style(this);
			style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(2, 0));
			style2.Padding = _parent.LogicalToDeviceUnits(2, 0, 0, 0);
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			this[XComboEditStyles.UpDownTextPanel] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.Corners = RibbonUtil.VerticalCorners(constSet[StyleConst.SmallElementCorners]);
			style2.Padding = new C1.Framework.Thickness(1, 0, 0, 0);
			this[XComboEditStyles.SpinPanel] = style2;

			style2 = new Framework.Style(this);
			style2.Padding = _parent.LogicalToDeviceThickness(new Thickness(4, 0));
			// The up button passes the corner constant as the first TopBottomCorners argument and
			// the down button as the second, with zero for the other side.
			style2.Corners = RibbonUtil.TopBottomCorners(constSet[StyleConst.SmallElementCorners], 0);
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			this[XComboEditStyles.SpinUpButton] = style2;

			style2 = new Framework.Style(this);
			style2.Padding = _parent.LogicalToDeviceThickness(new Thickness(4, 0));
			style2.Corners = RibbonUtil.TopBottomCorners(0, constSet[StyleConst.SmallElementCorners]);
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			this[XComboEditStyles.SpinDownButton] = style2;

			style2 = new Framework.Style(this);
			style2.Font = textFont;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			// Box text uses HotkeyPrefix.None, so an ampersand typed by the user is shown as is.
			style2.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			style2.WordWrap = false;
			this[XComboEditStyles.BoxText] = style2;

			style2 = new Framework.Style(this);
			style2.BackImageAlignment = C1.Framework.ImageAlignment.Center;
			style2.BackImageScaling = C1.Framework.ImageScaling.None;
			style2.Padding = _parent.LogicalToDeviceThickness(new C1.Framework.Thickness(1, 0));
			this[XComboEditStyles.SpinUpArrow] = style2;

			style2 = new Framework.Style(this);
			style2.BackImageAlignment = C1.Framework.ImageAlignment.Center;
			style2.BackImageScaling = C1.Framework.ImageScaling.None;
			style2.Padding = _parent.LogicalToDeviceThickness(new C1.Framework.Thickness(1, 0));
			this[XComboEditStyles.SpinDownArrow] = style2;

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.Padding = _parent.LogicalToDeviceUnits(2, 0, 0, 0);
			style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(6, 0));
			this[XComboEditStyles.MenuComboBox] = style2;

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.Padding = _parent.LogicalToDeviceUnits(2, 1, 0, 1);
			style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(6, 0));
			this[XComboEditStyles.MorePaneComboBox] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);




			// DropDown style elements
			//DropDown list
			style2 = new Framework.Style(this);
			style2.Corners = (C1.Framework.Corners)constSet[StyleConst.ScrollBarCorners];
			this[XDropDownStyles.ScrollBar] = style2;
			style4 = new Framework.DynamicStyle(style2);
			style4.BackBrushProvider = brushSet.CreateProvider(StyleBrush.ScrollBarTrack);
			style2.Freeze(style4);

			style2 = new Framework.Style(this);
			style2.BackImageAlignment = C1.Framework.ImageAlignment.Center;
			style2.BackImageScaling = C1.Framework.ImageScaling.None;
			this[XDropDownStyles.ScrollArrow] = style2;

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Center;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			// The up and down scroll buttons take LeftTopCorners and RightBottomCorners of the
			// same scrollbar corner constant.
			style2.Corners = RibbonUtil.LeftTopCorners(constSet[StyleConst.ScrollBarCorners]);
			this[XDropDownStyles.ScrollBarButtonUp] = style2;

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Center;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.Corners = RibbonUtil.RightBottomCorners(constSet[StyleConst.ScrollBarCorners]);
			this[XDropDownStyles.ScrollBarButtonDown] = style2;

			style2 = new Framework.Style(this);
			// The thumb's horizontal margin is the ScrollBarMargins constant, converted for DPI.
			style2.Margins = _parent.LogicalToDeviceThickness(new C1.Framework.Thickness(constSet[StyleConst.ScrollBarMargins], 0));
			style2.Corners = (C1.Framework.Corners)constSet[StyleConst.ScrollBarCorners];
			this[XDropDownStyles.ScrollBarThumb] = style2;

			style2 = new Framework.Style(this);
			this[XDropDownStyles.ScrollBarPage] = style2;

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Center;
			style2.VerticalAlignment = C1.Framework.Alignment.Near;
			style2.Padding = _parent.LogicalToDeviceUnits(0, 3, 0, 0);
			// Both grip panels show the north-south resize cursor. They differ only in top
			// padding, 3 versus 2 logical pixels.
			style2.Cursor = System.Windows.Forms.Cursors.SizeNS;
			this[XDropDownStyles.ComboGripPanel] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Center;
			style2.VerticalAlignment = C1.Framework.Alignment.Near;
			style2.Padding = _parent.LogicalToDeviceUnits(0, 2, 0, 0);
			style2.Cursor = System.Windows.Forms.Cursors.SizeNS;
			this[XDropDownStyles.ComboGripTopPanel] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			this[XDropDownStyles.ComboGripHandle] = style2;

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.Padding = _parent.LogicalToDeviceUnits(0, 0, 1, 0);
			this[XDropDownStyles.ComboItem] = style2;

			style2 = new Framework.Style(this);
			style2.Font = textFont;
			style2.FontPadding = isTextFontPadded;
			style2.Margins = _parent.LogicalToDeviceUnits(0, 1, 0, 0);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			// Combo item text, like box text, uses HotkeyPrefix.None so that item strings
			// containing ampersands display literally.
			style2.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			style2.WordWrap = false;
			this[XDropDownStyles.ComboItemText] = style2;

			style2 = new Framework.Style(this);
			style2.Padding = _parent.LogicalToDeviceUnits(4, 4, 3, 4);
			this[XDropDownStyles.OptionalImageCell] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.Padding = _parent.LogicalToDeviceUnits(3, 2, 2, 2);
			this[XDropDownStyles.ComboLabelCell] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.Padding = _parent.LogicalToDeviceUnits(4, 2, 2, 1);
			this[XDropDownStyles.ComboLabel2Cell] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
			this[XDropDownStyles.Panel] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.Margins = _parent.LogicalToDeviceUnits(0, 1, 0, 1);
			this[XDropDownStyles.PanelSeparator] = style2;
			style4 = new Framework.DynamicStyle(style2);
			// Panel separators fill with the drop-down item separator colour and have 1 logical
			// pixel of margin above and below.
			style4.BackBrushProvider = colorSet.CreateProvider(StyleColor.DropDownItemSeparator);
			style2.Freeze(style4);




			// Galleries
			style2 = new Framework.Style(this);
			this[XGalleryStyles.Gallery] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.Margins = _parent.LogicalToDeviceThickness(new Thickness(1, constSet[StyleConst.ExpandedGalleryPadding]));
			style2.Corners = (C1.Framework.Corners)constSet[StyleConst.LargeElementCorners];
			this[XGalleryStyles.OuterPanel] = style2;
			style4 = new Framework.DynamicStyle(style2);
			// The outer panel's DynamicStyle adds a one-pixel border in the box border colour over
			// the drop-down background colour.
			style4.Border = (C1.Framework.Thickness)_parent.LogicalToDeviceUnits(1);
			style4.BorderBrush = colorSet.GetBrush(StyleColor.BoxBorder);
			style4.BackBrushProvider = colorSet.CreateProvider(StyleColor.DropDownBackground);
			style2.Freeze(style4);

			style2 = new Framework.Style(this);
			style2.BackImageAlignment = C1.Framework.ImageAlignment.Center;
			style2.BackImageScaling = C1.Framework.ImageScaling.None;
			style2.Margins = _parent.LogicalToDeviceUnits(0, 1, 1, 0);
			// The up scroll button rounds only the top through TopBottomCorners(constant, 0), and
			// the drop-down button only the bottom through TopBottomCorners(0, constant). The down
			// button in between has no corner setting.
			style2.Corners = RibbonUtil.TopBottomCorners(constSet[StyleConst.LargeElementCorners], 0);
			this[XGalleryStyles.UpScrollButton] = style2;

			style2 = new Framework.Style(this);
			style2.BackImageAlignment = C1.Framework.ImageAlignment.Center;
			style2.BackImageScaling = C1.Framework.ImageScaling.None;
			style2.Margins = _parent.LogicalToDeviceUnits(0, 0, 1, 0);
			this[XGalleryStyles.DownScrollButton] = style2;

			style2 = new Framework.Style(this);
			style2.BackImageAlignment = C1.Framework.ImageAlignment.Center;
			style2.BackImageScaling = C1.Framework.ImageScaling.None;
			style2.Margins = _parent.LogicalToDeviceUnits(0, 0, 1, 1);
			style2.Corners = RibbonUtil.TopBottomCorners(0, constSet[StyleConst.LargeElementCorners]);
			this[XGalleryStyles.DropDownButton] = style2;

			style2 = new Framework.Style(this);
			style2.BackImageAlignment = C1.Framework.ImageAlignment.Center;
			style2.BackImageScaling = C1.Framework.ImageScaling.None;
			style2.Padding = (C1.Framework.Thickness)_parent.LogicalToDeviceUnits(1);
			this[XGalleryStyles.GripHandle] = style2;

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Far;
			style2.VerticalAlignment = C1.Framework.Alignment.Far;
			this[XGalleryStyles.GripPanel] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Far;
			style2.VerticalAlignment = C1.Framework.Alignment.Near;
			style2.Padding = (C1.Framework.Thickness)_parent.LogicalToDeviceUnits(1);
			this[XGalleryStyles.TopGripPanel] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
			style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
			this[XGalleryStyles.ItemOuter] = style2;

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Center;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(2, 0));
			style2.Margins = (C1.Framework.Thickness)_parent.LogicalToDeviceUnits(4);
			this[XGalleryStyles.ItemInner] = style2;

			//Calendar
			style2 = new Framework.Style(this);
			style2.Padding = (C1.Framework.Thickness)_parent.LogicalToDeviceUnits(2);
			this[XCalendarStyles.PaneGrid] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.Margins = _parent.LogicalToDeviceUnits(0, 0, 0, 3);
			style2.Padding = (C1.Framework.Thickness)_parent.LogicalToDeviceUnits(2);
			style2.HorizontalAlignment = C1.Framework.Alignment.Center;
			style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
			this[XCalendarStyles.Header] = style2;
			style4 = new Framework.DynamicStyle(style2);
			style4.BackBrushProvider = brushSet.CreateProvider(StyleBrush.CalendarHeader);
			style2.Freeze(style4);

			style2 = new Framework.Style(this);
			style2.Font = textFont;
			style2.FontPadding = isTextFontPadded;
			style2.HorizontalAlignment = C1.Framework.Alignment.Center;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			this[XCalendarStyles.HeaderText] = style2;
			style4 = new Framework.DynamicStyle(style2);
			// The header text colour comes from the colour set's indexer rather than from GetBrush
			// or CreateProvider.
			style4.ForeColor = colorSet[StyleColor.CalendarHeaderText];
			style2.Freeze(style4);

			style2 = new Framework.Style(this);
			// The previous and next buttons mirror each other's padding: 5 and 6 logical pixels
			// swap between the left and right sides.
			style2.Padding = _parent.LogicalToDeviceUnits(5, 5, 6, 5);
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			this[XCalendarStyles.PrevButton] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.Padding = _parent.LogicalToDeviceUnits(6, 5, 5, 5);
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			this[XCalendarStyles.NextButton] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.BackImageAlignment = C1.Framework.ImageAlignment.Center;
			style2.BackImageScaling = C1.Framework.ImageScaling.None;
			this[XCalendarStyles.PrevNextArrow] = style2;

			style2 = new Framework.Style(this);
			style2.Font = textFont;
			style2.FontPadding = isTextFontPadded;
			style2.Padding = _parent.LogicalToDeviceUnits(4, 1, 4, 2);
			style2.HorizontalAlignment = C1.Framework.Alignment.Far;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.WordWrap = false;
			this[XCalendarStyles.DayHeader] = style2;
			style4 = new Framework.DynamicStyle(style2);
			// Day headers are underlined by a bottom-only border in the drop-down item separator
			// colour and drawn in the calendar text colour.
			style4.Border = _parent.LogicalToDeviceUnits(0, 0, 0, 1);
			style4.BorderBrush = colorSet.GetBrush(StyleColor.DropDownItemSeparator);
			style4.ForeColor = colorSet[StyleColor.CalendarText];
			style2.Freeze(style4);

			// Day, DayToday and DayTrail share font, padding and far alignment. None of them is
			// frozen here, and none sets a colour in this method.
			style2 = new Framework.Style(this);
			style2.Font = textFont;
			style2.FontPadding = isTextFontPadded;
			style2.Padding = _parent.LogicalToDeviceUnits(0, 2, 4, 2);
			style2.HorizontalAlignment = C1.Framework.Alignment.Far;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.WordWrap = false;
			this[XCalendarStyles.Day] = style2;

			style2 = new Framework.Style(this);
			style2.Font = textFont;
			style2.FontPadding = isTextFontPadded;
			style2.Padding = _parent.LogicalToDeviceUnits(0, 2, 4, 2);
			style2.HorizontalAlignment = C1.Framework.Alignment.Far;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.WordWrap = false;
			this[XCalendarStyles.DayToday] = style2;

			style2 = new Framework.Style(this);
			style2.Font = textFont;
			style2.FontPadding = isTextFontPadded;
			style2.Padding = _parent.LogicalToDeviceUnits(0, 2, 4, 2);
			style2.HorizontalAlignment = C1.Framework.Alignment.Far;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.WordWrap = false;
			this[XCalendarStyles.DayTrail] = style2;

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
			style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
			this[XCalendarStyles.DayCell] = style2;

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
			style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
			this[XCalendarStyles.DayCellFocused] = style2;

			style2 = new Framework.Style(this);
			style2.Padding = _parent.LogicalToDeviceUnits(0, 4, 0, 0);
			style2.HorizontalAlignment = C1.Framework.Alignment.Center;
			this[XCalendarStyles.BottomCell] = style2;
			style4 = new Framework.DynamicStyle(style2);
			// The bottom cell is separated from the grid by a top-only border in the drop-down
			// item separator colour.
			style4.Border = _parent.LogicalToDeviceUnits(0, 1, 0, 0);
			style4.BorderBrush = colorSet.GetBrush(StyleColor.DropDownItemSeparator);
			style2.Freeze(style4);

			style2 = new Framework.Style(this);
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.ChildSpacing = _parent.LogicalToDeviceUnits(new Size(6, 0));
			this[XCalendarStyles.TodayDemo] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.Font = textFont;
			style2.FontPadding = isTextFontPadded;
			style2.HorizontalAlignment = C1.Framework.Alignment.Center;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			this[XCalendarStyles.TodayDemoText] = style2;
			style4 = new Framework.DynamicStyle(style2);
			style4.ForeColor = colorSet[StyleColor.CalendarText];
			style2.Freeze(style4);


			// Menu style elements
			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.Padding = (C1.Framework.Thickness)_parent.LogicalToDeviceUnits(2);
			this[XMenuStyles.MenuItem] = style2;

			style2 = new Framework.Style(this);
			style2.Padding = (C1.Framework.Thickness)_parent.LogicalToDeviceUnits(2);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.VerticalAlignment = C1.Framework.Alignment.Near;
			this[XMenuStyles.MenuImageCell] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Center;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.BackImageAlignment = C1.Framework.ImageAlignment.Center;
			style2.BackImageScaling = C1.Framework.ImageScaling.None;
			style2.Padding = (C1.Framework.Thickness)_parent.LogicalToDeviceUnits(2);
			this[XMenuStyles.MenuToggleImageCell] = style2;

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.Padding = _parent.LogicalToDeviceUnits(7, 0, 6, 0);
			this[XMenuStyles.MenuLabelCell] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Far;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			// Shortcut text is right-aligned and never wraps. The label cell beside it is
			// left-aligned with its own padding.
			style2.Padding = _parent.LogicalToDeviceUnits(8, 0, 2, 0);
			style2.WordWrap = false;
			this[XMenuStyles.MenuShortcutCell] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.Padding = _parent.LogicalToDeviceUnits(7, 1, 5, 0);
			this[XMenuStyles.SubmenuArrowCell] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.BackImageAlignment = C1.Framework.ImageAlignment.Center;
			style2.BackImageScaling = C1.Framework.ImageScaling.None;
			this[XMenuStyles.SubmenuArrowElement] = style2;

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
			style2.VerticalAlignment = C1.Framework.Alignment.Stretch;
			this[XMenuStyles.MenuSplit] = style2;

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.Padding = _parent.LogicalToDeviceUnits(2, 2, 1, 2);
			this[XMenuStyles.MenuSplitButton] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.Padding = _parent.LogicalToDeviceUnits(0, 2, 2, 2);
			this[XMenuStyles.MenuSplitDropDown] = style2;

			style2 = new Framework.Style(this);
			style2.Font = textFont;
			style2.FontPadding = isTextFontPadded;
			style2.Margins = _parent.LogicalToDeviceUnits(0, 1, 0, 0);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			// LabelText uses HotkeyPrefix.Show, which underlines the access key. MenuText, just
			// below, uses Hide with the same font.
			style2.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
			style2.WordWrap = false;
			this[XMenuStyles.LabelText] = style2;

			style2 = new Framework.Style(this);
			// The bold label and bold text styles use the MenuBold font that set
			// MenuBoldRowHeight. They differ only in whether the access key is hidden or shown.
			style2.Font = menuNameFont;
			style2.FontPadding = isMenuNameFontPadded;
			style2.Margins = _parent.LogicalToDeviceUnits(0, 1, 0, 0);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
			style2.WordWrap = false;
			this[XMenuStyles.LabelBoldText] = style2;

			style2 = new Framework.Style(this);
			style2.Font = textFont;
			style2.FontPadding = isTextFontPadded;
			style2.Margins = _parent.LogicalToDeviceUnits(0, 1, 0, 0);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
			style2.WordWrap = false;
			this[XMenuStyles.MenuText] = style2;

			style2 = new Framework.Style(this);
			style2.Font = menuNameFont;
			style2.FontPadding = isMenuNameFontPadded;
			style2.Margins = _parent.LogicalToDeviceUnits(0, 1, 0, 0);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Show;
			style2.WordWrap = false;
			this[XMenuStyles.BoldText] = style2;

			style2 = new Framework.Style(this);
			// Header text uses the MenuHeader font that set MenuHeaderRowHeight, with extra
			// padding above and to the left.
			style2.Font = menuTitleFont;
			style2.FontPadding = isMenuTitleFontPadded;
			style2.Padding = _parent.LogicalToDeviceUnits(2, 3, 0, 1);
			style2.Margins = _parent.LogicalToDeviceUnits(0, 1, 0, 0);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.Hide;
			style2.WordWrap = false;
			this[XMenuStyles.HeaderText] = style2;

			style2 = new Framework.Style(this);
			style2.Padding = _parent.LogicalToDeviceUnits(5, 2, 4, 2);
			style2.Margins = _parent.LogicalToDeviceUnits(0, 0, 0, 1);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			this[XMenuStyles.HeaderPanel] = style2;

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
			style2.VerticalAlignment = C1.Framework.Alignment.Near;
			this[XMenuStyles.ScrollableStack] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Center;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			this[XMenuStyles.StackScrollButton] = style2;

			// The four stack-scroll arrows each have 1 logical pixel of margin, on the side facing
			// away from their direction of travel.
			style2 = new Framework.Style(this);
			style2.Margins = _parent.LogicalToDeviceUnits(0, 0, 1, 0);
			this[XMenuStyles.StackScrollArrowHPrev] = style2;

			style2 = new Framework.Style(this);
			style2.Margins = _parent.LogicalToDeviceUnits(1, 0, 0, 0);
			this[XMenuStyles.StackScrollArrowHNext] = style2;

			style2 = new Framework.Style(this);
			style2.Margins = _parent.LogicalToDeviceUnits(0, 0, 0, 1);
			this[XMenuStyles.StackScrollArrowVPrev] = style2;

			style2 = new Framework.Style(this);
			style2.Margins = _parent.LogicalToDeviceUnits(0, 1, 0, 0);
			this[XMenuStyles.StackScrollArrowVNext] = style2;

			style2 = new Framework.Style(this);
			style2.VerticalAlignment = C1.Framework.Alignment.Near;
			this[XMenuStyles.LargeImagePanel] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.Padding = _parent.LogicalToDeviceUnits(4, 3, 8, 2);
			this[XMenuStyles.LargeLabelCell] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Near;
			style2.Padding = _parent.LogicalToDeviceUnits(4, 0, 2, 4);
			this[XMenuStyles.DescriptionCell] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			style2 = new Framework.Style(this);
			style2.Font = textFont;
			style2.FontPadding = isTextFontPadded;
			style2.HotkeyPrefix = System.Drawing.Text.HotkeyPrefix.None;
			// Descriptions are the only menu text with word wrap enabled, and they show ampersands
			// literally through HotkeyPrefix.None.
			style2.WordWrap = true;
			this[XMenuStyles.DescriptionElement] = style2;

			style2 = new Framework.Style(this);
			// Normal and large menu separators differ only in left margin, which comes from the
			// MenuSeparatorLeftPadding and LargeMenuSeparatorLeftPadding constants.
			style2.Margins = _parent.LogicalToDeviceUnits(constSet[StyleConst.MenuSeparatorLeftPadding], 1, 0, 1);
			this[XMenuStyles.ItemSeparator] = style2;
			style4 = new Framework.DynamicStyle(style2);
			style4.BackBrushProvider = colorSet.CreateProvider(StyleColor.DropDownItemSeparator);
			style2.Freeze(style4);

			style2 = new Framework.Style(this);
			style2.Margins = _parent.LogicalToDeviceUnits(constSet[StyleConst.LargeMenuSeparatorLeftPadding], 1, 0, 1);
			this[XMenuStyles.LargeItemSeparator] = style2;
			style4 = new Framework.DynamicStyle(style2);
			style4.BackBrushProvider = colorSet.CreateProvider(StyleColor.DropDownItemSeparator);
			style2.Freeze(style4);

			// Application sub-button images are Clones of the common ButtonImage styles built
			// earlier in this method, so that section must run before this one.
			this[XMenuStyles.AppSubButtonImage] = this[XCommonStyles.ButtonImage].Clone();
			this[XMenuStyles.AppSubButtonImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();

			style2 = new Framework.Style(this);
			style2.HorizontalAlignment = C1.Framework.Alignment.Stretch;
			style2.VerticalAlignment = C1.Framework.Alignment.Center;
			style2.Padding = _parent.LogicalToDeviceUnits(2, 2, 1, 2);
			this[XMenuStyles.AppSubSplitButton] = style2;
			style2.Freeze(C1.Framework.DynamicStyle.Empty);

			this[XMenuStyles.MenuButtonImage] = this[XCommonStyles.ButtonImage].Clone();
			this[XMenuStyles.MenuButtonImageFlip] = this[XCommonStyles.ButtonImageFlip].Clone();
			// Gives every XMenuStyles key from LargeMenuImage through PressedLargeMenuImage its
			// own Clone of the common ButtonImage. This relies on those keys having consecutive
			// values, as the other clone loops do.
			for (XMenuStyles k = XMenuStyles.LargeMenuImage; k <= XMenuStyles.PressedLargeMenuImage; k++)
				this[k] = this[XCommonStyles.ButtonImage].Clone();
		}
	}
}


#pragma warning restore 1591
