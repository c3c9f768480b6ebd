using System.Net;

namespace Calvelix.ServiceContracts.WebContentBlocker.Events;

/// <summary>
/// Published by ReconfigureLeakProtectionStep with the addresses that leak protection must let
/// through for the web content blocker (an empty list removes them); LeakProtection and
/// LeakProtectionExclusionsManager handle it. The service's files take it from this namespace.
/// </summary>
public record WebContentBlockerNetworkChanged : IEvent
{
    public required IPAddress[] IpAddressesToExcept { get; init; }
}
