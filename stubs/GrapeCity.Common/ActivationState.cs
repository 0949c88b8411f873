// Stand-in for GrapeCity.Common.ActivationState (GrapeCity.Common licensing library): the states ProviderInfo tells apart.
namespace GrapeCity.Common
{
    public enum ActivationState
    {
        NoLicense,
        TrialActivated,
        ProductActivated,
    }
}
