/*
 * Builds named per-state styles for a button from a theme style and picks one of them at paint
 * time from the button's enabled, pressed, hot and focus state. ApplyStyle reads ButtonType to
 * choose the accent, subtle or standard style set, so the type must be set before the style is
 * applied. The ButtonType setter only stores the value, so a new type takes effect at the next
 * ApplyStyle call. UpdateStyle then copies the chosen state's brushes into the dynamic style used
 * for drawing.
 */
using C1.Framework;
using C1.Win.Input;
using C1.Win.Input.Styles;
using C1.Win.Themes;
using System.Drawing;
using System.Windows.Forms;

internal class ButtonElement : InputEditorPanel, ButtonStateBase, IPressableElement, IImageTextContent, IDisposableElement
{
    private ButtonType _type;

    /// <summary>
    /// Copies the shared border and corners onto the element's base style, then creates the
    /// Default, Hot, Pressed, HotPressed and Disabled styles from the matching state settings, each
    /// with the shared border and scaled for DPI. IsDefault starts from the Default state settings
    /// but borrows its border color from Hot.
    /// </summary>
    private void ApplyButtonStyle(ButtonStyle statesStyle)
    {
        Style.Border = statesStyle.Border;
        Style.Corners = statesStyle.Corners;
        ScaleToDeviceDPI(Style);

        Style ss = CreateStyle("Default");
        statesStyle.Default.ApplyToStyle(ss);
        ss.Border = statesStyle.Border;
        ScaleToDeviceDPI(ss);

        Style hs = CreateStyle("Hot");
        statesStyle.Hot.ApplyToStyle(hs);
        hs.Border = statesStyle.Border;
        ScaleToDeviceDPI(hs);

        Style ps = CreateStyle("Pressed");
        statesStyle.Pressed.ApplyToStyle(ps);
        ps.Border = statesStyle.Border;
        ScaleToDeviceDPI(ps);

        Style hps = CreateStyle("HotPressed");
        statesStyle.HotPressed.ApplyToStyle(hps);
        hps.Border = statesStyle.Border;
        ScaleToDeviceDPI(hps);

        Style ds = CreateStyle("Disabled");
        statesStyle.Disabled.ApplyToStyle(ds);
        ds.Border = statesStyle.Border;
        ScaleToDeviceDPI(ds);

        // DPI scaling runs before Border is assigned, so the inset border is not scaled again
        // here; its input, the base Style, was already scaled above.
        Style isDefaultStyle = CreateStyle("IsDefault");
        statesStyle.Default.ApplyToStyle(isDefaultStyle);
        ScaleToDeviceDPI(isDefaultStyle);
        isDefaultStyle.Border = GetBorderInset(Style);
        isDefaultStyle.BorderColor = hs.BorderColor;
    }

    /// <summary>
    /// Same steps as ApplyButtonStyle, but the state settings come from the standard ButtonStyles
    /// set rather than from one of its accent or subtle ButtonStyle members.
    /// </summary>
    private void ApplyButtonStyles(ButtonStyles buttonStyle)
    {
        this.Style.Border = buttonStyle.Border;
        this.Style.Corners = buttonStyle.Corners;
        this.ScaleToDeviceDPI(this.Style);

        Style ss = CreateStyle("Default");
        buttonStyle.Default.ApplyToStyle(ss);
        ss.Border = buttonStyle.Border;
        this.ScaleToDeviceDPI(ss);

        Style hs = this.CreateStyle("Hot");
        buttonStyle.Hot.ApplyToStyle(hs);
        hs.Border = buttonStyle.Border;
        this.ScaleToDeviceDPI(hs);

        Style ps = this.CreateStyle("Pressed");
        buttonStyle.Pressed.ApplyToStyle(ps);
        ps.Border = buttonStyle.Border;
        this.ScaleToDeviceDPI(ps);

        Style hps = this.CreateStyle("HotPressed");
        buttonStyle.HotPressed.ApplyToStyle(hps);
        hps.Border = buttonStyle.Border;
        this.ScaleToDeviceDPI(hps);

        Style ds = this.CreateStyle("Disabled");
        buttonStyle.Disabled.ApplyToStyle(ds);
        ds.Border = buttonStyle.Border;
        this.ScaleToDeviceDPI(ds);

        Style isDefaultStyle = this.CreateStyle("IsDefault");
        buttonStyle.Default.ApplyToStyle(isDefaultStyle);
        ScaleToDeviceDPI(isDefaultStyle);
        isDefaultStyle.Border = this.GetBorderInset(this.Style);
        isDefaultStyle.BorderColor = hs.BorderColor;
    }

    public override void ApplyStyle(BaseStyle style)
    {
        base.ApplyStyle(style);
        ButtonStyles t = style as ButtonStyles;

        // Padding, margins and font always come from the top-level ButtonStyles, whatever the
        // ButtonType; only borders, corners and state colors depend on the variant.
        this.Style.Name = "Button";
        this.Style.Padding = t.Padding;
        this.Style.Margins = t.Margins;
        this.Style.Font = t.Font;

        // For example, Accent reads t.Accent, Subtle reads t.Subtle, and every other ButtonType
        // value uses the standard states of t itself.
        switch (ButtonType)
        {
            case ButtonType.Accent:
                ApplyButtonStyle(t.Accent);
                break;
            case ButtonType.Subtle:
                ApplyButtonStyle(t.Subtle);
                break;
            default:
                ApplyButtonStyles(t);
                break;
        }

        this.ApplyFocusedStyle(style);
    }

    /// <summary>
    /// States are checked in priority order: disabled beats pressed, pressed beats hot, and hot
    /// beats focus. For example, an enabled button that is pressed while the pointer is over it
    /// gets "HotPressed", and an enabled, hot, focused button gets "Hot". Any name other than
    /// "Button" returns null.
    /// </summary>
    protected override Style GetActualStyle(string name)
    {
        if (name == "Button")
        {
            if (!IsEnabled)
            {
                return GetStyle("Disabled");
            }
            else if (IsPressed)
            {
                return GetStyle(IsHot ? "HotPressed" : "Pressed");
            }
            else if (IsHot)
            {
                return GetStyle("Hot");
            }
            else if (FocusRectVisible)
            {
                return GetStyle("IsDefault");
            }
            else
            {
                return GetStyle("Default");
            }
        }

        return null;
    }

    protected override bool UpdateStyle(DynamicStyle style, Element element)
    {
        if (style.Name == "Button")
        {
            Style state = GetActualStyle(style.Name);
            // While the focus rectangle is shown, the border width and brush come from
            // "FocusedBorder", but the background and text color still follow the state style.
            Style s = this.ShowFocusRectangle ? GetStyle("FocusedBorder") : state;

            style.BackBrushProvider = state.BackBrushProvider;
            style.Border = s.Border;
            style.BorderBrush = s.BorderBrush;
            style.ForeColor = state.ForeColor;

            // The host control's background image is drawn behind the button; it is null when
            // there is no host control.
            style.BackImage = this.HostControl?.BackgroundImage;

            return true;
        }

        return base.UpdateStyle(style, element);
    }

    public ButtonType ButtonType
    {
        get { return _type; }
        set
        {
            _type = value;
        }
    }

    /// <summary>
    /// Explicit interface members forward to the element's own pressed and hot flags and to its
    /// Invalidate method.
    /// </summary>
    bool IPressableElement.IsPressed
    {
        get { return IsPressed; }
        set { IsPressed = value; }
    }

    bool IPressableElement.IsHot
    {
        get { return IsHot; }
        set { IsHot = value; }
    }

    void IPressableElement.Invalidate()
    {
        Invalidate();
    }
}
