/*
 * Exposes nine fixed diverging palettes, each a named list of eleven integer values, as lists of
 * brushes. Every named property passes its own name through CallerMemberName to the base class
 * GetBrushes, along with the value table and this class's cache. Brushes calls the same method for
 * every table key before returning the cache. Both dictionaries are static, so every caller in the
 * process shares them.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace C1.Win.Chart.Palettes
{
    /// <summary>
    /// Provide a special kind of palettes for diverging incremental palettes using various brightness of the the colors having different color hues.
    /// </summary>
    public class Diverging : ExtendedPalette
    {
        /// <summary>
        /// Keys must match the property names below exactly, because each property looks itself up
        /// by its own name; renaming a property without renaming its key breaks that lookup.
        /// </summary>
        private static Dictionary<string, IList<int>> _pale = new Dictionary<string, IList<int>>
        {
            { "BrBG", new List<int>{0x543005, 0x8C510A, 0xBF812D, 0xDFC27D, 0xF6E8C3, 0xF5F5F5, 0xC7EAE5, 0x80CDC1, 0x35978F, 0x01665E, 0x003C30} },
            { "PiYG", new List<int>{0x8E0152, 0xC51B7D, 0xDE77AE, 0xF1B6DA, 0xFDE0EF, 0xF7F7F7, 0xE6F5D0, 0xB8E186, 0x7FBC41, 0x4D9221, 0x276419} },
            { "PRGn", new List<int>{0x40004B, 0x762A83, 0x9970AB, 0xC2A5CF, 0xE7D4E8, 0xF7F7F7, 0xD9F0D3, 0xA6DBA0, 0x5AAE61, 0x1B7837, 0x00441B} },
            { "PuOr", new List<int>{0x7F3B08, 0xB35806, 0xE08214, 0xFDB863, 0xFEE0B6, 0xF7F7F7, 0xD8DAEB, 0xB2ABD2, 0x8073AC, 0x542788, 0x2D004B} },
            { "RdBu", new List<int>{0x67001F, 0xB2182B, 0xD6604D, 0xF4A582, 0xFDDBC7, 0xF7F7F7, 0xD1E5F0, 0x92C5DE, 0x4393C3, 0x2166AC, 0x053061} },
            { "RdGy", new List<int>{0x67001F, 0xB2182B, 0xD6604D, 0xF4A582, 0xFDDBC7, 0xFFFFFF, 0xE0E0E0, 0xBABABA, 0x878787, 0x4D4D4D, 0x1A1A1A} },
            { "RdYlBu", new List<int>{0xA50026, 0xD73027, 0xF46D43, 0xFDAE61, 0xFEE090, 0xFFFFBF, 0xE0F3F8, 0xABD9E9, 0x74ADD1, 0x4575B4, 0x313695} },
            { "RdYlGn", new List<int>{0xA50026, 0xD73027, 0xF46D43, 0xFDAE61, 0xFEE08B, 0xFFFFBF, 0xD9EF8B, 0xA6D96A, 0x66BD63, 0x1A9850, 0x006837} },
            { "Spectral", new List<int>{0x9E0142, 0xD53E4F, 0xF46D43, 0xFDAE61, 0xFEE08B, 0xFFFFBF, 0xE6F598, 0xABDDA4, 0x66C2A5, 0x3288BD, 0x5E4FA2} }
        };

        /// <summary>
        /// Passed to every GetBrushes call in this class; as a static field it is shared by all
        /// callers and is distinct from the other palette classes' caches.
        /// </summary>
        private static Dictionary<string, IList<Brush>> _cache = new Dictionary<string, IList<Brush>>();

        /// <summary>
        /// An explicit static constructor, even an empty one, makes the runtime run the static
        /// field initializers exactly on first use of the class rather than at a time of its own
        /// choosing.
        /// </summary>
        static Diverging()
        {
        }
        /// <summary>
        /// The compiler fills name with the calling member's name, so BrBG passes "BrBG" without
        /// writing any argument; an explicitly passed string would replace it.
        /// </summary>
        private static IList<Brush> GetBrushes([CallerMemberName] string name = "")
        {
            return GetBrushes(_pale, _cache, name);
        }

        /// <summary>
        /// For requested palette return the dictionary with all brushes.
        /// </summary>
        public static IDictionary<string, IList<Brush>> Brushes
        { 
            get
            {
                // Calls GetBrushes for every key and discards each result, then returns the cache
                // dictionary itself rather than a copy, so the caller holds the same object later
                // calls use.
                foreach (var name in _pale.Keys)
                    GetBrushes(_pale, _cache, name);
                return _cache;
            }
        }
        /// Special BrBG palette.
        public static IList<Brush> BrBG
        {
            get
            {
                // The string the compiler passes here is this property's name, which is why every
                // getter body in the class can be identical.
                return GetBrushes();
            }
        }
        /// Special PiYG palette.
        public static IList<Brush> PiYG
        {
            get
            {
                return GetBrushes();
            }
        }
        /// Special PRGn palette.
        public static IList<Brush> PRGn
        {
            get
            {
                return GetBrushes();
            }
        }
        /// Special PuOr palette.
        public static IList<Brush> PuOr
        {
            get
            {
                return GetBrushes();
            }
        }
        /// Special RdBu palette.
        public static IList<Brush> RdBu
        {
            get
            {
                return GetBrushes();
            }
        }
        /// Special RdGy palette.
        public static IList<Brush> RdGy
        {
            get
            {
                return GetBrushes();
            }
        }
        /// Special RdYlBu palette.
        public static IList<Brush> RdYlBu
        {
            get
            {
                return GetBrushes();
            }
        }
        /// Special RdYlGn palette.
        public static IList<Brush> RdYlGn
        {
            get
            { 
                return GetBrushes(); 
            }
        }
        /// Special Spectral palette.
        public static IList<Brush> Spectral
        {
            get
            {
                return GetBrushes();
            }
        }
    }
}
