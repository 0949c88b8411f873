/*
 * Builds the zoomed view of a gallery item: a vertical button holding an icon and a caption, whose
 * click is forwarded to the current item of the hosting zoom popup. Initialize creates the
 * children and copies the gallery item's text. ApplyStyles loads the icon for the current ribbon
 * style through ApplyImagePalette and assigns the outer and caption styles by name. UpdateStyle
 * then fills those named styles with the gallery-item brush and text color. The icon and caption
 * start hidden and are shown only once an image or non-empty text is present.
 */
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class XRibbonGalleryZoomItem : XRibbonElement
    {
        IconElementWithStates _iconElement;
        TextElement _textElement;
        ButtonElement _button;

        internal XRibbonGalleryZoomItem(IRibbonItem ribbonItem) : base(ribbonItem)
        {
        }

        protected override void Initialize()
        {
            base.Initialize();
            _textElement = new TextElement();
            _iconElement = new IconElementWithStates(RibbonItem);
            // Both children start hidden; the Text setter and UpdateIconElement make them visible.
            _textElement.Visible = false;
            _iconElement.Visible = false;
            _button = new ZoomButtonElement();
            _button.Children.Add(_iconElement);
            _button.Children.Add(_textElement);
            Children.Add(_button);
            _button.Orientation = Orientation.Vertical;
            // The owning item is expected to be a RibbonGalleryItem, and its text becomes the
            // caption.
            var item = RibbonItem as RibbonGalleryItem;
            this.Text = item.Text;
        }

        internal override bool IsQatEligible() { return true; }
        public override bool SupportsImageProperty() { return true; }

        internal string Text
        {
            get
            {
                return _textElement.Text;
            }
            set
            {
                _textElement.Text = value;
                // Empty text hides the caption element, so only the icon is laid out.
                _textElement.Visible = value.Length > 0;
            }
        }

        protected bool HasImage
        {
            get
            {
                // An icon still showing its default image counts as having no image.
                return !_iconElement.IsDefaultImage;
            }
        }

        internal Size ImageSize
        {
            get
            {
                // Returns Size.Empty when there is no image, otherwise the largest Normal-state
                // icon size.
                if (!this.HasImage)
                    return Size.Empty;
                return _iconElement.GetMaxSize(IconVisualState.Normal);
            }
        }

        public override Rectangle GetTextRect(XView xView)
        {
            return xView.GetBounds(_textElement);
        }

        /// <summary>
        /// Runs the zoom popup's current gallery item action, so the host control's parent must be
        /// a ZoomGalleryItemPopup.
        /// </summary>
        internal override void ExecuteDefaultAction()
        {
            (HostControl.Parent as ZoomGalleryItemPopup).CurrentItem.ExecuteDefaultAction();
        }

        /// <summary>
        /// Returns true only for the two style names handled here, and false for any other name.
        /// </summary>
        protected override bool UpdateStyle(DynamicStyle ds, Element te)
        {
            var rs = ((XStyleSet)ds.Owner).CurrentRibbonStyle;
            var csetah = rs.ColorSet;
            switch (ds.Name)
            {
                case "ItemOuter":
                    ds.BackBrushProvider = rs.BrushSet.CreateProvider(StyleBrush.GalleryItem);
                    break;
                case "CenteredText":
                    ds.ForeColor = csetah[StyleColor.GalleryItemText];
                    break;
                default:
                    return false;
            }

            return true;
        }

        protected virtual void UpdateIconElement()
        {
            // The logical icon size is converted to device units for the item's DPI before it is
            // applied, and the icon is shown only when a real image exists.
            var size = RibbonItem.LogicalToDeviceUnits(_iconElement.GetMaxSize(IconVisualState.Normal));
            _iconElement.UpdateSize(size);
            _iconElement.Visible = this.HasImage;
        }

        internal void ApplyImagePalette(RibbonStyle rs, StyleImagePalette imagePalette = StyleImagePalette.RibbonItem)
        {
            // The foreground is first reset to transparent; a palette color replaces it only when
            // its alpha is non-zero, so a style with no image color leaves the icon foreground
            // transparent.
            Color clrTextNrm = Color.Transparent;
            _iconElement.Style.ForeColor = clrTextNrm;
            if (rs != null)
            {
                clrTextNrm = rs.GetImageColor(imagePalette);
            }
            if (clrTextNrm.A != 0)
            {
                _iconElement.Style.ForeColor = clrTextNrm;
            }
            _iconElement.ShowAsMonochrome = ShowAsMonochrome.Partial;
            IconSet iconSetNormal = GetNormalIconSet();
            _iconElement.AllowImageScaling = AllowImageScaling;
            // A null icon set keeps whatever Normal icon set was already assigned.
            if (iconSetNormal != null)
            {
                _iconElement.SetIconSet(IconVisualState.Normal, iconSetNormal);
            }
            UpdateIconElement();
        }

        internal override void ApplyStyles(XStyleSet xss)
        {
            var rs = xss.CurrentRibbonStyle;
            // Uses the gallery-item image palette rather than the default ribbon-item palette.
            ApplyImagePalette(rs, StyleImagePalette.GalleryItem);
            Style = xss[XGalleryStyles.ItemOuter];
            _textElement.Style = xss[XCommonStyles.CenteredText];
        }

        internal override void OnShowContextMenu(MouseEventArgs e)
        {
            ShowGalleryItemContextMenu(e);
        }

        void ShowGalleryItemContextMenu(MouseEventArgs e)
        {
            (this.RibbonItem as RibbonGalleryItem)?.ShowContextMenu(e);
        }

        /// <summary>
        /// The button is a child of the zoom item, so Parent is the zoom item and a click runs its
        /// default action.
        /// </summary>
        private class ZoomButtonElement : ButtonElement
        {
            protected override void OnClick()
            {
                ((XRibbonGalleryZoomItem)Parent).ExecuteDefaultAction();
            }
        }
    }
}
