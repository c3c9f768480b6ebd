/*
 * Asynchronous contract that reads and sets LicenseInformation, asks a nullable boolean question
 * about the service and pushes a nullable expiration date.
 */
using System;
using System.Threading.Tasks;
using Calvelix.AntivirusService.Contracts.Models;

namespace Calvelix.Infrastructure.Antivirus.Clients
{
    public interface IAntivirusSettingsClient
    {
         Task<LicenseInformation> GetAntivirusLicense();

         Task<bool?> IsNewAntivirusService();

         Task SetAntivirusLicense(LicenseInformation license);

         Task SetSubscriptionExpirationDate(DateTime? expiresAt);
    }
}
