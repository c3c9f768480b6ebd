/*
 * Maps a DialogIconType value to a new icon control for data binding. None yields null, so no icon
 * is shown. An unknown enum value, a null value or a value of any other type raises
 * ArgumentException.
 */
using System.Globalization;
using System.Windows.Data;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Controls.DesignSystem.Icons.ActionIcons;
using Calvelix.Controls.DesignSystem.Icons.InformationIcons;

namespace Calvelix.Common.Notifications.Dialogs.Converters;

public class DialogTypeToIconConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is DialogIconType type)
        {
            // A new icon is built on every call because a WPF element can have only one visual
            // parent at a time, so instances cannot be shared between dialogs.
            return type switch
            {
                DialogIconType.None => null,
                DialogIconType.Success => new SuccessIcon(),
                DialogIconType.Warning => new WarningIcon(),
                DialogIconType.Info => new Calvelix.Controls.DesignSystem.Icons.InformationIcons.InfoIcon(),
                DialogIconType.Resume => new ResumeIcon(),
                DialogIconType.Upload => new UploadIcon(),
                _ => throw new ArgumentException($"Invalid argument value: {value ?? "NULL"}"),
            };
        }

        throw new ArgumentException($"Invalid argument value: {value ?? "NULL"}");
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
