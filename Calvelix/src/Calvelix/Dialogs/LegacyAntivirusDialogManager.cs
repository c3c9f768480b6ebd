/*
 * Opens the antivirus-related dialogs through the DialogManagerBase pipeline; each method picks
 * one view model and the arguments it is resolved with. Product lists are passed as arrays, and
 * the pause and turn-off dialogs get the tray flag. The webcam installation failure uses the
 * generic warning dialog, whose primary button publishes a browser message through the event
 * aggregator.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Resources;
using TelleRen.Exclusions.ViewModels;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.Notifications.Dialogs.Managers;
using Calvelix.Common.Notifications.Dialogs.Rules;
using Calvelix.Dialogs.Antivirus;
using Calvelix.Dialogs.Antivirus.WebcamProtection;
using Calvelix.Dialogs.DialogTemplate;
using Calvelix.Domain.Settings;
using TelleRen.RealtimeProtection.ViewModels;
using Calvelix.Utilities.Antivirus.AntivirusProductDetection.Models;

namespace Calvelix.Dialogs;

public class LegacyAntivirusDialogManager : DialogManagerBase, ILegacyAntivirusDialogManager
{
    /// <summary>
    /// Used only by ContactSupport to publish the browser message.
    /// </summary>
    private readonly IEventAggregator _eventAggregator;

    public LegacyAntivirusDialogManager(IDialogWindowManager dialogWindowManager,
        IViewModelProvider viewModelProvider,
        IEventAggregator eventAggregator,
        SettingsStorage settingsStorage,
        GenericDialogViewModel.Factory genericDialogFactory,
        IDialogNotifierRule dialogNotifierRule)
        : base(
            dialogWindowManager,
            viewModelProvider,
            settingsStorage,
            genericDialogFactory,
            dialogNotifierRule)
    {
        _eventAggregator = eventAggregator;
    }

    public async Task LegacyShowRealtimeOtherAvDetectedWarning(
        ICollection<AntivirusProduct> installedAvProducts)
    {
        // The array is wrapped in its own object[] so it reaches the view model as one parameter.
        // Passing the AntivirusProduct[] directly would let array covariance make it the params
        // array itself, spreading each product into a separate argument.
        await this.Show<RealtimeOtherAvDetectedViewModel>(
            new object[] { installedAvProducts.ToArray() });
    }

    public async Task LegacyShowExcludeWebsite()
    {
        // Goes through ShowAsDialog<T>, so no MaxWidth or MaxHeight is applied to this screen.
        await this.ShowAsDialog<ExcludeWebsiteDialogViewModel>();
    }

    public async Task LegacyShowRealtimePause(bool isCalledFromTray = false)
    {
        // The flag is boxed into a one-element params array and forwarded as the view model's
        // single extra argument.
        await this.Show<RealtimeProtectionPauseViewModel>(isCalledFromTray);
    }

    public async Task LegacyShowRealtimeConfirmOff(bool isCalledFromTray = false)
    {
        await this.Show<RealtimeOffConfirmViewModel>(isCalledFromTray);
    }

    public async Task LegacyShowOtherAntivirusProductsDetected(
        IEnumerable<AntivirusProduct> installedAvProducts)
    {
        // Uses the same single-argument wrapping; ToArray also takes a snapshot, so later changes
        // to the source sequence do not reach the dialog.
        await this.Show<OtherAntivirusProductsDetectedViewModel>(new object[] { installedAvProducts.ToArray() });
    }

    public async Task
        LegacyShowOtherAntivirusProductsDetectedForWebcamProtectionSetup(
            IEnumerable<AntivirusProduct> installedAvProducts)
    {
        await this
            .Show<OtherAntivirusProductsDetectedForWebcamProtectionSetupViewModel>(
                new object[] { installedAvProducts.ToArray() });
    }

    public async Task LegacyShowWebcamProtectionInstallationWentWrong()
    {
        // Only the message, description and primary button are set; the header and the secondary
        // and tertiary buttons stay null and are left to GenericDialogViewModel.
        await Show(
            DialogIconType.Warning,
            Texts.Antivirus_WebcamProtectionInstllation_SomethingWentWrongMessage,
            Texts.Antivirus_WebcamProtectionInstllation_SomethingWentWrongDescription,
            primaryActionText: Texts.ContactSupport,
            primaryAction: async () => await ContactSupport(),
            analyticsName: "WebcamProtectionInstallationFailed");
    }

    /// <summary>
    /// Publishes, on the UI thread, a request to open the browser at the chat-with-us link.
    /// </summary>
    private async Task ContactSupport()
    {
        await _eventAggregator
            .PublishOnUIThreadAsync(new ShowBrowserMessage(LinkType.ChatWithUs));
    }
}
