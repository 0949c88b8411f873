using System.Collections.Generic;
using System.Drawing;

namespace C1.Win.SuperTooltip
{
    /// <summary>
    /// The images kept with a tooltip's settings, by key.
    /// </summary>
    public class ImageCollection : Dictionary<string, Image>
    {
    }
}
