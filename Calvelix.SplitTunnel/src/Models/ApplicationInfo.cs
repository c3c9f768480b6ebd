/*
 * An executable path plus command-line arguments, copied field for field into the native
 * path/arguments struct that is handed to the driver.
 */
using Calvelix.SplitTunnel.Native.Structs;

namespace Calvelix.SplitTunnel.Models;

public class ApplicationInfo
{
    public string Path { get; }

    public string Arguments { get; }

    public ApplicationInfo(string path, string arguments = "")
    {
        Path = path;
        Arguments = arguments;
    }

    internal NDivert_PathArgs Map() => new(Path, Arguments);
}
