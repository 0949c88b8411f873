using C1.Win.Themes;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// Implements C1SplitButton's styles.
    /// </summary>
    public class SplitButtonStyles : ButtonBaseStyles, IDropDownStyles<DropDownStyle>
    {
        #region Styles

        internal SplitButtonStyles(SplitButtonElement p)
            : base(p)
        {
            // This root has the same two-segment form, and the escaped backslash is one separator.
            this.Root = "C1Input\\C1SplitButton";
            // Both sub-styles are created here so the getters have a stored object to cast.
            // ShouldSerializeDropDown, ResetDropDown and their Item counterparts dereference that
            // object without a null check.
            DropDown = new DropDownStyle();
            Item = new SplitButtonItemStyle();
        }

        /// <summary>
        /// Gets or sets the style containing display attributes that determine the 
        /// general appearance of the drop down form form on the screen.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        [C1Description("SplitButtonStyles.DropDown", "The style containing display attributes that determine the general appearance of the drop down form form on the screen")]
        public DropDownStyle DropDown
        {
            get
            {
                // The key string must match the one passed to SetProperty. A stored value of
                // another type makes this cast throw.
                return (DropDownStyle)GetProperty("DropDown");
            }
            set
            {
                SetProperty(value, "DropDown");
            }
        }

        /// <summary>
        /// Determines whether or not to persist the <see cref="DropDown"/> property.
        /// </summary>
        /// <returns>true if the <see cref="DropDown"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeDropDown()
        {
            // The designer finds ShouldSerialize and Reset methods by name, so renaming the
            // property means renaming both. Content visibility makes it write the nested values,
            // which is why only non-default contents count.
            return !DropDown.IsDefault;
        }

        /// <summary>
        /// Sets the <see cref="DropDown"/> property to it's default value.
        /// </summary>
        protected void ResetDropDown()
        {
            // This resets the existing object in place instead of replacing it, so references
            // already held to DropDown stay valid.
            DropDown.Reset();
        }

        /// <summary>
        /// Gets or sets the style containing display attributes that determine the 
        /// general appearance of the drop down item on the screen.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        [C1Description("SplitButtonStyles.Item", "The style containing display attributes that determine the drop down item on the screen.")]
        public SplitButtonItemStyle Item
        {
            get
            {
                return (SplitButtonItemStyle)GetProperty("Item");
            }
            set
            {
                SetProperty(value, "Item");
            }
        }

        /// <summary>
        /// Determines whether or not to persist the <see cref="Item"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Item"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeItem()
        {
            return !Item.IsDefault;
        }

        /// <summary>
        /// Sets the <see cref="Item"/> property to it's default value.
        /// </summary>
        protected void ResetItem()
        {
            Item.Reset();
        }
        #endregion Styles
    }

    /// <summary>
    /// Implements C1SplitButton's item styles.
    /// </summary>
    public class SplitButtonItemStyle : ItemStyle
    {
        #region Construction
        internal SplitButtonItemStyle()
            : base()
        {
            // Icon is created after the base constructor has run, which gives each item style its
            // own instance.
            Icon = new StateElementStyle();
        }
        #endregion Construction
        #region Props
        /// <summary>
        /// Gets or sets the style containing display attributes that determine the 
        /// general appearance of checkbox or icon for the drop down item on the screen.
        /// </summary>
        [C1Description("SplitButtonItemStyle.Icon", "The style containing display attributes that determine the general appearance of checkbox or icon for the drop down item.")]
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Content)]
        public StateElementStyle Icon
        {
            get
            {
                return (StateElementStyle)GetProperty("Icon");
            }
            set
            {
                SetProperty(value, "Icon");
            }
        }

        /// <summary>
        /// Determines whether or not to persist the <see cref="Icon"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Icon"/> 
        /// should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeIcon()
        {
            return !Icon.IsDefault;
        }

        /// <summary>
        /// Sets the <see cref="Icon"/> property to it's default value.
        /// </summary>
        protected void ResetIcon()
        {
            Icon.Reset();
        }
        /// <summary>
        /// Gets or sets the System.Drawing.Color used to paint the separator line.
        /// </summary>
        [System.ComponentModel.DesignerSerializationVisibility(System.ComponentModel.DesignerSerializationVisibility.Visible)]
        [C1Description("Style.SeparatorColor", "The System.Drawing.Color used to paint the separator line.")]
        public System.Drawing.Color SeparatorColor
        {
            get
            {
                // Color is a value type, so the stored object is unboxed. A missing or mismatched
                // value throws here instead of yielding an empty color.
                return (System.Drawing.Color)GetProperty("SeparatorColor");
            }
            set
            {
                SetProperty(value, "SeparatorColor");
            }
        }
        /// <summary>
        /// Determines whether or not to persist the <see cref="SeparatorColor"/> property.
        /// </summary>
        /// <returns>true if the <see cref="SeparatorColor"/> should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeSeparatorColor()
        {
            return !IsDefaultProperty("SeparatorColor");
        }

        /// <summary>
        /// Sets the <see cref="SeparatorColor"/> property to it's default value.
        /// </summary>
        protected void ResetSeparatorColor()
        {
            // A value type has no Reset of its own, so the default is restored by key instead.
            ResetProperty("SeparatorColor");
        }
        #endregion Props
    }
}
