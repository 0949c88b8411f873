using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon.Localization;
using C1.Win.SuperTooltip;

namespace C1.Win.Ribbon
{
    /// <summary>
    /// Represents tool tip settings.
    /// </summary>
    [TypeConverter(typeof(GenericExpandableConverter))]
    public class ToolTipSettings
    {
        #region fields
        /// <summary>
        /// Initial values of the settings, also restored by the ResetInternal* methods.
        /// </summary>
        private static readonly Color def_BorderColor = Color.FromArgb(255, 190, 190, 190);
        private static readonly Color def_ForeColor = Color.FromArgb(255, 93, 93, 93);
        private static readonly Color def_BackColor = Color.White;

        private const bool def_Active = true;
        private const bool def_Border = true;
        private const bool def_Shadow = false;
        private const bool def_RoundedCorners = true;
        private const int def_MaximumWidth = 0;
        private const bool def_UseFading = true;

        private readonly C1SuperTooltipBase _base;
        private Font _font;
        private ToolTipGradient _backgroundGradient;
        private Color _backColor;
        private Color _foreColor;
        private Color _borderColor;
        private bool _border;
        private bool _shadow;
        private bool _roundedCorners;
        private bool _useFading;

        /// <summary>
        /// These flags record an explicit set through the public property, even when the value
        /// equals the default. That explicit set makes the property serialize and blocks later
        /// Internal* updates.
        /// </summary>
        private bool _roundedCornersChanged;
        private bool _useFadingChanged;
        private bool _backgroundGradientChanged;
        private bool _borderChanged;
        private bool _shadowChanged;
        #endregion

        #region ctor
        /// <summary>
        /// The underscore fields hold the fallback values. Public properties read and write _base
        /// directly and count as changed when they differ from these fields or when their flag is
        /// set.
        /// </summary>
        internal ToolTipSettings(C1SuperTooltipBase baseObject, Font defaultFont)
        {
            _borderColor = def_BorderColor;
            _foreColor = def_ForeColor;
            _backColor = def_BackColor;

            _border = def_Border;
            _roundedCorners = def_RoundedCorners;
            _useFading = def_UseFading;
            _base = baseObject;
            _font = defaultFont;
            // Delays are pushed to _base first, because ResetInitialDelay and ResetReshowDelay
            // derive their values from AutomaticDelay.
            _base.AutomaticDelay = RibbonConst.DefaultAutomaticDelay;
            _base.AutoPopDelay = RibbonConst.DefaultAutoPopDelay;
            _base.BorderColor = _borderColor;
            _base.BackgroundGradient = _backgroundGradient;
            _base.Font = defaultFont;
            _base.BackColor = _backColor;
            _base.ForeColor = _foreColor;
        }
        #endregion

