/*
 * Experiment config with a retry count that the JSON must supply as "retryCount".
 */
using Newtonsoft.Json;

namespace Calvelix.Domain.Experiments.Models;

public record WireguardAdapterExperimentConfig
{
    [JsonProperty("retryCount", Required = Required.Always)]
    public required int RetryCount { get; set; }
}
