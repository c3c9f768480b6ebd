/*
 * Lists message types excluded from logging and the handling duration past which a warning is
 * logged.
 */
namespace Calvelix.Messaging.Logging;

public record MessagingLoggingOptions
{
    public const string ConfigurationSection = nameof(MessagingLoggingOptions);

    public required IReadOnlyList<Type> IgnoreLoggingForMessages { get; init; }
    public required TimeSpan ExecutionDurationThreshold { get; init; }
}
