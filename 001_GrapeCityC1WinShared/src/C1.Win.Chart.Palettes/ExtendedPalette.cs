using System.Collections.Generic;
using System.Drawing;

namespace C1.Win.Chart.Palettes
{
    /// <summary>
    /// Base of the palette classes made of named color lists (ColorBrewer palettes).
    /// </summary>
    public class ExtendedPalette
    {
        /// <summary>
        /// Gets the brushes of the named palette, building them from its RGB values once.
        /// </summary>
        protected static IList<Brush> GetBrushes(IDictionary<string, IList<int>> pale, IDictionary<string, IList<Brush>> cache, string name)
        {
            // Brushes are built on the first request for a name and cached, so later calls return
            // the same list. An unknown name returns null and caches nothing.
            IList<Brush> brushes;
            if (!cache.TryGetValue(name, out brushes))
            {
                IList<int> colors;
                if (!pale.TryGetValue(name, out colors))
                    return null;
                brushes = new List<Brush>();
                foreach (var rgb in colors)
                    brushes.Add(new SolidBrush(Color.FromArgb(255, Color.FromArgb(rgb))));
                cache[name] = brushes;
            }
            return brushes;
        }
    }
}
