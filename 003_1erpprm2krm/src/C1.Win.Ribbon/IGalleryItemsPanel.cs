/*
 * Contract for a panel of gallery items. It raises events when the drop-down closes, the selected
 * view changes, the last item loses focus, or the size changes. It also takes opening and closing
 * notifications, moves focus to the first, last or a given item, and reports item width and the
 * visible item count.
 */
using System;

namespace C1.Win.Ribbon
{
    public interface IGalleryItemsPanel
    {
        event EventHandler DropDownClosed;

        event EventHandler<SelectedViewChangedEventArgs> SelectedViewChanged;

        event EventHandler LastItemLostFocus;

        event EventHandler SizeChanged;

        void OpeningGallery();

        void ClosingGallery();

        void FocusFirstItem();

        void FocusLastItem();

        object GetFocusedItem();

        bool FocusItem(object selectedItem);

        int GetItemWidth();

        void SetVisibleItems(int visibleItems);
    }
}
