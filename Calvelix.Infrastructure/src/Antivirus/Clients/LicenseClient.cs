/*
 * Forwards license status queries and the steps of a license update to the license hub of the
 * antivirus connection. Each method returns the hub's task directly, without async.
 */
using Calvelix.AntivirusService.Contracts.License.Hubs;
using Calvelix.AntivirusService.Contracts.License.Models;
using Calvelix.AntivirusService.Contracts.License.Responses;
using FluentResults;

namespace Calvelix.Infrastructure.Antivirus.Clients;

public class LicenseClient : ILicenseClient
{
    private readonly IAntivirusHubConnection _antivirusConnection;

    public LicenseClient(IAntivirusHubConnection antivirusConnection)
    {
        _antivirusConnection = antivirusConnection;
    }

    public Task<Result<LicenseStatusResponse>> GetLicenseStatus()
    {
        return _antivirusConnection.LicenseHub.Get(h => h.GetLicenseStatus());
    }

    /// <summary>
    /// licensePath and licenseType are forwarded unchanged, and no check of the path or the type is
    /// done here.
    /// </summary>
    public Task<Result> StartLicenseUpdate(string licensePath, LicenseType licenseType)
    {
        return _antivirusConnection.LicenseHub.Invoke(h => h.StartLicenseUpdate(licensePath, licenseType));
    }

    public Task<Result> FailLicenseUpdate()
    {
        return _antivirusConnection.LicenseHub.Invoke(h => h.FailLicenseUpdate());
    }
}
