/*
 * Exception for webcam device errors that carries only a message.
 */
using System;

namespace TelleRen.DeviceCommunication.Webcam.Exceptions
{
    public class WebcamDeviceException : Exception
    {
        public WebcamDeviceException(string message) : base(message)
        {
        }
    }
}
