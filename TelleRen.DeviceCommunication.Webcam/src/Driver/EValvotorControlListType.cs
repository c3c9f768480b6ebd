/*
 * Type tags stored in the first field of each list structure.
 */
namespace TelleRen.DeviceCommunication.Webcam.Driver
{
    public enum EValvotorControlListType : uint
    {
        TypeControlListHeader = 11,
        TypeDeviceAccessInfoListHeader = 23,
        TypeAccessInfo = 58,
    }
}
