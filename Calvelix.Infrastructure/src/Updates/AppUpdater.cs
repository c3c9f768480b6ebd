/*
 * Finds, downloads and installs app updates by checking a stable channel and, optionally, a beta
 * channel through the underlying updater. The stable channel name is fixed at construction from
 * the app version, the Windows version, the company flag and whether the OS is 64-bit. GetUpdate
 * clears and then records the channel of the chosen update, and GetUpdateChannel, Update and
 * GetStoredInstallerPath all use that channel. Call GetUpdate before Update so the install uses
 * the channel the update came from; otherwise the stable channel is used. An UpdateException is
 * logged and turned into a failed result or false.
 */
using Calvelix.Update;
using Calvelix.Domain.Updates;
using FluentResults;
using NLog;
using Calvelix.Infrastructure.CustomLocation.Options;
using Calvelix.Utilities;
using Calvelix.Utilities.AppVersion.Models;
using Calvelix.Utilities.Environments;
using Calvelix.Utilities.OperatingSystem;
using Calvelix.Utilities.Parsing.VersionParsing;
using UpdateInfo = Calvelix.Domain.Updates.UpdateInfo;

namespace Calvelix.Infrastructure.Updates;

public class AppUpdater : IAppUpdater
{
    private readonly Version _legacyDropAppVersion = new Version(4, 5, 0, 0);
    private static readonly NLog.Logger _logger = LogManager.GetCurrentClassLogger();

    private readonly ICalvelixUpdater _updater;
    private readonly IWindowsVersionProvider _windowsVersionProvider;
    private readonly IEnvironment _environment;
    private readonly string _stableUpdateChannel;
    /// <summary>
    /// Null until GetUpdate finds an update, so GetUpdateChannel falls back to the stable channel.
    /// </summary>
    private string? _resolvedUpdateChannel;

    public AppUpdater(
        Version version,
        ICalvelixUpdater updater,
        IWindowsVersionProvider windowsVersionProvider,
        IEnvironment environment,
        CompanyChannelOptions companyChannelOptions)
    {
        _updater = updater;
        _windowsVersionProvider = windowsVersionProvider;
        _environment = environment;
        // Must come after the provider fields are assigned, because GetStableUpdateChannelName
        // reads them; the result is computed once and never recomputed.
        _stableUpdateChannel = GetStableUpdateChannelName(version, companyChannelOptions.IsCompany);
    }

    public string GetUpdateChannel() => _resolvedUpdateChannel ?? _stableUpdateChannel;

    public async Task<Result<UpdateInfo>> GetUpdate(int updateLevel, bool shouldIncludeBetaVersions)
    {
        try
        {
            // Cleared first so that a failed or empty check leaves later calls on the stable
            // channel rather than a channel from an earlier run.
            _resolvedUpdateChannel = null;
            var isArm64 = _environment.IsArm64BitOperatingSystem();

            // Failed checks are dropped and the rest are sorted by the version parsed from each
            // title. For example, stable 5.1 and beta 5.2 gives beta. Because OrderByDescending is
            // a stable sort, equal versions keep stable ahead of beta.
            var updateCheckResults = (await CheckForUpdates(updateLevel, shouldIncludeBetaVersions, isArm64).ToListAsync())
                .Where(u => u.UpdateInfoResult.IsSuccess)
                .OrderByDescending(u => VersionParser.ParseVersion(u.UpdateInfoResult.Value.Title)).ToList();

            if (!updateCheckResults.Any())
            {
                return Result.Fail<UpdateInfo>("Update is not available");
            }

            var firstUpdate = updateCheckResults.First();

            // Stored before downloading so that a later Update or GetStoredInstallerPath targets
            // this same channel.
            _resolvedUpdateChannel = firstUpdate.UpdateChannel;
            return await DownloadUpdate(firstUpdate.UpdateInfoResult.Value, updateLevel, isArm64,
                firstUpdate.UpdateChannel, firstUpdate.ReleaseStage);
        }
        catch (UpdateException exception)
        {
            // Only UpdateException is caught here; any other exception reaches the caller.
            _logger.Error(exception, "Failed to get update");
            return Result.Fail<UpdateInfo>(exception.Message);
        }
    }

    public async Task<bool> Update(Func<Task>? shutdownAction = null)
    {
        try
        {
            _logger.Info("Calling UpdateAsync");
            // Installs from the channel chosen by the last GetUpdate, or from the stable channel
            // if none was chosen.
            var updateCompleted = await _updater.UpdateAsync(GetUpdateChannel(), shutdownAction);
            _logger.Info("UpdateAsync returned " + updateCompleted);
            return updateCompleted;
        }
        catch (UpdateException exception)
        {
            _logger.Error(exception, "Failed to install update");
            return false;
        }
    }

