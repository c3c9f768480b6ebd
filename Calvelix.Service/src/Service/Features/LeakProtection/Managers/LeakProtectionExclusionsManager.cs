/*
 * Keeps the leak protector's exclusions in step with split tunneling and web content blocker
 * changes by handling three event types from the event aggregator. Each handler passes one
 * exclusion set on to the protector: bypass apps, bypassed IPs, or DNS IPs allowed through.
 */
using System.Threading;
using System.Threading.Tasks;

using Calvelix.Messaging;
using Calvelix.ServiceContracts.SplitTunneling;
using Calvelix.ServiceContracts.WebContentBlocker.Events;
using Calvelix.Service.Features.LeakProtection.Protectors;
using Calvelix.Utilities.Extensions;

namespace Calvelix.Service.Features.LeakProtection.Managers;

public class LeakProtectionExclusionsManager :
    IHandle<AppSplitTunnelStatusChanged>,
    IHandle<IpSplitTunnelStatusChanged>,
    IHandle<WebContentBlockerNetworkChanged>
{
    private readonly ILeakProtector _leakProtector;

    public LeakProtectionExclusionsManager(IEventAggregator eventAggregator, ILeakProtector leakProtector)
    {
        _leakProtector = leakProtector;
        // Subscribes itself during construction, so events reach this handler as soon as an
        // instance exists.
        eventAggregator.Subscribe(this, true);
    }

    public async Task HandleAsync(AppSplitTunnelStatusChanged message, CancellationToken cancellationToken)
    {
        // No split tunneling or split tunneling off
        if (!message.IsOn)
        {
            await _leakProtector.UpdateBypasserApps(Array.Empty<string>(), Array.Empty<string>());

            return;
        }

        // Reverse split tunneling
        if (message.IsReverse)
        {
            // The first argument to UpdateBypasserApps holds the apps for regular mode and the
            // second the apps for reverse mode; each call sends an empty array for the other one.
            await _leakProtector.UpdateBypasserApps(Array.Empty<string>(), message.BypassedApps);

            return;
        }

        // Regular split tunneling
        await _leakProtector.UpdateBypasserApps(message.BypassedApps, Array.Empty<string>());
    }

    public async Task HandleAsync(IpSplitTunnelStatusChanged message, CancellationToken cancellationToken)
    {
        await _leakProtector.UpdateBypassedIps(message.BypassedIps);
    }

    public async Task HandleAsync(WebContentBlockerNetworkChanged message, CancellationToken cancellationToken)
    {
        // The IP addresses are turned into strings with ToString before they are passed on.
        var whitelistedIps = message.IpAddressesToExcept.Select(a => a.ToString()).ToArray();

        await _leakProtector.UpdateBypassedDnsIps(whitelistedIps);
    }
}
