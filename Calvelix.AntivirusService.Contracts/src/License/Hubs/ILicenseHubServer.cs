/*
 * Asynchronous license contract to read the status, start an update from a path and license type,
 * or mark an update as failed.
 */
using Calvelix.AntivirusService.Contracts.License.Models;
using Calvelix.AntivirusService.Contracts.License.Responses;

namespace Calvelix.AntivirusService.Contracts.License.Hubs;

public interface ILicenseHubServer {
    Task<LicenseStatusResponse> GetLicenseStatus();
    Task StartLicenseUpdate(string licensePath, LicenseType licenseType);
    Task FailLicenseUpdate();
}
