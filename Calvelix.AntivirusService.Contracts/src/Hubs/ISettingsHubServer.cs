/*
 * Server calls to set a subscription expiry date, which may be null, to set or read license
 * information, and to ask whether the service is new, an answer that may also be null.
 */
using Calvelix.AntivirusService.Contracts.Models;
using System;
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Contracts.Hubs
{
    public interface ISettingsHubServer
    {
        Task SetSubscriptionExpirationDate(DateTime? expiresAt);
        Task SetAntivirusLicense(LicenseInformation licenseInformation);
        Task<LicenseInformation> GetAntivirusLicense();
        Task<bool?> IsNewAntivirusService();
    }
}
