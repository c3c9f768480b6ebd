/*
 * Mirrors the Win32 CreateFile creation disposition; only OPEN_EXISTING (3) is defined.
 */
namespace TelleRen.DeviceCommunication.Webcam.Driver
{
    public enum ECreationDisposition : uint
    {
        OpenExisting = 3,
    }
}
