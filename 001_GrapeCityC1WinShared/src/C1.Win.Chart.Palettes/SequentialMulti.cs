/*
 * Serves twelve fixed sequential palettes, each a named list of nine integer values, as lists of
 * brushes. A property such as BuGn calls the private GetBrushes overload, which forwards the value
 * table, this class's own cache and the property name to the base class method. Brushes runs that
 * method for every key and returns the cache. The tables and cache are static, so the whole
 * process shares them once the class is first used.
 */
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace C1.Win.Chart.Palettes
{
    /// <summary>
    /// Provide a special kind of palettes for sequential incremental palettes using various brightness of the the same color
    /// and having a single color hue for single sequential.
    /// </summary>
    public class SequentialMulti : ExtendedPalette
    {
        /// <summary>
        /// The lookup key is the property name captured by CallerMemberName, so each key here must
        /// be spelled exactly like its property, with the same case; a mismatch makes that property
        /// ask for a name the table does not contain.
        /// </summary>
        private static Dictionary<string, IList<int>> _pale = new Dictionary<string, IList<int>>
        {
            { "BuGn", new List<int>{0xF7FCFD, 0xE5F5F9, 0xCCECE6, 0x99D8C9, 0x66C2A4, 0x41AE76, 0x238B45, 0x006D2C, 0x00441B} },
            { "BuPu", new List<int>{0xF7FCFD, 0xE0ECF4, 0xBFD3E6, 0x9EBCDA, 0x8C96C6, 0x8C6BB1, 0x88419D, 0x810F7C, 0x4D004B} },
            { "GnBu", new List<int>{0xF7FCF0, 0xE0F3DB, 0xCCEBC5, 0xA8DDB5, 0x7BCCC4, 0x4EB3D3, 0x2B8CBE, 0x0868AC, 0x084081} },
            { "OrRd", new List<int>{0xFFF7EC, 0xFEE8C8, 0xFDD49E, 0xFDBB84, 0xFC8D59, 0xEF6548, 0xD7301F, 0xB30000, 0x7F0000} },
            { "PuBu", new List<int>{0xFFF7FB, 0xECE7F2, 0xD0D1E6, 0xA6BDDB, 0x74A9CF, 0x3690C0, 0x0570B0, 0x045A8D, 0x023858} },
            { "PuBuGn", new List<int>{0xFFF7FB, 0xECE2F0, 0xD0D1E6, 0xA6BDDB, 0x67A9CF, 0x3690C0, 0x02818A, 0x016C59, 0x014636} },
            { "PuRd", new List<int>{0xF7F4F9, 0xE7E1EF, 0xD4B9DA, 0xC994C7, 0xDF65B0, 0xE7298A, 0xCE1256, 0x980043, 0x67001F} },
            { "RdPu", new List<int>{0xFFF7F3, 0xFDE0DD, 0xFCC5C0, 0xFA9FB5, 0xF768A1, 0xDD3497, 0xAE017E, 0x7A0177, 0x49006A} },
            { "YlGn", new List<int>{0xFFFFE5, 0xF7FCB9, 0xD9F0A3, 0xADDD8E, 0x78C679, 0x41AB5D, 0x238443, 0x006837, 0x004529} },
            { "YlGnBu", new List<int>{0xFFFFD9, 0xEDF8B1, 0xC7E9B4, 0x7FCDBB, 0x41B6C4, 0x1D91C0, 0x225EA8, 0x253494, 0x081D58} },
            { "YlOrBr", new List<int>{0xFFFFE5, 0xFFF7BC, 0xFEE391, 0xFEC44F, 0xFE9929, 0xEC7014, 0xCC4C02, 0x993404, 0x662506} },
            { "YlOrRd", new List<int>{0xFFFFCC, 0xFFEDA0, 0xFED976, 0xFEB24C, 0xFD8D3C, 0xFC4E2A, 0xE31A1C, 0xBD0026, 0x800026} }
        };

        /// <summary>
        /// Static and private to this class, so it never mixes with the Diverging or
        /// SequentialSingle caches even where palette names could coincide; it is handed to the
        /// base GetBrushes on every call.
        /// </summary>
        private static Dictionary<string, IList<Brush>> _cache = new Dictionary<string, IList<Brush>>();

        /// <summary>
        /// Declaring a static constructor, however empty, tells the runtime to initialize _pale and
        /// _cache exactly when the class is first touched, not earlier.
        /// </summary>
        static SequentialMulti()
        {
        }
        /// <summary>
        /// Called with no argument, the name defaults to the caller's member name, so the YlGnBu
        /// getter passes "YlGnBu"; passing a string explicitly bypasses that.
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
                // Fills in every palette by requesting each name in turn and ignoring the return
                // values, then hands back the live cache dictionary, not a copy.
                foreach (var name in _pale.Keys)
                    GetBrushes(_pale, _cache, name);
                return _cache;
            }
        }
        /// Special BuGn palette.
        public static IList<Brush> BuGn
        {
            get
            {
                // Nothing in the getter names the palette; the property's own name, supplied by
                // the compiler, selects the table entry.
                return GetBrushes();
            }
        }
        /// Special BuPu palette.
        public static IList<Brush> BuPu
        {
            get
            {
                return GetBrushes();
            }
        }
        /// Special GnBu palette.
        public static IList<Brush> GnBu
        {
            get
            {
                return GetBrushes();
            }
        }
        /// Special OrRd palette.
        public static IList<Brush> OrRd
        {
            get
            {
                return GetBrushes();
            }
        }
        /// Special PuBu palette.
        public static IList<Brush> PuBu
        {
            get
            {
                return GetBrushes();
            }
        }
        /// Special PuBuGn palette.
        public static IList<Brush> PuBuGn
        {
            get
            {
                return GetBrushes();
            }
        }
        /// Special PuRd palette.
        public static IList<Brush> PuRd
        {
            get
            {
                return GetBrushes();
            }
        }
        /// Special RdPu palette.
        public static IList<Brush> RdPu
        {
            get
            {
                return GetBrushes();
            }
        }
        /// Special YlGn palette.
        public static IList<Brush> YlGn
        {
            get
            {
                return GetBrushes();
            }
        }
        /// Special YlGnBu palette.
        public static IList<Brush> YlGnBu
        {
            get
            { 
                // Identical in behavior to the other getters; only the brace layout differs.
                return GetBrushes(); }
        }
        /// Special YlOrBr palette.
        public static IList<Brush> YlOrBr
        {
            get
            {
                return GetBrushes();
            }
        }
        /// Special YlOrRd palette.
        public static IList<Brush> YlOrRd
        {
            get
            {
                return GetBrushes();
            }
        }
    }
}
