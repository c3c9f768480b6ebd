/*
 * Declares app split tunneling management. Most methods take isReverse, and DomainException errors
 * from updates are raised through an event.
 */
using Calvelix.Domain.Errors;

namespace Calvelix.Domain.Features.SplitTunneling;

public interface IAppSplitTunnelingService
{
    event EventHandler<DomainException>? OnUpdateSplitTunnelDomainException;

    Task<IEnumerable<UserApplication>> GetAllApplications(bool isReverse);
    Task SaveAndDisableAppSplitTunneling(bool isReverse);
    Task SaveAndEnableAppSplitTunneling(bool isReverse);
    Task SaveAndUpdateApplications(bool isReverse, IEnumerable<UserApplication> currentAppList);
    Task DisableAppSplitTunneling(bool shouldForce = false);
    /// <summary>
    /// Both adapter IPv4 addresses are optional and default to null.
    /// </summary>
    Task UpdateAppSplitTunneling(string? mainAdapterIPv4 = null, string? vpnAdapterIPv4 = null);
    Task<bool> GetIsAppBypasserSettingEnabled();
}
