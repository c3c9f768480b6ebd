/*
 * Thin wrapper that forwards listing, enabling, disabling and updating of app split tunneling to
 * AppSplitTunnelingManager. It passes isReverse through unchanged and adds no logic or state of
 * its own.
 */
namespace Calvelix.Domain.Features.SplitTunneling;

public class AppSplitTunnelingSettings
{
    private readonly AppSplitTunnelingManager _appSplitTunnelingManager;

    public AppSplitTunnelingSettings(AppSplitTunnelingManager appSplitTunnelingManager)
    {
        _appSplitTunnelingManager = appSplitTunnelingManager;
    }

    public IEnumerable<UserApplication> GetAllApplications(bool isReverse)
    {
        return _appSplitTunnelingManager.GetAllApplications(isReverse);
    }

    public async Task DisableAppSplitTunneling(bool isReverse)
    {
        await _appSplitTunnelingManager.DisableAppSplitTunneling(isReverse);
    }

    public async Task EnableAppSplitTunneling(bool isReverse)
    {
        await _appSplitTunnelingManager.EnableAppSplitTunneling(isReverse);
    }

    public async Task UpdateApplications(bool isReverse, IEnumerable<UserApplication> currentAppList)
    {
        // The argument order differs here: the manager takes the app list first and isReverse
        // second.
        await _appSplitTunnelingManager.UpdateAppSplitTunneling(currentAppList, isReverse);
    }
}
