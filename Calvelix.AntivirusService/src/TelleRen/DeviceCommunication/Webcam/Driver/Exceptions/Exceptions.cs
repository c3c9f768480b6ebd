/*
 * Exception types for the webcam driver layer; RequestReadException carries a message, and the
 * reader throws it on a wrong list type.
 */
using System;

namespace TelleRen.DeviceCommunication.Webcam.Driver.Exceptions
{
    public class DriverOperationFailedException : Exception
    {

    }

    public class RequestReadException : Exception
    {
        public RequestReadException(string message) : base(message)
        {
        }
    }

    public class WaitInterrupted : Exception
    {

    }
}
