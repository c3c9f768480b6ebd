using System;
using System.Drawing;
using System.Threading.Tasks;

namespace Calvelix.Application.Icons;

/// <summary>
/// Loads a file's icon off the UI thread. FileIcon is null until the load ends, and stays null
/// when the icon can't be had; IconChanged is raised (on a worker thread) once an icon is loaded.
/// </summary>
public class AsyncIconLoader
{
    public AsyncIconLoader(string? path)
    {
        Task.Run(() => Load(path));
    }

    public event EventHandler<Icon?>? IconChanged;

    public Icon? FileIcon { get; private set; }

    private void Load(string? path)
    {
        var icon = IconProvider.GetIcon(path);
        if (icon == null)
        {
            return;
        }

        FileIcon = icon;
        IconChanged?.Invoke(this, icon);
    }
}
