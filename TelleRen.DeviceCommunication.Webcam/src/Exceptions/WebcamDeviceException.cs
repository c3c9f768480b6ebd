/*
 * Exception type that carries a message for webcam device failures.
 */
namespace TelleRen.DeviceCommunication.Webcam.Exceptions;

public class WebcamDeviceException : Exception
{
	public WebcamDeviceException(string message) : base(message) { }
}
