/*
 * Init-only options naming a service and an event id and path for its start-up monitor.
 */
using Calvelix.Domain.Settings;


namespace Calvelix.Domain.VPN.Setup.Options;


public record VpnServiceStartUpMonitorOptions : IServiceStartUpMonitorOptions
{
    public const string ConfigurationSection = "VpnService";


    /// <summary>
    /// Must be set in any initializer; EventId and EventPath default to 0 and null.
    /// </summary>
    public required string ServiceName { get; init; }
    public int EventId { get; init; }
    public string EventPath { get; init; }
}
