/*
 * Installs or repairs the antivirus engine: the installer is downloaded by a separate call, and
 * setup and repair take the same license path, root-certificate approval flag and license type.
 */
using Calvelix.AntivirusService.Contracts.License.Models;
using Calvelix.AntivirusService.Contracts.Setup.Models;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public interface ISetupClient
{
    Task<Result<EngineSetupState>> GetSetupState();
    Task<Result> DownloadEngineInstaller();
    Task<Result> StartSetup(string licensePath, bool isRootCertificateApproved, LicenseType licenseType);
    Task<Result> StartRepair(string licensePath, bool isRootCertificateApproved, LicenseType licenseType);
    Task<Result<SetupConfig>> GetCurrentSetupConfig();
}
