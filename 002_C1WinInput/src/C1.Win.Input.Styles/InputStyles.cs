using System.ComponentModel;
using System.Drawing;
using C1.Framework;
using C1.Win.Themes;
using C1.Win.Input.Localization;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// The base of the style properties of a state (Default, Hot, Pressed, ...). A state other than Default takes
    /// the values it does not set from the Default state of the same owner.
    /// </summary>
    public abstract class StateElementBaseStyle : BaseC1FrameworkStyle
    {
        private const string DefaultStateName = "Default";

        /// <ignore/>
        [Browsable(false), StyledPropertyCollection.ExcludeFromStyledProperty]
        protected override StyledPropertyCollection Parent
        {
            get
            {
                if (Owner != null && Name != DefaultStateName && Owner.TryGetProperty(out object state, DefaultStateName))
                    return state as StyledPropertyCollection;
                return null;
            }
        }
    }

    /// <summary>
    /// The root of the styles of an input control: font, padding and margins.
    /// </summary>
    public class InputStyles : BaseC1FrameworkStyle
    {
        /// <ignore/>
        protected InputStyles() { }

        /// <summary>Creates the styles of a control's theme provider.</summary>
        protected InputStyles(BaseThemeProvider owner)
            : base(owner, null, new[]
            {
                new StyledPropertyInfo("Padding", new Thickness(4, 2, 4, 2)),
                new StyledPropertyInfo("Font", SystemFonts.MessageBoxFont),
            })
        {
        }

        /// <summary>The font of the text.</summary>
        [C1Description("Style.Font", "The font of the text.")]
        public Font Font { get => (Font)GetProperty("Font"); set => SetProperty(value, "Font"); }
        /// <ignore/>
        protected bool ShouldSerializeFont() => !IsDefaultProperty("Font");
        /// <ignore/>
        protected void ResetFont() => ResetProperty("Font");

        /// <summary>The space between the border and the content.</summary>
        [C1Description("Style.Padding", "The space between the border and the content.")]
        public Thickness Padding { get => (Thickness)GetProperty("Padding"); set => SetProperty(value, "Padding"); }
        /// <ignore/>
        protected bool ShouldSerializePadding() => !IsDefaultProperty("Padding");
        /// <ignore/>
        protected void ResetPadding() => ResetProperty("Padding");

        /// <summary>The space around the control's content.</summary>
        [C1Description("Style.Margins", "The space around the control's content.")]
        public Thickness Margins { get => (Thickness)GetProperty("Margins"); set => SetProperty(value, "Margins"); }
        /// <ignore/>
        protected bool ShouldSerializeMargins() => !IsDefaultProperty("Margins");
        /// <ignore/>
        protected void ResetMargins() => ResetProperty("Margins");
    }

    /// <summary>
    /// Input styles with the border shown while the control has the focus.
    /// </summary>
    public class FocusedBaseStyles : InputStyles
    {
        /// <ignore/>
        protected internal FocusedBaseStyles() { }

        /// <summary>Creates the styles of a control's theme provider.</summary>
        protected FocusedBaseStyles(BaseThemeProvider owner) : base(owner) { }

        /// <summary>Whether a border of <see cref="FocusBorderColor"/> shows the focus instead of a dotted rectangle.</summary>
        [C1Description("Style.ShowFocusBorder", "Whether a border shows the focus instead of a dotted rectangle.")]
        public bool ShowFocusBorder { get => (bool)GetProperty("ShowFocusBorder"); set => SetProperty(value, "ShowFocusBorder"); }
        /// <ignore/>
        protected bool ShouldSerializeShowFocusBorder() => !IsDefaultProperty("ShowFocusBorder");
        /// <ignore/>
        protected void ResetShowFocusBorder() => ResetProperty("ShowFocusBorder");

        /// <summary>The colour of the focus border.</summary>
        [C1Description("Style.FocusBorderColor", "The colour of the focus border.")]
        public Color FocusBorderColor { get => (Color)GetProperty("FocusBorderColor"); set => SetProperty(value, "FocusBorderColor"); }
        /// <ignore/>
        protected bool ShouldSerializeFocusBorderColor() => !IsDefaultProperty("FocusBorderColor");
        /// <ignore/>
        protected void ResetFocusBorderColor() => ResetProperty("FocusBorderColor");
    }

    /// <summary>
    /// The styles of a push button: border, corners and the look in each state.
    /// </summary>
    public class ButtonBaseStyles : FocusedBaseStyles
    {
        /// <summary>Creates the styles of a control's theme provider.</summary>
        protected ButtonBaseStyles(BaseThemeProvider owner) : base(owner)
        {
            Default = new StateElementStyle();
            Hot = new StateElementStyle();
            Pressed = new StateElementStyle();
            HotPressed = new StateElementStyle();
            Disabled = new StateElementStyle();
        }

        /// <summary>The widths of the border.</summary>
        [C1Description("Style.Border", "The thickness of the border around the element.")]
        public Thickness Border { get => (Thickness)GetProperty("Border"); set => SetProperty(value, "Border"); }
        /// <ignore/>
        protected bool ShouldSerializeBorder() => !IsDefaultProperty("Border");
        /// <ignore/>
        protected void ResetBorder() => ResetProperty("Border");

        /// <summary>The radii of the corners.</summary>
        [C1Description("Style.Corners", "The radii of the element corners.")]
        public Corners Corners { get => (Corners)GetProperty("Corners"); set => SetProperty(value, "Corners"); }
        /// <ignore/>
        protected bool ShouldSerializeCorners() => !IsDefaultProperty("Corners");
        /// <ignore/>
        protected void ResetCorners() => ResetProperty("Corners");

        /// <summary>The look in the default state.</summary>
        [C1Description("Style.Default", "The style of the element in the default state.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Default { get => (StateElementStyle)GetProperty("Default"); set => SetProperty(value, "Default"); }
        /// <summary>The look while the mouse is over the button.</summary>
        [C1Description("Style.Hot", "The style of the element while the cursor is over it.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Hot { get => (StateElementStyle)GetProperty("Hot"); set => SetProperty(value, "Hot"); }
        /// <summary>The look while the button is pressed.</summary>
        [C1Description("Style.Pressed", "The style of the element while it is pressed.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Pressed { get => (StateElementStyle)GetProperty("Pressed"); set => SetProperty(value, "Pressed"); }
        /// <summary>The look while the button is pressed and the mouse is over it.</summary>
        [C1Description("Style.HotPressed", "The style of the element while it is pressed and the cursor is over it.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle HotPressed { get => (StateElementStyle)GetProperty("HotPressed"); set => SetProperty(value, "HotPressed"); }
        /// <summary>The look while the button is disabled.</summary>
        [C1Description("Style.Disabled", "The style of the element while it is disabled.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public StateElementStyle Disabled { get => (StateElementStyle)GetProperty("Disabled"); set => SetProperty(value, "Disabled"); }

        /// <ignore/>
        protected bool ShouldSerializeDefault() => !Default.IsDefault;
        /// <ignore/>
        protected bool ShouldSerializeHot() => !Hot.IsDefault;
        /// <ignore/>
        protected bool ShouldSerializePressed() => !Pressed.IsDefault;
        /// <ignore/>
        protected bool ShouldSerializeHotPressed() => !HotPressed.IsDefault;
        /// <ignore/>
        protected bool ShouldSerializeDisabled() => !Disabled.IsDefault;
    }

    /// <summary>
    /// The styles of a <see cref="C1Button"/>: the default look, and the Accent and Subtle looks.
    /// </summary>
    public class ButtonStyles : ButtonBaseStyles
    {
        internal ButtonStyles(ButtonControlOptions provider) : base(provider)
        {
            Accent = new ButtonStyle();
            Subtle = new ButtonStyle();
        }

        /// <summary>The look of a button whose ButtonType is Accent.</summary>
        [C1Description("ButtonStyles.Accent", "The style of an accent button.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonStyle Accent { get => (ButtonStyle)GetProperty("Accent"); set => SetProperty(value, "Accent"); }
        /// <summary>The look of a button whose ButtonType is Subtle.</summary>
        [C1Description("ButtonStyles.Subtle", "The style of a subtle button.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonStyle Subtle { get => (ButtonStyle)GetProperty("Subtle"); set => SetProperty(value, "Subtle"); }

        /// <ignore/>
        protected bool ShouldSerializeAccent() => !Accent.IsDefault;
        /// <ignore/>
        protected bool ShouldSerializeSubtle() => !Subtle.IsDefault;
    }

    /// <summary>
    /// The styles of the check controls: the glyph and text look (Normal) and the toggle-button look (Button).
    /// </summary>
    public class CheckBoxBaseStyles : FocusedBaseStyles
    {
        /// <summary>Creates the styles of a control's theme provider.</summary>
        protected CheckBoxBaseStyles(BaseThemeProvider owner) : base(owner)
        {
            Normal = new CheckBoxStyle();
            Button = new ButtonStyle();
        }

        /// <summary>The radii of the corners.</summary>
        [C1Description("Style.Corners", "The radii of the element corners.")]
        public Corners Corners { get => (Corners)GetProperty("Corners"); set => SetProperty(value, "Corners"); }
        /// <ignore/>
        protected bool ShouldSerializeCorners() => !IsDefaultProperty("Corners");
        /// <ignore/>
        protected void ResetCorners() => ResetProperty("Corners");

        /// <summary>The look with a check glyph.</summary>
        [C1Description("CheckBoxStyles.Normal", "The style of the control with a check glyph.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public CheckBoxStyle Normal { get => (CheckBoxStyle)GetProperty("Normal"); set => SetProperty(value, "Normal"); }
        /// <summary>The look as a toggle button.</summary>
        [C1Description("CheckBoxStyles.Button", "The style of the control shown as a button.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ButtonStyle Button { get => (ButtonStyle)GetProperty("Button"); set => SetProperty(value, "Button"); }

        /// <ignore/>
        protected bool ShouldSerializeNormal() => !Normal.IsDefault;
        /// <ignore/>
        protected bool ShouldSerializeButton() => !Button.IsDefault;
    }
}