        #region serialization
        /// <summary>
        /// Loads the ToolTip settings from specified XML node.
        /// </summary>
        /// <param name="node">The XmlNode from which to load the settings.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Load(System.Xml.XmlNode node)
        {
            // Every setting is assigned or reset, so loading replaces the whole state rather than
            // merging into it. A missing attribute means the default.
            this.Active = XmlUtil.Read(node, "active", def_Active);
            // AutomaticDelay must be read before AutoPopDelay, because setting it resets
            // AutoPopDelay. It must also come before the reads below, whose defaults derive from
            // it.
            this.AutomaticDelay = XmlUtil.Read(node, "automaticDelay", RibbonConst.DefaultAutomaticDelay);
            this.AutoPopDelay = XmlUtil.Read(node, "autoPopDelay", RibbonConst.DefaultAutoPopDelay);
            this.ShowAlways = XmlUtil.Read(node, "showAlways", false);

            // An empty string means the attribute is absent. A malformed number makes int.Parse
            // throw.
            string s = XmlUtil.Read(node, "initialDelay", string.Empty);
            if (s.Length > 0)
                this.InitialDelay = int.Parse(s);
            else
                ResetInitialDelay();
            s = XmlUtil.Read(node, "reshowDelay", string.Empty);
            if (s.Length > 0)
                this.ReshowDelay = int.Parse(s);
            else
                ResetReshowDelay();
            s = XmlUtil.Read(node, "backgroundGradient", string.Empty);
            // Enum.Parse throws if the stored name is not a ToolTipGradient member.
            if (s.Length > 0)
                this.BackgroundGradient = (ToolTipGradient)Enum.Parse(typeof(ToolTipGradient), s);
            else
                ResetBackgroundGradient();
            // The hex attribute wins. The decimal attribute is read only when the hex one is
            // absent. Save writes only the hex form.
            s = XmlUtil.Read(node, "backColor0x", string.Empty);
            // Eight hex digits parse as a signed ARGB value. For example, "FFFFFFFF" gives -1,
            // which is opaque white.
            if (s.Length > 0)
                this.BackColor = RibbonColorPalette.ValueOf(int.Parse(s, NumberStyles.AllowHexSpecifier));
            else
            {
                s = XmlUtil.Read(node, "backColor", string.Empty);
                if (s.Length > 0)
                    this.BackColor = RibbonColorPalette.ValueOf(int.Parse(s));
                else
                    ResetBackColor();
            }
            s = XmlUtil.Read(node, "foreColor0x", string.Empty);
            if (s.Length > 0)
                this.ForeColor = RibbonColorPalette.ValueOf(int.Parse(s, NumberStyles.AllowHexSpecifier));
            else
            {
                s = XmlUtil.Read(node, "foreColor", string.Empty);
                if (s.Length > 0)
                    this.ForeColor = RibbonColorPalette.ValueOf(int.Parse(s));
                else
                    ResetForeColor();
            }
            s = XmlUtil.Read(node, "font", string.Empty);
            if (s.Length > 0)
            {
                var tc = TypeDescriptor.GetConverter(typeof(Font));
                // Invariant culture keeps the font size separator the same whatever the current
                // locale, matching Save.
                this.Font = (Font)tc.ConvertFromString(null, CultureInfo.InvariantCulture, s);
            }
            else
                ResetFont();
            System.Xml.XmlAttribute a;
            // Read directly so an absent attribute can be told apart from a present one. Setting
            // Shadow marks it changed even when the value equals the default. Resetting clears the
            // flag.
            a = node.Attributes["shadow"];
            if (a != null)
                this.Shadow = bool.Parse(a.Value);
            else
                ResetShadow();
            a = node.Attributes["border"];
            if (a != null)
                this.Border = bool.Parse(a.Value);
            else
                ResetBorder();
            s = XmlUtil.Read(node, "borderColor0x", string.Empty);
            if (s.Length > 0)
                this.BorderColor = RibbonColorPalette.ValueOf(int.Parse(s, NumberStyles.AllowHexSpecifier));
            else
            {
                s = XmlUtil.Read(node, "borderColor", string.Empty);
                if (s.Length > 0)
                    this.BorderColor = RibbonColorPalette.ValueOf(int.Parse(s));
                else
                    ResetBorderColor();
            }
            this.BackgroundImage = XmlUtil.ReadImage(node, "backgroundImage");
            s = XmlUtil.Read(node, "backgroundImageLayout", string.Empty);
            if (s.Length > 0)
                this.BackgroundImageLayout = (BackgroundImageLayout)Enum.Parse(typeof(BackgroundImageLayout), s);
            else
                this.BackgroundImageLayout = BackgroundImageLayout.TileStretch;
            this.IsBalloon = XmlUtil.Read(node, "isBalloon", false);
            a = node.Attributes["roundedCorners"];
            if (a != null)
                this.RoundedCorners = bool.Parse(a.Value);
            else
                ResetRoundedCorners();
            this.StripAmpersands = XmlUtil.Read(node, "stripAmpersands", false);
            a = node.Attributes["useFading"];
            if (a != null)
                this.UseFading = bool.Parse(a.Value);
            else
                ResetUseFading();
            this.Opacity = XmlUtil.Read(node, "opacity", 1.0);
            this.HitTestVisible = XmlUtil.Read(node, "hitTestVisible", false);
            this.MaximumWidth = XmlUtil.Read(node, "maximumWidth", 0);
            s = XmlUtil.Read(node, "placementMode", string.Empty);
            if (s.Length > 0)
                this.PlacementMode = (PlacementMode)Enum.Parse(typeof(PlacementMode), s);
            else
                this.PlacementMode = PlacementMode.Default;

            // Images are cleared first so the loaded list replaces the current one. Note that node
            // now refers to the images child, or is null.
            this.Images.Clear();
            node = node.SelectSingleNode("images");
            if (node != null)
            {
                foreach (System.Xml.XmlNode tmp in node.ChildNodes)
                {
                    if (tmp.NodeType == System.Xml.XmlNodeType.Element)
                    {
                        ImageEntry ie = new ImageEntry()
                        {
                            Key = XmlUtil.Read(tmp, "key", string.Empty),
                            Image = XmlUtil.ReadImage(tmp, "image")
                        };

                        // Entries without a key or an image are dropped, the same rule Save
                        // applies.
                        if (ie.Key.Length > 0 && ie.Image != null)
                            this.Images.Add(ie);
                    }
                }
            }
        }
        /// <summary>
        /// Saves the ToolTip settings into specified XmlTextWriter.
        /// </summary>
        /// <param name="writer">The XmlTextWriter into which to save the settings.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void Save(System.Xml.XmlWriter writer)
        {
            // Attributes are written only when they differ from the value Load assumes for an
            // absent attribute, so the pair round-trips.
            writer.WriteStartElement("toolTipSettings");

            XmlUtil.Write(writer, "active", this.Active, def_Active);

            XmlUtil.Write(writer, "automaticDelay", this.AutomaticDelay, RibbonConst.DefaultAutomaticDelay);

            XmlUtil.Write(writer, "autoPopDelay", this.AutoPopDelay, RibbonConst.DefaultAutoPopDelay);

            XmlUtil.Write(writer, "showAlways", this.ShowAlways, false);
            // InitialDelay is written only when it differs from AutomaticDelay, its derived
            // default.
            if (ShouldSerializeInitialDelay())
                writer.WriteAttributeString("initialDelay", this.InitialDelay.ToString());
            if (ShouldSerializeReshowDelay())
                writer.WriteAttributeString("reshowDelay", this.ReshowDelay.ToString());

            if (ShouldSerializeBackgroundGradient())
                writer.WriteAttributeString("backgroundGradient", this.BackgroundGradient.ToString());

            if (ShouldSerializeBackColor())
                writer.WriteAttributeString("backColor0x", this.BackColor.ToArgb().ToString("X8"));
            if (ShouldSerializeForeColor())
                writer.WriteAttributeString("foreColor0x", this.ForeColor.ToArgb().ToString("X8"));
            string s;
            if (ShouldSerializeFont())
            {
                var tc = TypeDescriptor.GetConverter(typeof(Font));
                s = tc.ConvertToString(null, CultureInfo.InvariantCulture, this.Font);
                writer.WriteAttributeString("font", s);
            }
            if (ShouldSerializeShadow())
                writer.WriteAttributeString("shadow", this.Shadow.ToString());
            if (ShouldSerializeBorder())
                writer.WriteAttributeString("border", this.Border.ToString());
            if (ShouldSerializeBorderColor())
                writer.WriteAttributeString("borderColor0x", this.BorderColor.ToArgb().ToString("X8"));

            if (this.BackgroundImage is not null)
                XmlUtil.WriteImage(writer, "backgroundImage", this.BackgroundImage);
            if (this.BackgroundImageLayout != BackgroundImageLayout.TileStretch)
                writer.WriteAttributeString("backgroundImageLayout", this.BackgroundImageLayout.ToString());

            XmlUtil.Write(writer, "isBalloon", this.IsBalloon, false);
            if (ShouldSerializeRoundedCorners())
                writer.WriteAttributeString("roundedCorners", this.RoundedCorners.ToString());

            XmlUtil.Write(writer, "stripAmpersands", this.StripAmpersands, false);
            if (ShouldSerializeUseFading())
                writer.WriteAttributeString("useFading", this.UseFading.ToString());

            XmlUtil.Write(writer, "opacity", this.Opacity, 1.0);
            XmlUtil.Write(writer, "hitTestVisible", this.HitTestVisible, false);
            XmlUtil.Write(writer, "maximumWidth", this.MaximumWidth, 0);
            if (this.PlacementMode != PlacementMode.Default)
                writer.WriteAttributeString("placementMode", this.PlacementMode.ToString());

            // All attributes must be written before this child element is started. Attributes
            // cannot follow child content in XmlWriter.
            if (this.Images.Count > 0)
            {
                writer.WriteStartElement("images");

                foreach (var ie in this.Images)
                {
                    // Entries with no key or image are skipped, so an "images" element may be
                    // written with no children.
                    if ((!string.IsNullOrEmpty(ie.Key)) && (ie.Image != null))
                    {
                        writer.WriteStartElement("imageEntry");
                        writer.WriteAttributeString("key", ie.Key);
                        XmlUtil.WriteImage(writer, "image", ie.Image);
                        writer.WriteEndElement();
                    }
                }

                writer.WriteEndElement();
            }

            writer.WriteEndElement();
        }
        #endregion

