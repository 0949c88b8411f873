/*
 * Builds the element tree of a status bar: a left pane that fills the space, plus a separator, a
 * right pane and a sizing-grip area docked right. Styles are built lazily from the owning
 * C1StatusBar and rebuilt whenever it reports its view area dirty. ApplyStyles pushes them to the
 * panes and to every XRibbonElement child. Layout measures both panes' children, walks an
 * overflowing pane backward from its last child to shrink or re-lay out items, and runs an extra
 * pass if any child reports a change.
 */
using System.ComponentModel;
using System.Windows.Forms;
using System.Collections;
using System.Drawing;

using C1.Win.Ribbon;
using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <exclude/>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class XStatusBar : DockPanel
    {
        C1StatusBar statusBar;
        XStyleSet styleSet;
        RowPanel leftPane = new RowPanel();
        RowPanel separator = new RowPanel();

        RowPanel rightPane = new RowPanel();

        RowPanel gripArea = new RowPanel();

        SizingGripPanel sizingGrip = new SizingGripPanel();

        /// <summary>
        /// Set for the duration of Layout, so the base.Layout calls it makes, or any nested call,
        /// skip the clip reset and overflow handling.
        /// </summary>
        bool inLayout;

        /// <summary>
        /// The grip area owns the grip panel; the left pane is the only Fill child.
        /// </summary>
        internal XStatusBar(C1StatusBar statusBar)
        {
            this.statusBar = statusBar;
            gripArea.Children.Add(sizingGrip);
            AddChild(gripArea, DockStyle.Right);
            AddChild(rightPane, DockStyle.Right);
            AddChild(separator, DockStyle.Right);
            AddChild(leftPane, DockStyle.Fill);
        }

        /// <exclude/>
        public Element LeftPaneArea => leftPane;

        /// <exclude/>
        public Element RightPaneArea => rightPane;

        /// <summary>
        /// The set is created on first read; it is rebuilt only while statusBar.ViewAreaDirty is
        /// true, and clearing the flag makes later reads reuse it.
        /// </summary>
        internal XStyleSet Styles
        {
            get
            {
                if (styleSet == null)
                {
                    styleSet = new XStyleSet(statusBar);
                }
                if (statusBar.ViewAreaDirty)
                {
                    styleSet.CreateStyles();
                    statusBar.ViewAreaDirty = false;
                }
                return styleSet;
            }
        }

        /// <summary>
        /// Width left for the two panes, e.g. an 800-pixel bar with a visible 20-pixel grip area
        /// and a 4-pixel separator gives 776; a hidden grip area is not subtracted.
        /// </summary>
        internal int FreeWidth
        {
            get
            {
                int freeWidth = statusBar.Width;
                if (gripArea.Visible)
                {
                    freeWidth -= gripArea.Width;
                }
                return freeWidth - separator.Width;
            }
        }
        internal bool SizingGripVisible => gripArea.Visible;

        internal SizingGripPanel SizingGrip => sizingGrip;

        /// <exclude/>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string UiaName => statusBar.Name;

        /// <summary>
        /// Visible items in left-to-right order: the left pane's, then the right pane's, then the
        /// grip only while its area is shown.
        /// </summary>
        internal ArrayList GetChildItems()
        {
            ArrayList list = new ArrayList();
            RibbonUtil.CollectVisibleElements(list, leftPane.Children);
            RibbonUtil.CollectVisibleElements(list, rightPane.Children);
            if (gripArea.Visible)
            {
                list.Add(sizingGrip);
            }
            return list;
        }
        /// <summary>
        /// With SizingGrip off the grip is always hidden; otherwise it shows when no form is found,
        /// or when the form is not maximized and has a Sizable or SizableToolWindow border.
        /// </summary>
        internal void UpdateSizingGripVisibility()
        {
            if (!statusBar.SizingGrip)
            {
                gripArea.Visible = false;
                return;
            }
            Form form = statusBar.FindForm();
            gripArea.Visible = form == null || (!UiHelper.IsFormMaximized(form) &&
                (form.FormBorderStyle == FormBorderStyle.SizableToolWindow || form.FormBorderStyle == FormBorderStyle.Sizable));
        }
        internal void RefreshStyles()
        {
            this.ApplyStyles(Styles);
        }
        /// <summary>
        /// Heights and widths come from the ribbon style's constants converted to device units;
        /// children that are not XRibbonElement get no style.
        /// </summary>
        internal void ApplyStyles(XStyleSet styles)
        {
            C1.Win.Ribbon.RibbonStyle ribbonStyle = statusBar.RibbonStyle;
            base.Style = styles[XStatusBarStyles.StatusBar];
            leftPane.Height = statusBar.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.StatusBarHeight]);
            leftPane.Style = styles[XStatusBarStyles.NotificationsArea];
            separator.Width = statusBar.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.StatusBarAreaSeparatorWidth]);
            separator.Style = styles[XStatusBarStyles.AreaSeparator];
            rightPane.Height = statusBar.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.StatusBarHeight]);
            rightPane.Style = styles[XStatusBarStyles.ViewControlsArea];
            sizingGrip.Style = styles[XStatusBarStyles.SizingGrip];
            sizingGrip.Size = new Size(-1, -1);
            gripArea.Width = statusBar.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.SizingGripAreaWidth]);
            gripArea.Style = styles[XStatusBarStyles.SizingGripArea];
            foreach (object child in leftPane.Children)
            {
                if (child is XRibbonElement xribbonElement)
                {
                    xribbonElement.ApplyStyle(styles);
                }
            }
            foreach (object child in rightPane.Children)
            {
                if (child is XRibbonElement xribbonElement)
                {
                    xribbonElement.ApplyStyle(styles);
                }
            }
        }
        public override void Layout(Graphics g)
        {
            // Nested calls only run the base layout.
            if (inLayout)
            {
                base.Layout(g);
                return;
            }
            inLayout = true;
            bool relayout = false;
            ElementList leftChildren = LeftPaneArea.Children;
            ElementList rightChildren = RightPaneArea.Children;
            // Every child of both panes must be an XRibbonElement here, since the casts throw
            // otherwise; any child whose clip reset returns true forces the final relayout.
            foreach (object child in leftChildren)
            {
                XRibbonElement element = (XRibbonElement)child;
                relayout |= element.ResetClip();
            }
            foreach (object child in rightChildren)
            {
                XRibbonElement element = (XRibbonElement)child;
                relayout |= element.ResetClip();
            }
            base.Layout(g);
            int leftWidth = 0;
            int rightWidth = 0;
            // Widths are read after the first base layout; hidden children count as zero.
            int[] leftWidths = new int[leftChildren.Count];
            for (int i = 0; i < leftChildren.Count; i++)
            {
                XRibbonElement element = (XRibbonElement)leftChildren[i];
                leftWidths[i] = (element.Visible ? element.Width : 0);
                leftWidth += leftWidths[i];
            }
            int[] rightWidths = new int[rightChildren.Count];
            for (int j = 0; j < rightChildren.Count; j++)
            {
                XRibbonElement element = (XRibbonElement)rightChildren[j];
                rightWidths[j] = (element.Visible ? element.Width : 0);
                rightWidth += rightWidths[j];
            }
            int rightPaneWidth = RightPaneArea.Width;
            // The right pane is checked first; the left pane is handled only when the right one
            // fits.
            if (rightWidth > rightPaneWidth)
            {
                // Children are visited from last to first, each getting LayoutIfDirty before its
                // width is dropped, until the rest fits; e.g. pane 200 and widths 80, 90, 70
                // (240): the third is visited, 170 remains, and the walk stops.
                for (int k = rightChildren.Count - 1; k >= 0; k--)
                {
                    if (rightWidth <= rightPaneWidth)
                    {
                        break;
                    }
                    relayout |= ((XRibbonElement)rightChildren[k]).LayoutIfDirty();
                    rightWidth -= rightWidths[k];
                }
                // When the right pane sizes itself or is narrower than the bar's RightPaneWidth,
                // all left children also get LayoutIfDirty.
                if (RightPaneArea.AutoWidth || RightPaneArea.Width < statusBar.RightPaneWidth)
                {
                    foreach (object child in leftChildren)
                    {
                        XRibbonElement element = (XRibbonElement)child;
                        relayout |= element.LayoutIfDirty();
                    }
                }
            }
            else
            {
                int leftPaneWidth = LeftPaneArea.Width;
                if (leftWidth > leftPaneWidth)
                {
                    for (int l = leftChildren.Count - 1; l >= 0; l--)
                    {
                        if (leftWidth <= leftPaneWidth)
                        {
                            break;
                        }
                        XRibbonElement element = (XRibbonElement)leftChildren[l];
                        leftWidth -= leftWidths[l];
                        RibbonItemElement itemElement = element as RibbonItemElement;

                        // A RibbonItemElement is kept but its text is capped when dropping it
                        // frees at least 30 logical units; e.g. pane 300, widths 100, 150, 120 at
                        // 96 DPI: dropping the third leaves 250, 250 ≤ 270, so its TextWidthLimit
                        // becomes 300 − 250 − 6 = 44.
                        if (itemElement != null && leftWidth <= leftPaneWidth - statusBar.LogicalToDeviceUnits(30))
                        {
                            itemElement.HasCustomImage.TextWidthLimit = leftPaneWidth - leftWidth - statusBar.LogicalToDeviceUnits(6);
                            relayout = true;
                        }
                        else
                        {
                            relayout |= element.LayoutIfDirty();
                        }
                    }
                }
            }
            // The separator width is restored from the style, then the tree is laid out, marked
            // dirty and laid out again so the changed children are measured.
            if (relayout)
            {
                separator.Width = statusBar.LogicalToDeviceUnits(
                    statusBar.RibbonStyle.ConstSet[StyleConst.StatusBarAreaSeparatorWidth]);
                base.Layout(g);
                base.SetDirty(true, true);
                base.Layout(g);
            }
            inLayout = false;
        }
    }
}
