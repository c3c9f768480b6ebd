/*
 * Settings for connecting to a service: start timeout, retry count and name, all required.
 */
using System;

namespace Calvelix.Infrastructure.Common.ServiceCommunication.Options;

public record ServiceConnectorOptions
{
    public required TimeSpan ServiceStartTimeout { get; init; }
    public required int RetryConnectionCount { get; init; }
    public required string ServiceName { get; init; }
}
