/*
 * Common contract of ribbon items. It covers their identity (Name, TypeCode, TextLabel), their
 * links to the owner and the control, and their own and parent visibility. For designers, it lists
 * child items or elements for each ItemListType and reports which item types an editor may add and
 * which are valid.
 */
using System;
using System.Collections;
using System.ComponentModel;

namespace C1.Win.Ribbon
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IRibbonItem : ISupportDpi
    {
        bool Initializing { get; }

        string Name { get; }

        IRibbonControl RibbonControl { get; set; }

        bool ParentVisible { get; }

        void OnParentVisibleUpdated();

        IRibbonItem Owner { get; }

        RibbonItemTypeCode TypeCode { get; }

        C1.Framework.Element ThisElement { get; }

        string TextLabel { get; }

        /// <summary>
        /// Takes both the owning item and the collection the item was placed in.
        /// </summary>
        void SetOwner(IRibbonItem owner, CollectionBase ownerCollection);

        RibbonItemCollectionBase GetItems(ItemListType listType);

        C1.Framework.ElementList GetElements(ItemListType listType);

        IContainer Container { get; }

        Type[] GetEditorNewItemTypes(ItemListType listType);

        bool IsValidItem(IRibbonItem item, ItemListType listType);

        string GetEditorCaption(ItemListType listType);

        bool Visible { get; }
    }
}
