// Stand-in for LicenseDialog<T> (GrapeCity.Common licensing library), the activation dialog. A plain stand-in: there is
// no activation here, so ShowDialog writes the product and its state to the trace output and returns; it never blocks.
using System.Diagnostics;
using System.Windows.Forms;
using GrapeCity.Common;

public class LicenseDialog<T> where T : ProductDefinition
{
    private readonly T _product;
    private readonly LicenseInfo<T> _info;

    public LicenseDialog(T product, LicenseInfo<T> info, IWin32Window owner)
    {
        _product = product;
        _info = info;
    }

    public void ShowDialog()
    {
        Trace.WriteLine($"{_product?.e}: {_info?.h ?? ActivationState.NoLicense}; activation is not available in this build.");
    }
}
