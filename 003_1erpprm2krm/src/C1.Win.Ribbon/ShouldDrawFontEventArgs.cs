using System;
using C1.Framework;
using System.Drawing;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Event arguments for ShouldDrawFont event.
    /// </summary>
    public class ShouldDrawFontEventArgs : EventArgs
    {
        internal ShouldDrawFontEventArgs(FontFamily family, bool drawUsingDefaultFont)
        {
            FontFamily = family;
            // DrawUsingDefaultFont is seeded by the raiser and stays settable. ShouldDraw starts
            // true, so a handler must clear it explicitly to hide a family.
            DrawUsingDefaultFont = drawUsingDefaultFont;
        }

        /// <summary>
        /// Font family to be drawn.
        /// </summary>
        public FontFamily FontFamily { get; private set; }

        /// <summary>
        /// Name of the font family to be drawn.
        /// </summary>
        public string FontName
        {
            // Reads through FontFamily on every access, so this throws NullReferenceException if
            // the family passed in was null.
            get { return FontFamily.Name; }
        }

        /// <summary>
        /// Value indicating whether to draw font family in its own font.
        /// </summary>
        public bool DrawUsingDefaultFont { get; set; }

        /// <summary>
        /// Should the font family in combo box in <see cref="C1FontSelectorEditor"/> be drawn?
        /// </summary>
        public bool ShouldDraw { get; set; } = true;
    }
}
