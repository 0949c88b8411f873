/*
 * Licensed controls call this check to obtain a license or fail with LicenseException.
 * RequireLicense and its aliases defer to ResolveLicense, which first lets exempt callers through,
 * then handles design-tool and test-host processes through LicenseService, and otherwise checks
 * this assembly's product. On that last path it shows the activation dialog at most once per
 * process and caches the result in static fields. The about-box and license-data helpers reuse the
 * cached result, calling RequireLicense only when nothing is cached.
 */
using System;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using System.Diagnostics.CodeAnalysis;
using System.ComponentModel.Design;
using System.Linq;
using GrapeCity.Common.Resources;
using System.Globalization;

namespace C1.Util.Licensing
{
        /// <summary>
        /// All state is static, so every instance and every licensed control in the process share
        /// one cached result and one notice flag.
        /// </summary>
        internal class ProviderInfo
        {
            /// <summary>
            /// Last result from ResolveLicense, reused by later calls and by the about-box helpers.
            /// </summary>
            private static LicenseInfo<ProductDefinition> _activatedAssemblyLicenseInfo = null;
            private static ProductDefinition _productInfo = new StandardProduct();
            /// <summary>
            /// Set once the dialog has been shown, the non-interactive notice has run, or a product
            /// activation succeeded. After that the runtime path shows no further dialog.
            /// </summary>
            private static bool _nagScreenNagged = false;

            public ProviderInfo()
            {
            }

            /// <summary>
            /// Forwards to the static check, so it can throw LicenseException.
            /// </summary>
            public LicenseInfo<ProductDefinition> GetLicense(Type type, object instance, bool isLicensedComponent)
            {
                return ProviderInfo.RequireLicense(type, instance);
            }

        internal static LicenseInfo<ProductDefinition> RequireLicense(Type type, object instance)
            {
            return ResolveLicense(type, instance, true);
            }

        // The licensed controls' constructors call the check under these names.
        internal static void Validate(Type type, object instance) => RequireLicense(type, instance);
        /// <summary>
        /// The aliases discard the returned license, so their callers learn of failure only through
        /// LicenseException.
        /// </summary>
        internal static void b(Type type, object instance) => RequireLicense(type, instance);
        internal static void RegisterControlAndProductForLicensing(Type type, object instance) => RequireLicense(type, instance);

