/*
 * Retry settings for retrieving external user data; ConfigurationSection holds the section name
 * "ExternalUserData".
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Domain.ExternalUserData;

public record ExternalUserDataOptions
{
    public const string ConfigurationSection = nameof(ExternalUserData);

    public required TimeSpan RetrieveRetryInterval { get; init; }
    public required int RetriesCount { get; init; }
}
