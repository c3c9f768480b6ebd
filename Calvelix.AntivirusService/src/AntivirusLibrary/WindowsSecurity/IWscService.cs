/*
 * Managed face of the native calls in WscMethods, covering every one of them except the log
 * callback and shutdown. It returns void instead of native status codes, and takes a product id
 * and a license path in place of the raw AuthenticationData struct.
 */
using Calvelix.AntivirusLibrary.WindowsSecurity.Models;

namespace Calvelix.AntivirusLibrary.WindowsSecurity
{
    public interface IWscService
    {
        void Authenticate(uint productId, string licenseFullPath);
        void RegisterRemediation(string remediationExeFullPath, string displayName, string bundleDirectory);
        void UnregisterRemediation();
        void UpdateStatus(SecurityState status, bool isSecurityProductUpToDate);
        void UpdateProtectionStatus(SecuritySubStatus status);
        void UpdateScanStatus(SecuritySubStatus status);
        void UpdateSettingsStatus(SecuritySubStatus status);
        void NotifyExpiration(uint numberOfDays);
        void PrepareToUninstall();
    }
}
