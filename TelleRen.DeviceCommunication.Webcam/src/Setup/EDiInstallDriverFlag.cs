namespace TelleRen.DeviceCommunication.Webcam.Setup;

/// <summary>
/// DiInstallDriverW flags; ForceInf installs the package even when a better match is installed.
/// </summary>
public enum EDiInstallDriverFlag : uint
{
    None = 0x00000000,
    ForceInf = 0x00000002,
}
