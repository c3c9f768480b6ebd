namespace Calvelix.Domain.Resiliency;

/// <summary>
///     Available domain record.
/// </summary>
public record AvailableDomain
{
    /// <summary>
    ///     Gets url.
    /// </summary>
    public required string Url { get; init; }

    /// <summary>
    ///     Gets host name.
    /// </summary>
    public required string HostName { get; init; }

    /// <summary>
    ///     Gets a value indicating whether an available domain is a proxy.
    /// </summary>
    public required bool IsProxy { get; init; }
}
