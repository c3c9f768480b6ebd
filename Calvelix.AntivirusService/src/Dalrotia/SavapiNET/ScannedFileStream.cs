/*
 * Wraps a stream object built from three pointer handles, giving callers stream-style position,
 * size, read, seek and byte operations. Results come back through ref arguments, and each nonzero
 * status is turned into an IOException.
 */
using System;
using System.IO;

namespace Dalrotia.SavapiNET
{
    public class ScannedFileStream
    {
        IScannedFileStream fileStream;

        internal ScannedFileStream(IntPtr context, IntPtr handler, IntPtr cleaner)
        {
            fileStream = new IScannedFileStream(context, handler, cleaner);
        }

        /// <summary>
        /// Any nonzero status, negative or positive, throws an IOException with no message, so the
        /// status value is lost.
        /// </summary>
        internal static void checkReturnValue(int returnValue)
        {
            if (returnValue != 0)
            {
                throw new IOException();
            }
        }

        public Int64 Position
        {
            get { return Tell(); }
            set { Seek(value, SeekOrigin.Begin); }
        }

        public Int64 Size
        {
            get
            {
                Int64 size = 0;
                checkReturnValue(fileStream.GetSize(ref size));

                return size;
            }
        }

        public UInt64 Read(byte[] buffer, UInt64 count)
        {
            UInt64 inValue = 0;

            // Returns the count reported through the ref argument, not the requested count.
            checkReturnValue(fileStream.Read(buffer, count, ref inValue));

            return inValue;
        }

        public Int64 Tell()
        {
            Int64 offset = 0;

            checkReturnValue(fileStream.GetOffset(ref offset));

            return offset;
        }

        public Int64 Seek(Int64 offset, SeekOrigin origin)
        {
            // SeekOrigin goes over as its enum number (Begin 0, Current 1, End 2). The new offset
            // is then read back with a second call to Tell.
            checkReturnValue(fileStream.SetOffset(offset, Convert.ToInt32(origin)));

            return Tell();
        }

        public Int32 ReadByte()
        {
            // The result is passed through unchecked, so a failure value comes back as a number
            // instead of an exception.
            return fileStream.GetByte();
        }

        public void WriteByte(Int32 character)
        {
            // Only -1 counts as failure here, unlike the zero-status rule used by the other calls.
            if (fileStream.PutByte(character) == -1)
            {
                throw new IOException();
            }
        }

        public void Flush()
        {
            checkReturnValue(fileStream.Flush());
        }
    }
}
