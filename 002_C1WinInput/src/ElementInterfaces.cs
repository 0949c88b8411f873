using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Themes;

/// <summary>
/// An element that takes its look from a control's theme and is disposed with the control.
/// </summary>
internal interface IDisposableElement : IDisposable
{
    /// <summary>Applies the styles of the theme.</summary>
    void ApplyStyle(BaseStyle style);
}

/// <summary>
/// An element that shows a text and an icon.
/// </summary>
internal interface IImageTextContent
{
    string Text { get; set; }
    C1Icon Icon { get; set; }
    ContentAlignment TextAlign { get; set; }
    ContentAlignment ImageAlign { get; set; }
    /// <summary>
    /// Decides whether an ampersand in Text marks an access key or is drawn as is.
    /// </summary>
    HotkeyPrefix HotkeyPrefix { get; set; }
}

/// <summary>
/// The element of a button control: it can be hot and pressed, and shows a text and an icon.
/// </summary>
internal interface IPressableElement : IImageTextContent, IDisposableElement
{
    /// <summary>
    /// Hot and pressed state decide which state style the element is drawn with.
    /// </summary>
    bool IsPressed { get; set; }
    bool IsHot { get; set; }
    TextImageRelation TextImageLayout { get; set; }
    StringTrimming Trimming { get; set; }
    /// <summary>Gets or sets whether the element shows that it is the default button.</summary>
    bool FocusRectVisible { get; set; }
    /// <summary>Sets whether the content sizes the element.</summary>
    void SetContentVisualState(bool autoSize);
    void Invalidate();
}

/// <summary>
/// An element drawn as a check glyph with text, or as a button.
/// </summary>
internal interface IAppearanceHost
{
    /// <summary>
    /// Normal draws a glyph beside the text; Button draws the whole element as a button.
    /// </summary>
    Appearance Appearance { get; set; }
    /// <summary>Gets or sets the alignment of the glyph.</summary>
    ContentAlignment CheckAlign { get; set; }
}

/// <summary>
/// A checkable element that shows one icon when checked and another when not.
/// </summary>
internal interface IIconHolder : IPressableElement, IAppearanceHost
{
    /// <summary>
    /// The icon shown when checked and the one shown when not.
    /// </summary>
    C1Icon PrimaryIcon { get; set; }
    C1Icon SecondaryIcon { get; set; }
    /// <summary>
    /// Picks which of the two icons shows, from isDown.
    /// </summary>
    void UpdateIcon(bool isDown);
}

/// <summary>
/// The element of a <see cref="C1.Win.Input.C1CheckBox"/>: its glyph follows the check state.
/// </summary>
internal interface CheckBoxStateBase : IPressableElement, IAppearanceHost
{
    C1Icon CheckedIcon { get; set; }
    C1Icon UncheckedIcon { get; set; }
    C1Icon IndeterminateIcon { get; set; }
    /// <summary>
    /// Moves the glyph to the checked, unchecked or indeterminate icon.
    /// </summary>
    void SetCheckState(CheckState state);
}

/// <summary>
/// The element of a label control: a text and an icon laid out relative to each other, styled by the theme.
/// </summary>
internal interface IThemedElement : IImageTextContent, IDisposableElement
{
    TextImageRelation ImageRelation { get; set; }
    StringTrimming TextTrimming { get; set; }
    /// <summary>
    /// Sets whether the content sizes the element.
    /// </summary>
    void SetAutoSize(bool autoSize);
}
