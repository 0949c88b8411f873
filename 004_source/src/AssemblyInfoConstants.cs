/*
 * Groups compile-time string constants for branding, version numbers and the toolbar's type name
 * and description into three static classes that have no behavior.
 */
using System.ComponentModel;

static class BrandInfo
{
    public const string Company = "SOLDENIX inc.";
    public const string Product = "VelteNor Studio for WinForms";
    public const string Copyright = "\u00A9\uFE0F SOLDENIX inc. All rights reserved.";
}

static class VersionInfo
{
    private const string BuildNumber = ".20242.688";
    private const string MajorVersion = "8.0";
    /// <summary>
    /// Version and AssemblyVersion hold the same text, which is MajorVersion followed by
    /// BuildNumber written out as one literal.
    /// </summary>
    internal const string Version = "8.0.20242.688";
    internal const string AssemblyVersion = "8.0.20242.688";
}

[Browsable(false)]
[EditorBrowsable(EditorBrowsableState.Never)]
static class ToolbarInfo
{
    public const string ToolbarName = "C1.Win.FlexChart.Toolbar";
    public const string Description = "Toolbar control of FlexChart for .NET";
}
