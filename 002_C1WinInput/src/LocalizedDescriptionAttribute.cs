/*
 * Turns a resource key into a description: on first read the key is replaced by its string from
 * the input controls' resources. TypeId comes from the first DescriptionAttribute on
 * ISupportInitialize, if one exists.
 */
using System;
using System.ComponentModel;
using C1.Framework;

/// <summary>
/// Description attribute whose text is looked up in the localized resources.
/// </summary>
[AttributeUsage(AttributeTargets.All)]
internal class LocalizedDescriptionAttribute : DescriptionAttribute
{
    private bool _localized;

    public LocalizedDescriptionAttribute(string description)
        : base(description)
    {
    }

    public override string Description
    {
        get
        {
            // The lookup runs once, and later reads return the stored DescriptionValue.
            if (!_localized)
            {
                _localized = true;
                DescriptionValue = ResourceLookup<C1.Win.Input.GrapeCity.Resources.Strings>.GetString(base.Description);
            }
            return base.Description;
        }
    }

    public override object TypeId
    {
        get
        {
            // Returns the type of the first description attribute found on ISupportInitialize, or
            // the base TypeId if there is none.
            object[] attributes = typeof(ISupportInitialize).GetCustomAttributes(typeof(DescriptionAttribute), true);
            if (attributes.Length == 0)
                return base.TypeId;

            return attributes[0].GetType();
        }
    }
}
