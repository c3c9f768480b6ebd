namespace Calvelix.AntivirusService.Features.WebcamProtection.Detectors;

/// <summary>
/// Where Windows records, per user, which programs used the camera and when.
/// </summary>
public static class CameraCapabilityAccessManagerRegistry
{
    public static class Constants
    {
        public const string CameraCapabilityAccessManagerRegistryName =
            @"Software\Microsoft\Windows\CurrentVersion\CapabilityAccessManager\ConsentStore\webcam";

        /// <summary>
        /// Programs that are not store apps are listed under this subkey, one key per path.
        /// </summary>
        public const string NonPackagedSubRegistryName = "NonPackaged";
    }
}
