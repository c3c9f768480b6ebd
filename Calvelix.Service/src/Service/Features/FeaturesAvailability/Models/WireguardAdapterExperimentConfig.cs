/*
 * Experiment config listing availability check timeouts. Newtonsoft rejects JSON where
 * availabilityCheckTimeouts is missing or null.
 */
using System;
using Newtonsoft.Json;

namespace Calvelix.Service.Features.FeaturesAvailability.Models;

public record WireguardAdapterExperimentConfig
{
    [JsonProperty("availabilityCheckTimeouts", Required = Required.Always)]
    public required TimeSpan[] AvailabilityCheckTimeouts { get; init; }
}
