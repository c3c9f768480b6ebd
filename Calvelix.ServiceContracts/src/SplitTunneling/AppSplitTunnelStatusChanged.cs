/*
 * Event record with four required values: an on/off flag, an integer status code, an array of
 * bypassed app strings and a reverse flag.
 */
using Calvelix.Messaging;

namespace Calvelix.ServiceContracts.SplitTunneling;

public record AppSplitTunnelStatusChanged : IEvent
{
    public required bool IsOn { get; init; }

    public required int StatusCode { get; init; }

    /// <summary>
    /// Record equality compares this array by reference, so two events with equal contents are
    /// unequal unless they share one array.
    /// </summary>
    public required string[] BypassedApps { get; init; }

    public required bool IsReverse { get; init; }
}
