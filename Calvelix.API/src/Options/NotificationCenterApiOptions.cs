/*
 * Settings bound from the "notificationCenterApiOptions" section, holding one required retry count
 * for notification center tokens.
 */
using JetBrains.Annotations;

namespace Calvelix.API.Options;

public record NotificationCenterApiOptions
{
    [UsedImplicitly]
    public const string SectionName = "notificationCenterApiOptions";
    
    public required int NotificationCenterTokenRetryCount { get; init; }
}
