/*
 * A one-way WPF binding converter that maps a ScanType to its localized label for the scan details
 * view. Converting back is not supported and throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Calvelix.Application.Resources;
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace TelleRen.Scan.Converters;

public class ScanTypeToTextConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A null value or any value that is not a ScanType gives an empty string, so the bound
        // text shows blank instead of failing.
        if (value is not ScanType scanType) return string.Empty;

        return scanType switch
        {
            ScanType.Full => Texts.Antivirus_ScanDetails_ScanTypeFull,
            ScanType.Quick => Texts.Antivirus_ScanDetails_ScanTypeQuick,
            ScanType.SelectedFiles => Texts.Antivirus_ScanDetails_ScanTypeCustom,
            ScanType.ExternalDevice => Texts.Antivirus_ScanDetails_ScanTypeExternalStorage,
            _ => string.Empty
        };
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
