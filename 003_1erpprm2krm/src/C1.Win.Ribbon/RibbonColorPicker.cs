using System;
using System.Xml;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using System.ComponentModel.Design;

using C1.Win;
using C1.Win.Ribbon.Localization;
using C1.Util.Win;
using C1.Util.Localization;
using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents a color palette and custom dialog.
    /// </summary>
    public class RibbonColorPicker : RibbonSplitButton
    {
        #region ** fields

        /// <summary>
        /// Custom colors from the More Colors dialog are held only in memory and never saved with
        /// the picker.
        /// </summary>
        private int[] _customColors;
        private RibbonToggleButton _automaticItem;
        private RibbonColorPickerItem _themeColors;
        private RibbonColorPickerItem _standardColors;

        #endregion

        #region ** constructor & initializer

        /// <summary>
        /// Creates a new instance of the RibbonColorPicker class.
        /// </summary>
        public RibbonColorPicker()
            : base()
        {
        }

        /// <summary>
        /// Creates a new instance of the RibbonColorPicker class with the specified text.
        /// </summary>
        /// <param name="text">The text to be displayed with this item.</param>
        public RibbonColorPicker(string text)
            : base(text, null, null)
        {
        }

        /// <summary>
        /// Creates a new instance of the RibbonColorPicker class with the specified text and small image.
        /// </summary>
        /// <param name="text">The text to be displayed with this item.</param>
        /// <param name="smallImage">The small image to be displayed with this item.</param>
        public RibbonColorPicker(string text, Image smallImage)
            : base(text, smallImage, null)
        {
        }

        /// <summary>
        /// The order in which items are added is the dropdown layout: Automatic, the theme label
        /// and grid, the standard label and a ten-per-row grid, a separator, then More Colors.
        /// These items are rebuilt here and never serialized.
        /// </summary>
        internal override void CreateXRibbonElement()
        {
            this.XRibbonElement = new ColorPickerSplitButton(this);

            _sharedItems_ = new RibbonItemCollection(this, ItemListType.Items);
            
            _automaticItem = new RibbonToggleButton(ImageCopier.Copy(ImageUtil.ColorAutomatic));
            _automaticItem.CanDepress = false;
            _automaticItem.Text = Localization.Strings.ColorPickerStrings.AutomaticWithHotkey;
            // Starts pressed and cannot be depressed; OnAutomaticItemClick applies the automatic
            // color only while Pressed is true.
            _automaticItem.Pressed = true;
            _automaticItem.ToolTip = Localization.Strings.ColorPickerStrings.Automatic;
            _automaticItem.Visible = false;
            _automaticItem.Click += new EventHandler(OnAutomaticItemClick);
            _sharedItems_.AddDirect(_automaticItem);

            _sharedItems_.AddDirect(new RibbonLabel(Localization.Strings.ColorPickerStrings.ThemeColors));

            _themeColors = new RibbonColorPickerItem();
            _themeColors.LargeButtons = false;
            _themeColors.ExpandColors = true;
            _themeColors.Click += new EventHandler(OnThemeColorsClick);
            _sharedItems_.AddDirect(_themeColors);

            _sharedItems_.AddDirect(new RibbonLabel(Localization.Strings.ColorPickerStrings.StandardColors));

            _standardColors = new RibbonColorPickerItem();
            _standardColors.LargeButtons = false;
            _standardColors.ColorsPerRow = 10;
            _standardColors.OfficeColorPalette = OfficeColorPalette.Standard;
            _standardColors.Click += new EventHandler(OnStandardColorsClick);
            _sharedItems_.AddDirect(_standardColors);

            _sharedItems_.AddDirect(new RibbonSeparator());

            RibbonButton moreColors = new RibbonButton(Localization.Strings.ColorPickerStrings.MoreColorsWithHotkey, ImageUtil.MoreColors);
            moreColors.ToolTip = Localization.Strings.ColorPickerStrings.MoreColors;
            moreColors.Click += new EventHandler(OnMoreColorsClick);
            _sharedItems_.AddDirect(moreColors);
        }

        internal override void CreateSharedItem()
        {
            // Every color and palette property reads and writes this object, so it must exist
            // before any of them is used.
            this.SharedItem = new SplitColorPickerItem(this.XRibbonSplitButton);
        }

        #endregion

        #region ** methods

        internal override void Reset()
        {
        }

        /// <summary>
        /// Does nothing; the child items of this item are created dynamically.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void ClearCollectionsOnDesignSurface(IRibbonClientDesigner cd)
        {
        }

        internal override void OnItemChanged(RibbonItem ri)
        {
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void InitializeNew(RibbonItemCollection collection)
        {
            Text = string.Empty;

            C1CompositeIcon icon = new C1CompositeIcon();
            icon.Size = RibbonConst.Ribbon_SmallImageSize;

            C1BitmapIcon bitmapIcon = new C1BitmapIcon();
            bitmapIcon.ImageList = "Preset_SmallImages";
            bitmapIcon.ImageKey = "FontColor";
            bitmapIcon.Size = RibbonConst.Ribbon_SmallImageSize;

            icon.Icons.Add(bitmapIcon);

            C1PathIcon strip = new C1PathIcon();
            strip.AllowSmoothing = false;
            // A full-width band along the bottom of the 24 x 24 view box, from y of about 18.9 to
            // about 24.04; the x origin of -2.8e-17 is effectively zero.
            strip.Data = "M-2.7755575615628892e-17,18.89795939167988 h24 v5.142857098579968 h-24 z";
            strip.Size = RibbonConst.Ribbon_SmallImageSize;
            strip.ViewBox = new Rectangle(0, 0, 24, 24);

            icon.Icons.Add(strip);

            this.IconSet.Add(icon);
        }

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.ColorPicker;
        }

        internal override Type[] GetEditorNewItemTypes(ItemListType t)
        {
            // The collection editor offers no item types to create.
            return null;
        }

        internal override bool IsValidItem(IRibbonItem item, ItemListType t)
        {
            // No item may be added to this picker's collections, whether from code or from the
            // editor.
            return false;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            base.LoadImpl(node);

            this.ReadXmlAttributes(node);

            // Serialize the theme and standard color properties
            string s = "Office";
            XmlAttribute attr = node.Attributes["officeColorPalette"];
            if (attr != null)
            {
                s = attr.Value;                
            }
            else
            {
                // Backwards compatibility
                attr = node.Attributes["themes"];
                if (attr != null)
                {
                    s = attr.Value;
                }
            }
            // Falls back to "Office" when neither attribute is present, matching the default Save
            // uses; an unknown or wrongly cased name makes Enum.Parse throw.
            this.OfficeColorPalette = (OfficeColorPalette)Enum.Parse(typeof(OfficeColorPalette), s);

            s = XmlUtil.Read(node, "color0x", string.Empty);
            if (s.Length > 0)
            {
                // The value is the eight-digit hex that Save writes from ToArgb, so the sign bit
                // comes back: "FFFF0000" (opaque red) parses to -65536, the same int ToArgb
                // returned.
                this.Color = RibbonColorPalette.ValueOf(int.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier));
            }
            else
            {
                // Backwards compatibility for old .Net color serialization and setter
                s = XmlUtil.Read(node, "color", string.Empty);
                if (s.Length > 0)
                {
                    // Older files store the ARGB value as a signed decimal int, for example
                    // "-65536" for opaque red; Save never writes this form, so it is only read
                    // here.
                    this.Color = RibbonColorPalette.ValueOf(int.Parse(s));
                }
                else
                {
                    this.ResetColor();
                }
            }

            s = XmlUtil.Read(node, "defaultColor0x", string.Empty);
            if (s.Length > 0)
            {
                this.DefaultColor = RibbonColorPalette.ValueOf(int.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier));
            }
            else
            {
                // Backwards compatibility for old .Net color serialization and setter
                s = XmlUtil.Read(node, "defaultColor", string.Empty);
                if (s.Length > 0)
                {
                    this.DefaultColor = RibbonColorPalette.ValueOf(int.Parse(s));
                }
                else
                {
                    this.ResetDefaultColor();
                }
            }

            // Visibility is forced off before the automatic color is assigned and only read back
            // at the end, so the color is applied while PaletteVisible is false; a missing
            // attribute leaves it false.
            this.ShowAutomaticColor = false;
            s = XmlUtil.Read(node, "automaticColor0x", string.Empty);
            if (s.Length > 0)
            {
                this.AutomaticColor = RibbonColorPalette.ValueOf(int.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier));
            }
            else
            {
                // Backwards compatibility for old .Net color serialization and setter
                s = XmlUtil.Read(node, "automaticColor", string.Empty);
                if (s.Length > 0)
                {
                    this.AutomaticColor = RibbonColorPalette.ValueOf(int.Parse(s));
                }
                else
                {
                    this.ResetAutomaticColor();
                }
            }            
            this.ShowAutomaticColor = XmlUtil.Read(node, "showAutomaticColor", false);

            base.LoadFromXmlNode(node);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("colorPicker");

            base.SaveImpl(writer);

            this.WriteXmlAttributes(writer);

            // Serialize the theme and standard color properties
            XmlUtil.Write(writer, "officeColorPalette", this.OfficeColorPalette.ToString(), OfficeColorPalette.Office.ToString());

            if (this.ShouldSerializeColor())
            {
                // Colors are always written in hex ("X8") form; the older decimal attributes are
                // only read.
                writer.WriteAttributeString("color0x", this.Color.ToArgb().ToString("X8"));
            }

            if (this.ShouldSerializeDefaultColor())
            {
                writer.WriteAttributeString("defaultColor0x", this.DefaultColor.ToArgb().ToString("X8"));
            }
            
            XmlUtil.Write(writer, "showAutomaticColor", this.ShowAutomaticColor, false);

            if (this.ShouldSerializeAutomaticColor())
            {
                writer.WriteAttributeString("automaticColor0x", this.AutomaticColor.ToArgb().ToString("X8"));
            }

            ((RibbonIconItem)this).WriteXmlAttributes(writer);

            writer.WriteEndElement();
        }

        #endregion

        #region ** properties

        /// <summary>
        /// Indicates whether the 'Automatic' item appears in the dropdown.
        /// </summary>
        [DefaultValue(false)]
        [C1Description("RibbonColorPicker.ShowAutomaticColor", "Indicates whether the 'Automatic' item appears in the dropdown.")]
        [C1Category("Appearance")]
        public bool ShowAutomaticColor
        {
            get
            {
                // ShowAutomaticColor is stored as PaletteVisible on the shared item.
                return PickerSharedItem.PaletteVisible;
            }
            set
            {
                PickerSharedItem.PaletteVisible = value;
            }
        }

        /// <summary>
        /// The color that appears on the 'Automatic' item in the dropdown.
        /// </summary>
        [C1Description("RibbonColorPicker.AutomaticColor", "The color that appears on the 'Automatic' item in the dropdown.")]
        [C1Category("Behavior")]
        public Color AutomaticColor
        {
            get
            {
                // AutomaticColor is stored as HighlightColor on the shared item.
                return PickerSharedItem.HighlightColor;
            }
            set
            {
                // An empty value is replaced with TextColor, which is also the value that is not
                // serialized.
                if (value.IsEmpty)
                {
                    value = RibbonConst.TextColor;
                }
                PickerSharedItem.HighlightColor = value;
            }
        }

        /// <summary>
        /// Returns true if the AutomaticColor property should be serialized.
        /// Called by the designer's serialization mechanism.
        /// </summary>
        protected bool ShouldSerializeAutomaticColor()
        {
            // TextColor is the default: Load resets to it when no attribute is present, and Save
            // skips it.
            return this.AutomaticColor != RibbonConst.TextColor;
        }

        /// <summary>
        /// Resets AutomaticColor to its default value when reloading the designer.
        /// </summary>
        protected void ResetAutomaticColor()
        {
            this.AutomaticColor = RibbonConst.TextColor;
        }

        /// <summary>
        /// Specifies the predefined color palette.
        /// </summary>
        [DefaultValue(OfficeColorPalette.Office)]
        [C1Description("RibbonColorPicker.OfficeColorPalette", "Specifies the predefined color palette.")]
        [C1Category("Appearance")]
        public OfficeColorPalette OfficeColorPalette
        {
            get
            {
                return PickerSharedItem.Palette;
            }
            set
            {
                PickerSharedItem.Palette = value;
            }
        }

        /// <summary>
        /// The color that appears on this RibbonColorPicker.
        /// </summary>
        [C1Description("RibbonColorPicker.DefaultColor", "The color that appears on this RibbonColorPicker.")]
        [C1Category("Behavior")]
        public Color DefaultColor
        {
            get
            {
                // DefaultColor is stored as BorderColor on the shared item.
                return PickerSharedItem.BorderColor;
            }
            set
            {                
                // An empty value is replaced with ErrorColor, so this setter never stores Empty.
                // The ribbon is redrawn only on a real change while attached to a control.
                if (value.IsEmpty)
                {
                    value = RibbonConst.ErrorColor;
                }
                if (PickerSharedItem.BorderColor != value)
                {
                    PickerSharedItem.BorderColor = value;
                    IRibbonControl ribbonControl = ((IRibbonItem)this).RibbonControl;
                    if (ribbonControl != null)
                    {
                        ribbonControl.Update(true);
                    }
                }
            }
        }

        /// <summary>
        /// Returns true if the DefaultColor property should be serialized.
        /// Called by the designer's serialization mechanism to reset color back to the default color.
        /// </summary>
        protected virtual bool ShouldSerializeDefaultColor()
        {
            // ErrorColor is the default: Load resets to it when no attribute is present, and Save
            // skips it.
            return this.DefaultColor != RibbonConst.ErrorColor;
        }

        /// <summary>
        /// Resets the default color to its default value when reloading the designer.
        /// </summary>
        protected virtual void ResetDefaultColor()
        {
            this.DefaultColor = RibbonConst.ErrorColor;
        }

        /// <summary>
        /// The color that is currently selected in this RibbonColorPicker.
        /// </summary>
        [C1Description("RibbonColorPicker.Color", "The color that is currently selected in this RibbonColorPicker.")]
        [C1Category("Behavior")]
        public Color Color
        {
            get
            {
                return PickerSharedItem.SelectedColor;
            }
            set
            {
                // Unchanged values raise no event, so resetting an already empty color is silent.
                if (this.Color != value)
                {
                    PickerSharedItem.SelectedColor = value;
                    RaiseSelectedColorChanged();
                }
            }
        }

        /// <summary>
        /// Returns true if the Color property should be serialized.
        /// Called by the designer's serialization mechanism to reset color back to empty.
        /// </summary>
        protected virtual bool ShouldSerializeColor()
        {
            // Empty means no color selected; Load turns a missing attribute back into Empty
            // through ResetColor.
            return !this.Color.IsEmpty;
        }

        /// <summary>
        /// Resets the color back to empty when reloading the designer.
        /// </summary>
        protected virtual void ResetColor()
        {
            this.Color = Color.Empty;
        }

        /// <summary>
        /// Gets or sets the large image of this item. The large image is not used by this item.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Image LargeImage
        {
            get
            {
                return null;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets a reference to the item collection for this RibbonSplitButton object.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [Browsable(false)]
        public new RibbonItemCollection Items
        {
            get
            {
                return base.Items;
            }
        }

        /// <summary>
        /// Items never serialized.
        /// </summary>
        protected override bool ShouldSerializeItems()
        {
            return false;
        }

        /// <summary>
        /// The TextImageRelation should always be Automatic.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override TextImageRelation TextImageRelation
        {
            get
            {
                return TextImageRelation.Automatic;
            }
            set
            {
            }
        }

        /// <summary>
        /// The maximum number of items to display in the drop down list.
        /// The value should always be set to 0.  The color grid size is managed
        /// by the control now.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override int MaxDropDownItems
        {
            get
            {
                return 0;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets whether the grip handle should be visible for this item.
        /// The value should always be set to false for this object.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool GripHandleVisible
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        #endregion

        #region ** events

        /// <summary>
        /// Occurs when the selected color has changed.
        /// </summary>
        [C1Description("RibbonColorPicker.SelectedColorChanged", "Occurs when the Color property has changed.")]
        [C1Category("Behavior")]
        public event EventHandler SelectedColorChanged
        {
            add
            {
                this.PickerSharedItem.ColorSelected += value;
            }
            remove
            {
                if (this.PickerSharedItem != null)
                {
                    this.PickerSharedItem.ColorSelected -= value;
                }
            }
        }

        /// <summary>
        /// Raises the SelectedColorChanged event.
        /// </summary>
        /// <param name="e">The EventArgs that contains the event data.</param>
        protected virtual void OnSelectedColorChanged(EventArgs e)
        {
            var eh = this.PickerSharedItem.GetColorSelectedHandler();
            if (eh != null)
            {
                eh(this, e);
            }
        }

        internal void RaiseSelectedColorChanged()
        {
            // A disposed picker raises neither the .NET event nor the ribbon event. The .NET
            // handlers run first.
            if (!IsDisposed)
            {
                OnSelectedColorChanged(EventArgs.Empty);
                PerformRibbonEvent(RibbonEventType.SelectedColorChanged);
            }
        }

        #endregion

        #region ** overrides

        /// <summary>
        /// Raises the Click event.
        /// </summary>
        /// <param name="e">The EventArgs that contains the event data.</param>
        protected override void OnClick(EventArgs e)
        {
            // The button part re-applies the color it shows as the selection before Click handlers
            // run. This raises SelectedColorChanged only when that color differs from Color.
            this.Color = this.PickerSharedItem.BorderColor;
            
            base.OnClick(e);             
        }

        #endregion

        #region ** helpers

        internal SplitColorPickerItem PickerSharedItem
        {
            get
            {
                // Throws InvalidCastException if SharedItem is anything other than the
                // SplitColorPickerItem created in CreateSharedItem.
                return (SplitColorPickerItem)this.SharedItem;
            }
        }

        internal RibbonToggleButton AutomaticItem
        {
            get
            {
                return _automaticItem;
            }
            private set
            {
                _automaticItem = value;
            }
        }

        internal RibbonColorPickerItem PaletteItem
        {
            get
            {
                return _themeColors;
            }
            private set
            {
                _themeColors = value;
            }
        }

        internal RibbonColorPickerItem StandardItem
        {
            get
            {
                return _standardColors;
            }
            private set
            {
                _standardColors = value;
            }
        }

        private void ApplyColor(Color color)
        {
            // DefaultColor is set before Color so that SelectedColorChanged handlers see the new
            // button color. An empty color selects "automatic": the button shows HighlightColor
            // while Color stays Empty.
            this.DefaultColor = (!color.IsEmpty) ? color : this.PickerSharedItem.HighlightColor;
            this.Color = color;
        }

        private void OnAutomaticItemClick(object sender, EventArgs e)
        {
            if (this.AutomaticItem.Pressed)
            {
                this.ApplyColor(Color.Empty);
            }
        }

        private void OnMoreColorsClick(object sender, EventArgs e)
        {
            using (ColorDialog cd = new ColorDialog())
            {
                Color color = this.Color;
                if (color.IsEmpty)
                {
                    // With no selection, the dialog opens on the automatic color instead of an
                    // empty color.
                    color = this.PickerSharedItem.HighlightColor;
                }
                cd.Color = color;
                cd.FullOpen = true;
                // Null on the first opening. The dialog's custom colors are kept for the next
                // opening only when the user presses OK.
                cd.CustomColors = _customColors;
                if (CommonDialogExt.ShowLocalizedDialog(cd) == DialogResult.OK)
                {
                    _customColors = cd.CustomColors;
                    this.ApplyColor(cd.Color);
                }
            }
        }

        private void OnThemeColorsClick(object sender, EventArgs e)
        {
            this.ApplyColor(PaletteItem.Color);
        }

        private void OnStandardColorsClick(object sender, EventArgs e)
        {
            this.ApplyColor(StandardItem.Color);
        }

        internal void UpdateAutomaticIcon()
        {
            C1BitmapIcon bi = this.AutomaticItem.IconSet[RibbonConst.Ribbon_SmallImageSize] as C1BitmapIcon;
            if (bi != null && bi.Source != null)
            {
                // Redrawing the base image first wipes the previous swatch, so repeated calls
                // never stack colors on the same bitmap.
                using (Graphics g = Graphics.FromImage(bi.Source))
                {
                    g.DrawImage(ImageUtil.ColorAutomatic, 0, 0);
                    Color c = this.PickerSharedItem.HighlightColor;
                    // A transparent automatic color leaves only the base image, with no swatch.
                    if (c != Color.Transparent)
                    {
                        using (SolidBrush b = new SolidBrush(c))
                        {
                            // The swatch fills a 14 x 14 area inset one pixel from the top-left
                            // corner.
                            g.FillRectangle(b, new Rectangle(1, 1, 14, 14));                                
                        }
                    }
                }
            }
        }

        #endregion
    }
}
