using System;
using System.Drawing;
using System.IO;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using NLog;

namespace Calvelix.Application.Icons;

/// <summary>
/// Gets the picture shown for a file: the image itself for image files, otherwise the icon that
/// the shell associates with the file. Every method answers null when nothing can be loaded.
/// </summary>
public static class IconProvider
{
    private const int ImageDecodeWidth = 32;
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

    /// <summary>
    /// Only image files (see <see cref="PathHelper.IsImage"/>) that exist give a thumbnail.
    /// </summary>
    public static BitmapSource? GetImage(string? path)
    {
        if (string.IsNullOrEmpty(path) || !PathHelper.IsImage(path) || !File.Exists(path))
        {
            return null;
        }

        try
        {
            var image = new BitmapImage();
            image.BeginInit();
            image.CacheOption = BitmapCacheOption.OnLoad;
            image.DecodePixelWidth = ImageDecodeWidth;
            image.UriSource = new Uri(path);
            image.EndInit();
            image.Freeze();
            return image;
        }
        catch (Exception e)
        {
            _logger.Warn(e, $"Couldn't load image '{path}'");
            return null;
        }
    }

    public static Icon? GetIcon(string? path)
    {
        if (string.IsNullOrEmpty(path) || !File.Exists(path))
        {
            return null;
        }

        try
        {
            return Icon.ExtractAssociatedIcon(path);
        }
        catch (Exception e)
        {
            _logger.Warn(e, $"Couldn't load icon of '{path}'");
            return null;
        }
    }

    /// <summary>
    /// The bitmap is frozen, so it can be handed to the UI thread from any thread.
    /// </summary>
    public static BitmapSource? GetBitmapSource(Icon? icon)
    {
        if (icon == null)
        {
            return null;
        }

        try
        {
            var bitmapSource = Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
            bitmapSource.Freeze();
            return bitmapSource;
        }
        catch (Exception e)
        {
            _logger.Warn(e, "Couldn't convert icon to bitmap");
            return null;
        }
    }
}
