/*
 * Reads a target path from a binary shortcut stream by jumping to fixed offsets, optionally
 * skipping a variable-length block, then decoding the end of the following block with the system
 * ANSI code page. When the decoded text holds a double null, the section from there to the first
 * null after the next double backslash is cut out.
 */
using System;
using System.IO;
using System.Text;

namespace Calvelix.Utilities.FileSystem;

public static class ShortcutPathParser
{
    public static string TargetPath(
        Stream stream
    )
    {
        string targetPath;
        long linkTargetIdListLength;
        long fileInfoStartPosition;

        // Disposing the reader also closes the passed stream.
        using var reader = new BinaryReader(stream);
        stream.Seek(0x14, SeekOrigin.Begin);
        
        var linkFlags = reader.ReadUInt32();
        stream.Seek(0x4C, SeekOrigin.Begin);

        // Bit 0 of the flags marks an extra block whose 16-bit size is read and then skipped.
        if ((linkFlags & (1 << 0)) == 1)
        {
            var linkTargetIdListSize = reader.ReadUInt16();
            stream.Seek(linkTargetIdListSize, SeekOrigin.Current);
        }

        fileInfoStartPosition = stream.Position;
        var fileInfoLength = reader.ReadUInt32();

        stream.Seek(0x0C, SeekOrigin.Current);

        linkTargetIdListLength = reader.ReadUInt32();
        
        stream.Seek(fileInfoStartPosition + linkTargetIdListLength, SeekOrigin.Begin);
        
        // Reading stops 2 bytes before the block end: with start 100, length 60 and the offset
        // read at start+16 equal to 28, it begins at 128 and takes 60+100-128-2 = 30 bytes.
        var remainingBytes = fileInfoLength + fileInfoStartPosition - stream.Position - 2;
        targetPath = SystemAnsiEncoding().GetString(reader.ReadBytes((int)remainingBytes));

        var firstNullCharIdx = targetPath.IndexOf("\0\0", StringComparison.Ordinal);
        
        if (firstNullCharIdx <= -1) return targetPath;
        
        var slashWithoutSlashIdx = targetPath.IndexOf("\\\\", firstNullCharIdx + 2, StringComparison.Ordinal) + 2;
        slashWithoutSlashIdx = targetPath.IndexOf('\0', slashWithoutSlashIdx)+1;
        
        targetPath = targetPath[..firstNullCharIdx] + targetPath[slashWithoutSlashIdx..];

        return targetPath;
    }

    private static Encoding SystemAnsiEncoding()
    {
        // Code page 0 from the provider, falling back to Encoding.Default when the provider
        // returns null.
        return CodePagesEncodingProvider.Instance.GetEncoding(0) ?? Encoding.Default;
    }
}
