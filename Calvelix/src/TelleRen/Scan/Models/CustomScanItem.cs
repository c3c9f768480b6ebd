/*
 * Holds one scanned path for display: its full path, a display name, the two name parts from
 * PathHelper.SplitFileName, and an icon. The constructor first asks IconProvider for a ready
 * image. Only when none comes back does it start an AsyncIconLoader and subscribe to its
 * IconChanged event. Each later icon change raises a FileIcon notification, so bindings re-read
 * the property and get a bitmap rebuilt from the new icon.
 */
using System.Drawing;
using System.IO;
using System.Windows.Media.Imaging;
using Caliburn.Micro;
using Calvelix.Application.Icons;

namespace TelleRen.Scan.Models;

public class CustomScanItem : PropertyChangedBase
{
    private AsyncIconLoader _iconLoader;
    private Icon _fileIcon;
    private BitmapSource _bitmapSource;
    
    public CustomScanItem(string fullPath)
    {
        FullPath = fullPath;

        (NameFirstPart, NameSecondPart) = PathHelper.SplitFileName(fullPath);
        FileName = GetDisplayName(fullPath);

        SetIcon(fullPath);
    }

    public string FullPath { get; }
    public string FileName { get; }
    public string NameFirstPart { get; }
    public string NameSecondPart { get; }
    public BitmapSource FileIcon
    {
        get
        {
            // When an icon is present, the bitmap is rebuilt from it on every read, so a value set
            // through the setter is replaced here.
            if (_fileIcon is not null) _bitmapSource = IconProvider.GetBitmapSource(_fileIcon);
            return _bitmapSource;
        }
        set => _bitmapSource = value;
    }
    
    private static string GetDisplayName(string fullPath)
    {
        var displayName = Path.GetFileName(fullPath);
        // Path.GetFileName returns an empty string for a path ending in a separator, e.g. "C:\"
        // gives "", so such paths fall through to the checks below.
        if (!string.IsNullOrEmpty(displayName)) return displayName;

        // Get path if it is the root of the file system (drive)
        if (Path.GetPathRoot(fullPath) == fullPath) return fullPath.TrimEnd('\\', '/');

        // Other paths ending in a separator, such as "C:\Temp\", are not roots and are shown
        // unchanged.
        return fullPath;
    }
    
    void SetIcon(string fullPath)
    {
        var imageSource = IconProvider.GetImage(fullPath);
        if (imageSource is not null)
        {
            _bitmapSource = imageSource;
            return;
        }

        _iconLoader = new AsyncIconLoader(fullPath);
        // The loader's current icon is stored now, so FileIcon can produce a bitmap before
        // IconChanged first fires.
        _fileIcon = _iconLoader.FileIcon;
        _iconLoader.IconChanged += OnIconChanged;
    }

    void OnIconChanged(object sender, Icon icon)
    {
        _fileIcon = icon;
        NotifyOfPropertyChange(() => FileIcon);
    }
}
