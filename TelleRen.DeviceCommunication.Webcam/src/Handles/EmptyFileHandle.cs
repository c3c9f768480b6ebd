/*
 * A single shared handle that stands for no open device: it never reports a connection, closing it
 * does nothing, and asking for its handle always throws UnusableHandleException.
 */
using Microsoft.Win32.SafeHandles;
using TelleRen.DeviceCommunication.Webcam.Handles.Exceptions;

namespace TelleRen.DeviceCommunication.Webcam.Handles
{
    public class EmptyFileHandle : IFileHandle
    {
        private static readonly IFileHandle Instance = new EmptyFileHandle();

        private EmptyFileHandle()
        {
        }

        public SafeFileHandle EnsureOpenedHandle() => throw new UnusableHandleException("No handle value found. The file handle is empty.");

        public bool IsConnected => false;

        public void TryClose() { }

        public static IFileHandle Value => Instance;
    }
}
