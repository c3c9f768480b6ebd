/*
 * Holds the port-check settings: how many retries to make and a timeout, which VpnPortProvider
 * also uses as the wait between retries.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Calvelix.Infrastructure.Ports;

public record PortCheckOptions
{
    public const string ConfigurationSection = "portCheckOptions";

    public required int RetryCount { get; init; }
    public required TimeSpan PortCheckTimeout { get; init; }
}
