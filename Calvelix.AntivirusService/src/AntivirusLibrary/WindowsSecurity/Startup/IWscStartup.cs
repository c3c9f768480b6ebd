/*
 * Registers the product using the license and the current real-time protection status, and returns
 * a bool outcome.
 */
using Calvelix.AntivirusService.Contracts.Models;
using Calvelix.AntivirusService.Contracts.Models.RealtimeProtection;

namespace Calvelix.AntivirusLibrary.WindowsSecurity.Startup
{
    public interface IWscStartup
    {
        bool Register(LicenseInformation license, RealtimeProtectionStatus realtimeProtectionStatus);
    }
}
