using TelleRen.Core.Contracts.Scanning;
using TelleRen.Core.Contracts.Scanning.Models;
using TelleRen.Core.Scanning.Options;

namespace TelleRen.Core.Scanning.ScanProgressStrategies;

/// <summary>
/// Quick and full scans measure progress against the file count of the last scan of that type
/// (a full scan with no history against the configured estimate); other scans against the count
/// the engine reports once it has listed the files.
/// </summary>
public class ScanProgressCalculatorFactory : IScanProgressCalculatorFactory
{
    private readonly IScanInfoProvider _scanInfoProvider;
    private readonly ManualScannerOptions _options;

    public ScanProgressCalculatorFactory(IScanInfoProvider scanInfoProvider, ManualScannerOptions options)
    {
        _scanInfoProvider = scanInfoProvider;
        _options = options;
    }

    public async Task<IScanProgressCalculator> Create(ScanType scanType, ScanState scanState)
    {
        if (scanType is ScanType.Quick or ScanType.Full)
        {
            var expectedFileCount = await _scanInfoProvider.GetLastScanFileCount(scanType);
            if (expectedFileCount is null && scanType == ScanType.Full)
            {
                expectedFileCount = _options.FullScanFileCountBasedOnStatistics;
            }

            if (expectedFileCount > 0)
            {
                return new StatisticsBasedScanProgressCalculator(expectedFileCount.Value, _options.MaxAllowedProgressPercentage);
            }
        }

        return new FileCountScanProgressCalculator(scanState);
    }
}

/// <summary>
/// The estimate may be short of the real count, so the percentage stops at the allowed maximum
/// until the scan finishes.
/// </summary>
public class StatisticsBasedScanProgressCalculator : IScanProgressCalculator
{
    private readonly long _expectedFileCount;
    private readonly double _maxAllowedProgressPercentage;

    public StatisticsBasedScanProgressCalculator(long expectedFileCount, double maxAllowedProgressPercentage)
    {
        _expectedFileCount = expectedFileCount;
        _maxAllowedProgressPercentage = maxAllowedProgressPercentage;
    }

    public double Calculate(long filesScanned)
    {
        return Math.Min(100.0 * filesScanned / _expectedFileCount, _maxAllowedProgressPercentage);
    }

    public bool IsPercentageAvailable() => true;
}

public class FileCountScanProgressCalculator : IScanProgressCalculator
{
    private readonly ScanState _scanState;

    public FileCountScanProgressCalculator(ScanState scanState)
    {
        _scanState = scanState;
    }

    public double Calculate(long filesScanned)
    {
        return Math.Min(100.0 * filesScanned / _scanState.FilesToScanCount!.Value, 100.0);
    }

    public bool IsPercentageAvailable() => _scanState.FilesToScanCount > 0;
}
