/*
 * Analytics event names for antivirus setup step failures, overall failures and
 * AcsSupportResolved.
 */
namespace TelleRen.Setup.Analytics;

public static class AnalyticsEvents
{
    public const string SetupStepFailed = "Av_Setup_StepFailed";
    public const string SetupFailed = "Av_Setup_Failed";
    public const string AcsSupportResolved = "Av_Setup_AcsSupportResolved";
}
