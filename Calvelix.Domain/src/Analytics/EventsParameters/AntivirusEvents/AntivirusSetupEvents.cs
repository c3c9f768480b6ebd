/*
 * Label strings for antivirus setup failures and restart prompts, each equal to its constant's
 * name through nameof.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.AntivirusEvents;

public static class AntivirusSetupEvents
{
    public static class Labels
    {
        public const string AntivirusSetupDownloadFailed = nameof(AntivirusSetupDownloadFailed);
        public const string AntivirusSetupRestartNeeded = nameof(AntivirusSetupRestartNeeded);
        public const string AntivirusSetupTechnicalIssue = nameof(AntivirusSetupTechnicalIssue);
    }
}
