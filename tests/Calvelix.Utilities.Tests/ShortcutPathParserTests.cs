using System.Text;
using Calvelix.Utilities.FileSystem;
using Xunit;

namespace Calvelix.Utilities.Tests;

public class ShortcutPathParserTests
{
    [Fact]
    public void Link_without_target_id_list_reads_link_info_after_the_header()
    {
        // The path ends at the first NUL.
        var path = Encoding.ASCII.GetBytes("C:\\app.exe\0\0");
        var link = new MemoryStream();
        var writer = new BinaryWriter(link);
        // Header fields before LinkFlags at 0x14; only HasLinkInfo is set, with no target ID list.
        writer.Write(new byte[0x14]);
        writer.Write(0x02u); // HasLinkInfo only
        // Pads to 0x4C, the fixed header size, where LinkInfo must start when no ID list follows.
        writer.Write(new byte[0x4C - 0x18]);
        // LinkInfo offsets count from its own start; 0x1C is its header length, so the path
        // follows directly.
        writer.Write(0x1C + path.Length); // LinkInfoSize
        writer.Write(new byte[12]);
        writer.Write(0x1C); // LocalBasePathOffset
        writer.Write(new byte[8]);
        writer.Write(path);

        Assert.Equal("C:\\app.exe", ShortcutPathParser.TargetPath(link));
    }
}
