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

        bool inLayout;

        internal XStatusBar(C1StatusBar statusBar)
        {
            this.statusBar = statusBar;
            ((ArrayList)gripArea.Children).Add(sizingGrip);
            AddChild(gripArea, DockStyle.Right);
            AddChild(rightPane, DockStyle.Right);
            AddChild(separator, DockStyle.Right);
            AddChild(leftPane, DockStyle.Fill);
        }

        /// <exclude/>
        public Element LeftPaneArea => leftPane;

        /// <exclude/>
        public Element RightPaneArea => rightPane;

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

        internal int FreeWidth
        {
            get
            {
                int num = statusBar.Width;
                if (gripArea.Visible)
                {
                    num -= gripArea.Width;
                }
                return num - separator.Width;
            }
        }
        internal bool SizingGripVisible => gripArea.Visible;

        internal SizingGripPanel SizingGrip => sizingGrip;

        /// <exclude/>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string UiaName => statusBar.Name;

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
            foreach (object obj in leftPane.Children)
            {
                if (obj is XRibbonElement xribbonElement)
                {
                    xribbonElement.ApplyStyle(styles);
                }
            }
            foreach (object obj2 in rightPane.Children)
            {
                if (obj2 is XRibbonElement xribbonElement)
                {
                    xribbonElement.ApplyStyle(styles);
                }
            }
        }
        public override void Layout(Graphics g)
        {
            if (inLayout)
            {
                base.Layout(g);
                return;
            }
            inLayout = true;
            bool flag = false;
            ElementList children = LeftPaneArea.Children;
            ElementList children2 = RightPaneArea.Children;
            foreach (object obj in children)
            {
                XRibbonElement xribbonElement = (XRibbonElement)obj;
                flag |= xribbonElement.ResetClip();
            }
            foreach (object obj2 in children2)
            {
                XRibbonElement xribbonElement2 = (XRibbonElement)obj2;
                flag |= xribbonElement2.ResetClip();
            }
            base.Layout(g);
            int num = 0;
            int num2 = 0;
            int[] array = new int[children.Count];
            for (int i = 0; i < children.Count; i++)
            {
                XRibbonElement xribbonElement3 = (XRibbonElement)children[i];
                array[i] = (xribbonElement3.Visible ? xribbonElement3.Width : 0);
                num += array[i];
            }
            int[] array2 = new int[children2.Count];
            for (int j = 0; j < children2.Count; j++)
            {
                XRibbonElement xribbonElement4 = (XRibbonElement)children2[j];
                array2[j] = (xribbonElement4.Visible ? xribbonElement4.Width : 0);
                num2 += array2[j];
            }
            int width = RightPaneArea.Width;
            if (num2 > width)
            {
                for (int k = children2.Count - 1; k >= 0; k--)
                {
                    if (num2 <= width)
                    {
                        break;
                    }
                    flag |= ((XRibbonElement)children2[k]).LayoutIfDirty();
                    num2 -= array2[k];
                }
                if (RightPaneArea.AutoWidth || RightPaneArea.Width < statusBar.RightPaneWidth)
                {
                    foreach (object obj3 in children)
                    {
                        XRibbonElement xribbonElement5 = (XRibbonElement)obj3;
                        flag |= xribbonElement5.LayoutIfDirty();
                    }
                }
            }
            else
            {
                int width2 = LeftPaneArea.Width;
                if (num > width2)
                {
                    for (int l = children.Count - 1; l >= 0; l--)
                    {
                        if (num <= width2)
                        {
                            break;
                        }
                        XRibbonElement xribbonElement6 = (XRibbonElement)children[l];
                        num -= array[l];
                        RibbonItemElement itemElement = xribbonElement6 as RibbonItemElement;

                        if (itemElement != null && num <= width2 - statusBar.LogicalToDeviceUnits(30))
                        {
                            itemElement.HasCustomImage.TextWidthLimit = width2 - num - statusBar.LogicalToDeviceUnits(6);
                            flag = true;
                        }
                        else
                        {
                            flag |= xribbonElement6.LayoutIfDirty();
                        }
                    }
                }
            }
            if (flag)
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
