/*
 * Turns each AntivirusEngineSizeThresholdReached event into a warning log line and one analytics
 * event. The event reports the combined size of the engine's temp and logs folders and each of the
 * two sizes separately. Byte counts are converted to gigabytes, bucketed into a size group and
 * formatted with one decimal place. The realtime protection status is read from the scanner at
 * handling time rather than taken from the event.
 */
using System.Globalization;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using TelleRen.Core.Contracts.RealtimeProtection;
using TelleRen.Core.Contracts.RealtimeProtection.Models;
using Calvelix.AntivirusService.Features.EngineConnection.Events;
using Calvelix.AntivirusService.Features.RealtimeProtection.Events;
using Calvelix.Messaging;
using Calvelix.Utilities.Storage;
using Calvelix.Utilities.Windows.Analytics;

namespace Calvelix.AntivirusService.Features.EngineConnection.Managers;

public class AntivirusEngineSizeAnalyticsManager : IHandle<AntivirusEngineSizeThresholdReached>
{
    private readonly IRealtimeProtectionScanner _realtimeProtectionScanner;
    private readonly IAnalyticsLogger _analyticsLogger;

    private readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public AntivirusEngineSizeAnalyticsManager(
        IRealtimeProtectionScanner realtimeProtectionScanner,
        IAnalyticsLogger analyticsLogger,
        IEventAggregator eventAggregator)
    {
        _realtimeProtectionScanner = realtimeProtectionScanner;
        _analyticsLogger = analyticsLogger;
        eventAggregator.Subscribe(this);
    }

    public Task HandleAsync(AntivirusEngineSizeThresholdReached message, CancellationToken cancellationToken)
    {
        long tempSizeInBytes = message.TempSizeInBytes;
        long logsSizeInBytes = message.LogsSizeInBytes;
        // Both byte counts come from the event. Their sum decides the size group and the Size
        // property, while TempSize and LogsSize report the two parts on their own.
        long totalSizeInBytes = message.LogsSizeInBytes + message.TempSizeInBytes;
        decimal sizeInGb = StorageConverter.BytesToGigabytes(totalSizeInBytes);

        string sizeGroup = GetSizeGroup(sizeInGb);
        // This reflects the scanner's status at the moment the event is handled, not at the moment
        // the sizes were measured.
        bool isRealtimeProtectionOn = _realtimeProtectionScanner.Status == RealtimeProtectionStatus.On;

        _logger.Warn($"Engine size threshold reached. Size group: {sizeGroup}, temp size: {tempSizeInBytes}, logs size: {logsSizeInBytes}");

        _analyticsLogger.Event(
            "Av_Engine_SizeThresholdReached",
            new PropertyDictionary
            {
                { "Size", FormatGigabytes(sizeInGb) },
                { "TempSize", FormatBytesToGigabytes(tempSizeInBytes) },
                { "LogsSize", FormatBytesToGigabytes(logsSizeInBytes) },
                { "SizeGroup", sizeGroup },
                { "IsRealtimeProtectionOn", isRealtimeProtectionOn.ToString() }
            });

        return Task.CompletedTask;
    }

    /// <summary>
    /// The arms are tried from the top, so the first lower bound met wins and every bound is
    /// inclusive. For example, 57.3 GB fails "&gt;= 100" and matches "&gt;= 50", giving "[50,
    /// 100)". Exactly 10 GB gives "[10, 20)". Anything under 5, including 0, falls through to "[0,
    /// 5)".
    /// </summary>
    private static string GetSizeGroup(decimal sizeInGb)
    {
        return sizeInGb switch
        {
            >= 100 => "[100, ..)",
            >= 50 => "[50, 100)",
            >= 20 => "[20, 50)",
            >= 10 => "[10, 20)",
            >= 5 => "[5, 10)",
            _ => "[0, 5)"
        };
    }

    private static string FormatBytesToGigabytes(long bytes)
    {
        return FormatGigabytes(StorageConverter.BytesToGigabytes(bytes));
    }

    private static string FormatGigabytes(decimal gigabytes)
    {
        // "F1" with the invariant culture always gives one decimal place and a dot separator,
        // whatever the machine locale; for example, 12.34 becomes "12.3". This keeps analytics
        // values comparable across locales.
        return gigabytes.ToString("F1", CultureInfo.InvariantCulture);
    }
}
