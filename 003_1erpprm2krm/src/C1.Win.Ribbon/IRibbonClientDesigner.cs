/*
 * Design-time services behind IRibbonControl.ClientDesigner. They expose the standard change, host
 * and selection services and the initialized and undo flags. They also send property change
 * notifications, clear groups and tabs, and keep a floatie owner for each kind of ribbon element.
 */
using System.ComponentModel;
using System.ComponentModel.Design;

namespace C1.Win.Ribbon
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public interface IRibbonClientDesigner
    {
        bool Initialized { get; }

        bool UndoInProgress { get; }

        IComponentChangeService ChangeService { get; }

        IDesignerHost DesignerHost { get; }

        ISelectionService SelectionService { get; }

        /// <summary>
        /// Forms a before and after pair with Changed over the same component and property
        /// descriptor.
        /// </summary>
        bool Changing(Component component, PropertyDescriptor pd);

        void Changed(Component component, PropertyDescriptor pd);

        void ResetGlyphsIfNotHovered();

        void DeselectQatItem(object item);

        void SmartClear(RibbonGroup group);

        void SmartClear(RibbonTab tab);

        void SmartClear(RibbonContextualTabGroup tabGroup);

        /// <summary>
        /// Owners are added one kind at a time by the Add methods below, removed singly by
        /// RemoveFloatieOwner, or all dropped here.
        /// </summary>
        void ClearFloatieOwners();

        void AddQatFloatieOwner(RibbonQat qat);

        void AddTopToolBarFloatieOwner(RibbonTopToolBar topToolBar);

        void AddBottomToolBarFloatieOwner(RibbonBottomToolBar bottomToolBar);

        void AddConfigToolBarFloatieOwner(RibbonConfigToolBar configToolBar);

        void AddAppMenuFloatieOwner(RibbonApplicationMenu appMenu);

        /// <summary>
        /// True picks the right pane; false picks the other one.
        /// </summary>
        void AddStatusBarPaneFloatieOwner(bool isRightPane);

        void AddTabGroupFloatieOwner(RibbonContextualTabGroup tabGroup);

        void AddTabFloatieOwner(RibbonTab tab);

        void AddGroupFloatieOwner(RibbonGroup group);

        void AddItemFloatieOwner(RibbonItem item);

        void RemoveFloatieOwner(object element);

        void SelectComponent(Component component);
    }
}
