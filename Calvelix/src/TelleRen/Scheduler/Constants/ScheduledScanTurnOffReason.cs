/*
 * Reason codes for turning off scheduled scans; each value equals its member name through nameof,
 * so renaming a member also changes its string value.
 */
namespace TelleRen.Scheduler.Constants;

public static class ScheduledScanTurnOffReason
{
    public const string TakesTooLong = nameof(TakesTooLong);
    public const string NeverFindsAnything = nameof(NeverFindsAnything);
    public const string SlowsDownMyComputer = nameof(SlowsDownMyComputer);
    public const string PreferToScanManually = nameof(PreferToScanManually);
    public const string Other = nameof(Other);
}
