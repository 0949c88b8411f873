using C1.Framework;

/// <summary>
/// Provides the localized strings of the input controls.
/// </summary>
internal class InputResources : ResourceLookup<C1.Win.Input.GrapeCity.Resources.Strings>
{
    /// <summary>
    /// This adds nothing to the lookup. It only binds it to the input resource strings.
    /// </summary>
    public InputResources()
    {
    }
}
