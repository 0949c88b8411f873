using System;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using C1.Util.Licensing;
using GrapeCity.Common;
using Xunit;

namespace C1.Win.Tests
{
    // Tests that set the licensing stand-in's state join this collection: it runs alone, after the others.
    [CollectionDefinition("Licensing", DisableParallelization = true)]
    public class LicensingCollection { }

    // Sets the stand-in's state and starts ProviderInfo afresh, as in a new process (it keeps an activated answer for
    // the process); Dispose restores "no licence". Usage: using (new LicenseState(ActivationState.TrialActivated)) { ... }
    public sealed class LicenseState : IDisposable
    {
        /// <summary>
        /// Reset comes first, so an answer kept by an earlier test cannot decide this one.
        /// </summary>
        public LicenseState(ActivationState state)
        {
            Reset();
            LicenseService.SetStateForTesting(state);
        }

        public void Dispose()
        {
            // The state goes back before the second Reset, so nothing kept under the test's state
            // outlives it.
            LicenseService.SetStateForTesting(ActivationState.NoLicense);
            Reset();
        }

        static void Reset()
        {
            // These names must match private static fields of ProviderInfo. If a field is renamed,
            // GetField returns null and SetValue throws.
            typeof(ProviderInfo).GetField("_activatedAssemblyLicenseInfo", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            typeof(ProviderInfo).GetField("_nagScreenNagged", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
        }
    }

    [Collection("Licensing")]
    public class LicensingTests
    {
        /// <summary>
        /// Every entry point is called with the caller's type and instance.
        /// </summary>
        static readonly Action<Type, object>[] EntryPoints =
            { ProviderInfo.Validate, ProviderInfo.b, ProviderInfo.RegisterControlAndProductForLicensing };

        [Fact]
        public void EveryEntryPointRefusesWithoutATrialOrProductLicence()
        {
            var refused = Enum.GetValues(typeof(ActivationState)).Cast<ActivationState>()
                .Where(s => s != ActivationState.TrialActivated && s != ActivationState.ProductActivated);
            // Guards against the filter leaving nothing, which would let the loop pass with no
            // checks.
            Assert.NotEmpty(refused);
            foreach (var state in refused)
                foreach (var check in EntryPoints)
                    using (new LicenseState(state))
                    {
                        Assert.Throws<LicenseException>(() => check(GetType(), this));
                        // the answer kept for the process does not let a second control on
                        Assert.Throws<LicenseException>(() => check(GetType(), this));
                    }
        }

        [Theory]
        [InlineData(ActivationState.TrialActivated)]
        [InlineData(ActivationState.ProductActivated)]
        public void ATrialOrProductLicenceLetsTheCallerOn(ActivationState state)
        {
            foreach (var check in EntryPoints)
                using (new LicenseState(state))
                {
                    check(GetType(), this);
                    // The about-box data carries the state's name between semicolons, with -1
                    // last.
                    Assert.Equal($"VelteNor WinForms;{state};-1", ProviderInfo.GetAboutBoxLicenseData(GetType(), this));
                }
        }
    }
}
