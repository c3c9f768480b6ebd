namespace Calvelix.Domain.Application;

public record NotificationDisplayOptions
{
    /// <summary>
    /// Renaming this constant changes which configuration section the required settings below bind
    /// from.
    /// </summary>
    public const string SectionName = "NotificationDisplay";

    public required TimeSpan CopyToClipboardNotificationTimeout { get; init; }

    public required TimeSpan UnnecessaryActionNotificationAutoCloseInterval { get; init; }

    public required TimeSpan FeedbackNotificationAutoCloseInterval { get; init; }

    public required TimeSpan NotificationShowRetryInterval { get; init; }

    /// <summary>
    /// Pairs with the retry interval above; no range is enforced here.
    /// </summary>
    public required int NotificationShowRetryCount { get; init; }

    public required int TimesClosedBeforeSuggestingToTurnOff { get; init; }

    /// <summary>
    /// How many clean scheduled-scan results are skipped before the next one is shown.
    /// </summary>
    public int VisibleNoThreatsNotificationAfterCount { get; init; }
}
