using System;
using System.Globalization;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Event arguments for PrepareDateTimeFormat event.
    /// </summary>
    public class PrepareDateTimeFormatEventArgs : EventArgs
    {
        internal PrepareDateTimeFormatEventArgs(DateTimeFormatInfo dateTimeFormat)
        {
            // There is no public setter, so a handler cannot swap in another DateTimeFormatInfo.
            // Any change must be made on this instance.
            DateTimeFormat = dateTimeFormat;
        }

        /// <summary>
        /// Format used to display date(s).
        /// Can be retrieved from underlying Editor using <see cref="RibbonItemEditor.EditorDateTimeFormat"/> property.
        /// </summary>
        public DateTimeFormatInfo DateTimeFormat { get; private set; }
    }
}
