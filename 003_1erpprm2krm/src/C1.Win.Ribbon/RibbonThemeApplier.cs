using System;
using System.Drawing;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Puts the colours of a theme into a ribbon style: each <see cref="StyleColor"/> the theme gives at
    /// "C1Ribbon365\Colors\" followed by its name replaces the style's own.
    /// </summary>
    internal static class RibbonThemeApplier
    {
        internal const string ColorsPath = "C1Ribbon365\\Colors\\";

        internal static void Apply(RibbonStyle style, RibbonThemeAdapter theme)
        {
            foreach (StyleColor color in Enum.GetValues(typeof(StyleColor)))
                if (theme.GetValue(ColorsPath + color) is Color c)
                    style.ColorSet[color] = c;
        }
    }
}
