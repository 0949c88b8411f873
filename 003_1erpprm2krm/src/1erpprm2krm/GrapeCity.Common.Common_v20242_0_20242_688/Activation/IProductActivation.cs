#nullable enable

using System;
using GrapeCity.Common;

/// <summary>
/// Interface to encapsulate the activation state of a product license.
/// </summary>
/// <typeparam name="TProduct"></typeparam>
internal interface IProductActivation<out TProduct> where TProduct : ProductLicense, new()
{
    /// <summary>
    /// Gets an instance of the product license.
    /// </summary>
    TProduct Product { get; }

    /// <summary>
    /// Gets the license key.
    /// </summary>
    string LicenseKey { get; }

    /// <summary>
    /// Gets a value indicating whether the product is licensed.
    /// </summary>
    bool IsLicensed { get; }

    /// <summary>
    /// Gets the licensee name.
    /// </summary>
    string LicenseeName { get; }

    /// <summary>
    /// Gets the product key.
    /// </summary>
    string ProductKey { get; }

    /// <summary>
    /// Gets the product version.
    /// </summary>
    string ProductVersion { get; }

    /// <summary>
    /// Gets the serial number.
    /// </summary>
    string SerialNumber { get; }

    /// <summary>
    /// Gets the edition.
    /// </summary>
    string Edition { get; }

    /// <summary>
    /// Gets a value indicating whether the license is trial.
    /// </summary>
    bool IsTrial { get; }

    /// <summary>
    /// Gets or sets a value indicating whether the product is activated.
    /// </summary>
    bool IsActivated { get; set; }

    /// <summary>
    /// Gets a value indicating whether the license is expired.
    /// </summary>
    bool IsExpired { get; }

    /// <summary>
    /// Gets the base date of the product.
    /// </summary>
    DateTime BaseDate { get; }

    /// <summary>
    /// Gets the remaining days.
    /// </summary>
    /// <returns></returns>
    int GetRemainingDays();

    /// <summary>
    /// Gets the activation state.
    /// </summary>
    void Activate(out ActivationState state, out string message);
}
#nullable restore
