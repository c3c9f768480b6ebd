/*
 * Single action string for cancelling antivirus file selection, equal to its constant's name.
 */
namespace Calvelix.Domain.Analytics.EventsParameters.AntivirusEvents;

public static class ManualScanEvents
{
    public static class Actions
    {
        public const string AntivirusCancelFileSelection = nameof(AntivirusCancelFileSelection);
    }
}
