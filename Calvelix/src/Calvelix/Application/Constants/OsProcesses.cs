/*
 * Windows ms-settings URIs that open the Settings pages for installed apps, Windows Update and
 * location privacy.
 */
namespace Calvelix.Application.Constants;

public static class OsProcesses
{
    public const string AppAndFeatures = "ms-settings:appsfeatures";
    public const string WindowsUpdate = "ms-settings:windowsupdate";
    public const string PrivacyLocation = "ms-settings:privacy-location";
}
