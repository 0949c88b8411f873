/*
 * Keeps one view element per combo box item, in the owner's item order, and reuses a view while
 * its position still holds the same item. GetViews is a lazy iterator: it reads the owner's items
 * and settings, decides whether the whole cache must be dropped, and creates, replaces or
 * refreshes views as the caller enumerates. The last seen right-to-left flag, item mode and item
 * height are stored so the next call can tell whether they changed. GetView and GetElement look
 * views up by item through the dictionary.
 */
using System;
using System.Collections.Generic;
using C1.Win.Input;

/// <summary>
/// Encapsulates the item view collection and its lazy initialization for the combo box.
/// </summary>
internal class ItemViewCache : IDisposable
{
    #region Fields

    /// <summary>
    /// _itemViews holds views by position. _viewsForItemsDictionary maps each item to its latest
    /// view.
    /// </summary>
    private readonly List<ComboBoxItemElement> _itemViews = new List<ComboBoxItemElement>();
    private readonly Dictionary<ComboBoxItem, ComboBoxItemElement> _viewsForItemsDictionary = new Dictionary<ComboBoxItem, ComboBoxItemElement>();
    private readonly ComboBoxOwner owner;
    private ComboBoxItemMode _itemMode;
    private bool _isRTL;
    private int _itemHeight;
    private bool _isDisposed;

    #endregion

    #region Ctor & Dtor

    public ItemViewCache(ComboBoxOwner owner)
    {
        this.owner = owner;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    protected virtual void Dispose(bool disposing)
    {
        if (_isDisposed)
            return;

        if (disposing)
        {
            Clear();
        }
        _isDisposed = true;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Because of yield return, nothing here runs until the result is enumerated, including the
    /// cache check and Clear. Example with a previous list of [A,B,C], a new list of [A,D,C] and
    /// unchanged settings: A's view is refreshed, B's view is disposed and replaced by a new view
    /// for D, and C's view is refreshed.
    /// </summary>
    public IEnumerable<ComboBoxItemElement> GetViews()
    {
        List<ComboBoxItem> itemList = owner.GetNewFormItems();
        Dictionary<string, System.Drawing.Image> il = null;
        bool items_viewsCollectionsMatched = UpdateItemViewsCollection(itemList);
        if (!items_viewsCollectionsMatched)
        {
            Clear();
        }
        // The settings are recorded after the check, so the next UpdateItemViewsCollection
        // compares against the values from this call.
        _isRTL = owner.IsRightToLeft;
        _itemMode = owner.ItemMode;
        _itemHeight = owner.ItemHeight;
        int viewIndex = 0;
        while (viewIndex < itemList.Count)
        {
            ComboBoxItem item = itemList[viewIndex];
            if (_itemViews.Count <= viewIndex || _itemViews[viewIndex].GetComboBoxItem() != item)
            {
                ComboBoxItemElement view;
                switch (_itemMode)
                {
                    case ComboBoxItemMode.HtmlPattern:
                    case ComboBoxItemMode.Html:

                        // The image dictionary is built from the ImageList of the first item that
                        // needs a new HTML view. It is then shared by the rest of this pass.
                        if (il == null)
                            il = ConvertImageListToDictionary(item.ImageList);
                        view = new HtmlComboBoxItemElement(item, owner, il, owner.IsRightToLeft);
                        break;
                    case ComboBoxItemMode.Default:
                    default:
                        view = new DefaultComboBoxItemElement(item, owner, owner.Styles.Item);
                        break;
                }
                if (_itemViews.Count <= viewIndex)
                {
                    _itemViews.Add(view);
                }
                else
                {
                    _itemViews[viewIndex].Dispose();
                    _itemViews[viewIndex] = view;
                }
                _viewsForItemsDictionary[item] = view;
                yield return view;
            }
            else
            {
                ComboBoxItemElement viewItem = _itemViews[viewIndex];
                viewItem.RefreshText();
                yield return viewItem; // keep old ItemView if it exist.
            }
            viewIndex++;
        }
    }

    public IEnumerable<ComboBoxItem> GetItems()
    {
        return _viewsForItemsDictionary.Keys;
    }

    public C1.Framework.Element GetElement(ComboBoxItem item)
    {
        return GetView(item)?.AsElement();
    }

    /// <summary>
    /// Returns null for an item with no view.
    /// </summary>
    public ComboBoxItemElement GetView(ComboBoxItem item)
    {
        if (!_viewsForItemsDictionary.ContainsKey(item))
            return null;
        return _viewsForItemsDictionary[item];
    }

    #endregion

    #region Private methods

    /// <summary>
    /// Returns false, which forces a full Clear in GetViews. In the HTML modes, this happens when
    /// the owner's ItemsImageList has any images or the right-to-left flag changed. In any mode, it
    /// happens when the item count, item height or item mode differs from what the cache last saw.
    /// </summary>
    private bool UpdateItemViewsCollection(List<ComboBoxItem> items)
    {
        bool htmlMode = owner.ItemMode == ComboBoxItemMode.HtmlPattern || owner.ItemMode == ComboBoxItemMode.Html;

        // Clear images when in Html mode
        if (htmlMode)
        {
            Dictionary<string, System.Drawing.Image> holder = ConvertImageListToDictionary(this.owner.ItemsImageList);

            // do not clear image holder in Html/HtmlPattern mode if ...
            if (htmlMode && holder != null && holder.Count > 0)
                return false;

            if (_isRTL != this.owner.IsRightToLeft)
                return false;
        }

        return items.Count == _viewsForItemsDictionary.Count
               && _itemHeight == owner.ItemHeight
               && _itemMode == owner.ItemMode;
    }

    /// <summary>
    /// Disposes every view before emptying both collections.
    /// </summary>
    public void Clear()
    {
        _itemViews.ForEach(view => view.Dispose());
        _itemViews.Clear();
        _viewsForItemsDictionary.Clear();
    }

    /// <summary>
    /// Returns null for a null or empty image list. Otherwise it maps each key in the list's Keys
    /// to its image.
    /// </summary>
    private Dictionary<string, System.Drawing.Image> ConvertImageListToDictionary(System.Windows.Forms.ImageList imageList)
    {
        Dictionary<string, System.Drawing.Image> holder = null;

        if (imageList != null && imageList.Images.Count > 0)
        {
            holder = new Dictionary<string, System.Drawing.Image>();
            foreach (string key in imageList.Images.Keys)
            {
                holder[key] = imageList.Images[key];
            }
        }
        return holder;
    }

    #endregion
}
