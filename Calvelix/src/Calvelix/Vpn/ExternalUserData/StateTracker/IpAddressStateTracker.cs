/*
 * Tracks the IP address state. It starts as Refreshing with an empty address and ISP, and goes
 * back to Refreshing while the VPN is changing state. It becomes Ready with the reported address,
 * security flag and ISP when external user data changes.
 */
using Caliburn.Micro;
using Calvelix.Common.StateTracking;
using Calvelix.Domain.ExternalUserData.Events;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Vpn.ExternalUserData.StateTracker.States;
using System.Threading;
using System.Threading.Tasks;

namespace Calvelix.Vpn.ExternalUserData.StateTracker;

public class IpAddressStateTracker : StateTrackerBase<IpAddressState>,
    IHandle<ExternalUserDataChanged>,
    IHandle<VpnStateChanged>
{
    public IpAddressStateTracker() : base(GetInitialState())
    { }

    public async Task HandleAsync(ExternalUserDataChanged message, CancellationToken cancellationToken)
    {
        // The previous state is ignored and every field is replaced, so an earlier Refreshing
        // status always becomes Ready.
        await UpdateState(_ => new IpAddressState
        {
            IpAddress = message.Ip,
            IsSecured = message.Secured,
            Status = IpAddressStatus.Ready,
            Isp = message.Isp
        });
    }

    public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
    {
        // For Connecting, Disconnecting or Disabled, only Status changes and the last known
        // address and ISP are kept. Any other VPN state returns the current state unchanged.
        await UpdateState(a =>
            message.State is VpnState.Connecting or VpnState.Disconnecting or VpnState.Disabled
            ? a with { Status = IpAddressStatus.Refreshing }
            : a);
    }

    private static IpAddressState GetInitialState()
    {
        return new IpAddressState
        {
            Status = IpAddressStatus.Refreshing,
            IpAddress = string.Empty,
            IsSecured = false,
            Isp = string.Empty
        };
    }
}
