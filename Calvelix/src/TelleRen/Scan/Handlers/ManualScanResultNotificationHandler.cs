/*
 * Reacts to the results of manual scans by choosing between an in-app dialog and a system
 * notification. The choice is made with IsAntivirusOpen, which checks window visibility and the
 * active router. Failures lead to an error dialog for a cancel that failed, or a start-failed
 * dialog or notification. Completed scans show the result dialog when the antivirus screen is
 * open, and otherwise a notification whose text depends on whether threats were found. Several
 * notification actions bring the app to the front and navigate within it.
 */
using System;
using System.Threading.Tasks;
using TelleRen.Scan.Models;
using Calvelix.Application.Initialization;
using Calvelix.Application.Resources;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.CustomNotifications.Notifiers;
using Calvelix.Common.Routing.Services;
using Calvelix.Dialogs;
using Calvelix.Routing;
using Calvelix.Routing.Models;
using Calvelix.Utilities.Device;
using Caliburn.Micro;
using TelleRen.Quarantine.ViewModels;
using IEventAggregator = Caliburn.Micro.IEventAggregator;

namespace TelleRen.Scan.Handlers;

public class ManualScanResultNotificationHandler : IManualScanResultNotificationHandler
{
    private readonly IDeviceService _deviceService;
    private readonly ILegacyDialogManager _dialogManager;
    private readonly IGlobalRouter _globalRouter;
    private readonly ICustomNotificationNotifier _notifier;
    private readonly IAppService _appService;
    private readonly IEventAggregator _eventAggregator;
    private readonly IAppNavigator _appNavigator;

    public ManualScanResultNotificationHandler(
        IDeviceService deviceService,
        ILegacyDialogManager dialogManager,
        IGlobalRouter globalRouter,
        ICustomNotificationNotifier notifier,
        IAppService appService,
        IEventAggregator eventAggregator,
        IAppNavigator appNavigator)
    {
        _deviceService = deviceService;
        _dialogManager = dialogManager;
        _globalRouter = globalRouter;
        _notifier = notifier;
        _appService = appService;
        _eventAggregator = eventAggregator;
        _appNavigator = appNavigator;
    }

    public async Task HandleFileScanFailed(ScanResultModel scanResultModel)
    {
        // A cancel that failed after a user action takes priority over a start failure. The same
        // cancel failure on a system action is not reported here.
        if (scanResultModel is { FailedToCancel: true, IsSystemAction: false })
        {
            await _dialogManager.LegacyShowSomethingWentWrongDialog("ScanFailedToCancel");
            return;
        }
        
        // Any failure that matches neither condition is handled silently.
        if (scanResultModel.FailedToStart)
        {
            await NotifyScanStartFailed();
            return;
        }
    }

    public async Task HandleFileScanCompleted(ScanResultModel scanResultModel)
    {
        // The result dialog is only used when the antivirus screen is actually visible. Otherwise
        // the user gets a notification instead.
        if (IsAntivirusOpen())
        {
            await _dialogManager.LegacyShowScanResult(scanResultModel);
            return;
        }
        
        await ShowScanResultNotification(scanResultModel);
    }

    /// <summary>
    /// This repeats the conditions of HandleFileScanFailed, so both must change together for
    /// callers that check first and then dispatch.
    /// </summary>
    public bool IsScanFailed(ScanResultModel scanResultModel)
    {
        return scanResultModel is { FailedToCancel: true, IsSystemAction: false } ||
               scanResultModel.FailedToStart;
    }

    private async Task ShowScanResultNotification(ScanResultModel scanResultModel)
    {
        // Threats are reported even for scheduled scans.
        if (scanResultModel is { FoundThreats: true })
        {
            await NotifyScanFinishedWithThreats();
            return;
        }

        // A clean scheduled scan shows nothing at all. Only clean unscheduled scans get the
        // no-threats notification.
        if (scanResultModel is { FoundThreats: false, WasScheduled: false })
        {
            await NotifyScanFinishedWithoutThreats();
        }
    }

    private async Task NotifyScanStartFailed()
    {
        if (IsAntivirusOpen())
        {
            await ShowFailedToStartScanDialog();
            return;
        }
        
        await ShowFailedToStartScanNotification();
    }

    private async Task ShowFailedToStartScanDialog()
    { 
        var startFailedScanDialogResult = await _dialogManager.ShowStartFailedScanDialog();
        // Only the Settings choice acts. Any other dialog result just ends.
        if (startFailedScanDialogResult == DialogResult.Settings)
        {
            await ShowAntivirusSettings();
        }
    }

    private async Task ShowFailedToStartScanNotification()
    {
        await _notifier.Show(new NotificationModel
        {
            Type = NotificationType.Action,
            CategoryType = NotificationCategoryType.Critical,
            MainText = Texts.Antivirus_ScanStartFailedNotification_Message,
            Description = Texts.Antivirus_ScanStartFailedNotification_Description,
            PrimaryAction = (Texts.Antivirus_ScanStartFailedNotification_PrimaryActionText, async () =>
            {
                // Clicking the notification brings the window forward and opens the main antivirus
                // router.
                await ShowAntivirusSettings();
            })
        });
    }

    private bool IsAntivirusOpen()
    {
        // Example: the window is visible, and the Modal router is active with AntivirusMain behind
        // it, so this returns true. A hidden window returns false whatever the router state.
        return _appService.IsWindowVisible() &&
               (_globalRouter.IsRouterActive(RouterType.AntivirusMain) || IsAntivirusUnderModal());
    }

    private bool IsAntivirusUnderModal()
    {
        // This covers a modal, such as quarantine, opened on top of the antivirus screen.
        return _globalRouter.IsRouterActive(RouterType.Modal) && _globalRouter.IsPreviousRouter(RouterType.AntivirusMain);
    }

    private async Task ShowAntivirusSettings()
    {
        // The window is raised before navigating to the router.
        _appService.BringAppToFront();
        await _appNavigator.GoToRouter(RouterType.AntivirusMain);
    }

    private async Task NotifyScanFinishedWithThreats()
    {
        await _notifier.Show(new NotificationModel
        {
            CategoryType = NotificationCategoryType.Critical,
            Type = NotificationType.Action,
            MainText = Texts.Antivirus_ScanCompletedNotification_ThreatsFoundMessage,
            Description = Texts.Antivirus_ScanCompletedNotification_ThreatsFoundDescription,
            PrimaryAction = (Texts.Antivirus_ScanCompletedNotification_ThreatsFoundPrimaryButtonText, async () =>
            {
                await ShowQuarantine();
            })
        });
    }
    
    private async Task NotifyScanFinishedWithoutThreats()
    {
        await _notifier.Show(new NotificationModel
        {
            CategoryType = NotificationCategoryType.Critical,
            Type = NotificationType.UnnecessaryAction,
            MainText = Texts.Antivirus_ScanCompletedNotification_NoThreatsMessage,
            Description = Texts.Antivirus_ScanCompletedNotification_NoThreatsDescription,
            PrimaryAction = (Texts.Close_Text, null)
        });
    }
    
    private async Task ShowQuarantine()
    {
        // Here navigation happens first and the window is raised afterwards, the reverse of
        // ShowAntivirusSettings.
        await _appNavigator.OpenScreen<QuarantineViewModel>(RouterType.Modal);
        _appService.BringAppToFront();
    }
}
