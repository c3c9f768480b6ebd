/*
 * Builds and shows the messages a user sees when antivirus setup ends: plain success, success that
 * needs a reboot, and several failures. Most public methods pass IUserNotifier.ShowOneOf a
 * UserNotificationModel that holds both a dialog and a system notification.
 * ShowWindowsUpdateNeeded sends only a notification, and ShowAdminRightsRejected only a dialog.
 * Buttons and close or activate callbacks go to private helpers that restart the device, open
 * Windows settings pages, start a quick scan, rerun the install or route the app. Most navigation
 * tasks are started without being awaited, through Forget or discards.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using TelleRen.Scan.ViewModels;
using TelleRen.Setup.Messages;
using TelleRen.Setup.Models;
using Calvelix.Application.Resources;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.Models;
using Calvelix.Common.Notifications.CustomNotifications.Models;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Models;
using Calvelix.Common.Notifications.Notifiers;
using Calvelix.Common.Routing.Services;
using Calvelix.Infrastructure.Antivirus.Clients;
using Calvelix.Infrastructure.Antivirus.Setup;
using Calvelix.Routing;
using Calvelix.Routing.Models;
using Calvelix.Utilities;
using Calvelix.Utilities.Device;
using Calvelix.Utilities.SystemProcesses;

using IAppService = Calvelix.Application.Initialization.IAppService;
using Calvelix.Common.Notifications.Analytics;

namespace TelleRen.Setup.Notifiers
{
    /// <summary>
    /// Holds only injected services, each assigned once in the constructor, so every Show method
    /// works independently of earlier calls.
    /// </summary>
    public class AntivirusSetupResultUserNotifier : IAntivirusSetupResultUserNotifier
    {
        /// <summary>
        /// Receives every dialog and notification model built here.
        /// </summary>
        private readonly IUserNotifier _userNotifier;
        /// <summary>
        /// Opens the ms-settings URIs for the Windows Update and Storage Sense pages.
        /// </summary>
        private readonly IProcessStarter _processStarter;
        private readonly IEventAggregator _eventAggregator;
        private readonly IDeviceService _deviceService;
        private readonly IAppNavigator _appNavigator;
        /// <summary>
        /// Starts the quick scan offered after a successful install.
        /// </summary>
        private readonly IScanClient _scanClient;
        /// <summary>
        /// Reruns the install process behind every Try again button and the admin-rights retry.
        /// </summary>
        private readonly IAntivirusSetupProcessManager _antivirusSetupProcessManager;
        /// <summary>
        /// Brings the app window forward after actions taken from a notification.
        /// </summary>
        private readonly IAppService _appService;
        /// <summary>
        /// Checked before notification clicks navigate, so routing happens only when the antivirus
        /// main router is active.
        /// </summary>
        private readonly IGlobalRouter _globalRouter;

        public AntivirusSetupResultUserNotifier(
            IUserNotifier userNotifier,
            IProcessStarter processStarter,
            IDeviceService deviceService,
            IAppNavigator appNavigator,
            IScanClient scanClient,
            IAntivirusSetupProcessManager antivirusSetupProcessManager,
            IEventAggregator eventAggregator,
            IAppService appService,
            IGlobalRouter globalRouter)
        {
            _globalRouter = globalRouter;
            _appService = appService;
            _userNotifier = userNotifier;
            _processStarter = processStarter;
            _eventAggregator = eventAggregator;
            _deviceService = deviceService;
            _appNavigator = appNavigator;
            _scanClient = scanClient;
            _antivirusSetupProcessManager = antivirusSetupProcessManager;
        }

        public async Task ShowInstallSucceededRebootNeeded()
        {
            const ProductType productType = ProductType.Antivirus;

            // Both forms offer Restart, which reboots through RestartComputer, and Not now, an
            // empty action that only dismisses. Closing the dialog routes to the antivirus main
            // screen without waiting. Clicking the notification body routes there only if that
            // area is already active.
            await _userNotifier.ShowOneOf(new UserNotificationModel
            {
                DialogModel = new DialogModel
                {
                    Type = DialogIconType.Success,
                    MainText = Texts.AntivirusSetup_InstallSucceededRestartNeeded_Message,
                    Description = Texts.AntivirusSetup_InstallSucceededRestartNeeded_Description,
                    PrimaryAction = (Texts.Common_Restart, RestartComputer),
                    SecondaryAction = (Texts.NotNow, () => { }),
                    CloseAction = () => NavigateToAntivirus().Forget()
                },

                NotificationModel = new NotificationModel
                {
                    MainText = Texts.AntivirusSetup_InstallSucceededRestartNeeded_Notification_MainText,
                    Description = null,
                    PrimaryAction = (Texts.Common_Restart, RestartComputer),
                    SecondaryAction = (Texts.NotNow, () => { }),

                    CategoryType = NotificationCategoryType.Critical,
                    Type = NotificationType.Action,
                    ActivateAction = NavigateToAntivirusIfAvOpen
                },

                ProductType = productType
            });
        }

        public async Task ShowWindowsUpdateNeeded(AntivirusSetupFailedNotificationContext notificationContext)
        {
            // Shows only a notification, with no dialog counterpart. Its single button is set as
            // the secondary action and opens the Windows Update settings page. The failure context
            // is passed through to the notifier unchanged.
            await _userNotifier.ShowProductNotification(ProductType.Antivirus, new NotificationModel
            {
                Type = NotificationType.Action,
                MainText = Texts.AntivirusSetup_InstallFailedOsNotSupported_Message,
                Description = Texts.AntivirusSetup_InstallFailedOsNotSupported_Description,
                SecondaryAction = (Texts.Antivirus_Setup_WindowsUpdateRequired_Button_Text, () => _processStarter.Start("ms-settings:windowsupdate")),
                CategoryType = NotificationCategoryType.Critical,
                NotificationContext = notificationContext,
                ActivateAction = NavigateToAntivirusIfAvOpen
            });
        }

        /// <summary>
        /// The two scan actions differ only in that the notification one also brings the app to
        /// front once the scan is routed. The tuples hold an Action, so these async lambdas are
        /// async void. The button handler therefore returns at the first await, and nothing awaits
        /// the scan.
        /// </summary>
        public async Task ShowInstallSucceeded()
        {
            (string, Action) scanAction = (Texts.Antivirus_Common_ScanDevice, async () => await StartQuickScan());
            (string, Action) notificationScanAction = (Texts.Antivirus_Common_ScanDevice, async () => await StartQuickScanAndOpenAv());
            const ProductType productType = ProductType.Antivirus;

            await _userNotifier.ShowOneOf(new UserNotificationModel
            {
                DialogModel = new DialogModel
                {
                    Type = DialogIconType.Success,
                    MainText = Texts.AntivirusSetup_InstallSucceeded_Message,
                    Description = Texts.AntivirusSetup_InstallSucceeded_Description,
                    PrimaryAction = scanAction,
                    CloseAction = () => NavigateToAntivirus().Forget()
                },

                NotificationModel = new NotificationModel
                {
                    MainText = Texts.AntivirusSetup_InstallSucceeded_Notification_MainText,
                    Description = Texts.AntivirusSetup_InstallSucceeded_Notification_Description,
                    PrimaryAction = notificationScanAction,
                    CategoryType = NotificationCategoryType.Critical,
                    Type = NotificationType.Action,
                    ActivateAction = NavigateToAntivirusIfAvOpen
                },

                ProductType = productType
            });
        }

        public async Task ShowSetupFailedNotEnoughSpace(AntivirusSetupFailedNotificationContext notificationContext)
        {
            const ProductType productType = ProductType.Antivirus;
            // IsUpdate picks update-specific wording for all three texts. For example, when
            // IsUpdate is true the message becomes the out-of-disk-space-during-update text and
            // both descriptions use their UpdateFailed variants. When it is false, the install
            // texts are used.
            var message = notificationContext.IsUpdate ? Texts.AntivirusSetup_InstallFailedOutOfDiskSpaceDuringUpdate_Message : Texts.AntivirusSetup_InstallFailedOutOfDiskSpace_Message;
            var dialogDescription = notificationContext.IsUpdate ? Texts.AntivirusSetup_UpdateFailedOutOfDiskSpace_Dialog_Description : Texts.AntivirusSetup_InstallFailedOutOfDiskSpace_Dialog_Description;
            var notificationDescription = notificationContext.IsUpdate ? Texts.AntivirusSetup_UpdateFailedOutOfDiskSpace_Notification_Description : Texts.AntivirusSetup_InstallFailedOutOfDiskSpace_Notification_Description;

            // The dialog button opens Storage Sense and then calls NavigateToAntivirusIfAvOpen.
            // The notification button only opens Storage Sense. Closing the dialog or clicking the
            // notification body publishes ShowAntivirusSetupStart.
            await _userNotifier.ShowOneOf(new UserNotificationModel
            {
                ProductType = productType,
                DialogModel = new DialogModel
                {
                    Type = DialogIconType.Warning,
                    MainText = message,
                    Description = dialogDescription,
                    SecondaryAction = (Texts.Antivirus_OutOfSpace_Button_Text, OpenStorageAndRouteToSetupStart),
                    CloseAction = () => NavigateToAntivirusSetupStart().Forget()
                },

                NotificationModel = new NotificationModel
                {
                    Type = NotificationType.Action,
                    MainText = message,
                    Description = notificationDescription,
                    SecondaryAction = (Texts.Antivirus_OutOfSpace_Button_Text, () => _processStarter.Start("ms-settings:storagesense")),
                    CategoryType = NotificationCategoryType.Critical,
                    NotificationContext = notificationContext,
                    ActivateAction = NavigateToAntivirusSetupStart
                }
            });
        }

        /// <summary>
        /// Try again has two variants. The dialog one only reruns the install. The notification one
        /// also routes to the antivirus main screen and brings the app forward. The help-center
        /// action is shared by both forms.
        /// </summary>
        public async Task ShowSetupFailedTechnicalIssue(AntivirusSetupFailedNotificationContext notificationContext)
        {
            (string, Action) restartAction = (Texts.TryAgain, StartAntivirusSetup);
            (string, Action) restartActionAndOpenAv = (Texts.TryAgain, StartAntivirusSetupAndOpenAv);
            (string, Action) supportAction = (Texts.Common_GoToHelpCenter, ContactSupport);
            const ProductType productType = ProductType.Antivirus;
            // Only the descriptions vary with IsUpdate; the dialog's main text stays the
            // install-failure message either way.
            var dialogDescription = notificationContext.IsUpdate ? Texts.AntivirusSetup_InstallFailedTechnicalIssueDuringUpdate_Description : Texts.AntivirusSetup_InstallFailedTechnicalIssue_Description;
            var notificationDescription = notificationContext.IsUpdate ? Texts.AntivirusSetup_InstallFailedTechnicalIssueDuringUpdate_Notification_Description : Texts.AntivirusSetup_InstallFailedTechnicalIssue_Notification_Description;

            // The notification uses the selected notification description as its main text and has
            // no description. Both forms carry the same analytics label string, so shown events
            // from either form report under one name.
            await _userNotifier.ShowOneOf(new UserNotificationModel
            {
                DialogModel = new DialogModel
                {
                    Type = DialogIconType.Warning,
                    Analytics = new AnalyticsDetails
                    {
                        Label = "AntivirusSetupTechnicalIssue"
                    },
                    MainText = Texts.AntivirusSetup_InstallFailedTechnicalIssue_Message,
                    Description = dialogDescription,
                    SecondaryAction = restartAction,
                    TertiaryAction = supportAction,
                    CloseAction = () => NavigateToAntivirusSetupStart().Forget()
                },

                NotificationModel = new NotificationModel
                {
                    MainText = notificationDescription,
                    Description = null,

                    SecondaryAction = restartActionAndOpenAv,
                    TertiaryAction = supportAction,

                    ShownAnalyticsModel = new AnalyticsModel
                    {
                        Label = "AntivirusSetupTechnicalIssue"
                    },

                    CategoryType = NotificationCategoryType.Critical,
                    Type = NotificationType.Action,
                    ActivateAction = NavigateToAntivirusSetupStart
                },

                ProductType = productType
            });
        }

        /// <summary>
        /// Follows the same pattern as the technical-issue case: a shared label, IsUpdate-selected
        /// descriptions, and a Try again that in the notification also opens the app. There is no
        /// help-center button.
        /// </summary>
        public async Task ShowSetupFailedNoInternetConnection(AntivirusSetupFailedNotificationContext notificationContext)
        {
            (string, Action) restartAction = (Texts.TryAgain, StartAntivirusSetup);
            (string, Action) restartActionAndOpenAv = (Texts.TryAgain, StartAntivirusSetupAndOpenAv);
            const ProductType productType = ProductType.Antivirus;
            var dialogDescription = notificationContext.IsUpdate ? Texts.AntivirusSetup_DownloadFailedDuringUpdate_Description : Texts.AntivirusSetup_DownloadFailed_Description;
            var notificationDescription = notificationContext.IsUpdate ? Texts.AntivirusSetup_DownloadFailedDuringUpdate_Notification_Description : Texts.AntivirusSetup_DownloadFailed_Notification_Description;

            await _userNotifier.ShowOneOf(new UserNotificationModel
            {
                DialogModel = new DialogModel
                {
                    Type = DialogIconType.Warning,
                    Analytics = new AnalyticsDetails
                    {
                        Label = "AntivirusSetupDownloadFailed"
                    },
                    MainText = Texts.AntivirusSetup_DownloadFailed_Message,
                    Description = dialogDescription,
                    SecondaryAction = restartAction,
                    CloseAction = () => NavigateToAntivirusSetupStart().Forget()
                },

                NotificationModel = new NotificationModel
                {
                    MainText = notificationDescription,
                    Description = null,

                    SecondaryAction = restartActionAndOpenAv,

                    ShownAnalyticsModel = new AnalyticsModel
                    {
                        Label = "AntivirusSetupDownloadFailed"
                    },

                    CategoryType = NotificationCategoryType.Critical,
                    Type = NotificationType.Action,
                    ActivateAction = NavigateToAntivirusSetupStart
                },

                ProductType = productType
            });
        }

        /// <summary>
        /// A single restart tuple is shared by the dialog and the notification, so both buttons
        /// reboot the device through RestartComputer.
        /// </summary>
        public async Task ShowSetupFailedRestartNeeded(AntivirusSetupFailedNotificationContext notificationContext)
        {
            (string, Action) restartAction = (Texts.AntivirusSetup_InstallFailedRestartNeeded_PrimaryAction, RestartComputer);
            const ProductType productType = ProductType.Antivirus;
            // In the update case the dialog description comes from a text whose name ends in
            // Message rather than Description. It is used as it stands.
            var dialogDescription = notificationContext.IsUpdate ? Texts.AntivirusSetup_InstallFailedRestartNeededDuringUpdate_Message : Texts.AntivirusSetup_InstallFailedRestartNedded_Description;
            var notificationDescription = notificationContext.IsUpdate ? Texts.AntivirusSetup_InstallFailedRestartNeededDuringUpdate_Notification_Message : Texts.AntivirusSetup_InstallFailedRestartNeeded_Notification_Message;

            await _userNotifier.ShowOneOf(new UserNotificationModel
            {
                DialogModel = new DialogModel
                {
                    Type = DialogIconType.Warning,
                    Analytics = new AnalyticsDetails
                    {
                        Label = "AntivirusSetupRestartNeeded"
                    },
                    MainText = Texts.AntivirusSetup_InstallFailedRestartNeeded_Message,
                    Description = dialogDescription,
                    PrimaryAction = restartAction,
                    CloseAction = () => NavigateToAntivirusSetupStart().Forget()
                },

                NotificationModel = new NotificationModel
                {
                    MainText = notificationDescription,
                    Description = null,

                    PrimaryAction = restartAction,

                    ShownAnalyticsModel = new AnalyticsModel
                    {
                        Label = "AntivirusSetupRestartNeeded"
                    },
                    CategoryType = NotificationCategoryType.Critical,
                    Type = NotificationType.Action,
                    ActivateAction = NavigateToAntivirusSetupStart
                },

                ProductType = productType
            });
        }

        public async Task ShowAdminRightsRejected()
        {
            // Shows only a dialog. Its button reruns the install through StartAntivirusSetup.
            // Closing it publishes ShowAntivirusSetupStart without waiting.
            await _userNotifier.ShowProductDialog(ProductType.Antivirus, new DialogModel
            {
                Type = DialogIconType.Warning,
                MainText = Texts.AntivirusSetup_AdminRightsRejected_Message,
                Description = Texts.AntivirusSetup_AdminRightsRejected_Description,
                SecondaryAction = (Texts.AntivirusSetup_AdminRightsRejected_SecondaryAction, StartAntivirusSetup),
                CloseAction = () => NavigateToAntivirusSetupStart().Forget()
            });
        }

        /// <summary>
        /// Used as the help-center button in the technical-issue messages. The setup-start request
        /// is published first, then the browser request for the ChatWithUs link. Neither publish is
        /// awaited, so the method returns without waiting for either to complete.
        /// </summary>
        private void ContactSupport()
        {
            NavigateToAntivirusSetupStart().Forget();
            _eventAggregator.PublishOnUIThreadAsync(new ShowBrowserMessage(LinkType.ChatWithUs, false, false, false, "", BrowserMessageSource.Undefined));
        }

        /// <summary>
        /// Serves two roles. Close callbacks call it and forget the task. It is also assigned
        /// directly as a notification ActivateAction, where the notifier receives the Task it
        /// returns.
        /// </summary>
        private async Task NavigateToAntivirusSetupStart() => await _eventAggregator.PublishOnUIThreadAsync(new ShowAntivirusSetupStart());

        /// <summary>
        /// Backs the Restart buttons of both reboot prompts.
        /// </summary>
        private void RestartComputer()
        {
            _deviceService.Restart();
        }

        /// <summary>
        /// The scan is started and routed to its progress modal before the app is brought forward.
        /// </summary>
        private async Task StartQuickScanAndOpenAv()
        {
            await StartQuickScan();
            await BringAppToFront();
        }

        /// <summary>
        /// Order matters: the scan is requested first, then the antivirus main screen, then the
        /// ScanInProgressViewModel modal on top of it. Awaiting NavigateToAntivirus does not wait
        /// for the route change itself, because that method forgets its navigation task.
        /// </summary>
        private async Task StartQuickScan()
        {
            await _scanClient.StartQuickScan();
            await NavigateToAntivirus();
            await _appNavigator.OpenScreen<ScanInProgressViewModel>(RouterType.Modal);
        }

        /// <summary>
        /// Stays synchronous so it fits the Action slot of a button tuple. The install start is
        /// forgotten inside StartAntivirusSetup, and the two discarded tasks are already completed
        /// when returned, so nothing here waits.
        /// </summary>
        private void StartAntivirusSetupAndOpenAv()
        {
            StartAntivirusSetup();
            _ = NavigateToAntivirus();
            _ = BringAppToFront();
        }

        /// <summary>
        /// Returns a Task so it can serve as a notification ActivateAction. When the antivirus main
        /// router is not active, nothing happens and a completed task is returned. Clicking the
        /// notification then leaves the current screen as it is.
        /// </summary>
        private Task NavigateToAntivirusIfAvOpen()
        {
            if (_globalRouter.IsRouterActive(RouterType.AntivirusMain))
            {
                _ = NavigateToAntivirus();
            }

            return Task.CompletedTask;
        }

        /// <summary>
        /// Starts navigation to the first antivirus screen and forgets it. The already-completed
        /// task lets callers await this without waiting on routing.
        /// </summary>
        private Task NavigateToAntivirus()
        {
            _appNavigator.GoToFirstScreen(RouterType.AntivirusMain).Forget();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Wraps the synchronous bring-to-front call in a completed Task so StartQuickScanAndOpenAv
        /// can await it alongside the scan steps.
        /// </summary>
        private Task BringAppToFront()
        {
            _appService.BringAppToFront();
            return Task.CompletedTask;
        }

        /// <summary>
        /// Forgets the install task so the method fits an Action. The result of the restarted
        /// install is reported through whatever later calls reach this notifier.
        /// </summary>
        private void StartAntivirusSetup()
        {
            _antivirusSetupProcessManager.StartInstallProcess().Forget();
        }

        /// <summary>
        /// Used only by the out-of-disk-space dialog. Storage Sense opens first, then navigation
        /// happens only if the antivirus area is active. The returned task is always already
        /// completed, so ignoring it drops nothing.
        /// </summary>
        private void OpenStorageAndRouteToSetupStart()
        {
            _processStarter.Start("ms-settings:storagesense");
            NavigateToAntivirusIfAvOpen();
        }
    }
}
