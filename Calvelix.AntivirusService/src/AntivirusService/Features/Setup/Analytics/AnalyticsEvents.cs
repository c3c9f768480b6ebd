/*
 * Holds the analytics event name sent when an installation finishes.
 */
namespace Calvelix.AntivirusService.Features.Setup.Analytics;

public class AnalyticsEvents
{
    public const string EppInstallationFinished = "Av_Engine_InstallationFinished";
}
