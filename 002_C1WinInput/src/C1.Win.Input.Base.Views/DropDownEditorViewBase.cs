using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input.Styles;
using C1.Win.Themes;

namespace C1.Win.Input.Base.Views
{
    /// <summary>
    /// Base view class of drop-down editors that contain a text box.
    /// </summary>
    public class DropDownEditorViewBase : DropDownControlViewBase, IDropDownEditorViewBase, ITextBoxBaseView
    {
        private readonly IInputTextBoxElement textbox;
        private bool _markEmpty;
        private Color _markEmptyColor = Color.Red;

        public BorderStyle BorderStyle { get; set; } = BorderStyle.FixedSingle;

        public DropDownEditorViewBase(ButtonsSettings buttonSettings = null)
            : base(buttonSettings)
        {
            // Every member below that reads textbox relies on the editor element implementing
            // IInputTextBoxElement.
            this.textbox = EditorElement as IInputTextBoxElement;
        }

        /// <summary>
        /// Gets the TextBox control.
        /// </summary>
        /// <returns></returns>
        public TextBox GetTextBox()
        {
            return this.textbox.TextBox;
        }

        /// <summary>
        /// Gets or sets the whether to empty editor is marked.
        /// </summary>
        public bool MarkEmpty
        {
            get
            {
                return this._markEmpty;
            }
            set
            {
                if (this._markEmpty != value)
                {
                    this._markEmpty = value;
                    // Redraws only on a real change so the dotted empty mark appears or
                    // disappears.
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the TextBox is ReadOnly.
        /// </summary>
        public bool ReadOnly
        {
            get
            {
                return this.textbox.ReadOnly;
            }
            set
            {
                if (this.textbox.ReadOnly != value)
                {
                    this.textbox.ReadOnly = value;
                    // Leaving read-only mode refreshes the editor; entering it does not.
                    if (!value) RefreshEditor();
                    // The buttons are enabled exactly when the text box is editable.
                    ChangeEnabledButtonState(!value);
                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Applies the specified Visual Theme to this editor.
        /// </summary>
        /// <param name="style">Style that should be applied.</param>
        public override void ApplyStyle(BaseStyle style)
        {
            base.ApplyStyle(style);

            var textBoxStyles = style as TextBoxStyles;
            Style.Name = "TextBox";
            Style.Font = textBoxStyles.Font;
            // BorderStyle.None forces a zero border into the view style and every state style
            // below, overriding the theme border.
            Thickness border = BorderStyle == BorderStyle.None ? (Thickness)0 : textBoxStyles.Border;
            Style.Border = border;
            if (this.textbox.Style == null) {
                this.textbox.Style = new Style() { Name = "TextArea" };
            }
            this.textbox.Style.Padding = textBoxStyles.Padding;
            this._markEmptyColor = textBoxStyles.MarkEmptyColor;
            // The place holder reuses the theme's disabled fore colour.
            this.textbox.PlaceHolderColor = textBoxStyles.Disabled.ForeColor;
            var defaultStyle = CreateStyle("Default");
            textBoxStyles.Default.ApplyToStyle(defaultStyle);
            defaultStyle.Border = border;

            var hotStyle = CreateStyle("Hot");
            textBoxStyles.Hot.ApplyToStyle(hotStyle);
            hotStyle.Border = border;

            var focusedStyle = CreateStyle("Focused");
            textBoxStyles.Focused.ApplyToStyle(focusedStyle);
            focusedStyle.Border = border;

            var disabledStyle = CreateStyle("Disabled");
            textBoxStyles.Disabled.ApplyToStyle(disabledStyle);
            disabledStyle.Border = border;

            var readonlyStyle = CreateStyle("Readonly");
            textBoxStyles.Readonly.ApplyToStyle(readonlyStyle);
            readonlyStyle.Border = border;

            // The hot and focused read-only looks start from Readonly and take only the border
            // colour of Hot or Focused, so a read-only box still shows hover and focus through its
            // border.
            var hotreadonlyStyle = CreateStyle("HotReadonly");
            textBoxStyles.Readonly.ApplyToStyle(hotreadonlyStyle);
            hotreadonlyStyle.BorderColor = hotStyle.BorderColor;
            hotreadonlyStyle.Border = border;

            var focusedReadonlyStyle = CreateStyle("FocusedReadonly");
            textBoxStyles.Readonly.ApplyToStyle(focusedReadonlyStyle);
            focusedReadonlyStyle.BorderColor = focusedStyle.BorderColor;
            focusedReadonlyStyle.Border = border;
        }

        /// <summary>
        /// Gets the actual style of the specified element.
        /// </summary>
        /// <param name="name">The name of the owner.</param>
        /// <returns>Instance of the <see cref="Style"/> class specifies the actual style.</returns>
        protected override Style GetActualStyle(string name)
        {
            if (name == "TextBox")
            {
                Style style = GetStyle("Default");
                if (!IsEnabled)
                {
                    style = GetStyle("Disabled");
                }
                else if (IsEnabled && IsDroppedDown || textbox.TextBox.Focused)
                {
                    style = textbox.IsReadOnlyStyle ? GetStyle("FocusedReadonly") : GetStyle("Focused");
                }
                else if (IsHot)
                {
                    style = textbox.IsReadOnlyStyle ? GetStyle("HotReadonly") : GetStyle("Hot");
                }
                else if (textbox.IsReadOnlyStyle)
                {
                    style = GetStyle("Readonly");
                }
                return style;
            }

            return base.GetActualStyle(name);
        }

        /// <summary>
        /// Updates style of the specified <see cref="DynamicStyle"/>.
        /// </summary>
        /// <param name="ds">Style that should be updated.</param>
        /// <param name="targetElement">Element which will use the style.</param>
        /// <returns>True if style was updated, otherwise - false.</returns>
        protected override bool UpdateStyle(DynamicStyle ds, Element targetElement)
        {
            if (ds.Name == "TextBox")
            {
                Style actualStyle = GetActualStyle(ds.Name);
                ds.BackBrushProvider = actualStyle.BackBrushProvider;
                ds.ForeColor = actualStyle.ForeColor;
                ds.Border = actualStyle.Border;
                ds.BorderBrush = actualStyle.BorderBrush;
                // Returning true tells the caller that the TextBox style was fully handled here.
                return true;
            }
            return base.UpdateStyle(ds, targetElement);
        }

        /// <summary>
        /// Creates the editor element of this view.
        /// </summary>
        /// <returns>The editor element.</returns>
        protected override IInputEditorElement GetEditorElement()
        {
            return new DropDownTextEditorElement(this);
        }

        /// <summary>
        /// Prepares this element for rendering.
        /// </summary>
        /// <param name="g">Graphics object to use for rendering.</param>
        /// <param name="r">Rectangle to render in.</param>
        public override void Render(Graphics g, Rectangle r)
        {
            base.Render(g, r);

            // The dotted mark for an empty editor is drawn after the base render along the bottom
            // edge of the text box bounds, only while it is unfocused and empty.
            if (MarkEmpty && !textbox.TextBox.Focused && string.IsNullOrEmpty(textbox.TextBox.Text))
            {
                Rectangle b = textbox.Bounds;
                using (Pen pen = new Pen(_markEmptyColor) { DashStyle = System.Drawing.Drawing2D.DashStyle.Dot })
                {
                    g.DrawLine(pen, b.X, b.Bottom, b.Right, b.Bottom);
                }
            }
        }

        bool ITextBoxBaseView.Focused
        {
            get
            {
                // Reports the view's own focus from base, not the focus of the inner text box.
                return base.Focused;
            }
        }
    }
}
