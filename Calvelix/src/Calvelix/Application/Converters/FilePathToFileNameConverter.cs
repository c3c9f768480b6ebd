/*
 * Extracts the display name from a path that exists on disk as a file or a folder; a path that
 * exists as neither throws ArgumentException.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using Calvelix.Utilities.Resources;
using System.IO;
using System.Linq;

namespace Calvelix.Application.Converters;

public class FilePathToFileNameConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo? culture)
    {
        if (value is not string filePath)
        {
            throw new ArgumentException($"Expected string value, but got {value?.GetType().Name ?? "null"}");
        }

        if (File.Exists(filePath))
        {
            return Path.GetFileName(filePath);
        }

        if (Directory.Exists(filePath))
        {
            // Skipping empty segments handles a trailing separator: "C:\Data\Logs\" yields "Logs",
            // where Path.GetFileName would return an empty string.
            return filePath.Split(Path.DirectorySeparatorChar)
                .LastOrDefault(s => !string.IsNullOrEmpty(s)) ?? string.Empty;
        }

        throw new ArgumentException("Invalid path");
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo? culture)
    {
        throw new NotImplementedException();
    }
}
