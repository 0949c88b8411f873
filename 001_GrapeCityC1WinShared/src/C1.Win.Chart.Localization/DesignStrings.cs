/*
 * Supplies the localizable strings for the chart's design-time UI, along with two attributes that
 * bind property descriptions and categories to those strings. Each static property of
 * DesignStrings calls the private GetString helper with its own accessor's MethodBase and an
 * English default text. GetString hands both to StringsManager.GetString, which decides the text
 * returned. The two attribute classes pass typeof(DesignStrings) to their base classes, so
 * descriptions and categories declared with them, such as those on Waterfall, resolve against this
 * same string class. The class also holds a settable ResourceManager and a UI culture that is
 * captured once, on first read.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Reflection;
using System.Resources;
using System.Runtime.CompilerServices;
using C1.Win.Localization;

namespace C1.Win.Chart.Localization
{
    /// <summary>
    /// Chart-specific description attribute that only fixes the string class to DesignStrings, so a
    /// declaration gives just a key and the fallback description.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class C1DescriptionAttribute : C1.Win.Localization.C1DescriptionAttribute
    {
        /// <summary>
        /// The key, for example "Waterfall.ConnectorLines", and the English description are
        /// forwarded unchanged, together with typeof(DesignStrings).
        /// </summary>
        public C1DescriptionAttribute(string key, string description)
            : base(typeof(DesignStrings), key, description)
        {
        }
    }

    /// <summary>
    /// Category counterpart of the description attribute above, likewise bound to DesignStrings so
    /// each use names only the category.
    /// </summary>
    [AttributeUsage(AttributeTargets.All)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class C1CategoryAttribute : C1.Win.Localization.C1CategoryAttribute
    {
        /// <summary>
        /// Single-argument form: only the category name is forwarded, with no separate key, so the
        /// base class must work from that name alone.
        /// </summary>
        public C1CategoryAttribute(string categoryName)
          : base(typeof(DesignStrings), categoryName)
        {
        }

        /// <summary>
        /// Two-argument form, used when the lookup key and the displayed category name differ.
        /// </summary>
        public C1CategoryAttribute(string key, string categoryName)
          : base(typeof(DesignStrings), key, categoryName)
        {
        }
    }

    /// <summary>
    /// Set of String Resources
    /// </summary>
    [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class DesignStrings
    {
        /// <summary>
        /// Holds whatever manager was assigned through the ResourceManager property; it starts as
        /// null and nothing in this class assigns it except that setter.
        /// </summary>
        private static ResourceManager _resourceManager;
        /// <summary>
        /// Cache behind UICulture; null until UICulture is first read.
        /// </summary>
        private static CultureInfo _resourceCulture;

        /// <summary>
        /// Plain get and set over _resourceManager with no validation, so null can be stored and
        /// read back.
        /// </summary>
        public static ResourceManager ResourceManager
        {
            get
            {
                return _resourceManager;
            }
            set 
            {
                _resourceManager = value;
            }
        }

        public static CultureInfo UICulture
        {
            get
            {
                // The culture is captured on the first read and kept afterwards. If
                // CurrentUICulture is en-US at that moment and is later switched to de-DE, this
                // property still returns en-US.
                if (_resourceCulture == null)
                {
                    _resourceCulture = CultureInfo.CurrentUICulture;
                }
                return _resourceCulture;
            }
        }

        /// <summary>
        /// Single path for every string property here: it passes the calling accessor's MethodBase
        /// and the default text to StringsManager.GetString and returns that result unchanged.
        /// Every caller in this class passes the default text explicitly, so the CallerMemberName
        /// attribute never supplies it here.
        /// </summary>
        private static string GetString(MethodBase methodBase, [CallerMemberName] string defaultString = "")
        {
            return StringsManager.GetString(methodBase, defaultString);
        }

        // Misc.Verbs
        public static string AboutChartVerb
        {
            get
            {
                // Inside a property getter, MethodBase.GetCurrentMethod() yields the get accessor
                // itself, here get_AboutChartVerb, so the identity handed to StringsManager
                // follows the property name and changes if the property is renamed. The default
                // text carries a {0} placeholder that a caller fills through String.Format, so any
                // replacement text needs to keep it.
                return GetString(MethodBase.GetCurrentMethod(), "About {0}...");
            }
        }

        // Misc.Verbs
        public static string AddToolbarVerb
        {
            get
            {
                // The toolbar and ribbon verbs come as separate Add and Remove texts plus a
                // combined Add/Remove text, and each is looked up on its own.
                return GetString(MethodBase.GetCurrentMethod(), "Add Toolbar");
            }
        }
        public static string RemoveToolbarVerb
        {
            get
            {
                return GetString(MethodBase.GetCurrentMethod(), "Remove Toolbar");
            }
        }
        public static string AddRibbonVerb
        {
            get
            {
                return GetString(MethodBase.GetCurrentMethod(), "Add Ribbon");
            }
        }
        public static string RemoveRibbonVerb
        {
            get
            {
                return GetString(MethodBase.GetCurrentMethod(), "Remove Ribbon");
            }
        }
        /// <summary>
        /// Combined label kept apart from the separate Add and Remove entries above, so changing
        /// one text leaves the others as they are.
        /// </summary>
        public static string AddRemoveToolbarVerb
        {
            get
            {
                return GetString(MethodBase.GetCurrentMethod(), "Add/Remove Toolbar");
            }
        }
        public static string AddRemoveRibbonVerb
        {
            get
            {
                return GetString(MethodBase.GetCurrentMethod(), "Add/Remove Ribbon");
            }
        }
        
        // Misc.Verbs
        public static string Dock 
        { 
            get
            { 
                // Dock and Undock are a pair of opposite verb texts, each fetched through its own
                // accessor.
                return GetString(MethodBase.GetCurrentMethod(), "Dock In Parent Container");
            } 
        }
        public static string Undock
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Undock In Parent Container");
            } 
        }
        public static string ToElementsGroup
        { 
            get 
            { 
                // The >> and << markers are part of the default text itself and are not added by
                // any code, so a replacement text supplies its own marker.
                return GetString(MethodBase.GetCurrentMethod(), ">> To Chart Elements");
            } 
        }
        public static string BackToElementsGroup
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "<< Back To Chart Elements");
            } 
        }
        public static string ToChartGroup
        { 
            get 
            { 
                // The default text reads "<< Back To Chart Options" whatever the property name
                // suggests; callers receive only the text this getter returns.
                return GetString(MethodBase.GetCurrentMethod(), "<< Back To Chart Options");
            } 
        }
        public static string AddHeader
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Add Header");
            } 
        }
        public static string RemoveHeader
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Remove Header");
            } 
        }
        public static string AddFooter
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Add Footer");
            } 
        }
        public static string RemoveFooter
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Remove Footer");
            } 
        }
        /// <summary>
        /// From here to the end, the properties are short labels for chart elements and options,
        /// each following the same one-line GetString pattern with its own accessor and default.
        /// </summary>
        public static string Series
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Series");
            } 
        }
        public static string EditSeries
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Edit Series..");
            } 
        }
        public static string AddSeries
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Add Series");
            } 
        }
        public static string DeleteSeries
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Delete Series");
            } 
        }
        public static string More
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "More");
            }
        }
        /// <summary>
        /// This label and the next differ only by the leading "Axes"; as separate entries, each
        /// gets its own lookup and can be changed independently.
        /// </summary>
        public static string AxesDataLabelsLegendTitles
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Axes, data labels, legend, titles");
            }
        }
        public static string DataLabelsLegendTitles
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Data labels, legend, titles");
            }
        }
        public static string Header
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Header");
            }
        }
        public static string Footer
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Footer");
            } 
        }
        public static string Legend
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Legend");
            } 
        }
        public static string Content
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Content");
            } 
        }
        public static string Alignment
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Alignment");
            }
        }
        public static string Title
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Title");
            } 
        }
        public static string Titles
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Titles");
            } 
        }
        public static string Position
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Position");
            } 
        }
        public static string Orientation
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Orientation");
            } 
        }
        public static string Chart
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Chart");
            } 
        }
        public static string Axes
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Axes");
            } 
        }
        /// <summary>
        /// AxisX and AxisY default to "Axis X" and "Axis Y", with a space the property names lack.
        /// This shows that the default text is written out per property, not derived from the name.
        /// </summary>
        public static string AxisX
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Axis X");
            } 
        }
        public static string AxisY
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Axis Y");
            } 
        }
        public static string Format
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Format");
            } 
        }
        public static string Reversed
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Reversed");
            } 
        }
        public static string AxisLine
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Axis Line");
            } 
        }
        public static string MajorGrid
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Major Grid");
            } 
        }
        public static string MinorGrid
        {
            get 
            {
                return GetString(MethodBase.GetCurrentMethod(), "Minor Grid");
            } 
        }
        public static string LegendToggle
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Legend Toggle");
            } 
        }
        public static string ChartType
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Chart Type");
            } 
        }
        public static string Stacking
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Stacking");
            } 
        }
        public static string Rotated
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Rotated");
            }
        }
        public static string Palette
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Palette");
            } 
        }
        public static string DataBinding
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Data Binding");
            } 
        }
        public static string DataSource
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Data Source");
            } 
        }
        /// <summary>
        /// The parenthesized part naming the bound value, here "(X value)", belongs to the default
        /// text and is returned with it.
        /// </summary>
        public static string BindingX
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Binding (X value)");
            } 
        }
        public static string BindingY
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Binding (Y value)");
            } 
        }
        public static string DataLabels
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Data Labels");
            } 
        }
        public static string Add
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Add");
            } 
        }
        public static string Remove
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Remove");
            } 
        }
        public static string Name
        { 
            get 
            {
                return GetString(MethodBase.GetCurrentMethod(), "Name");
            } 
        }
        public static string Symbol
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Symbol");
            } 
        }
        public static string Marker
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Marker");
            }
        }
        public static string Size
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Size");
            }
        }
        public static string Fill
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Fill");
            } 
        }
        public static string Auto
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Auto");
            } 
        }
        public static string Color
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Color");
            } 
        }
        public static string Stroke
        { 
            get 
            {
                return GetString(MethodBase.GetCurrentMethod(), "Stroke");
            } 
        }
        public static string Width
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Width");
            }
        }
        public static string LinePattern
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Line Pattern");
            } 
        }
        public static string InnerRadius
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Inner Radius");
            } 
        }
        public static string Offset
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Offset");
            } 
        }
        public static string StartAngle
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Start Angle");
            } 
        }
        /// <summary>
        /// Same binding-label form as BindingX and BindingY, here for a single value and for a
        /// name.
        /// </summary>
        public static string BindingValue
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Binding (value)");
            } 
        }
        public static string BindingName
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Binding (name)");
            } 
        }
        public static string TreeMapType
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "TreeMap Type");
            } 
        }
        public static string BorderLine
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "BorderLine");
            } 
        }
        /// <summary>
        /// ConcentricGrid and RadialGrid close the list. A new string is added as another getter of
        /// this same shape, because GetString relies on being called from the accessor whose
        /// MethodBase it receives.
        /// </summary>
        public static string ConcentricGrid
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Concentric Grid");
            } 
        }
        public static string RadialGrid
        { 
            get 
            { 
                return GetString(MethodBase.GetCurrentMethod(), "Radial Grid");
            } 
        }
    }
}
