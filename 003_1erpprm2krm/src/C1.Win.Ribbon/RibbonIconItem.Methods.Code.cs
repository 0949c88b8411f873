/*
 * Stores and reads plain bitmaps in the item's icon set, where icons are looked up, removed and
 * added by pixel size. When they go through these helpers, each size ends up with at most one
 * icon. A newly created item is also given a default icon from a named image list. That default is
 * large inside an application menu and small everywhere else.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using C1.Framework;

#nullable enable

namespace C1.Win.Ribbon
{
    partial class RibbonIconItem
    {
        private void SetBitmapToIconSet(Image? bitmap, Size size)
        {
            // Any icon already at this size is removed first, so the set keeps one icon per size.
            // Passing a null bitmap therefore just clears that size.
            if (IconSet.Contains(size))
            {
                IconSet.Remove(size);
            }
            if (bitmap != null)
            {
                var icon = new C1BitmapIcon
                {
                    Source = bitmap,
                    Size = size
                };
                IconSet.Add(icon);
            }
        }

        private Image? GetBitmapFromIconSet(Size size)
        {
            // An icon of the right size that is not a C1BitmapIcon gives null, the same as having
            // no icon at that size.
            if (IconSet.Contains(size) && IconSet[size] is C1BitmapIcon bitmapIcon)
            {
                return bitmapIcon.Source;
            }
            return null;
        }

        /// <summary>
        /// Initializes the <see cref="RibbonItem"/> with the default settings.
        /// </summary>
        /// <param name="collection">The ribbon item collection which owns the ribbon item.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void InitializeNew(RibbonItemCollection collection)
        {
            AddDefaultIcon(collection);
        }

        internal void AddDefaultIcon(RibbonItemCollection? collection)
        {
            // A null collection leaves the icon set unchanged.
            if (collection == null) return;
            var icon = new C1BitmapIcon();
            var ownerItem = collection.Owner;
            if (ownerItem != null)
            {
                // Because && binds tighter than ||, the large default applies to the Items list of
                // an application menu, or to any owner that is not a RibbonListItem and whose own
                // owner is an application menu.
                if ((ownerItem is RibbonApplicationMenu && collection.ListType == ItemListType.Items) ||
                    (ownerItem is not RibbonListItem && ownerItem.Owner is RibbonApplicationMenu))
                {
                    icon.Key = "DefaultLargeImage";
                    icon.ImageList = "DefaultLargeImage";
                    icon.Size = RibbonConst.Ribbon_LargeImageSize;
                    if (IconSet.Contains(icon.Size))
                    {
                        IconSet.Remove(icon.Size);
                    }
                    IconSet.Add(icon);
                    return;
                }
            }
            // Every other case, including a collection with no owner, gets the small default. It
            // replaces any icon already at the small size.
            icon.Key = "DefaultImage";
            icon.ImageList = "DefaultImage";
            icon.Size = RibbonConst.Ribbon_SmallImageSize;
            if (IconSet.Contains(icon.Size))
            {
                IconSet.Remove(icon.Size);
            }
            IconSet.Add(icon);
        }
    }
}
#nullable restore
