/*
 * Where a gallery item's image sits relative to its text.
 */
namespace C1.Win.Ribbon
{
    public enum GalleryItemTextImageRelation
    {
        ImageAboveText = 0,
        ImageBeforeText = 1,
        ImageAfterText = 2,
    }
}
