/*
 * Holds theme version data as pairs of a schema version and a product build. Each schema string is
 * also parsed into a Version object. Each full version string joins the schema and the build with
 * one space, so ThemeFullVersion2014 is "1.1 5.0.20141.20".
 */
using System;

internal static class ThemeVersions
{
    internal const string ProductVersion = "5.0";

    internal const string ThemeSchemaVersion10 = "1.0";
    /// <summary>
    /// Parsed once when the class is first used; "1.0" gives major 1 and minor 0.
    /// </summary>
    internal static readonly Version SchemaVersion10 = new Version(ThemeSchemaVersion10);
    internal const string ProductBuild2013 = "5.0.20133.12";
    /// <summary>
    /// Yields "1.0 5.0.20133.12", which ControlThemeVersion uses as its minimum.
    /// </summary>
    internal const string ThemeFullVersion2013 = ThemeVersions.ThemeSchemaVersion10 + " " + ThemeVersions.ProductBuild2013;

    internal const string ThemeSchemaVersion11 = "1.1";
    internal static readonly Version SchemaVersion11 = new Version(ThemeSchemaVersion11);
    internal const string ProductBuild2014 = "5.0.20141.20";
    internal const string ThemeFullVersion2014 = ThemeVersions.ThemeSchemaVersion11 + " " + ThemeVersions.ProductBuild2014;

    internal const string ThemeSchemaVersion111 = "1.1.1";
    /// <summary>
    /// A three-part schema string also sets the build field, so "1.1.1" parses to major 1, minor 1
    /// and build 1.
    /// </summary>
    internal static readonly Version SchemaVersion111 = new Version(ThemeSchemaVersion111);
    internal const string ProductBuild2014Patch = "5.0.20141.30";
    internal const string ThemeFullVersion2014Patch = ThemeVersions.ThemeSchemaVersion111 + " " + ThemeVersions.ProductBuild2014Patch;

    internal const string ThemeSchemaVersion112 = "1.1.2";
    internal static readonly Version SchemaVersion112 = new Version(ThemeSchemaVersion112);
    internal const string ProductBuild2020 = "5.0.20202.429";
    internal const string ThemeFullVersion2020 = ThemeVersions.ThemeSchemaVersion112 + " " + ThemeVersions.ProductBuild2020;

    internal const string ThemeSchemaVersion113 = "1.1.3";
    internal static readonly Version SchemaVersion113 = new Version(ThemeSchemaVersion113);
    /// <summary>
    /// Holds the same build string as ProductBuild2020, so ThemeFullVersionLatest differs from
    /// ThemeFullVersion2020 only in its schema part, "1.1.3" against "1.1.2".
    /// </summary>
    internal const string ProductBuildLatest = "5.0.20202.429";
    internal const string ThemeFullVersionLatest = ThemeVersions.ThemeSchemaVersion113 + " " + ThemeVersions.ProductBuildLatest;
}
