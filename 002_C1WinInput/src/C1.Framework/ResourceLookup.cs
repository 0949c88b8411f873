using System.Globalization;
using System.Drawing;

namespace C1.Framework
{
    /// <summary>
    /// Resources string manager class.
    /// </summary>
    /// <typeparam name="T">The owning type.</typeparam>
    public class ResourceLookup<T>
    {
        /// <summary>
        /// Get resource string.
        /// </summary>
        /// <param name="name">name or name.</param>
        /// <returns></returns>
        public static string GetString(string name)
        {
            // No lookup happens here; the name itself is returned unchanged as the text.
            return name;
        }


        /// <summary>
        /// Get resource string.
        /// </summary>
        /// <param name="name">name or name{0}.</param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string GetString(string name, params object[] args)
        {
            // The name is used as the composite format string, so a placeholder index beyond args
            // throws FormatException, as does an unmatched brace.
            return string.Format(name, args);
        }

        /// <summary>
        /// Get resource string.
        /// </summary>
        /// <param name="culture">Pecified CultureInfo</param>
        /// <param name="name">name or name</param>
        /// <returns></returns>
        public static string GetString(CultureInfo culture, string name)
        {
            // The culture has no effect on the result; the name comes back as given.
            return name;
        }

        /// <summary>
        /// Get resource string.
        /// </summary>
        /// <param name="culture">Specified CultureInfo</param>
        /// <param name="name">name or name{0}.</param>
        /// <param name="args"></param>
        /// <returns></returns>
        public static string GetString(CultureInfo culture, string name, params object[] args)
        {
            // The culture is not passed to string.Format, so numbers and dates in args follow the
            // current thread culture.
            return string.Format(name, args);
        }

        /// <summary>
        /// Get Image by current high-dpi setting.
        /// </summary>
        /// <param name="resourceName">resource name.</param>
        /// <returns></returns>
        public static Image GetImageByHighDpi(string resourceName)
        {
            // Always null here, as with GetImage, so callers must cope with no image.
            return null;
        }

        /// <summary>
        /// Get image from resource.
        /// </summary>
        /// <param name="resourceName">resource name.</param>
        /// <returns></returns>
        public static Image GetImage(string resourceName)
        {
            return null;
        }
    }
}
