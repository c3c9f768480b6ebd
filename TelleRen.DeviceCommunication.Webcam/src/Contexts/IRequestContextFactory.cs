/*
 * Builds the context object handed to event subscribers for a driver request.
 */
using TelleRen.DeviceCommunication.Webcam.Driver.Models;

namespace TelleRen.DeviceCommunication.Webcam.Contexts
{
    public interface IRequestContextFactory
    {
        WebcamRequestContext CreateForRequest(WebcamRequest request);
    }
}
