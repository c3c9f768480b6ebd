/*
 * Manages application updates prepared by IAppUpdater. Start looks for a downloaded update and
 * announces it. It raises a separate update-needed event only once the remind interval has passed
 * since the dialog was last shown, and RemindLater resets that clock. Update checks the stored
 * installer's path and certificate, then hands over a callback that clears the update flags and
 * requests shutdown with the ApplicationUpdate reason.
 */
using Caliburn.Micro;
using FluentResults;
using NLog;
using Calvelix.Common.Shutdown.Messages;
using Calvelix.Common.Shutdown.Models;
using Calvelix.Features.PublicBetaTesting.Providers;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Updates;
using Calvelix.Domain.Updates.Events;
using Calvelix.Features.PublicBetaTesting.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.Security;
using Calvelix.Utilities.Timing;
using Calvelix.Utilities.Windows.Analytics;
using System;
using System.Globalization;
using System.Threading.Tasks;

namespace Calvelix.Common.Updates.Managers;

public class AppUpdateManager : IAppUpdateManager
{
    private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
    private readonly IAppUpdater _appUpdater;
    private readonly ITimeProvider _timeProvider;
    private readonly IEventAggregator _eventAggregator;
    private readonly ICertificateValidator _certificateValidator;
    private readonly IAnalyticsLogger _analyticsLogger;
    private readonly IBetaTestingStatusProvider _betaTestingStatusProvider;
    private readonly SettingsStorage _settingsStorage;
    /// <summary>
    /// Used as a composite format string that takes one argument, the channel prefix.
    /// </summary>
    private readonly string _partialChangeLogUrl;
    private TimeSpan _updateRemindInterval;

    public AppUpdateManager(IAppUpdater appUpdater,
        ITimeProvider timeProvider,
        IEventAggregator eventAggregator,
        SettingsStorage settingsStorage,
        string partialChangeLogUrl,
        ICertificateValidator certificateValidator,
        IAnalyticsLogger analyticsLogger,
        IBetaTestingStatusProvider betaTestingStatusProvider)
    {
        _appUpdater = appUpdater;
        _settingsStorage = settingsStorage;
        _certificateValidator = certificateValidator;
        _analyticsLogger = analyticsLogger;
        _timeProvider = timeProvider;
        _eventAggregator = eventAggregator;
        _betaTestingStatusProvider = betaTestingStatusProvider;
        _partialChangeLogUrl = partialChangeLogUrl;
    }

    public string GetChangeLogUrl()
    {
        // For a channel that has its own change log file, the argument is the channel name plus a
        // slash; otherwise an empty string is substituted.
        string channel = GetChangeLogUrlPrefix(_appUpdater.GetUpdateChannel());
        return string.Format(CultureInfo.InvariantCulture, _partialChangeLogUrl, channel);
    }

    public async Task Start(TimeSpan updateRemindInterval)
    {
        _updateRemindInterval = updateRemindInterval;
        await CheckForDownloadedUpdate();
    }

    public async Task<bool> Update()
    {
        var installerFilePath = await _appUpdater.GetStoredInstallerPath();

        // Both checks return false before anything is installed, and each one logs and sends its
        // own analytics event.
        if (string.IsNullOrWhiteSpace(installerFilePath))
        {
            _analyticsLogger.Event("Common_AppUpdate_InstallerFilePathNotFound");
            _logger.Error("Failed to install update, installer path was empty.");
            return false;
        }

        var isCertificateValid = _certificateValidator.ValidateFile(installerFilePath);

        if (!isCertificateValid)
        {
            _analyticsLogger.Event("Common_AppUpdate_FailedToValidateInstallerCertificate");
            _logger.Error("Failed to install update, certificate is not valid at " + installerFilePath);
            return false;
        }

        return await _appUpdater.Update(ShutdownDuringUpdate);
    }

    public async Task RemindLater()
    {
        // Recording the current UTC time as the dialog-shown time postpones the next update-needed
        // event by one remind interval.
        await _settingsStorage.SaveUpdateDialogShownTime(_timeProvider.NowUtc());
    }

    private async Task CheckForDownloadedUpdate()
    {
        var level = await _settingsStorage.GetUpdateLevel();
        var isBetaTestingActive = await IsBetaTestingActive();

        var result = await _appUpdater.GetUpdate(level, isBetaTestingActive);

        // A failed lookup ends the check silently: no flag is saved, no event is published and
        // RemoveUpdates is not called.
        if (!result.IsSuccess)
        {
            return;
        }

        // The available event is published on every successful lookup; the needed event also
        // depends on the reminder timing.
        await _settingsStorage.SaveUpdateAvailable(true);
        await NotifyAppUpdateAvailable(result.Value);

        if (await IsUpdateRequested())
        {
            await NotifyAppUpdateNeeded(result.Value);
        }

        await _appUpdater.RemoveUpdates();
    }

    private async Task<bool> IsUpdateRequested()
    {
        // The comparison is strictly later. With a one-day interval and a dialog last shown at
        // time T, a check at T plus 25 hours returns true, while T plus 23 hours or exactly T plus
        // 24 hours returns false.
        return await _settingsStorage.GetUpdateDialogShownTime() + _updateRemindInterval < _timeProvider.NowUtc();
    }

    private async Task NotifyAppUpdateNeeded(UpdateInfo update)
    {
        await _eventAggregator.PublishOnUIThreadAsync(new ApplicationUpdateNeeded
        {
            Title = update.Title,
            Description = update.Description,
            ReleaseStage = update.ReleaseStage,
        });
    }

    private async Task NotifyAppUpdateAvailable(UpdateInfo update)
    {
        await _eventAggregator.PublishOnUIThreadAsync(new ApplicationUpdateAvailable
        {
            Title = update.Title,
            Description = update.Description,
            ReleaseStage = update.ReleaseStage
        });
    }

    private async Task ShutdownDuringUpdate()
    {
        // Clears the available flag and generates a new update level before the shutdown request.
        // Its ApplicationUpdate reason makes the shutdown manager send "UpdateManager" and
        // disconnect with the AppUpdate intent.
        await _settingsStorage.SaveUpdateAvailable(false);
        await _settingsStorage.GenerateNewUpdateLevel();

        await _eventAggregator.PublishOnUIThreadAsync(new ApplicationShutdownRequested
        {
            Reason = ShutdownReason.ApplicationUpdate
        });
    }

    private static string GetChangeLogUrlPrefix(string channel)
    {
        return UpdaterChannels.IsChannelHasSpecificChangeLogFile(channel) ? channel + "/" : string.Empty;
    }

    private async Task<bool> IsBetaTestingActive()
    {
        // A failed status lookup counts as not active, as does any status other than Active.
        return (await _betaTestingStatusProvider.GetBetaTestingStatus())
            .Map(a => a == BetaTestingStatus.Active)
            .GetValueOrDefault(false);
    }
}
