/*
 * Reads the local target path from a Windows shortcut (.lnk) stream by seeking to fixed offsets in
 * the shell link format.
 */
using System.IO;

namespace Calvelix.Utilities.FileSystem
{
    public static class ShortcutPathParser
    {
        public static string TargetPath(Stream stream)
        {
            // Disposing the reader also closes the caller's stream.
            using (BinaryReader br = new BinaryReader(stream))
            {
                stream.Seek(0x14, SeekOrigin.Begin);

                uint linkFlags = br.ReadUInt32();
                stream.Seek(0x4C, SeekOrigin.Begin);

                // When flag bit 0 is set, an ID list follows the header; its 16-bit size is read
                // and the list is skipped.
                if ((linkFlags & 0x01) == 1)
                {
                    ushort idListSize = br.ReadUInt16();

                    stream.Seek(idListSize, SeekOrigin.Current);
                }

                long positionArguments = stream.Position;
                uint linkInfoSize = br.ReadUInt32();

                stream.Seek(0x0C, SeekOrigin.Current);

                uint localBasePathOffset = br.ReadUInt32();

                stream.Seek(positionArguments + localBasePathOffset, SeekOrigin.Begin);

                // Counts the bytes from the path start to the end of the link info block, minus
                // two.
                long lengthPath = linkInfoSize + positionArguments - stream.Position - 2;
                // Decoded with code page 0, or with Encoding.Default when the provider returns
                // null.
                string filePath = (System.Text.CodePagesEncodingProvider.Instance.GetEncoding(0) ?? System.Text.Encoding.Default)
                    .GetString(br.ReadBytes((int)lengthPath));

                // With a NUL present, keeps the text before the first NUL and appends the text
                // after a later NUL found by two more searches; otherwise the whole decoded text
                // is returned.
                int idx = filePath.IndexOf("\0");
                if (idx > -1)
                {
                    int idx2 = filePath.IndexOf("\0", idx + 2) + 2;
                    idx2 = filePath.IndexOf('\0', idx2) + 1;

                    string driverPath = filePath.Substring(0, idx);
                    string restPath = filePath.Substring(idx2);

                    return driverPath + restPath;
                }

                return filePath;
            }
        }
    }
}
