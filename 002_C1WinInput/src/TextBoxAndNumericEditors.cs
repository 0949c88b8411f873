/*
 * Provides two editor views built on TextBoxEditorViewBase. Each view creates its editor element
 * in GetEditorElement, and each element creates its own TextBox control. The numeric editor names
 * its style "NumericEdit" in ApplyStyle. UpdateStyle then matches that name to copy the TextBox
 * style, swapping in the themed negative color when the text is negative. The numeric element
 * invalidates on every text change so that the color is re-evaluated.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input;
using C1.Win.Input.Base.Views;
using C1.Win.Input.Styles;
using C1.Win.Themes;

internal class TextBoxEditor : TextBoxEditorViewBase
{
    private TextBoxEditorElement _editorElement;

    public TextBoxEditor()
        : base(new ButtonsSettings(false, false, false, false))
    {
    }

    protected override IInputEditorElement GetEditorElement()
    {
        // Keeps the created element so the view can reach it later.
        _editorElement = new TextBoxEditorElement(this);
        return _editorElement;
    }
}

internal class TextBoxEditorElement : InputTextBoxElement
{
    public TextBoxEditorElement(ITextBoxBaseView owner)
        : base(owner)
    {

    }

    protected override TextBox CreateTextBoxControl()
    {
        return new EditorTextBox2();
    }
}

internal class NumericTextBoxElement : InputTextBoxElement
{
    public NumericTextBoxElement(ITextBoxBaseView owner)
        : base(owner)
    {

    }
    protected override TextBox CreateTextBoxControl()
    {
        return new NumericTextBox();
    }

    /// <summary>
    /// Repaints on each text change, so the fore color chosen by NumericEditor.UpdateStyle follows
    /// the sign as the user types.
    /// </summary>
    public override void OnTextChanged(EventArgs e)
    {
        base.OnTextChanged(e);
        Invalidate();
    }
}
internal class NumericEditor : TextBoxEditorViewBase
{
    private InputTextBoxElement _editorElement;
    /// <summary>
    /// Color.Empty means no negative color, and UpdateStyle then keeps the TextBox fore color.
    /// </summary>
    private Color _negativeColor = Color.Empty;

    public NumericEditor()
        : base(new ButtonsSettings(true, false, false, false))
    {
    }


    // ApplyStyle
    //
    // in addition to standard styling setup, also initialize
    // NegativeColor
    public override void ApplyStyle(BaseStyle baseStyle)
    {
        // The base styling runs first. The style is then renamed "NumericEdit", the name
        // UpdateStyle checks for.
        base.ApplyStyle(baseStyle);
        NumericEditStyles s = baseStyle as NumericEditStyles;
        this.Style.Name = "NumericEdit";
        this._negativeColor = s.NegativeColor;
    }

    public bool IsNegative
    {
        get
        {
            // Reads the element set in GetEditorElement, so it needs that call first. Leading and
            // trailing spaces are ignored: " -12" counts as negative, while "12-" does not.
            return this._editorElement.TextBox.Text.Trim().StartsWith("-");
        }
    }

    protected override IInputEditorElement GetEditorElement()
    {
        _editorElement = new NumericTextBoxElement(this);
        return _editorElement;
    }

    // UpdateStyle
    //
    // in addition to standard style update,
    // also assign negative color to corresponding element
    protected override bool UpdateStyle(DynamicStyle style, Element parent)
    {
        // The back brush, border and border brush always come from the "TextBox" style. Only the
        // fore color depends on the negative check.
        if (style.Name == "NumericEdit")
        {
            Style actualStyle = GetActualStyle("TextBox");
            style.BackBrushProvider = actualStyle.BackBrushProvider;
            if (!_negativeColor.IsEmpty && IsNegative)
            {
                style.ForeColor = _negativeColor;
            }
            else
            {
                style.ForeColor = actualStyle.ForeColor;
            }
            style.Border = actualStyle.Border;
            style.BorderBrush = actualStyle.BorderBrush;
            return true;
        }
        else
        {
            return base.UpdateStyle(style, parent);
        }

    }


}
