/*
 * Contract for producing an authentication token as a raw byte array.
 */
namespace TelleRen.DeviceCommunication.Webcam.Authentication
{
    public interface ITokenGenerator
    {
        public byte[] Generate();
    }
}
