/*
 * Decides what to do with currently attached removable drives when a quick or selected-files scan
 * is prepared. It lists drives through the drive provider, reports lookup failures to analytics,
 * then asks MediatR for the include-in-scan setting. When inclusion is on, the drive paths are
 * returned for scanning; otherwise the same paths are added as scan exclusions and an empty array
 * is returned, so callers get extra paths only when inclusion is on.
 */
using TelleRen.Core.Contracts.Exclusions;
using FluentResults;
using MediatR;
using NLog;
using Calvelix.AntivirusService.Contracts.ExternalDevices.Models;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Features.ExternalDevices.Queries;
using Calvelix.Utilities;
using Calvelix.Utilities.Device;
using Calvelix.Utilities.Windows.Analytics;
using System.IO;

namespace Calvelix.AntivirusService.Features.ExternalDevices.Managers;

public class ExternalDeviceForForScanProvider : IExternalDeviceForScanProvider
{
    private readonly IExclusionConfigurator _scanExclusionConfigurator;
    private readonly IDriveProvider _driveProvider;
    private readonly IMediator _mediator;
    private readonly IAnalyticsLogger _analyticsLogger;

    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    public ExternalDeviceForForScanProvider(
        IExclusionConfigurator scanExclusionConfigurator, 
        IDriveProvider driveProvider,
        IMediator mediator,
        IAnalyticsLogger analyticsLogger)
    {
        _mediator = mediator;
        _driveProvider = driveProvider;
        _analyticsLogger = analyticsLogger;
        _scanExclusionConfigurator = scanExclusionConfigurator;
    }

    public async Task<string[]> GetOrExcludePathsForScan(ScanType scanType)
    {
        // Other scan types get an empty array and trigger no drive lookup, setting query or
        // exclusion.
        if (scanType is not ScanType.Quick and not ScanType.SelectedFiles)
        {
            return Array.Empty<string>();
        }

        IEnumerable<DriveDetails> drives = GetExternalDevices();
        IncludeExternalDeviceToScanStatus shouldIncludeCommandStatus =
            await _mediator.Send(new IncludeExternalDeviceToScanStatusQuery());
        return await GetOrExcludePathsForScan(drives, shouldIncludeCommandStatus.ShouldInclude);
    }

    private IEnumerable<DriveDetails> GetExternalDevices()
    {
        Result<IEnumerable<Result<DriveDetails>>> drivesResult = _driveProvider.GetRemovable();

        SendAnalytics(drivesResult);

        // A failed per-drive result yields false here and is dropped, as is any drive whose type
        // is not Removable; for example, results for a removable drive, a fixed disk and a failed
        // check leave just the removable drive. A failed overall lookup gives an empty list.
        return drivesResult
            .Map(drives => drives.Where(d => d.Map(v => v.Type == DriveType.Removable).GetValueOrDefault(false)).Select(d => d.Value))
            .GetValueOrDefault(new List<DriveDetails>());
    }

    /// <summary>
    /// OnFailure and OnSuccess are mutually exclusive, so at most one event is raised: one for a
    /// failed overall lookup, or one if any single drive check failed.
    /// </summary>
    private void SendAnalytics(Result<IEnumerable<Result<DriveDetails>>> drivesResult)
    {
        drivesResult.OnFailure(_ => _analyticsLogger.Event("Av_Scan_FailedToGetExternalDevices"));
        drivesResult.OnSuccess(drives =>
        {
            if (drives.Any(driveResult => driveResult.IsFailed))
            {
                _analyticsLogger.Event("Av_Scan_FailedToCheckIfDriveIsExternal");
            }
        });
    }

    private async Task<string[]> GetOrExcludePathsForScan(IEnumerable<DriveDetails> drives, bool shouldInclude)
    {
        string[] drivePaths = GetDrivePaths(drives);
        if (shouldInclude)
        {
            _logger.Info($"Currently connected external drives: {(string.Join(",", drivePaths))}");
            return drivePaths;
        }

        _logger.Info($"Excuding currently connected external drives: {(string.Join(",", drivePaths))}");
        // The configurator is called on every excluded scan preparation with the paths connected
        // at that moment, even when the array is empty.
        await _scanExclusionConfigurator.AddExcludedPaths(drivePaths);
        return Array.Empty<string>();
    }

    private static string[] GetDrivePaths(IEnumerable<DriveDetails> drives) => drives.Select(d => d.Path).ToArray();
}
