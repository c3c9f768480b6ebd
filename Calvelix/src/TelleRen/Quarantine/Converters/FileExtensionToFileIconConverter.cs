/*
 * Converts a file extension bound from the view into a WPF BitmapSource of the icon FileIcons
 * returns for it. It falls back to the application's DefaultFileDrawing resource when the value
 * isn't a non-empty string, when no icon comes back, or when loading throws.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using System.Windows.Interop;
using System.Windows.Media.Imaging;
using Calvelix.Application.Icons;
using NLog;

namespace TelleRen.Quarantine.Converters
{
    public class FileExtensionToFileIconConverter : IValueConverter
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();

        [Localizable(false)]
        public object Convert(object? value, Type targetType, object parameter, CultureInfo culture)
        {
            // Null and non-string values take the fallback.
            if (value is not string extension)
            {
                return TryGetDefaultFileIcon();
            }

            if (string.IsNullOrEmpty(extension))
            {
                return TryGetDefaultFileIcon();
            }

            try
            {
                var icon = FileIcons.GetFileIcon(extension);

                // Int32Rect.Empty takes the whole icon, and empty size options keep its native
                // size.
                return icon != null
                    ? Imaging.CreateBitmapSourceFromHIcon(icon.Handle, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions())
                    : TryGetDefaultFileIcon();
            }
            catch (Exception exception)
            {
                // Failures are logged and swallowed, so one bad extension shows the default
                // drawing instead of breaking the binding.
                Logger.Warn(exception, $"Couldn't load icon for extension '{extension}'");
                return TryGetDefaultFileIcon();
            }
        }

        public object ConvertBack(object? value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        private static object TryGetDefaultFileIcon()
        {
            // TryFindResource returns null when the resource isn't found, so the converter can
            // return null.
            return System.Windows.Application.Current.TryFindResource("DefaultFileDrawing");
        }
    }
}
