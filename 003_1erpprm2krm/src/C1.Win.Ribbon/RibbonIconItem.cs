/*
 * Serves as the base for ribbon items that show small and large icons. Their image state (flip,
 * scaling, text/image relation and the icon set) is kept on SharedItem rather than on the
 * instance, so each property reads and writes through it. The small and large image properties are
 * bitmap views over fixed sizes in that icon set. The XML loader first rebuilds the icon set from
 * flat attributes and then from an optional iconSet element, while the writer emits the flags and
 * the icon set. IReadyCheck picks a background from where the item is hosted and judges from it
 * whether that background is dark.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Linq;
using C1.Framework;
using C1.Win.Ribbon.Localization;
using System.Xml;
using System.Windows.Forms;

#nullable enable

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents an abstract base class for the <see cref="RibbonItem"/> which is using large and small icons.
    /// </summary>
    public abstract partial class RibbonIconItem : RibbonItem, IReadyCheck
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RibbonItem"/> class.
        /// </summary>
        /// <param name="smallImage">The image that is displayed by the small icon.</param>
        /// <param name="largeImage">The image that is displayed by the large icon.</param>
        protected RibbonIconItem(Image? smallImage, Image? largeImage)
        {
            // The large icon is added before the small one, and each only when its image is
            // supplied. With both null the icon set starts empty.
            if (largeImage != null)
            {
                var icon = new C1BitmapIcon
                {
                    Source = largeImage,
                    Size = RibbonConst.Ribbon_LargeImageSize
                };
                IconSet.Add(icon);
            }
            if (smallImage != null)
            {
                var icon = new C1BitmapIcon
                {
                    Source = smallImage,
                    Size = RibbonConst.Ribbon_SmallImageSize
                };
                IconSet.Add(icon);
            }
        }

        internal void LoadFromXmlNode(XmlNode node)
        {
            // These fallbacks are the same defaults passed to XmlUtil.Write in WriteXmlAttributes.
            this.FlipImageRtl = XmlUtil.Read(node, "flipImageRtl", false);
            this.AllowImageScaling = XmlUtil.Read(node, "allowImageScaling", true);
            string relation = XmlUtil.Read(node, "textImageRelation", string.Empty);
            if (relation.Length > 0)
            {
                // Enum.Parse throws for a name that TextImageRelation does not define. A missing
                // or empty attribute gives Automatic instead.
                this.TextImageRelation = (TextImageRelation)Enum.Parse(typeof(TextImageRelation), relation);
            }
            else
            {
                this.TextImageRelation = TextImageRelation.Automatic;
            }

            // The set is cleared first, so the loaded node replaces every existing icon, including
            // any added by the constructor.
            this.IconSet.Clear();
            // The small icon is built from flat attributes at 16x16. An index of -1 or an empty
            // key means no image-list entry was given.
            var smallIcon = new C1BitmapIcon
            {
                ImageIndex = XmlUtil.Read(node, "smallImageIndex", -1),
                ImageKey = XmlUtil.Read(node, "smallImageKey", string.Empty),
                Source = XmlUtil.ReadImage(node, "image"),
                Size = new Size(16, 16),
            };
            // For example, smallImageIndex="3" counts as assigned and binds the icon to
            // Ribbon.SmallImageList. The icon is kept when it is assigned or carries an embedded
            // image.
            bool smallImageAssigned = smallIcon.ImageIndex != -1 || !string.IsNullOrEmpty(smallIcon.ImageKey);
            if (smallImageAssigned)
            {
                smallIcon.ImageList = Ribbon.SmallImageList;
            }
            if (smallImageAssigned || smallIcon.Source != null)
            {
                IconSet.Add(smallIcon);
            }

            // The large icon mirrors the small one at 32x32, binding to Ribbon.LargeImageList when
            // an index or key is given.
            var largeIcon = new C1BitmapIcon
            {
                ImageIndex = XmlUtil.Read(node, "largeImageIndex", -1),
                ImageKey = XmlUtil.Read(node, "largeImageKey", string.Empty),
                Source = XmlUtil.ReadImage(node, "largeImage"),
                Size = new Size(32, 32),
            };
            bool largeImageAssigned = largeIcon.ImageIndex != -1 || !string.IsNullOrEmpty(largeIcon.ImageKey);
            if (largeImageAssigned)
            {
                largeIcon.ImageList = Ribbon.LargeImageList;
            }
            if (largeImageAssigned || largeIcon.Source != null)
            {
                IconSet.Add(largeIcon);
            }

            // An iconSet child element is read after the flat attributes, into the set they have
            // already filled.
            var iconSetNode = node.SelectSingleNode("iconSet");
            if (iconSetNode != null)
            {
                IconSet.ReadXml(iconSetNode);
            }
        }

        internal void WriteXmlAttributes(XmlWriter writer)
        {
            XmlUtil.Write(writer, "flipImageRtl", this.FlipImageRtl, false);
            XmlUtil.Write(writer, "allowImageScaling", this.AllowImageScaling, true);
            // The relation is written only when it is not Automatic, which is also the value the
            // loader falls back to when the attribute is absent.
            if (this.TextImageRelation != TextImageRelation.Automatic)
            {
                writer.WriteAttributeString("textImageRelation", this.TextImageRelation.ToString());
            }
            // Only the icon set is written for images; the flat image attributes read by the
            // loader are not produced here.
            IconSet.WriteXml(writer, string.Empty);
        }

        #region Properties

        /// <summary>
        /// Gets or sets a value indicating whether the image should be flipped horizontally in RightToLeft mode.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonItem.FlipImageRtl", "Indicates if the image should be flipped horizontally in RightToLeft mode.")]
        [DefaultValue(false)]
        public virtual bool FlipImageRtl
        {
            get
            {
                // The value lives on SharedItem, so it is shared with whatever else refers to that
                // shared item.
                return SharedItem.FlipImageRtl;
            }
            set
            {
                // The control is updated only when the value actually changes and the item is
                // attached to a RibbonControl.
                if (this.FlipImageRtl != value)
                {
                    SharedItem.FlipImageRtl = value;
                    if (this.RibbonControl != null)
                        this.RibbonControl.Update(true, false);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the image can be scaled in high-resolution applications.
        /// </summary>
        /// <remarks>
        /// High resolution applications are applications that use large font sizes and enable Windows High DPI autoscaling.
        /// </remarks>
        [C1Category("Appearance")]
        [C1Description("RibbonItem.AllowImageScaling", "Indicates if the image can be scaled in high-resolution applications.")]
        [DefaultValue(true)]
        public virtual bool AllowImageScaling
        {
            get
            {
                return SharedItem.AllowImageScaling;
            }
            set
            {
                // Same pattern as FlipImageRtl: no update is made when the value is unchanged or
                // no control is attached.
                if (this.AllowImageScaling != value)
                {
                    SharedItem.AllowImageScaling = value;
                    if (this.RibbonControl != null)
                        this.RibbonControl.Update(true, false);
                }
            }
        }

        /// <summary>
        /// Gets or sets the position of the text relative to the image
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonItem.TextImageRelation", "Specifies the position of text and image relative to each other.")]
        [DefaultValue(TextImageRelation.Automatic)]
        public virtual TextImageRelation TextImageRelation
        {
            get
            {
                return SharedItem.ImageRelation;
            }
            set
            {
                // The assignment is silently ignored when the element does not support images or
                // cannot change properties; nothing is thrown.
                if (base.XRibbonElement.SupportsImageProperty() && base.XRibbonElement.CanChangeProperties())
                {
                    SharedItem.ImageRelation = value;
                }
            }
        }

        /// <summary>
        /// Gets the icon set.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("RibbonItem.IconSet", "Gets the icon set.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Editor("C1.Win.Ribbon.Design.IconSetEditor", typeof(UITypeEditor))]
        public IconSet IconSet => SharedItem.Icons;

        /// <summary>
        /// Gets or sets the large image.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual Image? LargeImage
        {
            get
            {
                // Only the Source of a C1BitmapIcon is returned, so a large icon defined just by
                // an image-list index or key reads as null.
                return GetBitmapFromIconSet(RibbonConst.Ribbon_LargeImageSize);
            }
            set
            {
                // The setter is gated like TextImageRelation. Assigning null removes the large
                // icon.
                if (base.XRibbonElement.SupportsImageProperty() && base.XRibbonElement.CanChangeProperties())
                {
                    SetBitmapToIconSet(value, RibbonConst.Ribbon_LargeImageSize);
                }
            }
        }

        /// <summary>
        /// Gets or sets the small image.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual Image? SmallImage
        {
            get
            {
                return GetBitmapFromIconSet(RibbonConst.Ribbon_SmallImageSize);
            }
            set
            {
                // Unlike LargeImage, this setter checks only SupportsImageProperty, not
                // CanChangeProperties.
                if (base.XRibbonElement.SupportsImageProperty())
                {
                    SetBitmapToIconSet(value, RibbonConst.Ribbon_SmallImageSize);
                }
            }
        }

        bool IReadyCheck.IsReady()
        {
            // In a backstage view, the result is simply whether the item is in the left or
            // left-bottom pane.
            if (ItemOwner is C1BackstageView view)
            {
                return view.LeftPaneItems.Contains(this) || view.LeftBottomPaneItems.Contains(this);
            }
            var ribbonStyle = RibbonControl?.RibbonStyle;
            // With no control or no style, the result is false.
            if (ribbonStyle == null) return false;
            IBrushProvider? backBrush = null;
            // Hosts are tested in order and the first match chooses the background.
            if (this.XRibbonElement.Ribbon_IsHostedInGroupPopup)
            {
                backBrush = ribbonStyle.BrushSet.CreateProvider(StyleBrush.GroupPopupBackground);
            }
            else if (this.XRibbonElement.Ribbon_IsHostedInGroup || this.XRibbonElement.Ribbon_IsHostedInQuickAccessToolBar || this.XRibbonElement.Ribbon_IsHostedInTitleBar && !this.XRibbonElement.Ribbon_IsHostedInContextHeader)
            {
                backBrush = ribbonStyle.BrushSet.CreateProvider(StyleBrush.TabBackground2);
            }
            else if (this.XRibbonElement.Ribbon_IsHostedInStatusBar)
            {
                backBrush = ribbonStyle.BrushSet.CreateProvider(StyleBrush.StatusBar);
            }
            else if (this.XRibbonElement.Ribbon_IsHostedInConfigToolBar)
            {
                backBrush = ribbonStyle.BrushSet.CreateProvider(StyleBrush.ConfigToolBarBackground);
            }
            else if (this.XRibbonElement.IsHostedInQAT)
            {
                backBrush = ribbonStyle.BrushSet.CreateProvider(StyleBrush.ConfigToolBarBackground);
            }
            else if (this.XRibbonElement.Ribbon_IsHostedInDropDown || this.XRibbonElement.Ribbon_IsHostedInSplitButtonDropDown || this.XRibbonElement.Ribbon_IsHostedInButtonGroupDropDown || this.XRibbonElement.Ribbon_IsHostedInGallery || this.XRibbonElement.Ribbon_IsHostedInLabel)
            {
                // Drop-down, gallery and label hosts take their background from the colour set
                // rather than the brush set.
                backBrush = ribbonStyle.ColorSet.CreateProvider(StyleColor.DropDownBackground);
            }
            // When no host matched, the theme's own dark flag decides. Otherwise the result is
            // true when UiHelper.IsLightColor rejects the background colour.
            if (backBrush is null) return ribbonStyle.IsDarkTheme;
            return !UiHelper.IsLightColor(backBrush.GetBrushColor());
        }
        #endregion
    }
}
#nullable restore