        #region internal properties
        /// <summary>
        /// The Internal* setters change the fallback value. _base follows only while the user has
        /// not set the property. The check must run before the field is assigned, because
        /// ShouldSerializeFont compares against _font.
        /// </summary>
        internal Font InternalFont
        {
            get { return _font; }
            set
            {
                if (!ShouldSerializeFont())
                    _base.Font = value;
                _font = value;
            }
        }

        internal ToolTipGradient InternalBackgroundGradient
        {
            get { return _backgroundGradient; }
            set
            {
                if (!ShouldSerializeBackgroundGradient())
                    _base.BackgroundGradient = value;
                _backgroundGradient = value;
            }
        }

        internal Color InternalBackColor
        {
            get { return _backColor; }
            set
            {
                // The check runs before _backColor is replaced. After the assignment, the
                // comparison would be made against the new value.
                if (!ShouldSerializeBackColor())
                    _base.BackColor = value;
                _backColor = value;
            }
        }
        internal void ResetInternalBackColor()
        {
            this.InternalBackColor = def_BackColor;
        }

        internal Color InternalForeColor
        {
            get { return _foreColor; }
            set
            {
                if (!ShouldSerializeForeColor())
                    _base.ForeColor = value;
                _foreColor = value;
            }
        }
        internal void ResetInternalForeColor()
        {
            this.InternalForeColor = def_ForeColor;
        }

