/*
 * Shows an enlarged copy of a gallery item in a borderless drop-down placed over that item.
 * SetCurrentItem finds or creates a zoom element for the item's ribbon item and restyles it. It
 * hosts the element in a single content view, sizes the view to the image plus a small margin,
 * sets IsNeedZooming, and returns the screen point that centres the popup on the item. The nested
 * view hides or closes the popup once the pointer moves past the item's area or leaves the view.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using C1.Framework;
using C1.Win.SuperTooltip;
using System.Collections.Generic;
using System.Linq;

namespace C1.Win.Ribbon
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class ZoomGalleryItemPopup : ToolStripDropDown
    {
        XRibbonGallery _owner;
        ZoomContentView _contentPanel;

        /// <summary>
        /// One zoom element per ribbon item, reused whenever that ribbon item is shown again; the
        /// list is emptied only on dispose.
        /// </summary>
        private List<XRibbonGalleryZoomItem> zoomItems;

        public ZoomGalleryItemPopup(XRibbonGallery owner)
        {
            zoomItems = new List<XRibbonGalleryZoomItem>();
            _owner = owner;

            _contentPanel = new ZoomContentView(this)
            {
                AutoSizeElement = AutoSizeElement.Both,
                BorderStyle = BorderStyle.FixedSingle
            };

            this.AutoClose = true;
            this.AutoSize = true;
            this.Margin = Padding.Empty;
            this.Padding = Padding.Empty;
            this.DropShadowEnabled = false;

            var c = new ToolStripControlHost(_contentPanel)
            {
                Margin = Padding.Empty,
                Padding = Padding.Empty,
                AutoSize = false,
                AutoToolTip = false
            };

            this.Items.Add(c);
        }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                zoomItems.Clear();
            }
        }
      
        public XRibbonGalleryItem CurrentItem { get; private set; }

        public XRibbonGalleryZoomItem InnerItem { get; private set; }

        /// <summary>
        /// A new zoom element is looked up or created only when the item differs by reference from
        /// CurrentItem; for the same item the existing InnerItem is kept, but restyling, sizing and
        /// positioning still run on every call.
        /// </summary>
        public Point SetCurrentItem(XRibbonGalleryItem item)
        {
            IsNeedZooming = false;

            if (!ReferenceEquals(item, CurrentItem))
            {
                CurrentItem = item;

                // Matching is by RibbonItem, so different gallery items wrapping the same ribbon
                // item share one cached zoom element.
                var zoomItem = zoomItems.FirstOrDefault(x => x.RibbonItem == item.RibbonItem);
                if (zoomItem != null)
                {
                    InnerItem = zoomItem;
                }
                else
                {
                    InnerItem = new XRibbonGalleryZoomItem(item.RibbonItem);
                    zoomItems.Add(InnerItem);
                }
            }

            var ribbon = item.RibbonItem.RibbonControl;

            // Applied on every call, so the zoom element picks up whatever style set the ribbon
            // has at that moment.
            InnerItem.ApplyStyleSet(ribbon.XStyleSet);

            _contentPanel.Element = InnerItem;

            var itemPanel = CurrentItem.HostControl as XView;
            var currentItemBounds = itemPanel.GetBounds(item);
            _contentPanel.ZoomBounds = currentItemBounds;
            
            Rectangle currentItemRectOnScreen = itemPanel.RectangleToScreen(currentItemBounds);

            Size itemPopupSize = itemPanel.LogicalToDeviceUnits(InnerItem.ImageSize);
            itemPopupSize.Width += itemPanel.LogicalToDeviceUnits(2);
            itemPopupSize.Height += itemPanel.LogicalToDeviceUnits(2);

            Size maxContentSize = _owner.ItemSize;

            // IsNeedZooming is reset to false at the top of each call and becomes true only when
            // the enlarged size exceeds the gallery's item size in width or height.
            if (itemPopupSize.Width > maxContentSize.Width || itemPopupSize.Height > maxContentSize.Height)
                this.IsNeedZooming = true;

            _contentPanel.Size = itemPopupSize;

            // Centres the popup on the item: a 52-pixel-wide popup over a 40-pixel item gives decW
            // 12 and w 6, so it starts 6 pixels left of the item; a popup smaller than the item
            // gets offset 0 and is aligned to the item's top-left corner.
            int decW = itemPopupSize.Width - currentItemBounds.Width;
            int w = decW > 0 ? decW / 2 : 0;

            int decH = itemPopupSize.Height - currentItemBounds.Height;
            int h = decH > 0 ? decH / 2 : 0;

            return new Point(currentItemRectOnScreen.X - w, currentItemRectOnScreen.Y - h);
        }

        public bool IsNeedZooming { get; private set; }

        private class ZoomContentView : XView
        {
            private ZoomGalleryItemPopup _owner;
            private Rectangle realContentRectangle;

            public ZoomContentView(ZoomGalleryItemPopup owner)
            {
                _owner = owner;
            }

            /// <summary>
            /// Holds the item's bounds within the gallery view; only its width and height are used
            /// below, to find the centred area the pointer may stay in.
            /// </summary>
            public Rectangle ZoomBounds
            {
                get
                {
                    return realContentRectangle;
                }
                set
                {
                    realContentRectangle = value;
                }
            }
    
            protected override void OnMouseMove(MouseEventArgs a)
            {
                base.OnMouseMove(a);

                // The band between each edge and the centred item area, plus one unit. With Width
                // 52, ZoomBounds width 40 and one unit equal to 1 pixel, w is 26 - 20 + 1 = 7, so
                // X at or below 7 or at or above 45 counts as outside. Leaving sideways calls
                // Hide; leaving up or down calls Close.
                int w = this.Width / 2 - ZoomBounds.Width / 2 + LogicalToDeviceUnits(1);
                int h = this.Height / 2 - ZoomBounds.Height / 2 + LogicalToDeviceUnits(1);
                if (a.X <= w || a.X >= this.Width - w)
                {
                    _owner.Hide();
                }

                if (a.Y <= h || a.Y >= this.Height - h)
                {
                    _owner.Close();
                }
            }

            protected override void OnMouseLeave(EventArgs a)
            {
                base.OnMouseLeave(a);
                _owner.Close();
            }  
        }
    }
}
