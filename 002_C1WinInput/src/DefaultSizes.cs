using System.Drawing;

/// <summary>
/// The default sizes of the input controls and their glyphs.
/// </summary>
internal static class DefaultSizes
{
    /// <summary>The default size of a button.</summary>
    public static readonly Size ButtonSize = new Size(75, 23);
    /// <summary>The default size of a check box.</summary>
    public static readonly Size CheckBoxSize = new Size(104, 24);
    /// <summary>The default size of a radio button.</summary>
    public static readonly Size RadioButton = new Size(104, 24);
    /// <summary>The default size of a label.</summary>
    public static readonly Size Label = new Size(100, 23);
    /// <summary>The default size of a range slider.</summary>
    public static readonly Size RangeSlider = new Size(200, 24);
    /// <summary>The size of a radio button glyph.</summary>
    public static readonly Size IconSize = new Size(14, 14);
    /// <summary>The size of a check box glyph.</summary>
    public static readonly Size CheckBoxIconSize = new Size(13, 13);
    /// <summary>The default size of an image shown by a button.</summary>
    public static readonly Size ButtonImageSize = new Size(16, 16);
    /// <summary>The default size of a text box control.</summary>
    public static readonly Size InputHost = new Size(100, 23);
    /// <summary>The size of the arrows of the small up and down buttons of an editor.</summary>
    public static readonly Size ButtonsSizeUpDown = new Size(8, 4);
    /// <summary>The size of the dots of an editor's modal button.</summary>
    public static readonly Size ButtonsSizeModal = new Size(10, 3);
    /// <summary>The size of the plus and minus of an editor's side-by-side up and down buttons.</summary>
    public static readonly Size ButtonsSizeSideBySide = new Size(8, 8);
    /// <summary>The size of the arrow of a drop-down button.</summary>
    public static readonly Size DropDownArrowSize = new Size(8, 4);
    /// <summary>The size of the arrow of a drop-down item that opens a sub-list.</summary>
    public static readonly Size ItemArrowSize = new Size(4, 8);
    /// <summary>The size of the default (check mark) icon of a drop-down item.</summary>
    public static readonly Size ItemIconSize = new Size(12, 12);

    /// <summary>The padding of an item of a combo box's drop-down list.</summary>
    public static readonly C1.Framework.Thickness ItemPadding = new C1.Framework.Thickness(4, 2);

    /// <summary>The size of a drop-down control's drop-down when it hosts no control.</summary>
    public static readonly Size DropDownFormSize = new Size(150, 100);
}
