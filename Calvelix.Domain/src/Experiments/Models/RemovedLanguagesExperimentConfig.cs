/*
 * Experiment config with a required "languages" list of strings; JSON without that key fails to
 * deserialize.
 */
using System.Diagnostics.CodeAnalysis;

using Newtonsoft.Json;

namespace Calvelix.Domain.Experiments.Models;

public record RemovedLanguagesExperimentConfig
{
    [JsonProperty("languages", Required = Required.Always)]
    public required List<string> Languages { get; init; }
}
