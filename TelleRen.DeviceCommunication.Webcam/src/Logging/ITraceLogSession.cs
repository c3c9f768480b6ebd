using TelleRen.DeviceCommunication.Webcam.Logging.Models;

namespace TelleRen.DeviceCommunication.Webcam.Logging;

/// <summary>
/// A real-time trace session over the driver's WPP provider; messages arrive through
/// LogMessageReceived once Start has run.
/// </summary>
public interface ITraceLogSession : IDisposable
{
    event Action<LogMessage>? LogMessageReceived;

    /// <summary>
    /// The TMF files in the given directory decode the driver's WPP messages.
    /// </summary>
    void Start(string tmfFilesDirectory);

    void Stop();
}
