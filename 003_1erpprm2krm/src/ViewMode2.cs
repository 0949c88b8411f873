/// <summary>
/// View modes from Default at zero to Custom at five.
/// </summary>
internal enum ViewMode2
{
    Default = 0,
    Compact = 1,
    Wide = 2,
    Full = 3,
    Minimal = 4,
    Custom = 5,
}
