/*
 * Reports the current installation status synchronously. Installing and repairing each take an
 * installer path and a license path and return an installation result.
 */
using System.Threading.Tasks;
using TelleRen.Core.Contracts.Setup.Models;

namespace TelleRen.Core.Contracts.Setup;

public interface IAntivirusInstaller
{
    InstallationStatus GetInstallationStatus();
    Task<InstallationResult> Install(string installerPath, string licensePath);
    Task<InstallationResult> Repair(string installerPath, string licensePath);
}
