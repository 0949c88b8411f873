using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;

namespace C1.Win.Chart.Palettes
{
    /// <summary>
    /// Provide a special kind of palettes for sequential incremental palettes using various brightness of the the same color and having a single color hue for single sequential.
    /// </summary>
    public class SequentialSingle : ExtendedPalette
    {
        private static Dictionary<string, IList<int>> _pale = new Dictionary<string, IList<int>>
        {
            { "Blues", new List<int>{0xF7FBFF, 0xDEEBF7, 0xC6DBEF, 0x9ECAE1, 0x6BAED6, 0x4292C6, 0x2171B5, 0x08519C, 0x08306B} },
            { "Greens", new List<int>{0xF7FCF5, 0xE5F5E0, 0xC7E9C0, 0xA1D99B, 0x74C476, 0x41AB5D, 0x238B45, 0x006D2C, 0x00441B} },
            { "Greys", new List<int>{0xFFFFFF, 0xF0F0F0, 0xD9D9D9, 0xBDBDBD, 0x969696, 0x737373, 0x525252, 0x252525, 0x000000} },
            { "Oranges", new List<int>{0xFFF5EB, 0xFEE6CE, 0xFDD0A2, 0xFDAE6B, 0xFD8D3C, 0xF16913, 0xD94801, 0xA63603, 0x7F2704} },
            { "Purples", new List<int>{0xFCFBFD, 0xEFEDF5, 0xDADAEB, 0xBCBDDC, 0x9E9AC8, 0x807DBA, 0x6A51A3, 0x54278F, 0x3F007D} },
            { "Reds", new List<int>{0xFFF5F0, 0xFEE0D2, 0xFCBBA1, 0xFC9272, 0xFB6A4A, 0xEF3B2C, 0xCB181D, 0xA50F15, 0x67000D} }
        };

        private static Dictionary<string, IList<Brush>> _cache = new Dictionary<string, IList<Brush>>();

        static SequentialSingle()
        {
        }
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
                foreach (var name in _pale.Keys)
                    GetBrushes(_pale, _cache, name);
                return _cache;
            }
        }
        /// Special blue palette.
        public static IList<Brush> Blues
        {
            get
            {
                return GetBrushes();
            }
        }
        /// Special green palette.
        public static IList<Brush> Greens
        {
            get
            {
                return GetBrushes();
            }
        }
        /// Special Grey palette.
        public static IList<Brush> Greys
        {
            get
            {
                return GetBrushes();
            }
        }
        /// Special Orange palette.
        public static IList<Brush> Oranges
        {
            get
            {
                return GetBrushes();
            }
        }
        /// Special Purple palette.
        public static IList<Brush> Purples
        {
            get
            {
                return GetBrushes();
            }
        }
        /// Special Red palette.
        public static IList<Brush> Reds
        {
            get
            {
                return GetBrushes();
            }
        }
    }
}
