using System.Drawing;
using System.ComponentModel;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// Style containing display attributes that determine the general appearance of underline in one of its states: Default, Hot, HotOn, PressedOn, PressedOff, Indeterminate.
    /// </summary>
    public class StateUnderlineStyle : StateElementBaseStyle
    {
        /// <summary>
        /// Gets or sets a width of the underline line.
        /// </summary>
        [C1Description("StateUnderlineStyle.Width", "Width of the underline.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int Width
        {
            get
            {
                // This unboxes the stored int, so the key must stay identical in the getter, the
                // setter and the serialize and reset helpers.
                return (int)GetProperty("Width");
            }
            set
            {
                // There is no range check, so zero or negative widths are stored as given.
                SetProperty(value, "Width");
            }
        }

        /// <summary>
        /// Determines whether or not to persist the <see cref="Width"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Width"/> should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeWidth()
        {
            // The width is persisted only when it differs from the default, so a default width
            // leaves no designer code.
            return !IsDefaultProperty("Width");
        }

        /// <summary>
        /// Sets the <see cref="Width"/> property to it's default value.
        /// </summary>
        protected void ResetForeWidth()
        {
            ResetProperty("Width");
        }

        /// <summary>
        /// Gets or sets a left indent  of the underline.
        /// </summary>
        [C1Description("StateUnderlineStyle.Indent", "Left and right indentation of the underline.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public int Indent
        {
            get
            {
                return (int)GetProperty("Indent");
            }
            set
            {
                // Indent is also stored unchecked and follows the same key-matching rule as Width.
                SetProperty(value, "Indent");
            }
        }

        /// <summary>
        /// Determines whether or not to persist the <see cref="Indent"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Indent"/> should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeIndent()
        {
            return !IsDefaultProperty("Indent");
        }

        /// <summary>
        /// Sets the <see cref="Indent"/> property to it's default value.
        /// </summary>
        protected void ResetForeIndent()
        {
            ResetProperty("Indent");
        }

        /// <summary>
        /// Gets or sets the System.Drawing.Color used to drwa the lines in the underline state.
        /// </summary>
        [C1Description("StateUnderlineStyle.Color", "The System.Drawing.Color used to draw underline.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color Color
        {
            get
            {
                // This is unboxed like Width, so a null or non-Color value stored under this key
                // throws here.
                return (Color)GetProperty("Color");
            }
            set
            {
                SetProperty(value, "Color");
            }
        }

        /// <summary>
        /// Determines whether or not to persist the <see cref="Color"/> property.
        /// </summary>
        /// <returns>true if the <see cref="Color"/> should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeColor()
        {
            // The designer writes the color only when it differs from the default.
            return !IsDefaultProperty("Color");
        }

        /// <summary>
        /// Sets the <see cref="Color"/> property to it's default value.
        /// </summary>
        protected void ResetColor()
        {
            ResetProperty("Color");
        }
    }
}
