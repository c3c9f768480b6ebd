/*
 * Serves update requests from clients: it reads the last update date from stored settings and
 * starts updates through the update manager. Update and SystemUpdate both take the forced path,
 * which skips the manager's scan and minimum-interval checks. They differ only in the
 * updateBySystem flag: Update passes false and SystemUpdate uses the default true.
 */
using TelleRen.Persistence.Contracts.Settings;
using Calvelix.AntivirusService.Contracts.Update.Hubs;
using Calvelix.AntivirusService.Features.Update.Managers;

namespace Calvelix.AntivirusService.Features.Update.Hubs;

public class UpdateHub : IUpdateHubServer
{
    private readonly IAntivirusSettingsRepository _antivirusSettingsRepository;
    private readonly IUpdateManager _updateManager;

    public UpdateHub(IAntivirusSettingsRepository antivirusSettingsRepository, IUpdateManager updateManager)
    {
        _antivirusSettingsRepository = antivirusSettingsRepository;
        _updateManager = updateManager;
    }

    public async Task<DateTime?> GetLastUpdateDate()
    {
        var settings = await _antivirusSettingsRepository.GetAntivirusSettings();
        return settings?.LastUpdateDate;
    }

    public Task Update()
    {
        // The returned task is not awaited, so the hub call completes without waiting for the
        // update job.
        _updateManager.StartOrGetCurrentUpdateForce(false);
        return Task.CompletedTask;
    }

    public Task SystemUpdate()
    {
        _updateManager.StartOrGetCurrentUpdateForce();
        return Task.CompletedTask;
    }

    public Task<bool> IsUpdating()
    {
        return _updateManager.IsUpdating();
    }
}