        internal Color InternalBorderColor
        {
            get { return _borderColor; }
            set
            {
                if (!ShouldSerializeBorderColor())
                    _base.BorderColor = value;
                _borderColor = value;
            }
        }
        internal void ResetInternalBorderColor()
        {
            this.InternalBorderColor = def_BorderColor;
        }

        internal bool InternalBorder
        {
            get { return _border; }
            set
            {
                if (!ShouldSerializeBorder())
                    _base.Border = value;
                _border = value;
            }
        }
        internal void ResetInternalBorder()
        {
            this.InternalBorder = def_Border;
        }

        internal bool InternalShadow
        {
            get { return _shadow; }
            set
            {
                if (!ShouldSerializeShadow())
                    _base.Shadow = value;
                _shadow = value;
            }
        }
        internal void ResetInternalShadow()
        {
            this.InternalShadow = def_Shadow;
        }

        internal bool InternalRoundedCorners
        {
            get { return _roundedCorners; }
            set
            {
                // This uses the changed flag rather than a value comparison. An explicit user
                // value is kept even if it equals the new fallback.
                if (!_roundedCornersChanged)
                    _base.RoundedCorners = value;
                _roundedCorners = value;
            }
        }
        internal void ResetInternalRoundedCorners()
        {
            this.InternalRoundedCorners = def_RoundedCorners;
        }

