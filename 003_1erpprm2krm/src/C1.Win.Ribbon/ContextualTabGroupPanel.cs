/*
 * Colours and styles the strip that holds the tabs of one contextual tab group. ApplyStyle gives
 * the panel the ContextTabPlace style and then styles each child tab. When that style is
 * evaluated, UpdateStyle supplies the border and a background brush chosen by the group's
 * TabColor.
 */
using System.Windows.Forms;
using System.ComponentModel.Design;
using C1.Win.Ribbon;
using C1.Framework;

namespace C1.Win.Ribbon
{
    internal class ContextualTabGroupPanel : RowPanel
    {
        /// <summary>
        /// The group whose TabColor and combined bounds drive the background of this panel.
        /// </summary>
        private C1.Win.Ribbon.XRibbonContextualTabGroup _tabGroup;
        internal ContextualTabGroupPanel(XRibbonContextualTabGroup owner)
        {
            this._tabGroup = owner;
        }

        internal XRibbonContextualTabGroup ContextualTabGroup { get { return this._tabGroup; } }

        /// <summary>
        /// Returns true only for the ContextTabPlace style, after filling in its border and brush;
        /// every other style name returns false untouched.
        /// </summary>
        protected override bool UpdateStyle(DynamicStyle ds, Element e)
        {
            RibbonStyle rs = ((XStyleSet)ds.Owner).CurrentRibbonStyle;

            if (ds.Name == nameof(XRibbonStyles.ContextTabPlace))
            {
                // Only the last Thickness component is non-zero, set from the
                // TabGroupTopLineHeight constant of the current ribbon style.
                ds.Border = new Thickness(0, 0, 0, rs.ConstSet[StyleConst.TabGroupTopLineHeight]);

                // A TabColor value not listed in the switch keeps StyleBrush.None.
                var index = StyleBrush.None;
                switch (this._tabGroup.TabColor)
                {
                    case RibbonTabColor.Blue: index = StyleBrush.TabGroup_Blue; break;
                    case RibbonTabColor.Cyan: index = StyleBrush.TabGroup_Cyan; break;
                    case RibbonTabColor.Green: index = StyleBrush.TabGroup_Green; break;
                    case RibbonTabColor.Orange: index = StyleBrush.TabGroup_Orange; break;
                    case RibbonTabColor.Red: index = StyleBrush.TabGroup_Red; break;
                    case RibbonTabColor.Violet: index = StyleBrush.TabGroup_Violet; break;
                    case RibbonTabColor.Yellow: index = StyleBrush.TabGroup_Yellow; break;
                }

                // The brush is clipped to the group's combined bounds, so the colour spans the
                // whole group rather than only this panel.
                ds.BackBrushProvider = rs.BrushSet.CreateClippedProvider(index, this._tabGroup.GetCombinedBounds(rs));
                return true;
            }

            return false;
        }

        internal void ApplyStyle(XStyleSet ss)
        {
            this.Style = ss[XRibbonStyles.ContextTabPlace];

            // The cast requires every child to be an XRibbonTab; any other element throws
            // InvalidCastException.
            foreach (XRibbonTab ps in this.Children)
            {
                ps.ApplyStyles(ss, null);
            }
        }
    }
}
