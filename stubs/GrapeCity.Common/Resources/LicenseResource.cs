// Stand-in for GrapeCity.Common.Resources.LicenseResource (GrapeCity.Common licensing library): the activation dialog's
// strings, which ProviderInfo points at Japanese resources for ja-JP.
using System.Globalization;
using System.Resources;

namespace GrapeCity.Common.Resources
{
    public static class LicenseResource
    {
        /// <summary>The resources of the dialog's strings.</summary>
        public static ResourceManager aw;

        /// <summary>The culture of the dialog's strings.</summary>
        public static CultureInfo ax;
    }
}
