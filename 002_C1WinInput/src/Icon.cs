/// <summary>
/// Provides a simple icon wrapper.
/// </summary>
class IconHolder
{
    private readonly C1.Framework.C1Icon _icon;
    /// <summary>
    /// Creates a new instance of <see cref="IconHolder" />.
    /// </summary>
    /// <param name="icon">Wrapped icon.</param>
    public IconHolder(C1.Framework.C1Icon icon)
    {
        // Stored as given, null included; the holder never replaces it.
        _icon = icon;
    }
    /// <summary>
    /// Gets the wrapped icon.
    /// </summary>
    public C1.Framework.C1Icon Icon
    {
        get { return _icon; }
    }
}
