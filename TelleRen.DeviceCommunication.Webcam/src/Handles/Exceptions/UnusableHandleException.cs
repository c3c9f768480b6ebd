/*
 * Exception type that carries a message about a handle that cannot be used.
 */
namespace TelleRen.DeviceCommunication.Webcam.Handles.Exceptions;

public class UnusableHandleException : Exception
{
	public UnusableHandleException(string message) : base(message) { }
}
