/*
 * Constant component name and description strings, hidden from property grids and IntelliSense.
 */
using System.ComponentModel;

[Browsable(false)]
[EditorBrowsable(EditorBrowsableState.Never)]
internal static class ProductInfo
{
    public const string ComponentName = "C1.Win.Ribbon";
    public const string ProductDescription = "Ribbon for .NET";
}
