using System;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using System.Resources;

namespace C1.Win.Localization
{
    /// <summary>
    /// Looks up the localized strings of a product. Each product keeps its strings in a static class
    /// (Strings, DesignStrings) that exposes a static ResourceManager and UICulture; when no localized
    /// string is found for the current culture, the default text given by the caller is returned.
    /// </summary>
    public static class StringsManager
    {
        /// <summary>
        /// Gets the string for a property of a strings class, found by the property's path below
        /// the outermost strings class (for example "MathUtilsExceptions.XNegative").
        /// </summary>
        public static string GetString(MethodBase methodBase, string defaultValue)
        {
            if (methodBase == null)
                return defaultValue;
            string key = methodBase.Name.StartsWith("get_") ? methodBase.Name.Substring(4) : methodBase.Name;
            Type type = methodBase.DeclaringType;
            while (type.DeclaringType != null)
            {
                key = type.Name + "." + key;
                type = type.DeclaringType;
            }
            return GetCustomString(type, key, defaultValue);
        }

        /// <summary>
        /// Gets the string for the property that calls this method.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetString(string defaultValue)
        {
            return GetString(new StackFrame(1).GetMethod(), defaultValue);
        }

        /// <summary>
        /// Gets the string stored under a key in the resources of a strings class.
        /// </summary>
        public static string GetCustomString(Type stringsType, string key, string defaultValue, CultureInfo culture = null)
        {
            while (stringsType.DeclaringType != null)
                stringsType = stringsType.DeclaringType;
            ResourceManager rm = GetStatic(stringsType, "ResourceManager") as ResourceManager;
            if (rm == null)
                return defaultValue;
            culture = culture ?? GetStatic(stringsType, "UICulture") as CultureInfo ?? CultureInfo.CurrentUICulture;
            try
            {
                return rm.GetString(key, culture) ?? defaultValue;
            }
            catch (MissingManifestResourceException)
            {
                return defaultValue;
            }
        }

        static object GetStatic(Type type, string name)
        {
            PropertyInfo pi = type.GetProperty(name, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);
            return pi == null ? null : pi.GetValue(null, null);
        }
    }
}
