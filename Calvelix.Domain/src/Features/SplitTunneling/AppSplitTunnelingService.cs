using Caliburn.Micro;
using Calvelix.Domain.Errors;
using Calvelix.Domain.Network;
using Calvelix.Domain.Network.Events;
using Calvelix.Domain.Settings;
using Calvelix.Domain.SplitTunneling;

namespace Calvelix.Domain.Features.SplitTunneling;

/// <summary>
/// Keeps the normal and reverse app lists and their enabled flags in the settings, and sends the
/// selected apps of a mode to the split-tunnel client. A failure that the client reports later
/// (SplitTunnelingChanged) or throws is raised as OnUpdateSplitTunnelDomainException. Each new
/// address of the VPN adapter (a connection made) applies the mode that is on again.
/// </summary>
public class AppSplitTunnelingService : IAppSplitTunnelingService, IHandle<VpnNetworkChanged>
{
    private readonly IAppSplitTunnelClient _appSplitTunnelClient;
    private readonly ISplitTunnelingStorage _splitTunnelingStorage;
    private readonly INetworkObserver _networkObserver;
    private readonly IUserMostPopularApplications _userMostPopularApplications;

    public AppSplitTunnelingService(IAppSplitTunnelClient appSplitTunnelClient, ISplitTunnelingStorage splitTunnelingStorage,
        INetworkObserver networkObserver, IUserMostPopularApplications userMostPopularApplications)
    {
        _appSplitTunnelClient = appSplitTunnelClient;
        _splitTunnelingStorage = splitTunnelingStorage;
        _networkObserver = networkObserver;
        _userMostPopularApplications = userMostPopularApplications;
        _appSplitTunnelClient.SplitTunnelingChanged += OnSplitTunnelingChanged;
    }

    public event EventHandler<DomainException>? OnUpdateSplitTunnelDomainException;

    /// <summary>
    /// The saved apps of the mode come first, so their selection wins over a popular app with the
    /// same path; apps whose file no longer exists drop out.
    /// </summary>
    public async Task<IEnumerable<UserApplication>> GetAllApplications(bool isReverse)
    {
        var savedApplications = await GetApplications(isReverse);

        return savedApplications
            .Union(_userMostPopularApplications.GetMostPopularUserApplications())
            .Where(a => File.Exists(a.ApplicationPath))
            .ToList();
    }

    public async Task SaveAndDisableAppSplitTunneling(bool isReverse)
    {
        try
        {
            // Saved first, so the setting reads off even if the driver call then throws.
            await SaveEnabled(isReverse, false);
            await _appSplitTunnelClient.DisableAppSplitTunneling();
        }
        catch (DomainException e)
        {
            OnUpdateSplitTunnelDomainException?.Invoke(this, e);
        }
    }

    public async Task SaveAndEnableAppSplitTunneling(bool isReverse)
    {
        await SaveEnabled(isReverse, true);
        await ApplyAppSplitTunneling(isReverse, null, null);
    }

    /// <summary>
    /// The whole list is saved, unselected apps too; it is applied at once only while its mode is on.
    /// </summary>
    public async Task SaveAndUpdateApplications(bool isReverse, IEnumerable<UserApplication> currentAppList)
    {
        var applications = currentAppList.ToList();

        if (isReverse)
        {
            await _splitTunnelingStorage.SaveReverseSplitTunnelingApps(applications);
        }
        else
        {
            await _splitTunnelingStorage.SaveSplitTunnelingApps(applications);
        }

        if (await IsEnabled(isReverse))
        {
            await ApplyAppSplitTunneling(isReverse, null, null);
        }
    }

    /// <summary>
    /// Leaves the saved settings alone (disconnect, sign-out); skipped while no mode is on, unless forced.
    /// </summary>
    public async Task DisableAppSplitTunneling(bool shouldForce = false)
    {
        if (!shouldForce && !await GetIsAppBypasserSettingEnabled())
        {
            return;
        }

        try
        {
            await _appSplitTunnelClient.DisableAppSplitTunneling();
        }
        catch (DomainException)
        {
            // Intentionally empty, as in IpSplitTunnelingManager.DisableIpSplitTunnelingWithoutSaving.
        }
    }

    /// <summary>
    /// Applies the mode that is on; reverse wins when both are.
    /// </summary>
    public async Task UpdateAppSplitTunneling(string? mainAdapterIPv4 = null, string? vpnAdapterIPv4 = null)
    {
        if (await _splitTunnelingStorage.GetReverseAppSplitTunnelingEnabled())
        {
            await ApplyAppSplitTunneling(true, mainAdapterIPv4, vpnAdapterIPv4);
        }
        else if (await _splitTunnelingStorage.GetAppSplitTunnelingEnabled())
        {
            await ApplyAppSplitTunneling(false, mainAdapterIPv4, vpnAdapterIPv4);
        }
    }

    public Task HandleAsync(VpnNetworkChanged message, CancellationToken cancellationToken) =>
        UpdateAppSplitTunneling(vpnAdapterIPv4: message.IPv4);

    public async Task<bool> GetIsAppBypasserSettingEnabled()
    {
        return await _splitTunnelingStorage.GetAppSplitTunnelingEnabled()
               || await _splitTunnelingStorage.GetReverseAppSplitTunnelingEnabled();
    }

    /// <summary>
    /// Sends the selected apps of the mode; an address the caller leaves null is read from the
    /// network observer.
    /// </summary>
    private async Task ApplyAppSplitTunneling(bool isReverse, string? mainAdapterIPv4, string? vpnAdapterIPv4)
    {
        try
        {
            var apps = (await GetApplications(isReverse))
                .Where(a => a.IsSelected)
                .Select(a => a.ApplicationPath)
                .ToArray();

            await _appSplitTunnelClient.EnableAppSplitTunneling(
                mainAdapterIPv4 ?? _networkObserver.MainAdapterIPv4,
                vpnAdapterIPv4 ?? _networkObserver.VpnAdapterIPv4,
                apps,
                isReverse);
        }
        catch (DomainException e)
        {
            OnUpdateSplitTunnelDomainException?.Invoke(this, e);
        }
    }

    private Task<List<UserApplication>> GetApplications(bool isReverse) =>
        isReverse
            ? _splitTunnelingStorage.GetReverseSplitTunnelingApplications()
            : _splitTunnelingStorage.GetSplitTunnelingApplications();

    private Task<bool> IsEnabled(bool isReverse) =>
        isReverse
            ? _splitTunnelingStorage.GetReverseAppSplitTunnelingEnabled()
            : _splitTunnelingStorage.GetAppSplitTunnelingEnabled();

    private Task SaveEnabled(bool isReverse, bool isEnabled) =>
        isReverse
            ? _splitTunnelingStorage.SaveReverseAppSplitTunnelingEnabled(isEnabled)
            : _splitTunnelingStorage.SaveAppSplitTunnelingEnabled(isEnabled);

    private void OnSplitTunnelingChanged(object? sender, SplitTunnelingChangedEventArgs change)
    {
        if (change.Exception != null)
        {
            OnUpdateSplitTunnelDomainException?.Invoke(this, change.Exception);
        }
    }
}
