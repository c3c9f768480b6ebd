/*
 * Experiment config holding a DNS resolution timeout. Newtonsoft rejects JSON that lacks
 * wcbDnsResolutionTimeout.
 */
using System;
using Newtonsoft.Json;

namespace Calvelix.Service.Features.FeaturesAvailability.Models;

public record WebContentBlockerDnsCheckConfig
{
    [JsonProperty("wcbDnsResolutionTimeout", Required = Required.Always)]
    public required TimeSpan WcbDnsResolutionTimeout { get; init; }
}
