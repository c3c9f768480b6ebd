/*
 * Contract for a yes/no authentication check; WebcamDeviceClient refuses to connect on false.
 */
namespace TelleRen.DeviceCommunication.Webcam.Authentication
{
    public interface IAuthenticator
    {
        public bool Authenticate();
    }
}
