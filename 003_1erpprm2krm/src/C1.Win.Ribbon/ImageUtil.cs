using System.Drawing;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// The ribbon's built-in images. Their art is not part of these files: each is a blank placeholder of its size.
    /// </summary>
    internal static class ImageUtil
    {
        internal static Image DefaultImage { get; } = new Bitmap(16, 16);
        internal static Image DefaultLargeImage { get; } = new Bitmap(32, 32);
        internal static Image BackStageArrowWhite { get; } = new Bitmap(16, 16);
        internal static Image BackStageArrowBlack { get; } = new Bitmap(16, 16);
        internal static Image ColorAutomatic { get; } = new Bitmap(16, 16);
        internal static Image MoreColors { get; } = new Bitmap(16, 16);
    }
}
