using TelleRen.DeviceCommunication.Webcam.Driver.Models;
using TelleRen.DeviceCommunication.Webcam.Handles;

namespace TelleRen.DeviceCommunication.Webcam.Driver;

/// <summary>
/// The driver's request-list protocol over one opened handle.
/// </summary>
public interface IWebcamDriverControl
{
    IFileHandle Create();

    bool Cancel(IFileHandle handle);

    void WaitForRequestChanges(IFileHandle handle);

    WebcamRequest[] GetRequests(IFileHandle handle);

    void SetRequests(IFileHandle handle, WebcamRequest[] requests);
}
