/*
 * Warning dialog for a failed VPN connection; it holds the error text it was created with. Opening
 * it records a screen view. SendDiagnostics starts a diagnostics upload and a click event, shows
 * an info dialog that offers a help page, then closes itself. SeeGuide publishes a request to open
 * a guide in the browser. The dialog also closes once the VPN reports Disconnected.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Settings;
using Calvelix.Domain.VPN;
using Calvelix.Domain.VPN.Events;
using Calvelix.Dialogs.DialogTemplate;
using Calvelix.Utilities;
using Calvelix.Dialogs.GenericDialog;
using Calvelix.Domain.Settings.Languages;
using Calvelix.Common.Browsing.Messages;

namespace Calvelix.Dialogs.Diagnostics.ViewModels
{
    public class VpnConnectionErrorViewModel : DialogScreen, IHandle<VpnStateChanged>
    {
        private readonly IDiagnosticsClient _diagnosticsClient;
        private readonly string _error;

        public VpnConnectionErrorViewModel(IEventAggregator eventAggregator, IAnalyticsController analyticsController, ILegacyDialogManager dialogManager,
            IDiagnosticsClient diagnosticsClient, ICultureController cultureController, string error)
            : base(eventAggregator, analyticsController, dialogManager, cultureController)
        {
            _diagnosticsClient = diagnosticsClient;
            _error = error;
        }

        public System.Action CloseAction => async () => await TryCloseAsync();

        internal override async Task ActivateAsync()
        {
            await base.ActivateAsync();

            // The screen category renders as "Dialog|Warning", which is the enum member name
            // joined after a pipe.
            AnalyticsController.TriggerScreenViewEvent($"{"Dialog"}|{DialogIconType.Warning}", "VpnConnectionError").Forget();
        }

        public async Task SendDiagnostics()
        {
            // The error text is appended after '#', so an error "timeout" is sent as
            // "VpnConnectionError#timeout"; the upload is not awaited.
            _diagnosticsClient.CollectDiagnostics("unable_to_connect", $"{"VpnConnectionError"}#{_error}").Forget();

            AnalyticsController.TriggerButtonClickEvent($"{"Dialog"}|{DialogIconType.Warning}", $"{"VpnConnectionError"}#{ActionType.Primary}").Forget();

            // The info dialog's secondary action publishes a browser message for the
            // connection-issues help link on the UI thread.
            DialogManager.Show(DialogIconType.Info,
                    Texts.VpnConnectionError_DiagnosticsSent,
                    Texts.VpnConnectionError_DiagnosticsSent_Description,
                    secondaryActionText: Texts.BugReported_BrowseGuides,
                    secondaryAction: () => EventAggregator.PublishOnUIThreadAsync(new ShowBrowserMessage(LinkType.HelpConnectionIssues)),
                    analyticsName: "VpnConnectionProblemDiagnosticsSend")
                .Forget();
            // Closing is the only awaited step here; the upload, analytics and info dialog tasks
            // are left running.
            await TryCloseAsync();
        }

        public async Task SeeGuide()
        {
            await PublishMessageSilently(new ShowBrowserMessage(LinkType.UnableToConnectGuide));
        }

        public async Task HandleAsync(VpnStateChanged message, CancellationToken cancellationToken)
        {
            // Other states leave the dialog open.
            if (message.State == VpnState.Disconnected)
            {
                await TryCloseAsync();
            }
        }

        public delegate VpnConnectionErrorViewModel Factory(string error);
    }
}
