/*
 * Immutable, value-compared record of one stored application version.
 */
using System;

namespace Calvelix.Persistence.Contracts.Application;

public record ApplicationVersionData
{
    /// <summary>
    /// Optional; left unset, it stays 0.
    /// </summary>
    public int Id { get; init; }

    public required bool IsInitialApplicationVersion { get; init; }

    public required string ApplicationVersion { get; init; }

    public required DateTime LastUpdateDate { get; init; }
}
