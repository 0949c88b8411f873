using System.ComponentModel;
using System.Globalization;
using System.Reflection;
using System.Resources;
using C1.Win.Localization;

namespace C1.Win.Ribbon.Localization
{
    /// <summary>
    /// The design-time strings of C1Ribbon and C1StatusBar: the categories and descriptions of
    /// <see cref="C1CategoryAttribute"/> and <see cref="C1DescriptionAttribute"/>, and the designer's texts.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class DesignStrings
    {
        /// <summary>
        /// Gets or sets the resource manager used to search localized strings.
        /// </summary>
        public static ResourceManager ResourceManager { get; set; }

        /// <summary>
        /// Returns the culture used for localization.
        /// </summary>
        public static CultureInfo UICulture
        {
            // Read on every access, so lookups follow the calling thread's current UI culture at
            // that moment; there is no setter.
            get { return CultureInfo.CurrentUICulture; }
        }

        /// <summary>
        /// Texts of the designer's actions.
        /// </summary>
        public static class MiscStrings
        {
            /// <summary>
            /// The name of the designer transaction that loads a ribbon template.
            /// </summary>
            public static string LoadRibbonTemplate
            {
                // MethodBase.GetCurrentMethod() passes this getter itself to StringsManager along
                // with the English text, so the call must stay inside the getter and not move into
                // a shared helper.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Load Ribbon Template"); }
            }

            /// <summary>
            /// The name of the designer transaction that loads a status bar template.
            /// </summary>
            public static string LoadSbTemplate
            {
                // Same pattern as LoadRibbonTemplate: the key is this getter's own method.
                get { return StringsManager.GetString(MethodBase.GetCurrentMethod(), "Load StatusBar Template"); }
            }
        }
    }
}
