/*
 * Record of four required session analytics settings, with ConfigurationSection naming the
 * configuration section they are expected under.
 */
using System.Diagnostics.CodeAnalysis;

namespace Calvelix.Domain.Analytics.Sessions;

public record SessionAnalyticsOptions
{
    /// <summary>
    ///     Defines the Session Analytics configuration section which is expected to be present in appsettings.json.
    /// </summary>
    public const string ConfigurationSection = "SessionAnalyticsOptions";

    public required TimeSpan SyncInterval { get; init; }
    public required TimeSpan SessionSyncTimeout { get; init; }
    public required int MaxStoredSessions { get; init; }
    public required int ManySessionsWarningThreshold { get; init; }

    /// <inheritdoc />
    [SetsRequiredMembers]
    protected SessionAnalyticsOptions(SessionAnalyticsOptions original)
    {
        // This protected copy constructor backs the record's with-expressions, and
        // SetsRequiredMembers lets it satisfy the required members by copying each of the four by
        // hand, so a property added later but not copied here would be left at its default in
        // copies.
        SyncInterval = original.SyncInterval;
        SessionSyncTimeout = original.SessionSyncTimeout;
        MaxStoredSessions = original.MaxStoredSessions;
        ManySessionsWarningThreshold = original.ManySessionsWarningThreshold;
    }
}
