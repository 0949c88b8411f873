using System.Collections.ObjectModel;
using System.Drawing;

namespace C1.Win.SuperTooltip
{
    /// <summary>
    /// An image kept with a tooltip's settings, under a key.
    /// </summary>
    public class ImageEntry
    {
        /// <summary>Gets or sets the key of the image.</summary>
        public string Key { get; set; }

        /// <summary>Gets or sets the image.</summary>
        public Image Image { get; set; }
    }

    /// <summary>
    /// The images kept with a tooltip's settings (saved and loaded with them).
    /// </summary>
    public class ImageCollection : Collection<ImageEntry>
    {
    }
}