        /// <summary>
        /// validateType only decides whether the runtime path may show the dialog; RequireLicense
        /// always passes true.
        /// </summary>
        internal static LicenseInfo<ProductDefinition> ResolveLicense(Type type, object instance, bool validateType)
            {
                // With an exempt assembly on the stack, a LicenseRecord built from null, true and
                // DateTime.MinValue is returned without touching LicenseService or the cache.
                if (TrustedCallerAttribute.IsTrustedCaller())
                {
                    // If one of those super provider assemblies detected, 
                    // we don't block users who set design time referenced assemblies 
                    // with non-valid license keys.
                    return new LicenseRecord<ProductDefinition>(null, true, DateTime.MinValue);
                }

                string callingAssemblyName = Assembly.GetEntryAssembly()?.FullName;
                // The design-time path is taken only when the entry assembly's name starts with
                // DesignToolsServer or testhost and ends with the matching public key token.
                bool bIsDesignmodeThread = ProviderInfo.IsAssemblyNamed(callingAssemblyName, "DesignToolsServer", "31bf3856ad364e35") || ProviderInfo.IsAssemblyNamed(callingAssemblyName, "testhost", "b03f5f7f11d50a3a");
                GrapeCity.Common.ActivationState resultState = GrapeCity.Common.ActivationState.NoLicense;
                if (bIsDesignmodeThread)
                {
                    LicenseService.ao_ = _productInfo.b;
                    var licInfo = LicenseService.g();
                    string w_msg = "";
                    if (licInfo != null)
                {
                        licInfo.ah(out resultState, out w_msg);
                }
                    // A missing result, or one whose message contains "Expired", fails the check.
                    // When there is no result at all, a default product's result is first shown in
                    // the activation dialog.
                    if (licInfo == null || w_msg.Contains("Expired"))
                    {
                        if (licInfo == null)
                        {
                            LicenseInfo<ProductDefinition> defaultLicInfo = LicenseService.c(new StandardProduct(), false);
                            ShowActivationDialog(defaultLicInfo.Product, defaultLicInfo.h, defaultLicInfo);
                        }
                        throw new LicenseException(type);
                }
                    // Any other design-time result is cached and returned as is, without checking
                    // resultState.
                    _activatedAssemblyLicenseInfo = licInfo;
                return licInfo;
            }
                // Cached product or trial results are served only after the flag is set, so until
                // the first notice a fresh result is fetched every time.
                if (_activatedAssemblyLicenseInfo != null && _nagScreenNagged && (_activatedAssemblyLicenseInfo.h == GrapeCity.Common.ActivationState.ProductActivated || _activatedAssemblyLicenseInfo.h == GrapeCity.Common.ActivationState.TrialActivated))
                {
                    return _activatedAssemblyLicenseInfo;
                }
                LicenseInfo<ProductDefinition> licenseInfo = GetAssemblyLicenseInfo();
                resultState = licenseInfo.h;
                // Anything short of product activation triggers the one-time notice. An
                // interactive process sees the dialog, while otherwise w is set on the result;
                // either way the flag is set so the notice never repeats.
                if (resultState != GrapeCity.Common.ActivationState.ProductActivated && !_nagScreenNagged)
                {
                    if (validateType && System.Environment.UserInteractive)
                    {
                    _nagScreenNagged = true;
                        ShowActivationDialog(licenseInfo.Product, resultState, licenseInfo);
                    }
                    if (!_nagScreenNagged)
                    {
                        licenseInfo.w = true;
                        _nagScreenNagged = true;
                    }
                }

                _activatedAssemblyLicenseInfo = licenseInfo;

                // Example: with no license, the first call shows the dialog, sets the flag and
                // throws. Later calls fetch a fresh result, skip the dialog and throw again,
                // whereas a trial result is returned and then served from the cache.
                switch (resultState)
                {
                    case GrapeCity.Common.ActivationState.ProductActivated:
                    case GrapeCity.Common.ActivationState.TrialActivated:
                        // A product activation sets the flag itself, since it never entered the
                        // notice block, so the next call is served from the cache.
                        _nagScreenNagged |= (resultState == GrapeCity.Common.ActivationState.ProductActivated);
                        return licenseInfo;
                    default:
                        throw new LicenseException(type, instance, licenseInfo.m);
                }
            }

            [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object")]
            internal static string GetAboutBoxLicenseData(Type type, object instance)
            {
                string licenseInfo = null;
                // Uses the cached result when present; otherwise it runs a full RequireLicense,
                // which can show the dialog or throw.
                var info = _activatedAssemblyLicenseInfo != null ?
                    _activatedAssemblyLicenseInfo :
                    RequireLicense(type, instance);
                if (info != null)
                        {
                    licenseInfo = $"{info.Product.e};{info.h};{info.ag()}";
                        }
                else
                {
                    // Fixed fallback in the same three-part, ';'-separated shape, used when no
                    // result is available.
                    licenseInfo = "VelteNor WinForms;NoLicense;-1";
                }
                return licenseInfo;
                    }

            [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "object")]
            internal static string[] GetLicenseData(Type type, object instance)
                {
                var info = _activatedAssemblyLicenseInfo != null ?
                    _activatedAssemblyLicenseInfo :
                    RequireLicense(type, instance);
                if (info != null)
                    {
                    // NativeData and BaseDate are read by reflection on the result's runtime type,
                    // so either one becomes null when that public property is missing or holds
                    // null.
                    string nativeData = info.GetType().GetProperty("NativeData", BindingFlags.Instance | BindingFlags.Public)?.GetValue(info)?.ToString();
                    string baseDate = info.GetType().GetProperty("BaseDate", BindingFlags.Instance | BindingFlags.Public)?.GetValue(info)?.ToString();
                    string productName = info.Product.e;
                    string productCode = info.Product.d.ToString();
                    string productGUID = info.Product.g;
                    return new string[] { nativeData, baseDate, productName, productCode, productGUID };
                    }
                return null;
            }