    public Task<string?> GetStoredInstallerPath()
    {
        return _updater.GetStoredInstallerPath(GetUpdateChannel());
    }

    public async Task RemoveUpdates()
    {
        try
        {
            _logger.Info("Removing old update files.");
            await _updater.RemoveUpdates();
            _logger.Info("Old update files removed.");
        }
        catch (UpdateException exception)
        {
            _logger.Error(exception, "Failed to remove old update files.");
        }
    }

    /// <summary>
    /// Stable is always checked before beta, and a beta entry is always yielded. When beta is
    /// inactive, that entry is a failure and the IsSuccess filter removes it.
    /// </summary>
    private async IAsyncEnumerable<UpdateCheckResult> CheckForUpdates(int updateLevel,
        bool shouldIncludeBetaVersions,
        bool isArm64)
    {
        var result = await CheckForStableUpdate(updateLevel, isArm64);
        yield return result;

        result = await CheckForBetaUpdate(updateLevel, isArm64, shouldIncludeBetaVersions);
        yield return result;
    }

    private static UpdateInfo Map(Calvelix.Update.UpdateInfo newestUpdate, ReleaseStage releaseStage)
    {
        return new UpdateInfo(newestUpdate.Title, newestUpdate.Description)
        {
            ReleaseStage = releaseStage
        };
    }

    /// <summary>
    /// The checks run in this order. Version 4.4 on any Windows gives "default", and 4.5 before
    /// Windows 10 gives "legacy". 4.5 on Windows 10 gives "company" if the company flag is set,
    /// before the 64-bit check is reached.
    /// </summary>
    private string GetStableUpdateChannelName(Version appVersion, bool isCompany)
    {
        if (appVersion < _legacyDropAppVersion)
        {
            return "default";
        }

        if (!_windowsVersionProvider.IsWindows10OrLater())
        {
            return "legacy";
        }

        return isCompany
            ? "company"
            : _environment.Is64BitOperatingSystem()
                ? "stable64"
                : "stable";
    }

    private async Task<UpdateCheckResult> CheckForStableUpdate(int updateLevel, bool isArm64)
    {
        var updateCheckResult = new UpdateCheckResult
        {
            UpdateInfoResult = await CheckForUpdate(_stableUpdateChannel, updateLevel, isArm64),
            UpdateChannel = _stableUpdateChannel,
            ReleaseStage = ReleaseStage.Stable
        };

        return updateCheckResult;
    }

    private async Task<UpdateCheckResult> CheckForBetaUpdate(int updateLevel, bool isArm64, bool isBetaTestingActive)
    {
        // When beta testing is off, the updater is not called for the beta channel at all.
        var checkForUpdate = isBetaTestingActive
            ? await CheckForUpdate("beta", updateLevel, isArm64)
            : Result.Fail<Calvelix.Update.UpdateInfo>("Beta testing is not active");

        var updateCheckResult = new UpdateCheckResult
        {
            UpdateInfoResult = checkForUpdate,
            UpdateChannel = "beta",
            ReleaseStage = ReleaseStage.Beta
        };

        return updateCheckResult;
    }

    private async Task<Result<Calvelix.Update.UpdateInfo>> CheckForUpdate(string updateChannel, int updateLevel, bool isArm64)
    {
        var update = await _updater.CheckForUpdate(updateLevel, updateChannel, isArm64);
        // A null reply, or an UpdateAvailable that is false or null, becomes a failure that names
        // the channel.
        return update is not null && update.UpdateAvailable is true
            ? Result.Ok(update)
            : Result.Fail<Calvelix.Update.UpdateInfo>($"{updateChannel} update is not available");
    }

    private async Task<Domain.Updates.UpdateInfo> DownloadUpdate(Calvelix.Update.UpdateInfo updateInfo,
        int updateLevel,
        bool isArm64,
        string updateChannel,
        ReleaseStage releaseStage)
    {
        // An update that has already been downloaded is mapped as is, without a second download.
        if (updateInfo.UpdateDownloaded)
        {
            return Map(updateInfo, releaseStage);
        }

        // The returned title and description come from the download result, not from the earlier
        // check.
        var downloadedUpdate = await _updater.DownloadUpdateAsync(updateLevel, updateChannel, isArm64);

        return Map(downloadedUpdate, releaseStage);
    }

    /// <summary>
    /// Keeps each check result with its channel and stage so the winning entry can set the resolved
    /// channel and the release stage.
    /// </summary>
    private record UpdateCheckResult
    {
        public required Result<Calvelix.Update.UpdateInfo> UpdateInfoResult { get; init; }
        public required string UpdateChannel { get; init; }
        public required ReleaseStage ReleaseStage { get; init; }
    }
}
