using System.IO;

namespace Calvelix.Utilities.Device;

/// <summary>
/// A drive's root path (for example "E:\") and its type.
/// </summary>
public class DriveDetails
{
    public DriveDetails(string path, DriveType type)
    {
        Path = path;
        Type = type;
    }

    public string Path { get; }

    public DriveType Type { get; }
}
