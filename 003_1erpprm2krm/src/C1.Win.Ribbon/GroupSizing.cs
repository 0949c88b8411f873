/*
 * Group sizing steps valued as powers of two, plus two combined values.
 */
using System.ComponentModel;

namespace C1.Win.Ribbon
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public enum GroupSizing
    {
        Full = 0,
        TrimGroupCaption = 1,
        Medium = 2,
        Small = 4,
        CollapsedGalleries = 8,
        Collapsed = 16,
        ExtendedGallery = 32,
        ExtendedCollapsedGallery = 64,
        /// <summary>
        /// 14 is Medium, Small and CollapsedGalleries ORed together: 2 + 4 + 8.
        /// </summary>
        MediumToCG = 14,
        /// <summary>
        /// 12 is Small and CollapsedGalleries ORed together: 4 + 8.
        /// </summary>
        SmallToCG = 12,
    }
}
