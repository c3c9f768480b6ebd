/*
 * Experiment config holding a log entry count. entryCount must be present in the JSON.
 */
using Newtonsoft.Json;
namespace Calvelix.Service.Features.FeaturesAvailability.Models;

public record WindowsSystemLogsConfig
{
    [JsonProperty("entryCount", Required = Required.Always)]
    public required int EntryCount { get; init; }
}
