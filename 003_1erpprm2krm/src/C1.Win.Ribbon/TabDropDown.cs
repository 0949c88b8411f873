/*
 * Drop-down that shows a ribbon tab's contents as a horizontal popup layout. Opening it unchecks
 * the other tabs and checks this tab unless the ribbon root is hidden. Closing it clears the hot
 * state of the groups.
 */
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    internal class TabDropDown : XRibbonDropDownBase
    {
        internal TabDropDown(IRibbonItem ri)
            : base(ri)
        {
            // The drop-down form is created in the constructor from the TabPagePopupLayout
            // returned by CreateContentPanel.
            this._dropDownForm = CreateContentPanel();
        }

        protected override void Initialize()
        {
            base.Initialize();

            this._contentPanel.Orientation = Orientation.Horizontal;
            this.Children.Add(this._dropDownPane);
        }

        public override bool IsDraggable { get { return false; } }

        internal override bool IsTabActivatedMenu { get { return false; } }

        /// <summary>
        /// The popup is always treated as having content.
        /// </summary>
        public override bool DropDownIsEmpty { get { return false; } }

        internal override XRibbonDropDownPane CreateDropDownPane()
        {
            return new DropDownPane(this);
        }

        internal override DropDownForm CreateContentPanel()
        {
            return new TabPagePopupLayout(this);
        }

        internal override void DoDropDownClose()
        {
            base.DoDropDownClose();

            foreach (Element ri in this._contentPanel.Children)
            {
                // Only groups are reset, so the next opening does not start with a stale
                // highlight.
                if (ri is XRibbonGroup)
                    ri.IsHot = false;
            }
        }

        internal override void DoDropDownOpen()
        {
            base.DoDropDownOpen();

            // RibbonItem must be a RibbonTab, or the cast throws.
            RibbonTab xrt = (RibbonTab)this.RibbonItem;

            // The tab state is not changed while the tab is still initializing.
            if (! xrt.IsInitializing)
            {
                RibbonLayoutPanel xm = xrt.Ribbon.Root;
                xm.UncheckTab(xrt.XRibbonTab);

                // The tab stays unchecked when the root layout is hidden.
                if (!xm.IsHidden)
                    xrt.XRibbonTab.Checked = true;
            }
        }
    }
}
