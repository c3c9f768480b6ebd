/*
 * Thrown by the driver control when a list read or write fails.
 */
namespace TelleRen.DeviceCommunication.Webcam.Driver.Exceptions;

public class DriverOperationFailedException : Exception;
