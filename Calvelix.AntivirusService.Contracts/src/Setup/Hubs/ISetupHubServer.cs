/*
 * Asynchronous engine setup contract to read the setup state, download the installer, start setup
 * or repair with the same three arguments, and read the current setup config.
 */
using Calvelix.AntivirusService.Contracts.License.Models;
using Calvelix.AntivirusService.Contracts.Setup.Models;

namespace Calvelix.AntivirusService.Contracts.Setup.Hubs;

public interface ISetupHubServer {
    Task<EngineSetupState> GetSetupState();
    Task DownloadEngineInstaller();
    Task StartSetup(string licensePath, bool isRootCertificateApproved, LicenseType licenseType);
    Task StartRepair(string licensePath, bool isRootCertificateApproved, LicenseType licenseType);

    Task<SetupConfig> GetCurrentSetupConfig();
}
