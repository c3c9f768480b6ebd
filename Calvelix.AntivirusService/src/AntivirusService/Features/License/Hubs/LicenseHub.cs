/*
 * Exposes licence operations to hub clients by turning each call into a MediatR request sent
 * through the injected ISender. The status call and the fail call wait for their handlers. The
 * update call starts its command without waiting for it to finish.
 */
using MediatR;
using Calvelix.AntivirusService.Contracts.License.Hubs;
using Calvelix.AntivirusService.Contracts.License.Models;
using Calvelix.AntivirusService.Contracts.License.Responses;
using Calvelix.AntivirusService.Features.License.Commands;
using Calvelix.AntivirusService.Features.License.Queries;
using Calvelix.Utilities;

namespace Calvelix.AntivirusService.Features.License.Hubs;

public class LicenseHub : ILicenseHubServer
{
    private readonly ISender _requestSender;

    public LicenseHub(ISender requestSender)
    {
        _requestSender = requestSender;
    }

    public async Task<LicenseStatusResponse> GetLicenseStatus()
    {
        var response = await _requestSender.Send(new LicenseStatusQuery());

        return response;
    }

    /// <summary>
    /// The send's task is passed to Forget instead of being awaited, so the caller gets a completed
    /// task at once, before the licence update has run.
    /// </summary>
    public Task StartLicenseUpdate(string licensePath, LicenseType licenseType)
    {
        var command = new UpdateLicenseCommand { LicensePath = licensePath, LicenseType = licenseType };

        _requestSender.Send(command).Forget();

        return Task.CompletedTask;
    }

    public async Task FailLicenseUpdate()
    {
        await _requestSender.Send(new FailLicenseUpdateCommand());
    }
}
