using Microsoft.Win32.SafeHandles;

namespace TelleRen.DeviceCommunication.Webcam.Handles;

/// <summary>
/// A handle to the driver's device object; EnsureOpenedHandle throws UnusableHandleException when
/// the handle cannot be used.
/// </summary>
public interface IFileHandle
{
    bool IsConnected { get; }

    SafeFileHandle EnsureOpenedHandle();

    void TryClose();
}
