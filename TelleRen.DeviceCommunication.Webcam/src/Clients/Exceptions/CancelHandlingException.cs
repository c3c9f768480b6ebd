/*
 * Thrown to stop the webcam request loop, which catches it and exits.
 */
using System;

namespace TelleRen.DeviceCommunication.Webcam.Clients.Exceptions
{
    public class CancelHandlingException : Exception
    {
        public CancelHandlingException() : base()
        {
        }
    }
}
