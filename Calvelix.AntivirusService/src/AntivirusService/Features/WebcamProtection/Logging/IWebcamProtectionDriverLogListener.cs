using System;
using NLog;
using TelleRen.DeviceCommunication.Webcam.Logging;
using TelleRen.DeviceCommunication.Webcam.Logging.Models;
using Calvelix.AntivirusService.Features.WebcamProtection.Logging.Options;

namespace Calvelix.AntivirusService.Features.WebcamProtection.Logging;

/// <summary>
/// Contract of WebcamProtectionDriverLogListener, as its callers use it.
/// </summary>
public interface IWebcamProtectionDriverLogListener
{
    void TryStart();
}
