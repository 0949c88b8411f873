using System.Drawing;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Copies images, so that the copy stays usable when the caller disposes of or changes the original.
    /// </summary>
    internal static class ImageCopier
    {
        /// <summary>Returns a new bitmap with the pixels of <paramref name="image"/>, or null for null.</summary>
        internal static Image Copy(Image image)
        {
            // The copy is always a Bitmap, whatever the type of the original image.
            return image == null ? null : new Bitmap(image);
        }
    }
}
