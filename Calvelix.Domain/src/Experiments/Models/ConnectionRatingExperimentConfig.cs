/*
 * Experiment config with integer "duration" and "frequency"; deserialization fails if the JSON
 * lacks either key.
 */
using System.Diagnostics.CodeAnalysis;

using Newtonsoft.Json;

namespace Calvelix.Domain.Experiments.Models;

public record ConnectionRatingExperimentConfig
{
    [JsonProperty("duration", Required = Required.Always)]
    public required int Duration { get; init; }
    
    [JsonProperty("frequency", Required = Required.Always)]
    public required int Frequency { get; init; }
}
