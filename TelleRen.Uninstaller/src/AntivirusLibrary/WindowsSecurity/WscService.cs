using System;
using Calvelix.AntivirusLibrary.WindowsSecurity.Models;

namespace Calvelix.AntivirusLibrary.WindowsSecurity
{
    /// <summary>
    /// IWscService over the native Security Center bridge (WscMethods). Every call checks the
    /// status code it gets back and throws on any value other than 0.
    /// </summary>
    public class WscService : IWscService
    {
        /// <summary>
        /// These are sent as the API version with every authentication request.
        /// </summary>
        private const uint ApiMajorVersion = 1;
        private const uint ApiMinorVersion = 0;

        /// <summary>
        /// productId and the licence path are passed to the native call as given. A nonzero result
        /// throws InvalidOperationException naming Authenticate.
        /// </summary>
        public void Authenticate(uint productId, string licenseFullPath)
        {
            AuthenticationData authenticationData = new AuthenticationData
                                                    {
                                                        api_major_version = ApiMajorVersion,
                                                        api_minor_version = ApiMinorVersion,
                                                        product_id = productId,
                                                        key_path = licenseFullPath
                                                    };
            Check(WscMethods.Authenticate(ref authenticationData), nameof(Authenticate));
        }

        public void RegisterRemediation(string remediationExeFullPath, string displayName, string bundleDirectory)
        {
            Check(WscMethods.RegisterRemediation(remediationExeFullPath, displayName, bundleDirectory), nameof(RegisterRemediation));
        }

        public void UnregisterRemediation()
        {
            Check(WscMethods.UnregisterRemediation(), nameof(UnregisterRemediation));
        }

        public void UpdateStatus(SecurityState status, bool isSecurityProductUpToDate)
        {
            Check(WscMethods.UpdateStatus(status, isSecurityProductUpToDate), nameof(UpdateStatus));
        }

        public void UpdateProtectionStatus(SecuritySubStatus status)
        {
            Check(WscMethods.UpdateProtectionStatus(status), nameof(UpdateProtectionStatus));
        }

        public void UpdateScanStatus(SecuritySubStatus status)
        {
            Check(WscMethods.UpdateScanStatus(status), nameof(UpdateScanStatus));
        }

        public void UpdateSettingsStatus(SecuritySubStatus status)
        {
            Check(WscMethods.UpdateSettingsStatus(status), nameof(UpdateSettingsStatus));
        }

        /// <summary>
        /// numberOfDays goes to the native call without any range check.
        /// </summary>
        public void NotifyExpiration(uint numberOfDays)
        {
            Check(WscMethods.NotifyExpiration(numberOfDays), nameof(NotifyExpiration));
        }

        /// <summary>
        /// The exception message names PrepareToUninstall, while the native call is
        /// PrepareUninstallService.
        /// </summary>
        public void PrepareToUninstall()
        {
            Check(WscMethods.PrepareUninstallService(), nameof(PrepareToUninstall));
        }

        /// <summary>
        /// The caller's method name goes into the message, so a log shows which call failed and its
        /// raw code. For example, a result of 5 from UpdateStatus gives "Security Center call
        /// UpdateStatus returned 5."
        /// </summary>
        private static void Check(int result, string method)
        {
            if (result != 0)
            {
                throw new InvalidOperationException($"Security Center call {method} returned {result}.");
            }
        }
    }
}
