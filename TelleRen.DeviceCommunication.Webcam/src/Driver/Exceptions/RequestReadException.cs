/*
 * Exception with a message, raised when a driver list record has an unexpected type.
 */
namespace TelleRen.DeviceCommunication.Webcam.Driver.Exceptions;

public class RequestReadException(string message) : Exception(message);
