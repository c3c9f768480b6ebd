namespace Calvelix.Vpn.VpnSessionStatistics.Options;

/// <summary>
/// Every member is required and init-only, so whoever constructs this must set all of them, and
/// nothing can change them afterwards. To get a variant, copy it with a with-expression. Being a
/// record, two instances with the same values compare equal.
/// </summary>
public record SessionAnalyticsOptions
{
    /// <summary>
    /// nameof yields the text "SessionAnalyticsOptions", so the configuration section key always
    /// matches the record's name. Renaming the record also renames the section that the
    /// configuration has to supply.
    /// </summary>
    public const string ConfigurationSection = nameof(SessionAnalyticsOptions);

    /// <summary>
    ///     Session data synchronization interval with the server.
    /// </summary>
    public required TimeSpan SyncInterval { get; init; }

    /// <summary>
    ///     The time interval after which the synchronization times out.
    /// </summary>
    public required TimeSpan SessionSyncTimeout { get; init; }

    /// <summary>
    ///     Maximum number of sessions that can be stored in the database.
    /// </summary>
    public required int MaxStoredSessions { get; init; }

    /// <summary>
    ///     When the number of stored sessions exceeds the threshold,
    ///     a warning event will be sent to the server.
    /// </summary>
    public required int TooManySessionsWarningThreshold { get; init; }

    /// <summary>
    ///     The interval between consecutive <see cref="Events.SessionAnalyticsEventId.TooManySessionsWarning" /> events.
    /// </summary>
    public required TimeSpan TooManySessionsWarningEventInterval { get; init; }

    /// <summary>
    ///     After the corresponding period has elapsed, <see cref="SessionAnalyticsVpnState.Ready" /> state will be sent.
    /// </summary>
    public required TimeSpan ReadyToSendInterval { get; init; }

    /// <summary>
    ///     <para>
    ///         When <see cref="SessionAnalyticsVpnState.Ready" /> setting is not received for the specified time period:
    ///     </para>
    ///     <list type="bullet">
    ///         <item>
    ///             <description>data provided by the unsecured file will be treated as expired;</description>
    ///         </item>
    ///         <item>
    ///             <description>
    ///                 synchronization state between user and his LAN devices will be treated as
    ///                 <see cref="Domain.SessionAnalytics.VerificationResult.Unknown" />
    ///             </description>
    ///         </item>
    ///     </list>
    /// </summary>
    public required TimeSpan UnsecuredExternalUserDataValidityPeriod { get; init; }

    /// <summary>
    ///     Maximum number of sessions saved to a file in a synchronization request.
    /// </summary>
    public required int FileSyncSessionsLimit { get; init; }

    /// <summary>
    ///     The path to the unsecured file used for synchronization between processes.
    ///     The path is for <b>sending and receiving</b> data.
    /// </summary>
    public required string FileSyncPath { get; init; }

    /// <summary>
    ///     The maximum number of <see cref="Sessions.Persistence.Entities.VpnSessionNetEvent" /> per one VPN session.
    /// </summary>
    public required int NonetEventsPerSessionLimit { get; init; }
}
