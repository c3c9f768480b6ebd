/*
 * Experiment settings, deserialized from JSON by Newtonsoft, holding one flag for each point
 * during connecting at which a network check may run.
 */
using Newtonsoft.Json;

namespace Calvelix.Service.Features.VpnConnection.Experiments.Models;

public record ConnectionNetworkCheckerExperimentConfig
{
    /// <summary>
    /// Required.Always makes Newtonsoft throw a JsonSerializationException when this key is missing
    /// or null, so a partial config fails to load rather than quietly defaulting to false; the same
    /// holds for every flag below.
    /// </summary>
    [JsonProperty("checkNetworkOnConnectionIntended", Required = Required.Always)]
    public required bool CheckNetworkOnConnectionIntended { get; init; }

    [JsonProperty("checkNetworkAfterWireguardServiceStarted", Required = Required.Always)]
    public required bool CheckNetworkAfterWireguardServiceStarted { get; init; }

    [JsonProperty("checkNetworkAfterWireguardAdapterCreated", Required = Required.Always)]
    public required bool CheckNetworkAfterWireguardAdapterCreated { get; init; }

    [JsonProperty("checkNetworkAfterDhcpLeakProtectionEnabled", Required = Required.Always)]
    public required bool CheckNetworkAfterDhcpLeakProtectionEnabled { get; init; }

    [JsonProperty("checkNetworkAfterWfpLeakProtectionEnabled", Required = Required.Always)]
    public required bool CheckNetworkAfterWfpLeakProtectionEnabled { get; init; }

    [JsonProperty("checkNetworkAfterKillSwitchEnabled", Required = Required.Always)]
    public required bool CheckNetworkAfterKillSwitchEnabled { get; init; }

    [JsonProperty("checkNetworkAfterIpv6Disabled", Required = Required.Always)]
    public required bool CheckNetworkAfterIpv6Disabled { get; init; }
}
