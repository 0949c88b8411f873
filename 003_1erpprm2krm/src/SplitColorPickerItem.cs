/*
 * Keeps the color picker settings shared by a group of split button ribbon elements and keeps
 * every element in SyncElements in step with them. Each element's RibbonItem is cast to
 * RibbonColorPicker, so each synchronized element must carry a color picker or the casts throw.
 * ApplyTo copies the stored visibility, palette and color onto an element, and each property
 * setter pushes later changes to all registered elements. The ColorSelected event keeps its
 * handlers in a field that callers read back through GetColorSelectedHandler.
 */
using System;
using System.Drawing;
using C1.Win.Ribbon;

/// <summary>
/// Represents a shared RibbonSplitButton properties.
/// </summary>
internal class SplitColorPickerItem : RibbonSplitButtonItem
{
    /// <summary>
    /// Writes the stored palette value, OfficeColorPalette.Office by its field initializer, onto
    /// the color picker of the button passed in.
    /// </summary>
    internal SplitColorPickerItem(XRibbonSplitButton ribbonSplitButton)
        : base(ribbonSplitButton)
    {
        ((RibbonColorPicker)ribbonSplitButton.RibbonItem).PaletteItem.OfficeColorPalette = Palette;
    }

    /// <summary>
    /// Copies the stored state onto the element before base.ApplyTo runs; the automatic icon is
    /// refreshed after the base call and only while the automatic item is visible.
    /// </summary>
    internal override void ApplyTo(XRibbonElement element)
    {
        RibbonColorPicker xRibbonSplitButtonColorPicker = (RibbonColorPicker)element.RibbonItem;
        xRibbonSplitButtonColorPicker.AutomaticItem.Visible = _showNoColorButton;
        xRibbonSplitButtonColorPicker.PaletteItem.OfficeColorPalette = _paletteColor;
        // An empty color stands for the automatic choice: Color.Empty presses the automatic item,
        // while any other color, such as Color.Red, leaves it unpressed and is set on the palette
        // and standard items.
        xRibbonSplitButtonColorPicker.AutomaticItem.Pressed = _color.IsEmpty;
        xRibbonSplitButtonColorPicker.PaletteItem.Color = _color;
        xRibbonSplitButtonColorPicker.StandardItem.Color = _color;

        base.ApplyTo(element);
        if (_showNoColorButton)
            xRibbonSplitButtonColorPicker.UpdateAutomaticIcon();
    }

    internal bool PaletteVisible
    {
        get { return _showNoColorButton; }
        set
        {
            // The equality check skips the loop when the value is unchanged, so assigning the same
            // value again does not refresh the icons.
            if (_showNoColorButton != value)
            {
                _showNoColorButton = value;
                foreach (XRibbonElement element in SyncElements)
                {
                    RibbonColorPicker xRibbonSplitButtonColorPicker = (RibbonColorPicker)element.RibbonItem;
                    xRibbonSplitButtonColorPicker.AutomaticItem.Visible = value;
                    if (value) // update picker
                        xRibbonSplitButtonColorPicker.UpdateAutomaticIcon();
                }
            }
        }
    }
    internal OfficeColorPalette Palette
    {
        get { return _paletteColor; }
        set
        {
            if (_paletteColor != value)
            {
                _paletteColor = value;
                foreach (XRibbonElement element in SyncElements)
                    ((RibbonColorPicker)element.RibbonItem).PaletteItem.OfficeColorPalette = value;
            }
        }
    }
    /// <summary>
    /// Gets or sets a Color value indicating the current color selected in
    /// the color picker.
    /// </summary>
    internal System.Drawing.Color SelectedColor
    {
        get { return _color; }
        set 
        {
            // Unlike the other setters there is no equality check, so assigning the current color
            // still rewrites all three items and calls SetDirty on every element.
            _color = value;
            foreach (XRibbonElement element in SyncElements)
            {
                RibbonColorPicker xRibbonSplitButtonColorPicker = (RibbonColorPicker)element.RibbonItem;
                xRibbonSplitButtonColorPicker.AutomaticItem.Pressed = _color.IsEmpty;
                xRibbonSplitButtonColorPicker.PaletteItem.Color = _color;
                xRibbonSplitButtonColorPicker.StandardItem.Color = _color;
                element.SetDirty();
            }
        }
    }

    internal Color HighlightColor
    {
        get { return _noColorButtonTextColor; }
        set
        {
            if (_noColorButtonTextColor != value)
            {
                _noColorButtonTextColor = value;
                // The icon refresh runs only while the automatic item is visible; with it hidden,
                // the new value is only stored here.
                if (_showNoColorButton)
                {
                    foreach (XRibbonElement element in SyncElements)
                        ((RibbonColorPicker)element.RibbonItem).UpdateAutomaticIcon();
                }
            }
        }
    }

    internal Color BorderColor
    {
        get { return _recentlyUsedButtonTextColor; }
        set
        {
            // The value is only stored; no element is updated when it changes.
            _recentlyUsedButtonTextColor = value;
        }
    }

    /// <summary>
    /// Backing delegate for ColorSelected; it stays null until a handler is added, so
    /// GetColorSelectedHandler can return null.
    /// </summary>
    EventHandler SelectedColorChanged;
    internal event EventHandler ColorSelected
    {
        add
        {
            EventHandler prevHandler;
            EventHandler handler = SelectedColorChanged;
            // Do while previous handler is not the same as the
            // one read, try again until the one read is the same as previous
            do
            {
                prevHandler = handler;
                EventHandler newHandler = (EventHandler)Delegate.Combine(prevHandler, value);
                handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref SelectedColorChanged, newHandler, prevHandler);
            } while (handler != prevHandler);
        }
        remove
        {
            EventHandler prevHandler;
            EventHandler handler = SelectedColorChanged;
            // Do while previous handler is not the same as the
            // one read, try again until the one read is the same as previous
            do
            {
                prevHandler = handler;
                EventHandler newHandler = (EventHandler)Delegate.Remove(prevHandler, value);
                handler = System.Threading.Interlocked.CompareExchange<EventHandler>(ref SelectedColorChanged, newHandler, prevHandler);
            } while (handler != prevHandler);
        }
    }
    internal EventHandler GetColorSelectedHandler()
    {
        return SelectedColorChanged;
    }

    #region VS
    private bool _showNoColorButton = false;
    private Color _color = Color.Empty;
    private OfficeColorPalette _paletteColor = OfficeColorPalette.Office;
    private Color _noColorButtonTextColor = RibbonConst.TextColor;
    private Color _recentlyUsedButtonTextColor = RibbonConst.ErrorColor;
    #endregion //VS   
}
