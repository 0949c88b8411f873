using System;
using System.Globalization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Event arguments for PrepareNumberFormat event.
    /// </summary>
    public class PrepareNumberFormatEventArgs : EventArgs
    {
        internal PrepareNumberFormatEventArgs(NumberFormatInfo numberFormat)
        {
            // There is no public setter, so a handler cannot swap in another NumberFormatInfo. Any
            // change must be made on this instance.
            NumberFormat = numberFormat;
        }

        /// <summary>
        /// Format used to display number(s).
        /// Can be retrieved from underlying Editor using 'RibbonItemEditor.EditorNumberFormat' property.
        /// </summary>
        public NumberFormatInfo NumberFormat { get; private set; }
    }
}
