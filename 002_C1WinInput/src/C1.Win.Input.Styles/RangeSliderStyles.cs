using C1.Win.Themes;
using C1.Win.Input.Localization;
using System.ComponentModel;
using System.Drawing;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// Implements C1RangeSlider control styles.
    /// </summary>
    public class RangeSliderStyles : BaseC1FrameworkStyle
    {
        #region Construction

        /// <summary>
        /// No styled property infos are passed to the base. The three sub-styles are stored through
        /// SetProperty and created here, so each getter returns an object from construction on.
        /// </summary>
        internal RangeSliderStyles(RangeSliderOptions provider)
            : base(provider, null, new StyledPropertyInfo[0])
        {
            this.Root = "C1Input\\C1RangeSlider";
            // The ShouldSerialize and Reset methods below dereference Common, Bar and Thumb
            // without a null check. Assigning null to any of them makes those methods throw
            // NullReferenceException.
            Common = new RangeSliderCommonStyle();
            Bar = new RangeSliderBarStyle();
            Thumb = new RangeSliderThumbStyle();
        }

        #endregion

        #region Styles

        /// <summary>
        /// Gets or sets the style containing display attributes that determine the general
        /// appearance of the control on the screen.
        /// </summary>
        [C1Description("Style.Common", "The style containing display attributes that determine the general appearance of the control on the screen")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RangeSliderCommonStyle Common
        {
            get
            {
                return (RangeSliderCommonStyle)GetProperty("Common");
            }
            set
            {
                SetProperty(value, "Common");
            }
        }
        /// <summary>
        /// Determines whether or not to persist the <see cref="Common"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Common"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeCommon()
        {
            // A nested style is persisted when any of its own values differ from their defaults.
            // Content serialization then writes its members rather than a new instance.
            return !Common.IsDefault;
        }
        /// <summary>
        /// Sets the <see cref="Common"/> property to it's default value.
        /// </summary>
        protected void ResetCommon()
        {
            // Resets the existing Common object in place instead of replacing it, so any reference
            // already held to it sees the reset values.
            Common.Reset();
        }

        /// <summary>
        /// Gets or sets the style containing display attributes that determine the general
        /// appearance of bar element on the screen.
        /// </summary>
        [C1Description("RangeSliderStyles.Bar", "The style containing display attributes that determine the general appearance of bar element on the screen")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RangeSliderBarStyle Bar
        {
            get
            {
                return (RangeSliderBarStyle)GetProperty("Bar");
            }
            set
            {
                // This replaces the whole Bar object. ShouldSerializeBar and ResetBar then act on
                // the new instance, not the one created in the constructor.
                SetProperty(value, "Bar");
            }
        }
        /// <summary>
        /// Determines whether or not to persist the <see cref="Bar"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Bar"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeBar()
        {
            return !Bar.IsDefault;
        }
        /// <summary>
        /// Sets the <see cref="Bar"/> property to it's default value.
        /// </summary>
        protected void ResetBar()
        {
            Bar.Reset();
        }

        /// <summary>
        /// Gets or sets the style containing display attributes that determine the general
        /// appearance of thumb element on the screen.
        /// </summary>
        [C1Description("RangeSliderStyles.Thumb", "The style containing display attributes that determine the general appearance of thumb element on the screen")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public RangeSliderThumbStyle Thumb
        {
            get
            {
                return (RangeSliderThumbStyle)GetProperty("Thumb");
            }
            set
            {
                // This replaces the whole Thumb object, including its five state styles. Later
                // resets act on the new instance.
                SetProperty(value, "Thumb");
            }
        }
        /// <summary>
        /// Determines whether or not to persist the <see cref="Thumb"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Thumb"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeThumb()
        {
            return !Thumb.IsDefault;
        }
        /// <summary>
        /// Sets the <see cref="Thumb"/> property to it's default value.
        /// </summary>
        protected void ResetThumb()
        {
            Thumb.Reset();
        }
        #endregion
    }

    /// <summary>
    /// Style containing display attributes affecting the main area of the C1RangeSlider element.
    /// </summary>
    public class RangeSliderCommonStyle : FocusedBaseStyles
    {
        /// <summary>
        /// Empty color and Empty thickness are the starting values. The getters cast to Color and
        /// Framework.Thickness, so the stored values must already have those types.
        /// </summary>
        internal RangeSliderCommonStyle()
            : base()
        {
            BackColor = Color.Empty;
            BorderColor = Color.Empty;
            Border = Framework.Thickness.Empty;
        }

        /// <summary>
        /// Gets or sets the System.Drawing.Color used to paint the background.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [C1Description("Style.BackColor", "The System.Drawing.Color used to paint the background.")]
        public Color BackColor
        {
            get
            {
                // A non-null BackBrushProvider takes precedence: its brush color is returned and
                // the stored BackColor is ignored.
                if (BackBrushProvider != null)
                    return BackBrushProvider.GetBrushColor();
                return (Color)GetProperty("BackColor");
            }
            set
            {
                // The provider is cleared before storing so the assigned color becomes the one the
                // getter returns. Without this, the brush color would keep overriding it.
                BackBrushProvider = null;
                SetProperty(value, "BackColor");
            }
        }

        /// <summary>
        /// Determines whether or not to persist the <see cref="BackColor"/> property.
        /// </summary>
        /// <returns>true if the <see cref="BackColor"/> should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeBackColor()
        {
            // This looks only at the stored BackColor, so a color coming from BackBrushProvider
            // does not decide whether anything is persisted.
            return !IsDefaultProperty("BackColor");
        }

        /// <summary>
        /// Sets the <see cref="BackColor"/> property to it's default value.
        /// </summary>
        protected void ResetBackColor()
        {
            // Only the stored value is reset. BackBrushProvider is left as it is and, if set,
            // still supplies the color the getter returns.
            ResetProperty("BackColor");
        }

        /// <summary>
        /// Gets or sets the System.Drawing.Color used to draw the border around the element.
        /// </summary>
        [C1Description("Style.BorderColor", "The System.Drawing.Color used to draw the border around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual Color BorderColor
        {
            get
            {
                return (Color)GetProperty("BorderColor");
            }
            set
            {
                SetProperty(value, "BorderColor");
            }
        }

        /// <summary>
        /// Determines whether or not to persist the <see cref="BorderColor"/> property.
        /// </summary>
        /// <returns>true if the <see cref="BorderColor"/> should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeBorderColor()
        {
            return !IsDefaultProperty("BorderColor");
        }

        /// <summary>
        /// Sets the <see cref="BorderColor"/> property to it's default value.
        /// </summary>
        protected void ResetBorderColor()
        {
            ResetProperty("BorderColor");
        }

        /// <summary>
        /// Gets or sets the thickness of the border around the element.
        /// </summary>
        [C1Description("Style.Border", "The thickness of the border around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Framework.Thickness Border
        {
            get
            {
                return (Framework.Thickness)GetProperty("Border");
            }
            set
            {
                SetProperty(value, "Border");
            }
        }
        /// <summary>
        /// Determines whether or not to persist the <see cref="Border"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Border"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeBorder()
        {
            return !IsDefaultProperty("Border");
        }
        /// <summary>
        /// Sets the <see cref="Border"/> property to it's default value.
        /// </summary>
        protected void ResetBorder()
        {
            ResetProperty("Border");
        }
    }

    /// <summary>
    /// Style containing display attributes affecting the bar area of the C1RangeSlider element.
    /// </summary>
    public class RangeSliderBarStyle : BaseC1FrameworkStyle
    {
        internal RangeSliderBarStyle()
            : base()
        {
            // The getters unbox Border as int and Thickness as double, so the stored values must
            // be exactly those types. Thickness = 0 still stores 0.0 because the setter takes a
            // double.
            Border = 0;
            Thickness = 0.0;
            Default = new StateBarStyle();
            Selected = new StateBarStyle();
            Disabled = new StateBarStyle();
        }
        /// <summary>
        /// Writes the shared Border onto one target style, then lets the state style apply its
        /// values. Anything customStyle sets on the same target wins because it runs second.
        /// </summary>
        private void ApplyToStyle(Framework.Style subStyle, BaseC1FrameworkStyle customStyle)
        {
            // A null target sub-style is skipped along with its state style, so the public
            // ApplyToStyle still returns true when dst.Disabled is null.
            if (subStyle != null)
            {
                // Border is an int here and reaches the target through Framework.Thickness's
                // explicit conversion from int.
                subStyle.Border = (Framework.Thickness)Border;
                customStyle.ApplyToStyle(subStyle);
            }
        }
        /// <summary>
        /// Applies style to the specified style object.
        /// </summary>
        /// <param name="dst">The destination style object.</param>
        /// <returns>false if operation could not be completed; otherwise, true.</returns>
        public override bool ApplyToStyle(Framework.Style dst)
        {
            if (dst == null)
                return false;

            // The base style is applied first. Default then writes onto dst itself and overrides
            // what the base wrote, while Disabled writes onto dst.Disabled.
            base.ApplyToStyle(dst);
            ApplyToStyle(dst, Default);
            ApplyToStyle(dst.Disabled, Disabled);
            return true;
        }
        /// <summary>
        /// Gets or sets the thickness of the border around the element.
        /// </summary>
        [C1Description("Style.Border", "The thickness of the border around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int Border
        {
            get
            {
                // Unlike the Border of the common and thumb styles, this one is an int and becomes
                // a Framework.Thickness only when applied.
                return (int)GetProperty("Border");
            }
            set
            {
                SetProperty(value, "Border");
            }
        }
        /// <summary>
        /// Determines whether or not to persist the <see cref="Border"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Border"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeBorder()
        {
            return !IsDefaultProperty("Border");
        }
        /// <summary>
        /// Sets the <see cref="Border"/> property to it's default value.
        /// </summary>
        protected void ResetBorder()
        {
            ResetProperty("Border");
        }
        /// <summary>
        /// Gets or sets the thickness of the range slider bar.
        /// </summary>
        [C1Description("RangeSliderBarStyle.Thickness", "The thickness of the range slider bar.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public double Thickness
        {
            get
            {
                return (double)GetProperty("Thickness");
            }
            set
            {
                SetProperty(value, "Thickness");
            }
        }
        /// <summary>
        /// Determines whether or not to persist the <see cref="Thickness"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Thickness"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeThickness()
        {
            return !IsDefaultProperty("Thickness");
        }
        /// <summary>
        /// Sets the <see cref="Thickness"/> property to it's default value.
        /// </summary>
        protected void ResetThickness()
        {
            ResetProperty("Thickness");
        }
        /// <summary>
        /// Gets or sets the style containing display attributes that determine 
        /// the general appearance of the element in the default state.
        /// </summary>
        [C1Description("Style.Default", "The style containing display attributes that determine the general appearance of the element in the default state.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateBarStyle Default
        {
            get
            {
                return (StateBarStyle)GetProperty("Default");
            }
            set
            {
                SetProperty(value, "Default");
            }
        }

        /// <summary>
        /// Determines whether or not to persist the <see cref="Default"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Default"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeDefault()
        {
            return !Default.IsDefault;
        }

        /// <summary>
        /// Sets the <see cref="Default"/> property to it's default value.
        /// </summary>
        protected void ResetDefault()
        {
            // This resets the Default object in place, so the instance stays the same one that
            // ApplyToStyle passes its values from.
            Default.Reset();
        }

        /// <summary>
        /// Gets or sets the style containing display attributes that determine the general
        /// appearance of the selected area on the screen.
        /// </summary>
        [C1Description("Style.Disabled", "The style containing display attributes that determine the general appearance of the selected area on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateBarStyle Selected
        {
            get
            {
                // Selected has its own StateBarStyle and takes part in serialization and reset the
                // same way as Default and Disabled.
                return (StateBarStyle)GetProperty("Selected");
            }
            set
            {
                SetProperty(value, "Selected");
            }
        }

        /// <summary>
        /// Determines whether or not to persist the <see cref="Selected"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Selected"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeSelected()
        {
            return !Selected.IsDefault;
        }

        /// <summary>
        /// Sets the <see cref="Selected"/> property to it's default value.
        /// </summary>
        protected void ResetSelected()
        {
            Selected.Reset();
        }
        /// <summary>
        /// Gets or sets the style containing display attributes that determine the general
        /// appearance of the disabled element on the screen.
        /// </summary>
        [C1Description("Style.Disabled", "The style containing display attributes that determine the general appearance of the disabled element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateBarStyle Disabled
        {
            get
            {
                return (StateBarStyle)GetProperty("Disabled");
            }
            set
            {
                SetProperty(value, "Disabled");
            }
        }

        /// <summary>
        /// Determines whether or not to persist the <see cref="Disabled"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Disabled"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeDisabled()
        {
            return !Disabled.IsDefault;
        }

        /// <summary>
        /// Sets the <see cref="Disabled"/> property to it's default value.
        /// </summary>
        protected void ResetDisabled()
        {
            Disabled.Reset();
        }
    }

    /// <summary>
    /// Style containing display attributes affecting the thumb area of the C1RangeSlider element.
    /// </summary>
    public class RangeSliderThumbStyle : BaseC1FrameworkStyle
    {
        /// <summary>
        /// Each of the five states gets its own StateBarStyle, so changing or resetting one state
        /// leaves the others untouched.
        /// </summary>
        internal RangeSliderThumbStyle()
            : base()
        {
            Width = 0;
            AutoWidth = false;
            ThumbType = ThumbType.Rectangle;
            Border = Framework.Thickness.Empty;
            Corners = Framework.Corners.Empty;
            Default = new StateBarStyle();
            Hot = new StateBarStyle();
            Pressed = new StateBarStyle();
            HotPressed = new StateBarStyle();
            Disabled = new StateBarStyle();
        }

        /// <summary>
        /// Copies the thumb's Corners and Border onto one state target before the state style runs,
        /// so every state target starts from the same geometry.
        /// </summary>
        private void ApplyToStyle(Framework.Style subStyle, BaseC1FrameworkStyle customStyle)
        {
            // When the target has no sub-style for a state, that state's style is not applied at
            // all.
            if (subStyle != null)
            {
                subStyle.Corners = Corners;
                subStyle.Border = Border;
                customStyle.ApplyToStyle(subStyle);
            }
        }
        /// <summary>
        /// Applies style to the specified style object.
        /// </summary>
        /// <param name="dst">The destination style object.</param>
        /// <returns>false if operation could not be completed; otherwise, true.</returns>
        public override bool ApplyToStyle(Framework.Style dst)
        {
            // Nothing is applied to a null target, and false is returned.
            if (dst == null)
                return false;

            // The base style is applied first, and Default then writes on dst itself. Hot,
            // Pressed, HotPressed and Disabled each write onto the matching sub-style of dst, and
            // any of those that is null is passed over.
            base.ApplyToStyle(dst);
            ApplyToStyle(dst, Default);
            ApplyToStyle(dst.Hot, Hot);
            ApplyToStyle(dst.Pressed, Pressed);
            ApplyToStyle(dst.HotPressed, HotPressed);
            ApplyToStyle(dst.Disabled, Disabled);
            return true;
        }

        /// <summary>
        /// Gets or sets a value indicating the type of thumb view.
        /// </summary>
        [C1Description("RangeSliderThumbStyle.ThumbType", "The value indicating the type of thumb view.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public ThumbType ThumbType
        {
            get
            {
                return (ThumbType)GetProperty("ThumbType");
            }
            set
            {
                SetProperty(value, "ThumbType");
            }
        }
        /// <summary>
        /// Determines whether or not to persist the <see cref="ThumbType"/> property.
        /// </summary>
        /// <returns>true if the <see cref="ThumbType"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeThumbType()
        {
            // The designer finds ShouldSerializeX and ResetX by name through reflection, so
            // renaming a property means renaming both of its methods too.
            return !IsDefaultProperty("ThumbType");
        }
        /// <summary>
        /// Sets the <see cref="ThumbType"/> property to it's default value.
        /// </summary>
        protected void ResetThumbType()
        {
            ResetProperty("ThumbType");
        }

        /// <summary>
        /// Gets or sets a value whether default width is used by the thumb in horizontal mode.
        /// </summary>
        [C1Description("RangeSliderThumbStyle.AutoWidth", "")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public bool AutoWidth
        {
            get
            {
                return (bool)GetProperty("AutoWidth");
            }
            set
            {
                SetProperty(value, "AutoWidth");
            }
        }
        /// <summary>
        /// Determines whether or not to persist the <see cref="AutoWidth"/> property.
        /// </summary>
        /// <returns>true if the <see cref="AutoWidth"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeAutoWidth()
        {
            return !IsDefaultProperty("AutoWidth");
        }
        /// <summary>
        /// Sets the <see cref="AutoWidth"/> property to it's default value.
        /// </summary>
        protected void ResetAutoWidth()
        {
            ResetProperty("AutoWidth");
        }

        /// <summary>
        /// Gets or sets width of the range slider thumb.
        /// </summary>
        [C1Description("RangeSliderThumbStyle.Width", "Gets or sets width of the range slider thumb.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int Width
        {
            get
            {
                return (int)GetProperty("Width");
            }
            set
            {
                // Width and AutoWidth are stored independently, and neither setter changes the
                // other.
                SetProperty(value, "Width");
            }
        }
        /// <summary>
        /// Determines whether or not to persist the <see cref="Width"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Width"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeWidth()
        {
            return !IsDefaultProperty("Width");
        }
        /// <summary>
        /// Sets the <see cref="Width"/> property to it's default value.
        /// </summary>
        protected void ResetWidth()
        {
            ResetProperty("Width");
        }

        /// <summary>
        /// Gets or sets the thickness of the border around the element.
        /// </summary>
        [C1Description("Style.Border", "The thickness of the border around the element.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public virtual Framework.Thickness Border
        {
            // Border is virtual and the helper above reads it through this property, so an
            // override changes what is copied onto every state target.
            get
            {
                return (Framework.Thickness)GetProperty("Border");
            }
            set
            {
                SetProperty(value, "Border");
            }
        }
        /// <summary>
        /// Determines whether or not to persist the <see cref="Border"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Border"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeBorder()
        {
            return !IsDefaultProperty("Border");
        }
        /// <summary>
        /// Sets the <see cref="Border"/> property to it's default value.
        /// </summary>
        protected void ResetBorder()
        {
            ResetProperty("Border");
        }

        /// <summary>
        /// Gets or sets the radii of the element corners.
        /// </summary>
        [C1Description("Style.Corners", "The radii of the element corners.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Framework.Corners Corners
        {
            get
            {
                return (Framework.Corners)GetProperty("Corners");
            }
            set
            {
                SetProperty(value, "Corners");
            }
        }
        /// <summary>
        /// Determines whether or not to persist the <see cref="Corners"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Corners"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeCorners()
        {
            return !IsDefaultProperty("Corners");
        }
        /// <summary>
        /// Sets the <see cref="Corners"/> property to it's default value.
        /// </summary>
        protected void ResetCorners()
        {
            ResetProperty("Corners");
        }

        /// <summary>
        /// Gets or sets the style containing display attributes that determine 
        /// the general appearance of the element in the default state.
        /// </summary>
        [C1Description("Style.Default", "The style containing display attributes that determine the general appearance of the element in the default state.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateBarStyle Default
        {
            get
            {
                return (StateBarStyle)GetProperty("Default");
            }
            set
            {
                SetProperty(value, "Default");
            }
        }

        /// <summary>
        /// Determines whether or not to persist the <see cref="Default"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Default"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeDefault()
        {
            return !Default.IsDefault;
        }

        /// <summary>
        /// Sets the <see cref="Default"/> property to it's default value.
        /// </summary>
        protected void ResetDefault()
        {
            Default.Reset();
        }

        /// <summary>
        /// Gets or sets the style containing display attributes that determine the general
        /// appearance of element on the screen when the cursor is over it.
        /// </summary>
        [C1Description("Style.Hot", "The style containing display attributes that determine the general appearance of element on the screen when the cursor is over it.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateBarStyle Hot
        {
            get
            {
                return (StateBarStyle)GetProperty("Hot");
            }
            set
            {
                SetProperty(value, "Hot");
            }
        }

        /// <summary>
        /// Determines whether or not to persist the <see cref="Hot"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Hot"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeHot()
        {
            return !Hot.IsDefault;
        }

        /// <summary>
        /// Sets the <see cref="Hot"/> property to it's default value.
        /// </summary>
        protected void ResetHot()
        {
            Hot.Reset();
        }

        /// <summary>
        /// Gets or sets the style containing display attributes that determine the general
        /// appearance of the pressed element on the screen.
        /// </summary>
        [C1Description("Style.Pressed", "The style containing display attributes that determine the general appearance of the pressed element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateBarStyle Pressed
        {
            get
            {
                return (StateBarStyle)GetProperty("Pressed");
            }
            set
            {
                SetProperty(value, "Pressed");
            }
        }

        /// <summary>
        /// Determines whether or not to persist the <see cref="Pressed"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Pressed"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializePressed()
        {
            return !Pressed.IsDefault;
        }

        /// <summary>
        /// Sets the <see cref="Pressed"/> property to it's default value.
        /// </summary>
        protected void ResetPressed()
        {
            Pressed.Reset();
        }

        /// <summary>
        /// Gets or sets the style containing display attributes that determine the general
        /// appearance of the pressed element on the screen when the cursor is over it.
        /// </summary>
        [C1Description("Style.HotPressed", "The style containing display attributes that determine the general appearance of the pressed element on the screen when the cursor is over it.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateBarStyle HotPressed
        {
            get
            {
                return (StateBarStyle)GetProperty("HotPressed");
            }
            set
            {
                SetProperty(value, "HotPressed");
            }
        }

        /// <summary>
        /// Determines whether or not to persist the <see cref="HotPressed"/> property.
        /// </summary>
        /// <returns>true if the <see cref="HotPressed"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeHotPressed()
        {
            return !HotPressed.IsDefault;
        }

        /// <summary>
        /// Sets the <see cref="HotPressed"/> property to it's default value.
        /// </summary>
        protected void ResetHotPressed()
        {
            HotPressed.Reset();
        }

        /// <summary>
        /// Gets or sets the style containing display attributes that determine the general
        /// appearance of the disabled element on the screen.
        /// </summary>
        [C1Description("Style.Disabled", "The style containing display attributes that determine the general appearance of the disabled element on the screen.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateBarStyle Disabled
        {
            get
            {
                return (StateBarStyle)GetProperty("Disabled");
            }
            set
            {
                SetProperty(value, "Disabled");
            }
        }

        /// <summary>
        /// Determines whether or not to persist the <see cref="Disabled"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Disabled"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeDisabled()
        {
            return !Disabled.IsDefault;
        }

        /// <summary>
        /// Sets the <see cref="Disabled"/> property to it's default value.
        /// </summary>
        protected void ResetDisabled()
        {
            Disabled.Reset();
        }
    }
}
