/*
 * Raised when the blocking wait for driver request changes reports failure.
 */
namespace TelleRen.DeviceCommunication.Webcam.Driver.Exceptions;

public class WaitInterrupted : Exception;