        internal bool InternalUseFading
        {
            get { return _useFading; }
            set
            {
                if (!_useFadingChanged)
                    _base.UseFading = value;
                _useFading = value;
            }
        }
        internal void ResetInternalUseFading()
        {
            this.InternalUseFading = def_UseFading;
        }
        #endregion

        #region public properties
        /// <summary>
        /// Gets or sets a value indicating whether the tooltip is currently active.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.Active", "Gets or sets a value indicating whether the tooltip is currently active.")]
        [DefaultValue(def_Active)]
        public bool Active
        {
            get { return _base.Active; }
            set { _base.Active = value; }
        }

        /// <summary>
        /// Gets or sets the automatic delay for the rich tooltip.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.AutomaticDelay", "The automatic delay for the rich tooltip.")]
        [DefaultValue(RibbonConst.DefaultAutomaticDelay)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public int AutomaticDelay
        {
            get { return _base.AutomaticDelay; }
            set
            {
                // Negative values fall back to the default. Setting AutomaticDelay also resets
                // AutoPopDelay, since -1 maps to DefaultAutoPopDelay.
                if (value < 0)
                    value = RibbonConst.DefaultAutomaticDelay;
                _base.AutomaticDelay = value;
                this.AutoPopDelay = -1;
            }
        }
        /// <summary>
        /// Gets or sets the period of time (in milliseconds) the tooltip remains visible if the mouse pointer is stationary within a control.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.AutoPopDelay", "The period of time (in milliseconds) the tooltip remains visible if the mouse pointer is stationary within a control.")]
        [DefaultValue(RibbonConst.DefaultAutoPopDelay)]
        public int AutoPopDelay
        {
            get { return _base.AutoPopDelay; }
            set
            {
                // Any negative value, including the -1 sent from AutomaticDelay, becomes
                // DefaultAutoPopDelay.
                if (value < 0)
                    value = RibbonConst.DefaultAutoPopDelay;
                _base.AutoPopDelay = value;
            }
        }
        /// <summary>
        /// Gets or sets a value indicating whether a tooltip window is displayed even when its parent control is not active.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.ShowAlways", "Indicates whether a tooltip window is displayed even when its parent control is not active.")]
        [DefaultValue(false)]
        public bool ShowAlways
        {
            get { return _base.ShowAlways; }
            set { _base.ShowAlways = value; }
        }

        /// <summary>
        /// Gets or sets the time that passes before the tooltip appears.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.InitialDelay", "The time that passes before the tooltip appears.")]
        public int InitialDelay
        {
            get { return _base.InitialDelay; }
            set
            {
                // A negative value is not stored. It resets InitialDelay to AutomaticDelay
                // instead.
                if (value >= 0)
                    _base.InitialDelay = value;
                else
                    ResetInitialDelay();
            }
        }
        /// <summary>
        /// Gets a value indicating whether the InitialDelay property should be serialized.
        /// </summary>
        /// <returns>true if the InitialDelay property should be serialized; otherwise, false.</returns>
        protected bool ShouldSerializeInitialDelay()
        {
            // The default depends on AutomaticDelay, so there is no DefaultValue attribute.
            // Changing AutomaticDelay without resetting InitialDelay makes this return true.
            return (InitialDelay != AutomaticDelay);
        }

        /// <summary>
        /// Resets the InitialDelay property to its default value.
        /// </summary>
        protected void ResetInitialDelay()
        {
            InitialDelay = AutomaticDelay;
        }

        /// <summary>
        /// Gets or sets the length of time that must transpire before subsequent tooltip windows appear as the mouse pointer moves from one control to another.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.ReshowDelay", "The length of time that must transpire before subsequent tooltip windows appear as the mouse pointer moves from one control to another.")]
        public int ReshowDelay
        {
            get { return _base.ReshowDelay; }
            set
            {
                // A negative value resets ReshowDelay to a fifth of AutomaticDelay.
                if (value >= 0)
                    _base.ReshowDelay = value;
                else
                    ResetReshowDelay();
            }
        }
        /// <summary>
        /// Gets a value indicating whether the ReshowDelay property should be serialized.
        /// </summary>
        /// <returns>true if the ReshowDelay property should be serialized; otherwise, false.</returns>
        protected bool ShouldSerializeReshowDelay()
        {
            // Integer division: an AutomaticDelay of 500 gives a default of 100, and 7 gives 1.
            return (ReshowDelay != AutomaticDelay / 5);
        }
        /// <summary>
        /// Resets the ReshowDelay property to its default value.
        /// </summary>
        protected void ResetReshowDelay()
        {
            ReshowDelay = AutomaticDelay / 5;
        }

        /// <summary>
        /// Specifies the background gradient for the tooltips.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.BackgroundGradient", "Specifies a background gradient for the tooltips.")]
        public ToolTipGradient BackgroundGradient
        {
            get { return _base.BackgroundGradient; }
            set
            {
                _base.BackgroundGradient = value;
                // Any set, even to the current value, marks the gradient for serialization.
                _backgroundGradientChanged = true;
            }
        }
        /// <summary>
        /// Gets a value indicating whether the BackgroundGradient property should be serialized.
        /// </summary>
        /// <returns>true if the BackgroundGradient property should be serialized; otherwise, false.</returns>
        protected bool ShouldSerializeBackgroundGradient()
        {
            return _backgroundGradientChanged;
        }
        /// <summary>
        /// Resets the BackgroundGradient property to its default value.
        /// </summary>
        protected void ResetBackgroundGradient()
        {
            // Restores the fallback from _backgroundGradient and clears the flag, so Internal*
            // updates reach _base again.
            _base.BackgroundGradient = _backgroundGradient;
            _backgroundGradientChanged = false;
        }

        /// <summary>
        /// The background color of the tooltip window.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.BackColor", "The background color of the tooltip window.")]
        public Color BackColor
        {
            get { return _base.BackColor; }
            set
            {
                // Colors that are not fully opaque are replaced by the fallback. For example,
                // Transparent (A = 0) gives _backColor.
                if (value.A < 255) value = _backColor;
                _base.BackColor = value;
            }
        }
        /// <summary>
        /// Gets a value indicating whether the BackColor property should be serialized.
        /// </summary>
        /// <returns>true if the BackColor property should be serialized; otherwise, false.</returns>
        protected bool ShouldSerializeBackColor()
        {
            // This compares against the fallback in _backColor, not def_BackColor, so an updated
            // fallback is not serialized.
            return BackColor != _backColor;
        }
        /// <summary>
        /// Resets the BackColor property to its default value.
        /// </summary>
        protected void ResetBackColor()
        {
            BackColor = _backColor;
        }

        /// <summary>
        /// The foreground color of the tooltip window.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.ForeColor", "The foreground color of the tooltip window.")]
        public Color ForeColor
        {
            get { return _base.ForeColor; }
            set { _base.ForeColor = value; }
        }
        /// <summary>
        /// Gets a value indicating whether the ForeColor property should be serialized.
        /// </summary>
        /// <returns>true if the ForeColor property should be serialized; otherwise, false.</returns>
        protected bool ShouldSerializeForeColor()
        {
            return ForeColor != _foreColor;
        }
        /// <summary>
        /// Resets the ForeColor property to its default value.
        /// </summary>
        protected void ResetForeColor()
        {
            ForeColor = _foreColor;
        }

        /// <summary>
        /// The default font used to display the tooltip.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.Font", "The default font used to display the tooltip.")]
        public Font Font
        {
            get { return _base.Font; }
            set
            {
                _base.Font = value;
            }
        }
        /// <summary>
        /// Gets a value indicating whether the Font property should be serialized.
        /// </summary>
        /// <returns>true if the Font property should be serialized; otherwise, false.</returns>
        protected bool ShouldSerializeFont()
        {
            // _font must not be null here. Font.Equals compares the font values, not the
            // references.
            return !_font.Equals(Font);
        }
        /// <summary>
        /// Resets the Font property to its default value.
        /// </summary>
        protected void ResetFont()
        {
            Font = _font;
        }

        /// <summary>
        /// Indicates whether the tooltip window should display a shadow.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.Shadow", "Indicates whether the tooltip window should display a shadow.")]
        public bool Shadow
        {
            get { return _base.Shadow; }
            set
            {
                _base.Shadow = value;
                _shadowChanged = true;
            }
        }
        /// <summary>
        /// Gets a value indicating whether the Shadow property should be serialized.
        /// </summary>
        /// <returns>true if the Shadow property should be serialized; otherwise, false.</returns>
        protected bool ShouldSerializeShadow()
        {
            return _shadowChanged;
        }
        /// <summary>
        /// Resets the Shadow property to its default value.
        /// </summary>
        protected void ResetShadow()
        {
            // Resets to the fallback _shadow, which starts as def_Shadow and is changed only
            // through InternalShadow.
            _base.Shadow = _shadow;
            _shadowChanged = false;
        }

        /// <summary>
        /// Indicates whether the tooltip window should display a solid border.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.Border", "Indicates whether the tooltip window should display a solid border.")]
        public bool Border
        {
            get { return _base.Border; }
            set
            {
                _base.Border = value;
                _borderChanged = true;
            }
        }
        /// <summary>
        /// Gets a value indicating whether the Border property should be serialized.
        /// </summary>
        /// <returns>true if the Border property should be serialized; otherwise, false.</returns>
        protected bool ShouldSerializeBorder()
        {
            return _borderChanged;
        }
        /// <summary>
        /// Resets the Border property to its default value.
        /// </summary>
        protected void ResetBorder()
        {
            _base.Border = _border;
            _borderChanged = false;
        }

        /// <summary>
        /// The color of the border drawn around the tooltip when the Border property is set to true.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.BorderColor", "The color of the border drawn around the tooltip when the Border property is set to true.")]
        public Color BorderColor
        {
            get { return _base.BorderColor; }
            set { _base.BorderColor = value; }
        }
        /// <summary>
        /// Gets a value indicating whether the BorderColor property should be serialized.
        /// </summary>
        /// <returns>true if the BorderColor property should be serialized; otherwise, false.</returns>
        protected bool ShouldSerializeBorderColor()
        {
            return BorderColor != _borderColor;
        }
        /// <summary>
        /// Resets the BorderColor property to its default value.
        /// </summary>
        protected void ResetBorderColor()
        {
            BorderColor = _borderColor;
        }

        /// <summary>
        /// The background image displayed in tooltip window.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.BackgroundImage", "The background image displayed in tooltip window.")]
        [DefaultValue(null)]
        public Image BackgroundImage
        {
            get { return _base.BackgroundImage; }
            set { _base.BackgroundImage = value; }
        }
        /// <summary>
        /// The background image layout as defined in the C1.Win.Ribbon.BackgroundImageLayout enumeration.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.BackgroundImageLayout", "The background image layout as defined in the C1.Win.Ribbon.BackgroundImageLayout enumeration.")]
        [DefaultValue(BackgroundImageLayout.TileStretch)]
        public BackgroundImageLayout BackgroundImageLayout
        {
            // The two BackgroundImageLayout enums are cast by numeric value, so their members must
            // keep matching values.
            get { return (BackgroundImageLayout)_base.BackgroundImageLayout; }
            set { _base.BackgroundImageLayout = (C1.Win.SuperTooltip.BackgroundImageLayout)value; }
        }

        /// <summary>
        /// Indicates whether the tooltip is shown in a balloon shape.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.IsBalloon", "Indicates whether the tooltip is shown in a balloon shape.")]
        [DefaultValue(false)]
        public bool IsBalloon
        {
            get { return _base.IsBalloon; }
            set { _base.IsBalloon = value; }
        }

        /// <summary>
        /// Indicates whether the tooltip window has rounded corners.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.RoundedCorners", "Indicates whether the tooltip window has rounded corners.")]
        public bool RoundedCorners
        {
            get { return _base.RoundedCorners; }
            set
            {
                _base.RoundedCorners = value;
                _roundedCornersChanged = true;
            }
        }
        /// <summary>
        /// Gets a value indicating whether the RoundedCorners property should be serialized.
        /// </summary>
        /// <returns>true if the RoundedCorners property should be serialized; otherwise, false.</returns>
        protected bool ShouldSerializeRoundedCorners()
        {
            return _roundedCornersChanged;
        }
        /// <summary>
        /// Resets the RoundedCorners property to its default value.
        /// </summary>
        protected void ResetRoundedCorners()
        {
            _base.RoundedCorners = _roundedCorners;
            _roundedCornersChanged = false;
        }

        /// <summary>
        /// Indicates whether ampersands in the text should be hidden.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.StripAmpersands", "Indicates whether ampersands in the text should be hidden.")]
        [DefaultValue(false)]
        public bool StripAmpersands
        {
            get { return _base.StripAmpersands; }
            set { _base.StripAmpersands = value; }
        }

        /// <summary>
        /// Indicates whether a fade effect should be used when displaying the tooltip.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.UseFading", "Indicates whether a fade effect should be used when displaying the tooltip.")]
        public bool UseFading
        {
            get { return _base.UseFading; }
            set
            {
                _base.UseFading = value;
                _useFadingChanged = true;
            }
        }
        /// <summary>
        /// Gets a value indicating whether the UseFading property should be serialized.
        /// </summary>
        /// <returns>true if the UseFading property should be serialized; otherwise, false.</returns>
        protected bool ShouldSerializeUseFading()
        {
            return _useFadingChanged;
        }
        /// <summary>
        /// Resets the UseFading property to its default value.
        /// </summary>
        protected void ResetUseFading()
        {
            _base.UseFading = _useFading;
            _useFadingChanged = false;
        }

        /// <summary>
        /// Gets or sets the opacity of the tooltips.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.Opacity", "Gets or sets the opacity of the tooltips.")]
        [TypeConverter(typeof(OpacityConverter))]
        [DefaultValue(1.0)]
        public double Opacity
        {
            get { return _base.Opacity; }
            set { _base.Opacity = value; }
        }

        /// <summary>
        /// Specifies whether the tooltip is visible to the mouse.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.HitTestVisible", "Specifies whether the tooltip is visible to the mouse.")]
        [DefaultValue(false)]
        public bool HitTestVisible
        {
            get { return _base.HitTestVisible; }
            set { _base.HitTestVisible = value; }
        }

        /// <summary>
        /// Gets or sets the maximum width of the tooltips.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.MaximumWidth", "The maximum width of the tooltips.")]
        [DefaultValue(def_MaximumWidth)]
        public int MaximumWidth
        {
            get { return _base.MaximumWidth; }
            set { _base.MaximumWidth = value; }
        }

        /// <summary>
        /// Collection of images that may be shown in the tooltips.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("ToolTipSettings.Images", "Collection of images that may be shown in the tooltips.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ImageCollection Images
        {
            get { return _base.Images; }
        }
        /// <summary>
        /// Gets a value indicating whether the Images property should be serialized.
        /// </summary>
        /// <returns>true if the Images property should be serialized; otherwise, false.</returns>
        protected bool ShouldSerializeImages()
        {
            // Images are serialized only when at least one entry exists, matching Save.
            return (this.Images.Count > 0);
        }

        /// <summary>
        /// Gets or sets the placement of where a tooltip appears on the screen.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("ToolTipSettings.PlacementMode", "The placement of where a tooltip appears on the screen.")]
        [DefaultValue(PlacementMode.Default)]
        public PlacementMode PlacementMode { get; set; }
        #endregion
    }
}
