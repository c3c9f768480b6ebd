/*
 * Windows device setup class GUIDs in braced form, appended to registry paths.
 */
namespace TelleRen.DeviceCommunication.Webcam
{
    public static class DeviceClassIds
    {
        public const string Camera = "{ca3e7ab9-b4c3-4ae6-8251-579ef933890f}";
        public const string Image = "{6bdd1fc6-810f-11d0-bec7-08002be2092f}";
    }
}
