using System.ComponentModel;
using System.Drawing;
using C1.Win.Themes;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// The derived <see cref="InputEditorStyles"/> class containing a set of styles for the <see cref="C1TextBox"/> control.
    /// </summary>
    public class TextBoxStyles : InputEditorStyles
    {
        /// <summary>
        /// Creates a new instance of the <see cref="TextBoxStyles"/> class.
        /// </summary>
        protected TextBoxStyles()
            : this(null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TextBoxStyles"/> class using the specified parameters.
        /// </summary>
        /// <param name="provider">The theme provider.</param>
        protected internal TextBoxStyles(BaseThemeProvider provider)
            : base(provider)
        {
            // The doubled backslash is a C# escape, so the stored value is C1Input\C1TextBox with
            // a single backslash.
            Root = "C1Input\\C1TextBox";

            // Color.Empty stands for no color set. It is neither transparent nor black.
            MarkEmptyColor = Color.Empty;

            // Each state gets its own instance, so editing one state never changes another. The
            // ShouldSerialize and Reset methods below use these without a null check, so they must
            // stay non-null.
            Default = new StateElementStyle();
            Hot = new StateElementStyle();
            Focused = new StateElementStyle();
            Readonly = new StateElementStyle();
            Disabled = new StateElementStyle();
        }

        #region ** properties

        /// <summary>
        /// The <see cref="System.Drawing.Color"/> used to paint the empty mark.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [C1Description("Style.MarkEmptyColor", "The System.Drawing.Color used to paint the empty mark.")]
        public Color MarkEmptyColor
        {
            get
            {
                // The unboxing cast needs a Color stored under this key, and a null result would
                // throw NullReferenceException. The constructor stores one before any read.
                return (Color)GetProperty("MarkEmptyColor");
            }
            set
            {
                // This key string must match the one used by the getter,
                // ShouldSerializeMarkEmptyColor and ResetMarkEmptyColor.
                SetProperty(value, "MarkEmptyColor");
            }
        }

        /// <summary>
        /// Determines whether the <see cref="MarkEmptyColor"/> should be serialized.
        /// </summary>
        /// <returns>True if style should be serialized; otherwise, false.</returns>
        protected bool ShouldSerializeMarkEmptyColor()
        {
            // The Windows Forms designer finds ShouldSerializeX and ResetX by name, so these
            // methods must keep the property's name. Unlike the state styles, this color is
            // checked through the property store and not through an IsDefault flag.
            return !IsDefaultProperty("MarkEmptyColor");
        }

        /// <summary>
        /// Resets <see cref="MarkEmptyColor"/> style to its default value.
        /// </summary>
        protected void ResetMarkEmptyColor()
        {
            ResetProperty("MarkEmptyColor");
        }

        /// <summary>
        /// The style containing display attributes that determine the general appearance of the element in the default state.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [C1Description("Style.Default", "The style containing display attributes that determine the general appearance of the element in the default state.")]
        public StateElementStyle Default
        {
            get
            {
                return (StateElementStyle)GetProperty("Default");
            }
            set
            {
                SetProperty(value, "Default");
            }
        }

        /// <summary>
        /// Determines whether the <see cref="Default"/> style should be serialized.
        /// </summary>
        /// <returns>True if style should be serialized; otherwise, false.</returns>
        protected bool ShouldSerializeDefault()
        {
            // With Content visibility the designer writes the nested style's members and does not
            // assign a new object. Nothing is written while the style is unchanged.
            return !Default.IsDefault;
        }

        /// <summary>
        /// Resets <see cref="Default"/> style to its default value.
        /// </summary>
        protected void ResetDefault()
        {
            // Resets the existing instance in place, so references already held to Default see the
            // change.
            Default.Reset();
        }

        /// <summary>
        /// The style containing display attributes that determine the general appearance of element on the screen when the cursor is over it.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [C1Description("Style.Hot", "The style containing display attributes that determine the general appearance of element on the screen when the cursor is over it.")]
        public StateElementStyle Hot
        {
            get
            {
                return (StateElementStyle)GetProperty("Hot");
            }
            set
            {
                SetProperty(value, "Hot");
            }
        }

        /// <summary>
        /// Determines whether the <see cref="Hot"/> style should be serialized.
        /// </summary>
        /// <returns>True if style should be serialized; otherwise, false.</returns>
        protected bool ShouldSerializeHot()
        {
            return !Hot.IsDefault;
        }

        /// <summary>
        /// Resets <see cref="Hot"/> style to its default value.
        /// </summary>
        protected void ResetHot()
        {
            Hot.Reset();
        }

        /// <summary>
        /// The style containing display attributes that determine the general appearance of the focused element on the screen.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [C1Description("Style.Focused", "The style containing display attributes that determine the general appearance of the focused element on the screen.")]
        public StateElementStyle Focused
        {
            get
            {
                return (StateElementStyle)GetProperty("Focused");
            }
            set
            {
                SetProperty(value, "Focused");
            }
        }

        /// <summary>
        /// Determines whether the <see cref="Focused"/> style should be serialized.
        /// </summary>
        /// <returns>True if style should be serialized; otherwise, false.</returns>
        protected bool ShouldSerializeFocused()
        {
            return !Focused.IsDefault;
        }

        /// <summary>
        /// Resets <see cref="Focused"/> style to its default value.
        /// </summary>
        protected void ResetFocused()
        {
            Focused.Reset();
        }

        /// <summary>
        /// The style containing display attributes that determine the general appearance of the readonly element on the screen.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [C1Description("Style.Readonly", "The style containing display attributes that determine the general appearance of the readonly element on the screen.")]
        public new StateElementStyle Readonly
        {
            // The new modifier hides a base member named Readonly. Code holding an
            // InputEditorStyles reference reaches the base member, not this property.
            get
            {
                return (StateElementStyle)GetProperty("Readonly");
            }
            set
            {
                SetProperty(value, "Readonly");
            }
        }

        /// <summary>
        /// Determines whether the <see cref="Readonly"/> style should be serialized.
        /// </summary>
        /// <returns>True if style should be serialized; otherwise, false.</returns>
        protected bool ShouldSerializeReadonly()
        {
            return !Readonly.IsDefault;
        }

        /// <summary>
        /// Resets <see cref="Readonly"/> style to its default value.
        /// </summary>
        protected void ResetReadonly()
        {
            Readonly.Reset();
        }

        /// <summary>
        /// The style containing display attributes that determine the general appearance of the disabled element on the screen.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [C1Description("Style.Disabled", "The style containing display attributes that determine the general appearance of the disabled element on the screen.")]
        public StateElementStyle Disabled
        {
            get
            {
                return (StateElementStyle)GetProperty("Disabled");
            }
            set
            {
                SetProperty(value, "Disabled");
            }
        }

        /// <summary>
        /// Determines whether the <see cref="Disabled"/> style should be serialized.
        /// </summary>
        /// <returns>True if style should be serialized; otherwise, false.</returns>
        protected bool ShouldSerializeDisabled()
        {
            return !Disabled.IsDefault;
        }

        /// <summary>
        /// Resets <see cref="Disabled"/> style to its default value.
        /// </summary>
        protected void ResetDisabled()
        {
            Disabled.Reset();
        }

        #endregion
    }
}
