/*
 * Maps a threat's ScanDetails to the localized name of the scan that found it. Realtime protection
 * is checked first, and every other type goes to the manual or scheduled table according to
 * IsScheduled. A value that isn't a ScanDetails, or a type with no entry in the chosen table,
 * yields an empty string.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using Calvelix.Application.Resources;
using TelleRen.Threats.Models;
using Calvelix.AntivirusService.Contracts.Scanning.Models;

namespace TelleRen.Quarantine.Converters
{
    using ScanDetails = TelleRen.Threats.Models.ScanDetails;

    internal class ScanTypeTextConverter : IValueConverter
    {
        public object Convert(object? value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value is not ScanDetails scanDetails)
            {
                return string.Empty;
            }

            var type = scanDetails.Type;
            // Checked before IsScheduled, so realtime protection gets its own label whatever that
            // flag says.
            if (type is ScanType.RealtimeProtection)
            {
                return Texts.Antivirus_Quarantine_ScanTypeRealtimeProtection;
            }

            if (!scanDetails.IsScheduled)
            {
                return ConvertManualScanToText(type);
            }

            return ConvertScheduledScanToText(type);
        }

        public object ConvertBack(object? value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// SelectedFiles is shown with the custom-scan text, and other types fall through to empty.
        /// </summary>
        private static string ConvertManualScanToText(ScanType type)
        {
            switch (type)
            {
                case ScanType.Full:
                    return Texts.Antivirus_Quarantine_ScanTypeFullScan;

                case ScanType.Quick:
                    return Texts.Antivirus_Quarantine_ScanTypeQuickScan;

                case ScanType.SelectedFiles:
                    return Texts.Antivirus_Quarantine_ScanTypeCustomScan;

                default:
                    return string.Empty;
            }
        }

        /// <summary>
        /// Only Quick and Full have scheduled labels, so a scheduled SelectedFiles scan, for
        /// example, shows nothing.
        /// </summary>
        private static string ConvertScheduledScanToText(ScanType type)
        {
            return type switch
            {
                ScanType.Quick => Texts.Antivirus_Quarantine_ScanTypeShceduledQuickScan,
                ScanType.Full => Texts.Antivirus_Quarantine_ScanTypeShceduledFullScan,
                _ => string.Empty,
            };
        }
    }
}
