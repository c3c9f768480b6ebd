/*
 * A one-way WPF binding converter that turns an InitializationStep into the localized title shown
 * while a scan runs. Converting back is not supported and throws.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Calvelix.Application.Resources;
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace TelleRen.Scan.Converters;

public class ScanStepToTextConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        // A null value or any value that is not an InitializationStep gives an empty string rather
        // than an exception.
        if (value is not InitializationStep scanStep) return string.Empty;

        return scanStep switch
        {
            InitializationStep.UpdatingDb => Texts.Antivirus_ScanInProgress_PreparingToScanTitle,
            InitializationStep.Scanning => Texts.Antivirus_ScanInProgress_ScanningTitle,
            InitializationStep.Complete => Texts.Antivirus_ScanInProgress_ScanningTitle,
            _ => string.Empty
        };
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
