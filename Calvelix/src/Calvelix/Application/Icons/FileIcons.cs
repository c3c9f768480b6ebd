using System;
using System.Collections.Concurrent;
using System.Drawing;
using System.IO;

namespace Calvelix.Application.Icons;

/// <summary>
/// The shell's icon for a file extension ("pdf" or ".pdf"), read once per extension from an empty
/// file of that type in the temp folder and then kept. Null when the icon can't be had.
/// </summary>
public static class FileIcons
{
    private static readonly ConcurrentDictionary<string, Icon?> _icons = new(StringComparer.OrdinalIgnoreCase);

    public static Icon? GetFileIcon(string extension)
    {
        if (!extension.StartsWith('.'))
        {
            extension = "." + extension;
        }

        return _icons.GetOrAdd(extension, LoadIcon);
    }

    private static Icon? LoadIcon(string extension)
    {
        var samplePath = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
        try
        {
            File.WriteAllBytes(samplePath, Array.Empty<byte>());
            return IconProvider.GetIcon(samplePath);
        }
        catch (Exception)
        {
            return null;
        }
        finally
        {
            if (File.Exists(samplePath))
            {
                File.Delete(samplePath);
            }
        }
    }
}
