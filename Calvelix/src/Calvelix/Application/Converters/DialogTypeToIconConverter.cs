/*
 * Turns a DialogIconType into an icon control for a dialog template, building a new control
 * instance on every call so no icon element is shared between dialogs.
 */
using System;
using System.Windows.Controls;
using System.Windows.Data;
using Calvelix.Controls.DesignSystem.Icons.ActionIcons;
using Calvelix.Controls.DesignSystem.Icons.InformationIcons;
using Calvelix.Dialogs.DialogTemplate;

namespace Calvelix.Application.Converters;

public class DialogTypeToIconConverter : IValueConverter
{
	public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo? culture)
	{
		// Any value that is not a DialogIconType, including null, throws here before the switch is
		// reached.
		if (value is not DialogIconType dialogIconType)
		{
			throw new ArgumentException($"{nameof(DialogTypeToIconConverter)} got NOT a 'DialogIconType', but {value}!");
		}

		if (value is DialogIconType iconType)
		{
			switch (iconType)
			{
				case DialogIconType.Success:
					return new SuccessIcon();
				case DialogIconType.Warning:
					return new WarningIcon();
				case DialogIconType.Info:
					return new Calvelix.Controls.DesignSystem.Icons.InformationIcons.InfoIcon();
				case DialogIconType.Resume:
					return new ResumeIcon();
				case DialogIconType.Upload:
					return new UploadIcon();
			}
		}
        
		// A DialogIconType member with no case in the switch ends up here as a TextBlock showing
		// the member's name, so it appears as text instead of an icon.
		return new TextBlock { Text = value.ToString() };
	}

	public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo? culture)
	{
		throw new System.NotImplementedException();
	}
}
