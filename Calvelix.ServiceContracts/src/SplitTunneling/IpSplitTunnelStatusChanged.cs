/*
 * Event record whose constructor turns a null or omitted array into an empty one, so BypassedIps
 * is never null.
 */
using Calvelix.Messaging;

namespace Calvelix.ServiceContracts.SplitTunneling;

public record IpSplitTunnelStatusChanged : IEvent
{
    public IpSplitTunnelStatusChanged(string[]? bypassedIps = null)
    {
        BypassedIps = bypassedIps ?? Array.Empty<string>();
    }

    public string[] BypassedIps { get; }
}
