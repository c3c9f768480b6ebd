/*
 * Forwards engine setup commands and setup queries to the setup hub of the antivirus hub
 * connection. Unlike its sibling clients, these methods are not async. They return the
 * connection's task directly, so no await happens inside this class and the caller awaits the hub
 * call itself.
 */
using System.Threading.Tasks;
using FluentResults;
using Calvelix.AntivirusService.Contracts.License.Models;
using Calvelix.AntivirusService.Contracts.Setup.Models;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public class SetupClient : ISetupClient
{
    private readonly IAntivirusHubConnection _antivirusConnection;

    public SetupClient(IAntivirusHubConnection antivirusConnection)
    {
        _antivirusConnection = antivirusConnection;
    }

    public Task<Result> DownloadEngineInstaller()
    {
        return _antivirusConnection.SetupHub.Invoke(h => h.DownloadEngineInstaller());
    }

    public Task<Result> StartSetup(string licensePath, bool isRootCertificateApproved, LicenseType licenseType)
    {
        return _antivirusConnection.SetupHub.Invoke(h => h.StartSetup(licensePath, isRootCertificateApproved, licenseType));
    }

    /// <summary>
    /// Takes the same three arguments as StartSetup and passes them on unchanged; only the hub
    /// method called differs.
    /// </summary>
    public Task<Result> StartRepair(string licensePath, bool isRootCertificateApproved, LicenseType licenseType)
    {
        return _antivirusConnection.SetupHub.Invoke(h => h.StartRepair(licensePath, isRootCertificateApproved, licenseType));
    }

    public Task<Result<SetupConfig>> GetCurrentSetupConfig()
    {
        return _antivirusConnection.SetupHub.Get(h => h.GetCurrentSetupConfig());
    }

    public Task<Result<EngineSetupState>> GetSetupState()
    {
        return _antivirusConnection.SetupHub.Get(h => h.GetSetupState());
    }
}
