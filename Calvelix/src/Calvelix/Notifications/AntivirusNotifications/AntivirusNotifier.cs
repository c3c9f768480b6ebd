/*
 * Each HandleAsync method filters one event by availability, window visibility, scan outcome,
 * scheduled-scan rules or throttling. It then calls a private Notify method, which builds a
 * NotificationModel from an icon type, resource texts and a primary (label, callback) pair, and
 * passes it to IAntivirusNotificationManager. The callbacks route through ShowQuarantine,
 * ShowAntivirusSettings or ShowServiceRestart, which raise the main window and publish a
 * navigation message on the UI thread. Apart from the injected services, the only field used
 * across events is the real-time throttle. FileScanCompleted also updates the scheduled-scan
 * manager's shown-or-skipped record before it picks a pop-up.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.AntivirusService.Contracts.Scanning.Events;
using Calvelix.AntivirusService.Contracts.Scanning.Models;
using Calvelix.AntivirusService.Contracts.Threats.Events;
using TelleRen.Restart.Messages;
using TelleRen.Scan.ViewModels;
using TelleRen.Threats;
using Calvelix.Application.Initialization;
using Calvelix.Application.Resources;
using Calvelix.Dialogs;
using Calvelix.Domain.Antivirus.Events;
using Calvelix.Features.Messages;
using Calvelix.Routing;
using Calvelix.Settings.Messages;
using Calvelix.Settings.Observers;
using Calvelix.Utilities;

namespace Calvelix.Notifications.AntivirusNotifications;

/// <summary>
/// Turns antivirus service events into desktop pop-ups, suppressing them when the user can already
/// see the relevant screen. It listens to the scan start only (the missed scheduled scan): the
/// scan results, real-time threats and service state are shown by ManualScanNotificationsManager,
/// AntivirusNotificationManager and AntivirusServiceStatusNotificationManager, each once.
/// </summary>
public class AntivirusNotifier :
    IHandle<ScanInitializationStarted>
{
    private readonly IAntivirusNotificationManager _notificationManager;
    private readonly IEventAggregator _eventAggregator;
    private readonly IAppService _appService;
    private readonly IThreatsStore _threatsStore;
    private readonly IStatusNotificationsObserver _statusNotificationsObserver;
    private readonly IScheduledScanNotificationManager _scheduledScanNotificationManager;
    private readonly IGlobalRouter _globalRouter;
    /// <summary>
    /// Every ThreatAdded call shares this throttle with its two-second span. An event it rejects is
    /// dropped and not queued for later.
    /// </summary>
    private readonly TimeThrottle _realtimeNotificationThrottle = new TimeThrottle(TimeSpan.FromSeconds(2));

    public AntivirusNotifier(
        IEventAggregator eventAggregator,
        IAntivirusNotificationManager notificationManager,
        IAppService appService,
        IThreatsStore threatsStore,
        IStatusNotificationsObserver statusNotificationsObserver, 
        IGlobalRouter globalRouter, 
        IScheduledScanNotificationManager scheduledScanNotificationManager)
    {
        _eventAggregator = eventAggregator;
        _notificationManager = notificationManager;
        _appService = appService;
        _threatsStore = threatsStore;
        _statusNotificationsObserver = statusNotificationsObserver;
        _globalRouter = globalRouter;
        _scheduledScanNotificationManager = scheduledScanNotificationManager;
    }
    
    public async Task HandleAsync(AntivirusServiceAvailabilityChanged message, CancellationToken cancellationToken)
    {
        // Only the change to unavailable is reported; regaining the service shows nothing.
        if (message.IsAvailable)
        {
            return;
        }
        
        // IsAntivirusOpen needs both a visible window and the antivirus root screen. If the window
        // is showing another screen, the pop-up still appears.
        if (IsAntivirusOpen())
        {
            return;
        }
        
        await NotifyAntivirusStoppedWorking();
    }
    
    public async Task HandleAsync(AntivirusServiceRestartFailed message, CancellationToken cancellationToken)
    {
        if (IsAntivirusOpen())
        {
            return;
        }
        
        await NotifyAntivirusCouldNotRestart();
    }

    public async Task HandleAsync(FileScanCompleted message, CancellationToken cancellationToken)
    {
        // This check is broader than IsAntivirusOpen: a visible window on any screen suppresses
        // scan results. It also returns before the scheduled-scan manager is asked or updated, so
        // that scan is recorded neither as shown nor as skipped.
        if (_appService.IsWindowVisible())
        {
            return;
        }

        // A failed start takes precedence over every other outcome and bypasses the scheduled-scan
        // rules entirely.
        if (message.FailedToStart)
        {
            await NotifyFailedToStartScan();
            
            return;
        }
            
        // The manager decides from whether threats were found and whether the scan was scheduled.
        // A refusal is recorded as skipped.
        if (await _scheduledScanNotificationManager.ShouldShowNotification(message.AnyThreatsFound, message.WasScheduled) == false)
        {
            await _scheduledScanNotificationManager.MarkNotificationAsSkipped();
                
            return;
        }

        // This runs before the branch below, so a clean result is recorded as shown even when
        // NotifyScanFinishedWithoutThreats returns early because status notifications are off.
        await _scheduledScanNotificationManager.MarkNotificationAsShown();
            
        if (message.AnyThreatsFound == false)
        {
            await NotifyScanFinishedWithoutThreats();
                
            return;
        }

        await NotifyScanFinishedWithThreats();
    }

    public async Task HandleAsync(ScanInitializationStarted message, CancellationToken cancellationToken)
    {
        // Only a scan that starts to catch up on a missed schedule produces a pop-up; other scan
        // starts are silent.
        if (message.IsMissedSchedule)
        {
            await NotifyMissedScheduledScanStarting();
        }
    }
    
    public async Task HandleAsync(ThreatAdded message, CancellationToken cancellationToken)
    {
        // Threats from other scan types produce no pop-up here.
        if (message.ScanType != ScanType.RealtimeProtection)
        {
            return;
        }

        // The throttle is checked before the store is queried, so a throttled event costs no read.
        if (_realtimeNotificationThrottle.Check() == false)
        {
            return;
        }
        
        var realtimeThreatsCount = await _threatsStore.GetRealtimeProtectionThreatsCount();
        // A count of 0 or 1 selects the single-threat text, and 2 or more selects the plural text;
        // for example, 3 stored real-time threats give the multiple-threats message.
        if (realtimeThreatsCount <= 1)
        {
            await NotifyRealtimeProtectionFoundSingleThreat();
        }
        else
        {
            await NotifyRealtimeProtectionFoundMultipleThreats();
        }
    }
    
    private bool IsAntivirusOpen()
    {
        // Both conditions must hold, so a hidden window counts as closed even if its active screen
        // is the antivirus view.
        return _appService.IsWindowVisible() && 
               _globalRouter.IsRootScreenActive<AntivirusMainViewModel>();
    }

    private async Task NotifyScanFinishedWithoutThreats()
    {
        // Only the clean-scan pop-up honours the status-notification switch; the threat and
        // failure pop-ups show regardless of it.
        if (_statusNotificationsObserver.IsEnabled == false)
        {
            return;
        }
        
        // This is the only pop-up shown with auto-close. Its button carries a null callback, which
        // GenericAntivirusNotificationViewModel's PrimaryAction skips before closing.
        await _notificationManager.ShowWithAutoClose(new NotificationModel
        {
            Type = AntivirusIconType.Safe,
            MainText = Texts.Antivirus_ScanCompletedNotification_NoThreatsMessage,
            Description = Texts.Antivirus_ScanCompletedNotification_NoThreatsDescription,
            PrimaryAction = (Texts.Close_Text, null)
        });
    }

    private async Task NotifyScanFinishedWithThreats()
    {
        await _notificationManager.Show(new NotificationModel
        {
            Type = AntivirusIconType.Info,
            MainText = Texts.Antivirus_ScanCompletedNotification_ThreatsFoundMessage,
            Description = Texts.Antivirus_ScanCompletedNotification_ThreatsFoundDescription,
            PrimaryAction = (Texts.Antivirus_ScanCompletedNotification_ThreatsFoundPrimaryButtonText, async () =>
            {
                await ShowQuarantine();
            })
        });
    }
    
    private async Task NotifyRealtimeProtectionFoundSingleThreat()
    {
        await _notificationManager.Show(new NotificationModel
        {
            Type = AntivirusIconType.Info,
            MainText = Texts.Antivirus_Notification_RealtimeThreatFound_PrimaryText,
            Description = Texts.Antivirus_NotificationRealtimeThreatFound_SingleThreatDescription,
            PrimaryAction = (Texts.Antivirus_NotificationRealtimeThreatFound_PrimaryButtonText, async () =>
            {
                await ShowQuarantine();
            })
        });
    }
    
    private async Task NotifyRealtimeProtectionFoundMultipleThreats()
    {
        await _notificationManager.Show(new NotificationModel
        {
            Type = AntivirusIconType.Info,
            MainText = Texts.Antivirus_Notification_RealtimeMultipleThreatFound_PrimaryText,
            Description = Texts.Antivirus_NotificationRealtimeThreatFound_MultiThreatsDescription,
            PrimaryAction = (Texts.Antivirus_NotificationRealtimeMultipleThreatsFound_PrimaryButtonText, async () =>
            {
                await ShowQuarantine();
            })
        });
    }

    private async Task NotifyMissedScheduledScanStarting()
    {
        await _notificationManager.Show(new NotificationModel
        {
            Type = AntivirusIconType.Safe,
            MainText = Texts.Antivirus_ScheduledScanMissed_Message,
            Description = Texts.Antivirus_ScheduledScanMissed_Description,
            PrimaryAction = (Texts.Antivirus_ScheduledScanMissed_PrimaryActionText, async () =>
            {
                await ShowAntivirusSettings();
            })
        });
    }
    
    private async Task NotifyAntivirusStoppedWorking()
    {
        await _notificationManager.Show(new NotificationModel
        {
            Type = AntivirusIconType.Alert,
            MainText = Texts.Antivirus_ServiceStoppedWorking_Message,
            Description = Texts.Antivirus_ServiceStoppedWorking_Description,
            PrimaryAction = (Texts.Antivirus_ServiceStoppedWorking_PrimaryActionText, async () =>
            {
                await ShowServiceRestart();
            })
        });
    }
    
    private async Task NotifyAntivirusCouldNotRestart()
    {
        // It reuses the stopped-working description and button text, so only the headline differs
        // from NotifyAntivirusStoppedWorking.
        await _notificationManager.Show(new NotificationModel
        {
            Type = AntivirusIconType.Alert,
            MainText = Texts.Antivirus_Restart_Failed_Title,
            Description = Texts.Antivirus_ServiceStoppedWorking_Description,
            PrimaryAction = (Texts.Antivirus_ServiceStoppedWorking_PrimaryActionText, async () =>
            {
                await ShowServiceRestart();
            })
        });
    }
    
    private async Task ShowAntivirusSettings()
    {
        // Settings and restart open the antivirus feature the same way, raising the app before
        // publishing the navigation message.
        _appService.BringAppToFront();
        await _eventAggregator.PublishOnUIThreadAsync(new ShowCalvelixOneFeatureMessage(OneFeature.Antivirus));
    }
    
    private async Task ShowServiceRestart()
    {
        _appService.BringAppToFront();
        await _eventAggregator.PublishOnUIThreadAsync(new ShowCalvelixOneFeatureMessage(OneFeature.Antivirus));
    }
    
    private async Task ShowQuarantine()
    {
        // Here the order is reversed: the quarantine message is awaited first, and the window is
        // raised afterwards.
        await _eventAggregator.PublishOnUIThreadAsync(ShowViewMessage.ForQuarantine());
        _appService.BringAppToFront();
    }

    private async Task NotifyFailedToStartScan()
    {
        await _notificationManager.Show(new NotificationModel
        {
            Type = AntivirusIconType.Alert,
            MainText = Texts.Antivirus_ScanStartFailedNotification_Message,
            Description = Texts.Antivirus_ScanStartFailedNotification_Description,
            PrimaryAction = (Texts.Antivirus_ScanStartFailedNotification_PrimaryActionText, async () =>
            {
                // The button leads to the antivirus feature through ShowAntivirusSettings.
                await ShowAntivirusSettings();
            })
        });
    }
}
