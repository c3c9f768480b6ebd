/*
 * Builds a 16-byte token from a new random Guid whose first bytes are overwritten with the current
 * process id. Environment.ProcessId is an int, so BitConverter writes 4 bytes, in machine byte
 * order, into bytes 0 to 3.
 */
using System;

namespace TelleRen.DeviceCommunication.Webcam.Authentication
{
    public class CurrentProcessTokenGenerator : ITokenGenerator
    {
        public byte[] Generate()
        {
            var processIdBytes = BitConverter.GetBytes(Environment.ProcessId);
            var guidBytes = Guid.NewGuid().ToByteArray();
            SetProcessBytes(guidBytes, processIdBytes);
            return guidBytes;
        }

        private static void SetProcessBytes(byte[] guidBytes, byte[] processIdBytes)
        {
            for (var i = 0; i < processIdBytes.Length; i++)
            {
                guidBytes[i] = processIdBytes[i];
            }
        }
    }
}
