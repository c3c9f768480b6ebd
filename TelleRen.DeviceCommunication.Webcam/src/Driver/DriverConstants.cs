/*
 * Holds the driver name and registry paths. Each path is the class key under CurrentControlSet
 * followed by the braced class GUID from DeviceClassIds.
 */
namespace TelleRen.DeviceCommunication.Webcam.Driver
{
    public static class DriverConstants
    {
        public const string DriverName = "valvotor";
        private const string DeviceClassesRegistryPath = @"System\CurrentControlSet\Control\Class\";
        public const string CameraRegistryPath = DeviceClassesRegistryPath + DeviceClassIds.Camera;
        public const string ImageRegistryPath = DeviceClassesRegistryPath + DeviceClassIds.Image;
    }
}
