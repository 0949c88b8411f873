using System;
using System.ComponentModel;
using C1.Framework;

/// <summary>
/// Category attribute whose text is looked up in the localized resources.
/// </summary>
[AttributeUsage(AttributeTargets.All)]
internal class LocalizedCategoryAttribute : CategoryAttribute
{
    public LocalizedCategoryAttribute(string category)
        : base(category)
    {
    }

    /// <summary>
    /// The category text is treated as a resource key and resolved through the input resources.
    /// </summary>
    protected override string GetLocalizedString(string value)
    {
        return ResourceLookup<C1.Win.Input.GrapeCity.Resources.Strings>.GetString(value);
    }
}
