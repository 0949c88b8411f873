using System.Drawing;
using System.ComponentModel;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// Style containing display attributes that determine the general appearance of the focusable element in one of its states: Default, Hot, HotOn, PressedOn, PressedOff, Indeterminate.
    /// </summary>
    public class StateGlyphStyle : StateElementBaseStyle
    {
        /// <summary>
        /// Gets or sets the System.Drawing.Color used to paint the text.
        /// </summary>
        [C1Description("Style.ForeColor", "The System.Drawing.Color used to paint the text.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public Color ForeColor
        {
            get
            {
                return (Color)GetProperty("ForeColor");
            }
            set
            {
                SetProperty(value, "ForeColor");
            }
        }

        /// <summary>
        /// Determines whether or not to persist the <see cref="ForeColor"/> property.
        /// </summary>
        /// <returns>true if the <see cref="ForeColor"/> should be persisted; otherwise, false.</returns>
        protected bool ShouldSerializeForeColor()
        {
            return !IsDefaultProperty("ForeColor");
        }

        /// <summary>
        /// Sets the <see cref="ForeColor"/> property to it's default value.
        /// </summary>
        protected void ResetForeColor()
        {
            ResetProperty("ForeColor");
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
                // A non-null brush provider takes precedence, and the stored "BackColor" is used
                // only when none is set.
                if (BackBrushProvider != null)
                    return BackBrushProvider.GetBrushColor();
                return (Color)GetProperty("BackColor");
            }
            set
            {
                // The setter clears the brush provider before storing the color. After that, the
                // getter falls through to the plain color just set.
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
            return !IsDefaultProperty("BackColor");
        }

        /// <summary>
        /// Sets the <see cref="BackColor"/> property to it's default value.
        /// </summary>
        protected void ResetBackColor()
        {
            ResetProperty("BackColor");
        }

        /// <summary>
        /// Gets or sets the System.Drawing.Color used to paint the border.
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [C1Description("Style.BackColor", "The System.Drawing.Color used to paint the border.")]
        public Color BorderColor
        {
            get
            {
                // The stored value under "BorderColor" must be a Color, or this cast throws.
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
        protected bool ShouldSerializeBorderColorr()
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
    }
}
