// Stand-in for LicenseInfo<T> and LicenseRecord<T> (GrapeCity.Common licensing library): a product's licence and its state.
using System;
using GrapeCity.Common;

public class LicenseInfo<T> where T : ProductDefinition
{
    public LicenseInfo(T product, ActivationState state)
    {
        Product = product;
        h = state;
    }

    public T Product { get; }

    /// <summary>The activation state.</summary>
    public ActivationState h { get; }

    /// <summary>Set when the licence is used without the activation dialog having been shown.</summary>
    public bool w;

    /// <summary>The message for the state.</summary>
    public string m => $"{Product?.e}: {h}";

    /// <summary>The remaining days; -1, the stand-in keeps no dates.</summary>
    public int ag()
    {
        return -1;
    }

    /// <summary>Gives the state and its message.</summary>
    public void ah(out ActivationState state, out string message)
    {
        state = h;
        message = m;
    }
}

public class LicenseRecord<T> : LicenseInfo<T> where T : ProductDefinition
{
    public LicenseRecord(T product, bool valid, DateTime baseDate)
        : base(product, valid ? ActivationState.ProductActivated : ActivationState.NoLicense)
    {
        BaseDate = baseDate;
    }

    public DateTime BaseDate { get; }
}
