// Stand-in for LicenseService (GrapeCity.Common licensing library). It answers "no licence" (ActivationState.NoLicense)
// for every product; no key, setting, file, environment variable or date changes that. Only a test's own call to
// SetStateForTesting makes it answer another state.
using GrapeCity.Common;

public static class LicenseService
{
    private static ActivationState _state = ActivationState.NoLicense;

    /// <summary>The key of the product the next look-up is for (ProductDefinition.b); the stand-in answers every product alike.</summary>
    public static string ao_;

    /// <summary>For tests only: sets the state the service answers from now on.</summary>
    public static void SetStateForTesting(ActivationState state)
    {
        _state = state;
    }

    /// <summary>The design-time licence, or null when there is none.</summary>
    public static LicenseInfo<ProductDefinition> g()
    {
        return _state == ActivationState.NoLicense ? null : i(new StandardProduct());
    }

    /// <summary>The licence info of a product, to show in the activation dialog.</summary>
    public static LicenseInfo<ProductDefinition> c(ProductDefinition product, bool check)
    {
        return i(product);
    }

    /// <summary>The run-time licence of a product.</summary>
    public static LicenseInfo<ProductDefinition> i(ProductDefinition product)
    {
        return new LicenseInfo<ProductDefinition>(product, _state);
    }
}