        internal static void ShowAboutBox(object instance)
        {
            // The dialog opens only when some type in the instance's hierarchy comes from an
            // assembly carrying the product attribute, and it receives the cached result as is.
            Type type = FindLicensedType(instance);
            if (type != null)
            {
                ShowAboutBox(type, _activatedAssemblyLicenseInfo);
            }
        }

        private static void ShowAboutBox(Type type, LicenseInfo<ProductDefinition> licenseInfo)
        {
            ShowActivationDialog(_productInfo, licenseInfo.h, licenseInfo);
        }

        internal static void ShowLicenseForm(Type type, LicenseInfo<ProductDefinition> licInfo, bool designTime)
        {
            ShowActivationDialog(_productInfo, licInfo.h, licInfo);
        }

        internal static Type FindLicensedType(object instance)
            {
                // Walks from the instance's own type up through its base types, stopping before
                // object, and returns the first one whose assembly qualifies.
                for (Type type = instance.GetType(); type != null && type != typeof(object); type = type.BaseType)
                    {
                    if (IsCurrentLicensedType(type.Assembly))
                    {
                        return type;
                    }
                }
                return null;
                    }

        private static bool IsCurrentLicensedType(Assembly assembly)
                {
            foreach (object attribute in assembly.GetCustomAttributes(false))
                {
                // Attributes are compared by simple type name, so an attribute with that name from
                // any namespace counts.
                if (attribute.GetType().Name == nameof(C1ProductInfoAttribute))
                    {
                        return true;
                    }
                }
            return false;
                }

        /// <summary>
        /// LicenseService.ao_ is assigned before LicenseService.i is called, the same order used on
        /// the design-time path.
        /// </summary>
        private static LicenseInfo<ProductDefinition> GetAssemblyLicenseInfo()
        {
            LicenseService.ao_ = _productInfo.b;
            return LicenseService.i(_productInfo);
        }

        /// <summary>
        /// A non-null licInfo supplies the product shown, overriding p_tool; ShowDialog blocks
        /// until the dialog is closed.
        /// </summary>
        protected static void ShowActivationDialog(ProductDefinition p_tool, GrapeCity.Common.ActivationState p_lit, LicenseInfo<ProductDefinition> licInfo)
            {
                // Only a ja-JP UI culture assigns a ResourceManager for the ja resource set and
                // the ja culture to LicenseResource's fields before the dialog is built.
                if (System.Globalization.CultureInfo.CurrentUICulture.Name == "ja-JP")
            {
                LicenseResource.aw = new System.Resources.ResourceManager("GrapeCity.Common.Resources.ja.LicenseResource", System.Reflection.Assembly.GetExecutingAssembly());
                LicenseResource.ax = new System.Globalization.CultureInfo("ja");
                }
            if (licInfo != null)
            {
                p_tool = licInfo.Product;
            }
            new LicenseDialog<ProductDefinition>(p_tool, licInfo, null).ShowDialog();
                }

        /// <summary>
        /// Returns false for a null name. StartsWith and EndsWith here use the current culture's
        /// comparison, and the name must end with "PublicKeyToken=" followed immediately by the
        /// given token.
        /// </summary>
        internal static bool IsAssemblyNamed(string assemblyName, string start, string end)
        {
            return assemblyName != null && assemblyName.StartsWith(start) && assemblyName.EndsWith("PublicKeyToken=" + end);
        }
            }
        }
