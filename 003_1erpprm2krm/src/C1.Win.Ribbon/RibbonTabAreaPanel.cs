/*
 * Lays out the ribbon's tab row and raises the quick access toolbar context menu on a right click.
 * Its first child is a row of ordinary tabs and each later child is a contextual tab group panel.
 * ApplyStyle styles both kinds of child. A right press sets a flag, and only a right release while
 * the flag is set can open the menu.
 */
using C1.Framework;
using C1.Win.Ribbon;
using System.Windows.Forms;

namespace C1.Win.Ribbon
{
    internal class RibbonTabAreaPanel : RowPanel
    {
        private C1Ribbon _ribbon;
        private EmptyRowPanel _tabPanel;
        /// <summary>
        /// Set by a right press while hot; cleared when ShowContextMenu consumes it.
        /// </summary>
        private bool _ctxMouseDown;

        internal RibbonTabAreaPanel(C1Ribbon owner) : base()
        {
            this._ribbon = owner;
            this.HitTestable = true;

            // Added first, so it is always Children[0]; ApplyStyle depends on this order.
            this._tabPanel = new EmptyRowPanel();
            this.Children.Add(this._tabPanel);
        }

        internal EmptyRowPanel TabPanel { get { return this._tabPanel; } }

        internal void ApplyStyle(XStyleSet ss)
        {
            this.Style = ss[XRibbonStyles.TabArea];
            this._tabPanel.Style = ss[XCommonStyles.SpreadContents];

            foreach (XRibbonTab ps in this._tabPanel.Children)
            {
                ps.ApplyStyles(ss, null);
            }

            // Starts at 1 to skip the tab row; every remaining child must be a
            // ContextualTabGroupPanel or the cast throws.
            for (int i = 1; i < this.Children.Count; i++)
            {
                ((ContextualTabGroupPanel)this.Children[i]).ApplyStyle(ss);
            }
        }

        public override void OnMouseDown(MouseEventArgs e)
        {
            if (this.IsHot)
            {
                base.OnMouseDown(e);

                if (e.Button == MouseButtons.Right)
                {
                    this.ArmContextMenu(e);
                }
            }
        }

        public override void OnMouseUp(MouseEventArgs e)
        {
            // A release while not hot only restores the hot state; the base handler does not run
            // and no menu is shown.
            if (!this.IsHot)
            {
                this.IsHot = true;
                return;
            }

            base.OnMouseUp(e);

            if (e.Button == MouseButtons.Right)
            {
                this.ShowContextMenu(e);
            }
        }

        internal void ArmContextMenu(MouseEventArgs e)
        {
            this._ctxMouseDown = true;
        }

        internal void ShowContextMenu(MouseEventArgs e)
        {
            if (this._ctxMouseDown)
            {
                // The flag is cleared before the AllowContextMenu check, so a press is consumed
                // even when the menu is disabled.
                this._ctxMouseDown = false;

                if (this._ribbon.AllowContextMenu)
                {
                    // The release location is converted to screen coordinates through the ribbon
                    // control.
                    this._ribbon.Root.QatMenu.ShowQatContextMenu(this._ribbon, false, true, this._ribbon.PointToScreen(e.Location), this._ribbon);
                }
            }
        }
    }
}
