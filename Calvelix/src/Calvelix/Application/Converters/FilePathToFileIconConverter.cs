/*
 * Produces an ImageSource for a file path. It asks IconProvider for an image first, and when none
 * is returned it falls back to the icon associated with the file, converted into a bitmap source.
 */
using System;
using System.ComponentModel;
using System.Windows.Controls;
using System.Windows.Data;
using Calvelix.Application.Icons;
using Calvelix.Utilities;
using Calvelix.Utilities.Resources;

namespace Calvelix.Application.Converters;

public class FilePathToFileIconConverter : IValueConverter
{
    [LocalizableAttribute(false)]
    public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo? culture)
    {
        // The target must accept an ImageSource; after that, a value that is null or not a string
        // throws ArgumentException.
        if (!targetType.IsAssignableFrom(typeof(System.Windows.Media.ImageSource)))
        {
            throw new ArgumentException($"{nameof(FilePathToFileIconConverter)} targetType NOT 'ImageSource', but {targetType}!");
        }

        if (value is not string filePath)
        {
            throw new ArgumentException($"{nameof(FilePathToFileIconConverter)} got NOT a 'string', but {value}!");
        }
        
        // A null result means no direct image was found for this path, so the code falls through
        // to the associated icon.
        var image = IconProvider.GetImage(filePath);
        
        if (image != null)
        {
            return image;
        }
        
        var icon = IconProvider.GetIcon(filePath);
        return IconProvider.GetBitmapSource(icon);
    }

    public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo? culture)
    {
        throw new System.NotImplementedException();
    }
}
