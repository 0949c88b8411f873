using System;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Design;
using System.ComponentModel;
using System.ComponentModel.Design;

using C1.Win.Ribbon.Localization;
using C1.Util.Win;
using C1.Framework;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents a color palette where colors in the palette can be selected.
    /// </summary>
    public class RibbonColorPickerItem : RibbonItem
    {
        #region ** constructor & initializer

        /// <summary>
        /// Creates a new instance of the RibbonColorPickerItem class.
        /// </summary>
        public RibbonColorPickerItem()
        {
            // Palette is filled once from the current OfficeColorPalette here; the
            // OfficeColorPalette setter itself only forwards the value to the shared item.
            this.Palette = RibbonColorPalette.GetColorPalette(this.OfficeColorPalette);
        }

        internal override void CreateXRibbonElement()
        {
            this.XRibbonElement = new ColorPickerElement(this);
        }

        internal override void CreateSharedItem()
        {
            // The shared item is built from XColorPickerItem, which casts XRibbonElement, so
            // CreateXRibbonElement has to run first.
            this.SharedItem = new ColorPickerItem(XColorPickerItem);
        }

        #endregion

        #region ** methods

        internal override RibbonItemTypeCode GetItemTypeCode()
        {
            return RibbonItemTypeCode.ColorPickerItem;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Load(XmlNode node, ISupportDeserialization rc)
        {
            // LoadImpl reads the attributes common to all items; only the color-picker ones are
            // read below.
            this.LoadImpl(node);

            // Serialize the theme and standard color properties
            string s = "Highlight";
            // "officeColorPalette" wins and "themes" is read only when it is absent. With neither,
            // "Highlight" is used, the same default Save leaves out. Enum.Parse is case-sensitive
            // and throws ArgumentException for a name that is not an OfficeColorPalette member.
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
            this.OfficeColorPalette = (OfficeColorPalette)Enum.Parse(typeof(OfficeColorPalette), s);

            // These fallbacks equal the defaults passed to XmlUtil.Write in Save and the
            // DefaultValue attributes; keep them in step so a save and load round trip restores
            // the same values.
            this.LargeButtons = XmlUtil.Read(node, "largeButtons", true);
            this.ColorsPerRow = XmlUtil.Read(node, "colorsPerRow", 5);
            this.ExpandColors = XmlUtil.Read(node, "expandColors", false);
            this.ToolTipColorNames = XmlUtil.Read(node, "toolTipColorNames", true);

            // "color0x" holds the ARGB value as the eight hex digits Save writes, with no "0x"
            // prefix. For example "FFFF0000" parses to -65536 (opaque red), because an alpha of
            // 0x80 or more sets the sign bit.
            s = XmlUtil.Read(node, "color0x", string.Empty);
            if (s.Length > 0)
            {
                this.Color = RibbonColorPalette.ValueOf(int.Parse(s, System.Globalization.NumberStyles.AllowHexSpecifier));
            }
            else
            {
                // Backwards compatibility for old .Net color serialization and setter
                s = XmlUtil.Read(node, "color", string.Empty);
                if (s.Length > 0)
                {
                    this.Color = RibbonColorPalette.ValueOf(int.Parse(s));
                }
                else
                {
                    this.ResetColor();
                }
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public override void Save(XmlWriter writer)
        {
            writer.WriteStartElement("colorPickerItem");

            this.SaveImpl(writer);

            // Serialize the theme and standard color properties
            XmlUtil.Write(writer, "officeColorPalette", this.OfficeColorPalette.ToString(), OfficeColorPalette.Highlight.ToString());

            XmlUtil.Write(writer, "largeButtons", this.LargeButtons, true);
            XmlUtil.Write(writer, "colorsPerRow", this.ColorsPerRow, 5);
            XmlUtil.Write(writer, "expandColors", this.ExpandColors, false);
            XmlUtil.Write(writer, "toolTipColorNames", this.ToolTipColorNames, true);
            // An empty color is not written; Load reads a missing attribute as a reset to Empty.
            if (this.ShouldSerializeColor())
            {
                // "X8" always gives eight digits, alpha first: Color.Red gives "FFFF0000".
                writer.WriteAttributeString("color0x", this.Color.ToArgb().ToString("X8"));
            }

            writer.WriteEndElement();
        }

        #endregion

        #region ** properties

        /// <summary>
        /// Specifies the predefined color palette.
        /// </summary>
        [DefaultValue(OfficeColorPalette.Highlight)]
        [C1Description("RibbonColorPickerItem.OfficeColorPalette", "Specifies the predefined color palette.")]
        [C1Category("Appearance")]
        public OfficeColorPalette OfficeColorPalette
        {
            get
            {
                return XColorPickerItemShared.Palette;
            }
            set
            {
                XColorPickerItemShared.Palette = value;
            }
        }

        /// <summary>
        /// Gets or sets the RibbonColorPalette for this item.
        /// </summary>
        [Browsable(false)] // hide from property grid
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        public RibbonColorPalette Palette
        {
            get
            {
                return XColorPickerItemShared.ColorPalette;
            }
            set
            {
                XColorPickerItemShared.ColorPalette = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the color picker buttons should be large or small.
        /// </summary>
        [DefaultValue(true)]
        [C1Description("RibbonColorPickerItem.LargeButtons", "Gets or sets whether the color picker buttons should be large or small.")]
        [C1Category("Appearance")]
        public bool LargeButtons
        {
            get
            {
                // LargeButtons is kept in the shared item's ToolTip member.
                return XColorPickerItemShared.ToolTip;
            }
            set
            {
                XColorPickerItemShared.ToolTip = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of color elements that should be displayed per row.
        /// </summary>
        [DefaultValue(5)]
        [C1Description("RibbonColorPickerItem.ColorsPerRow", "Gets or sets the number of color elements that should be displayed per row.")]
        [C1Category("Appearance")]
        public int ColorsPerRow
        {
            get
            {
                // ColorsPerRow is kept in the shared item's Columns member; no range check is made
                // here.
                return XColorPickerItemShared.Columns;
            }
            set
            {
                XColorPickerItemShared.Columns = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the palette should be expanded.
        /// </summary>
        [DefaultValue(false)]
        [C1Description("RibbonColorPickerItem.ExpandColors", "Gets or sets whether the palette should be expanded.")]
        [C1Category("Appearance")]
        public bool ExpandColors
        {
            get
            {
                // ExpandColors is kept in the shared item's WordWrap member.
                return XColorPickerItemShared.WordWrap;
            }
            set
            {
                XColorPickerItemShared.WordWrap = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to show the color names in tooltips.
        /// </summary>
        [DefaultValue(true)]
        [C1Description("RibbonColorPickerItem.ToolTipColorNames", "Gets or sets whether to show the color names in tooltips.")]
        [C1Category("Behavior")]
        [Localizable(true)]
        public bool ToolTipColorNames
        {
            get
            {
                // ToolTipColorNames is kept in the shared item's Resizable member.
                return XColorPickerItemShared.Resizable;
            }
            set
            {
                XColorPickerItemShared.Resizable = value;
            }
        }

        /// <summary>
        /// Gets or sets the currently selected color.
        /// </summary>
        [C1Description("RibbonColorPickerItem.Color", "Gets or sets the currently selected color.")]
        [C1Category("Behavior")]
        public Color Color
        {
            get
            {
                // The selected color is kept in the shared item's ImageRelation member.
                return XColorPickerItemShared.ImageRelation;
            }
            set
            {
                // Assigning the current color raises nothing. Load, ResetColor and SetDefaultColor
                // all go through this setter, so they raise SelectedColorChanged whenever the
                // color actually changes.
                if (this.Color != value)
                {
                    XColorPickerItemShared.ImageRelation = value;
                    RaiseSelectedColorChanged();
                }
            }
        }

        /// <summary>
        /// Returns true if the Color property should be serialized.
        /// Called by the designer's serialization mechanism to reset color back to empty.
        /// </summary>
        protected bool ShouldSerializeColor()
        {
            // Color.Empty stands for "no selection" and is the only value that is not serialized.
            return !this.Color.IsEmpty;
        }

        /// <summary>
        /// Resets the color back to empty when reloading the designer.
        /// </summary>
        protected void ResetColor()
        {
            this.Color = Color.Empty;
        }

        /// <summary>
        /// This method returns a <see cref="System.Drawing.Color"/> index to use for the specified color.
        /// </summary>
        public int GetColorIndex(Color color)
        {
            // The palette is searched first. Only the grid fallback is mirrored for right-to-left:
            // with Count 40, grid index 3 becomes 36, and a grid result of -1 becomes 40.
            // ItemOwner.RibbonControl must be non-null on that path.
            int index = this.Palette.IndexOf(color);
            if (index == -1)
            {
                index = XColorPickerItem.ColorGrid.IndexOfColor(color);
                if (ItemOwner.RibbonControl.Rtl)
                {
                    index = (this.Palette.Count - index) - 1;
                }
            }

            return index;
        }

        /// <summary>
        /// Gets or sets the SupportedGroupSizing property.  The group sizing policy not applicable
        /// to this item type so this property always holds the value SupportedGroupSizing.Any by default.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override SupportedGroupSizing SupportedGroupSizing
        {
            get
            {
                // Group sizing does not apply to this item; assigned values are dropped so the
                // getter always reports Any.
                return SupportedGroupSizing.Any;
            }
            set
            {
            }
        }

        /// <summary>
        /// Gets or sets whether this item should be visible in simplified layout mode.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override bool ShowInSimplified
        {
            get
            {
                // This item is never shown in simplified layout; assigned values are dropped.
                return false;
            }
            set
            {
            }
        }

        #endregion

        #region ** events

        /// <summary>
        /// Occurs when the item is clicked.
        /// </summary>
        [C1Description("RibbonColorPickerItem.Click", "Occurs when the item is clicked.")]
        [C1Category("Action")]
        public event EventHandler Click
        {
            add
            {
                // Click handlers are stored in the shared item's MouseEntered event and read back
                // through GetMouseEntered. Remove tolerates a null shared item; add does not.
                XColorPickerItemShared.MouseEntered += value;
            }
            remove
            {
                if (this.XColorPickerItemShared != null)
                {
                    this.XColorPickerItemShared.MouseEntered -= value;
                }
            }
        }

        /// <summary>
        /// Raises the Click event.
        /// </summary>
        /// <param name="e">The EventArgs that contains the event data.</param>
        protected virtual void OnClick(EventArgs e)
        {
            var eh = this.XColorPickerItemShared.GetMouseEntered();
            if (eh != null)
            {
                // Handlers receive this item as sender, not the shared item.
                eh(this, e);
            }
        }

        internal void RaiseClick()
        {
            if (!IsDisposed)
            {
                // Mouse capture is released before any handler runs, and the item's own handlers
                // fire before the ribbon-level event.
                Win32.ReleaseCapture();
                OnClick(EventArgs.Empty);                
                PerformRibbonEvent(RibbonEventType.Click);
            }
        }        

        /// <summary>
        /// Occurs when the SelectedColor Color has changed.
        /// </summary>
        [C1Description("RibbonColorPicker.SelectedColorChanged", "Occurs when the Color property has changed.")]
        [C1Category("Behavior")]
        public event EventHandler SelectedColorChanged
        {
            add
            {
                // SelectedColorChanged handlers are stored in the shared item's MouseLeft event.
                XColorPickerItemShared.MouseLeft += value;
            }
            remove
            {
                if (this.XColorPickerItemShared != null)
                {
                    this.XColorPickerItemShared.MouseLeft -= value;
                }
            }
        }

        /// <summary>
        /// Raises the SelectedColorChanged event.
        /// </summary>
        /// <param name="e">The EventArgs that contains the event data.</param>
        protected virtual void OnSelectedColorChanged(EventArgs e)
        {
            var eh = this.XColorPickerItemShared.GetMouseLeft();
            if (eh != null)
            {
                eh(this, e);
            }
        }

        internal void RaiseSelectedColorChanged()
        {
            // After disposal neither the item event nor the ribbon event fires.
            if (!IsDisposed)
            {
                OnSelectedColorChanged(EventArgs.Empty);
                PerformRibbonEvent(RibbonEventType.SelectedColorChanged);
            }
        }

        internal void SetDefaultColor()
        {
            // The grid's selection is copied only while the shared item's GroupSizing flag is
            // false. The copy goes through the Color setter and can raise SelectedColorChanged.
            if (!IsDisposed && !XColorPickerItemShared.GroupSizing)
            {
                this.Color = this.XColorPickerItem.ColorGrid.SelectedColor;
            }
        }

        #endregion

        #region ** helpers

        private ColorPickerElement XColorPickerItem
        {
            get
            {
                // These casts assume CreateXRibbonElement and CreateSharedItem produced these
                // exact types; any other type throws InvalidCastException.
                return (ColorPickerElement)this.XRibbonElement;
            }
        }

        private ColorPickerItem XColorPickerItemShared
        {
            get
            {
                return (ColorPickerItem)this.SharedItem;
            }
        }

        #endregion
    }
}
