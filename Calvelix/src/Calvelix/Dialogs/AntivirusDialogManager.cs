/*
 * Opens the antivirus dialogs and warnings by handing view-model types and their arguments to the
 * Show and ShowAsDialog helpers of the base manager. The base manager receives the window manager,
 * view-model provider, settings, generic dialog factory and notifier rule. The event aggregator is
 * kept only for the contact-support action. Product lists are copied to arrays before they are
 * passed on, and the tray flag is forwarded unchanged as the dialog argument.
 */
using Caliburn.Micro;
using TelleRen.Exclusions.ViewModels;
using TelleRen.RealtimeProtection.ViewModels;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.Notifications.Dialogs.Managers;
using Calvelix.Common.Notifications.Dialogs.Rules;
using Calvelix.Dialogs.Antivirus;
using Calvelix.Dialogs.Antivirus.WebcamProtection;
using Calvelix.Dialogs.DialogTemplate;
using Calvelix.Domain.Settings;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Models;

namespace Calvelix.Dialogs;

public class AntivirusDialogManager : DialogManagerBase, IAntivirusDialogManager
{
    private readonly IEventAggregator eventAggregator;

    public AntivirusDialogManager(
        IDialogWindowManager dialogWindowManager,
        IViewModelProvider viewModelProvider,
        IEventAggregator eventAggregator,
        SettingsStorage settingsStorage,
        GenericDialogViewModel.Factory genericDialogFactory,
        IDialogNotifierRule dialogNotifierRule) : base(dialogWindowManager,
        viewModelProvider,
        settingsStorage,
        genericDialogFactory,
        dialogNotifierRule)
    {
        this.eventAggregator = eventAggregator;
    }

    public async Task ShowRealtimeOtherAvDetectedWarning(ICollection<AntivirusProduct> installedAvProducts)
    {
        // ToArray takes a snapshot of the collection. The cast to object keeps the array as a
        // single argument, so it is not spread into a params array if the parameter is one.
        await Show<RealtimeOtherAvDetectedViewModel>((object)installedAvProducts.ToArray());
    }

    public async Task ShowExcludeWebsite()
    {
        await ShowAsDialog<ExcludeWebsiteDialogViewModel>();
    }

    public async Task ShowRealtimePause(bool isCalledFromTray = false)
    {
        await Show<RealtimeProtectionPauseViewModel>(isCalledFromTray);
    }

    public async Task ShowRealtimeConfirmOff(bool isCalledFromTray = false)
    {
        await Show<RealtimeOffConfirmViewModel>(isCalledFromTray);
    }

    public async Task ShowOtherAntivirusProductsDetected(IEnumerable<AntivirusProduct> installedAvProducts)
    {
        await Show<OtherAntivirusProductsDetectedViewModel>((object)installedAvProducts.ToArray());
    }

    public async Task ShowOtherAntivirusProductsDetectedForWebcamProtectionSetup(
        IEnumerable<AntivirusProduct> installedAvProducts)
    {
        await Show<OtherAntivirusProductsDetectedForWebcamProtectionSetupViewModel>((object)installedAvProducts.ToArray());
    }

    public async Task ShowWebcamProtectionInstallationWentWrong()
    {
        // Builds a generic warning from texts instead of a dedicated view model. Its primary
        // button starts the support chat, and the analytics name is passed along with the dialog.
        await Show(
            DialogIconType.Warning,
            Texts.Antivirus_WebcamProtectionInstllation_SomethingWentWrongMessage,
            Texts.Antivirus_WebcamProtectionInstllation_SomethingWentWrongDescription,
            primaryActionText: Texts.ContactSupport,
            primaryAction: async () =>
            {
                await ContactSupport();
            }, analyticsName: "WebcamProtectionInstallationFailed");
    }

    private async Task ContactSupport()
    {
        // The request is published on the UI thread, so whichever handler receives
        // ShowBrowserMessage opens the chat link.
        await eventAggregator.PublishOnUIThreadAsync(new ShowBrowserMessage(LinkType.ChatWithUs));
    }
}
