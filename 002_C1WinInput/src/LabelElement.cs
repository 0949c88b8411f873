/*
 * Shows non-interactive text and image content: the label takes no focus, is skipped by hit
 * testing and wraps words. ApplyStyle expects LabelStyles. It copies padding, margins, font and
 * border into a default style and a disabled style, applies the theme colors, scales both styles
 * to the device DPI and marks the label dirty for relayout.
 */
using C1.Framework;
using C1.Win.Input.Styles;
using System;

/// <summary>
/// Encapsulates the span, its text and style.
/// </summary>
internal class LabelElement : ImageTextPanel, IThemedElement, IImageTextContent, IDisposableElement, IDisposable
{
    private bool _isDisposed;

    public LabelElement()
    {
        Focusable = false;
        HitTestable = false;
        WordWrap = true;
    }

    public void Dispose()
    {
        Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Guarded by _isDisposed. It disposes the children and then the label's style.
    /// </summary>
    protected virtual void Dispose(bool disposing)
    {
        if (_isDisposed)
            return;
        if (disposing)
        {
            this.DisposeChildren();
            if (this.Style != null)
                this.Style.Dispose();
        }
        _isDisposed = true;

    }

    /// <summary>
    /// Missing default and disabled styles are created on first use, so repeated calls update the
    /// same style objects.
    /// </summary>
    public void ApplyStyle(C1.Win.Themes.BaseStyle baseStyle)
    {
        if (Style == null)
        {
            this.Style = new Style("LabelDefault");
        }
        if (Style.Disabled == null)
        {
            Style.Disabled = new Style("LabelDisabled");
        }
        LabelStyles spanStyle = baseStyle as LabelStyles;

        // Initialize the font styles to the label style
        Style.Padding = spanStyle.Padding;
        Style.Margins = spanStyle.Margins;
        Style.Font = spanStyle.Font;
        Style.Border = spanStyle.Border;
        spanStyle.Default.ApplyToStyle(Style);
        ScaleToDeviceDPI(Style);

        Style.Disabled.Padding = spanStyle.Padding;
        Style.Disabled.Margins = spanStyle.Margins;
        Style.Disabled.Font = spanStyle.Font;
        Style.Disabled.Border = spanStyle.Border;
        spanStyle.Disabled.ApplyToStyle(Style.Disabled);
        ScaleToDeviceDPI(Style.Disabled);

        this.SetDirty(true);
    }


}
