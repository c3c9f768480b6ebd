/*
 * Turns the outcome of an antivirus setup into user feedback. On success, an update that needs no
 * reboot, or any setup while a scan is running, leads at most to navigation to the antivirus main
 * screen. Every other success gets an install-succeeded notice, with a separate variant when a
 * reboot is needed. On failure, a notification context is built from the failure model, and the
 * first matching rule in a fixed priority order picks the notifier method that shows it.
 */
using System;
using System.Threading.Tasks;
using FluentResults;
using TelleRen.Setup.Models;
using TelleRen.Setup.Notifiers;
using Calvelix.Common.Routing.Services;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Antivirus.Setup;
using Calvelix.Domain.Antivirus.Setup.Models;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Routing;
using Calvelix.Routing.Models;
using Calvelix.Utilities;

namespace TelleRen.Setup.Services;

public class AntivirusSetupResultHandler : IAntivirusSetupResultHandler
{
    private readonly IScanClient _scanClient;
    private readonly IAppNavigator _appNavigator;
    private readonly IAntivirusSetupResultUserNotifier _userNotifier;
    private readonly IGlobalRouter _globalRouter;

    public AntivirusSetupResultHandler(
        IScanClient scanClient,
        IAppNavigator appNavigator,
        IGlobalRouter globalRouter,
        IAntivirusSetupResultUserNotifier userNotifier)
    {
        _scanClient = scanClient;
        _appNavigator = appNavigator;
        _userNotifier = userNotifier;
        _globalRouter = globalRouter;
    }

    public async Task HandleAntivirusSetupSuccessful(bool isRebootNeeded, bool isUpdate)
    {
        // An update that needs no reboot skips the scan query entirely and is handled the same way
        // as an active scan.
        var isSlimShieldUpdate = isUpdate && !isRebootNeeded;
        var isScanning = false;

        if (!isSlimShieldUpdate)
        {
            var isScanningResult = await _scanClient.IsScanning();
            // A failed scan query counts as not scanning, so the success notice is shown.
            isScanning = isScanningResult.GetValueOrDefault();
        }

        if (isSlimShieldUpdate || isScanning)
        {
            // Navigation happens only when the antivirus main router is already active; otherwise
            // this path shows nothing at all.
            if (_globalRouter.IsRouterActive(RouterType.AntivirusMain))
            {
                NavigateToAntivirusPage();
            }

            return;
        }

        if (isRebootNeeded)
        {
            await _userNotifier.ShowInstallSucceededRebootNeeded();
            return;
        }

        await _userNotifier.ShowInstallSucceeded();
    }

    public async Task HandleAntivirusSetupFailed(AntivirusSetupFailedModel setupFailedModel)
    {
        var failedNotificationContext = CreateAntivirusSetupFailedNotificationContext(
            setupFailedModel.SetupReason,
            setupFailedModel.IsRebootNeeded,
            setupFailedModel.Reason,
            setupFailedModel.PreviousSetupDetails);

        // Checks run in priority order: specific failure reasons first, then a failure in the
        // download step, then a pending reboot, then a generic technical issue. Reordering them
        // changes which message a failure with several of these traits gets.
        if (setupFailedModel.Reason == FailureReason.AcsNotSupported)
        {
            await _userNotifier.ShowWindowsUpdateNeeded(failedNotificationContext);
            return;
        }

        if (setupFailedModel.Reason == FailureReason.OutOfDiskSpace)
        {
            await _userNotifier.ShowSetupFailedNotEnoughSpace(failedNotificationContext);
            return;
        }

        if (setupFailedModel.Reason == FailureReason.AdminRightsRejected)
        {
            // The only branch that does not pass the failure context to the notifier.
            await _userNotifier.ShowAdminRightsRejected();
            return;
        }

        // A download-step failure without one of the reasons above is reported as a missing
        // internet connection.
        if (setupFailedModel.FailureStep == AntivirusSetupStep.AntivirusDownload)
        {
            await _userNotifier.ShowSetupFailedNoInternetConnection(failedNotificationContext);
            return;
        }

        if (setupFailedModel.IsRebootNeeded)
        {
            await _userNotifier.ShowSetupFailedRestartNeeded(failedNotificationContext);
            return;
        }

        await _userNotifier.ShowSetupFailedTechnicalIssue(failedNotificationContext);
    }

    private void NavigateToAntivirusPage()
    {
        _appNavigator.GoToFirstScreen(RouterType.AntivirusMain).Forget();
    }

    private static AntivirusSetupFailedNotificationContext CreateAntivirusSetupFailedNotificationContext(SetupReason setupReason, bool isRebootNeeded, FailureReason failureReason, (FailureReason FailureReason, DateTime Date) previousSetupDetails)
    {
        // IsUpdate is true for every setup reason except Install; the failed-notification rule
        // uses it to decide whether throttling applies.
        return new AntivirusSetupFailedNotificationContext
        {
            IsUpdate = setupReason != SetupReason.Install,
            Reason = failureReason,
            PreviousSetupDetails = previousSetupDetails,
            IsRebootNeeded = isRebootNeeded
        };
    }
}
