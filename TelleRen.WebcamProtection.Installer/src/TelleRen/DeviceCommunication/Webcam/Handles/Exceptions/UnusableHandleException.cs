/*
 * Thrown when a file handle is empty, closed or invalid and cannot be used.
 */
using System;

namespace TelleRen.DeviceCommunication.Webcam.Handles.Exceptions
{
    public class UnusableHandleException : Exception
    {
        public UnusableHandleException(string message) : base(message)
        {
        }
    }
}
