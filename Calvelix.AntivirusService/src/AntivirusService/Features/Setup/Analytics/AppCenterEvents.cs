/*
 * Holds the analytics event name EppInstallationFinished as a constant string.
 */
namespace Calvelix.AntivirusService.Features.Setup.Analytics
{
    public class AppCenterEvents
    {
        public const string EppInstallationFinished = "EppInstallationFinished";
    }
}
