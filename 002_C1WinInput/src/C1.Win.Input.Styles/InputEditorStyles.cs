using System.ComponentModel;
using System.Drawing;
using C1.Framework;
using C1.Win.Input.Localization;
using C1.Win.Themes;

namespace C1.Win.Input.Styles
{
    /// <summary>
    /// The styles of an input editor: border and corners of the box, the look of its buttons and its underline.
    /// </summary>
    public class InputEditorStyles : InputStyles
    {
        /// <ignore/>
        protected InputEditorStyles() { }

        /// <summary>Creates the styles of a control's theme provider.</summary>
        protected InputEditorStyles(BaseThemeProvider owner) : base(owner)
        {
            Button = new ItemStyle();
            Underline = new UnderlineStyle();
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

        /// <summary>The look of the editor's buttons.</summary>
        [C1Description("InputEditorStyles.Button", "The style of the editor buttons.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ItemStyle Button { get => (ItemStyle)GetProperty("Button"); set => SetProperty(value, "Button"); }
        /// <ignore/>
        protected bool ShouldSerializeButton() => !Button.IsDefault;

        /// <summary>The line drawn under the editor.</summary>
        [C1Description("InputEditorStyles.Underline", "The style of the line under the editor.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public UnderlineStyle Underline { get => (UnderlineStyle)GetProperty("Underline"); set => SetProperty(value, "Underline"); }
        /// <ignore/>
        protected bool ShouldSerializeUnderline() => !Underline.IsDefault;
    }
}
