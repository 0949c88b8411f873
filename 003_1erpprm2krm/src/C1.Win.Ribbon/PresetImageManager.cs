using System.Drawing;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// The preset images (Preset_SmallImages, Preset_MediumImages, Preset_LargeImages) found by key or index. Their
    /// art is not part of these files: each preset is a blank placeholder of the asked size.
    /// </summary>
    internal static class PresetImageManager
    {
        /// <summary>Gets the preset image of a key (or index) at a size; null when neither names one.</summary>
        internal static Image GetImage(int size, string key, int imageIndex, bool isDarkTheme)
        {
            if (size <= 0 || string.IsNullOrEmpty(key) && imageIndex < 0)
                return null;
            return new Bitmap(size, size);
        }
    }
}
