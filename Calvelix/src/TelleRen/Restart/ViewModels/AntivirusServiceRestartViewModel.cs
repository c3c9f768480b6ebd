/*
 * Screen state for restarting the antivirus service. A bindable flag tracks whether the service is
 * down or a restart failed; availability and restart messages drive it. A loader shows while a
 * restart runs and closes on either outcome, and a success dialog follows a successful restart.
 * The restart command sends the same command as the stopped-working notification, and that
 * command's handler publishes the messages handled here. Deactivating the screen closes any loader
 * still open.
 */
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using MediatR;
using Calvelix.Domain.Antivirus.Events;
using TelleRen.Restart.Commands;
using TelleRen.Restart.Messages;
using Calvelix.Application;
using Calvelix.Application.Resources;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Common.Notifications.Dialogs.Extensions;
using Calvelix.Common.Notifications.Dialogs.Models;
using Calvelix.Common.Notifications.Dialogs.Notifiers;
using Calvelix.Domain.Analytics;
using Calvelix.Dialogs;
using LinkType = Calvelix.Common.Browsing.Messages.LinkType;

namespace TelleRen.Restart.ViewModels
{
    public class AntivirusServiceRestartViewModel
        : AppScreen,
            IHandle<AntivirusServiceAvailabilityChanged>,
            IHandle<AntivirusServiceRestartStarted>,
            IHandle<AntivirusServiceRestartSucceeded>,
            IHandle<AntivirusServiceRestartFailed>
    {
        private readonly IMediator _mediator;
        private readonly IDialogNotifier _dialogNotifier;
        private readonly ILegacyDialogManager _dialogManager;
        /// <summary>
        /// Set when the service is down or a restart fails. A successful restart or the service
        /// becoming available clears it.
        /// </summary>
        private bool _hasServiceRestartFailed;

        public AntivirusServiceRestartViewModel(
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController,
            IDialogNotifier dialogNotifier,
            ILegacyDialogManager dialogManager,
            IMediator mediator
        )
            : base(eventAggregator, analyticsController)
        {
            _mediator = mediator;
            _dialogNotifier = dialogNotifier;
            _dialogManager = dialogManager;
            // Both commands are created once and exposed as get-only properties for binding.
            ChatWithUsCommand = new AsyncRelayCommand(ChatWithUs);
            RestartAntivirusServiceCommand = new AsyncRelayCommand(RestartAntivirusService);
        }

        public AsyncRelayCommand RestartAntivirusServiceCommand { get; }

        public AsyncRelayCommand ChatWithUsCommand { get; }

        public bool HasServiceRestartFailed
        {
            get => _hasServiceRestartFailed;
            // Writes go through Set rather than the field so the view is notified of the change.
            set => Set(ref _hasServiceRestartFailed, value);
        }

        /// <summary>
        /// An outage sets the flag. An available service clears it.
        /// </summary>
        public Task HandleAsync(AntivirusServiceAvailabilityChanged message, CancellationToken cancellationToken)
        {
            if (message.IsAvailable)
            {
                HasServiceRestartFailed = false;
                return Task.CompletedTask;
            }

            HasServiceRestartFailed = true;
            return Task.CompletedTask;
        }

        public async Task HandleAsync(AntivirusServiceRestartFailed message, CancellationToken cancellationToken)
        {
            // The flag is set before the loader closes, so the failed state is in place when the
            // dialog disappears.
            HasServiceRestartFailed = true;
            await _dialogNotifier.CloseLoader();
        }

        public async Task HandleAsync(AntivirusServiceRestartStarted message, CancellationToken cancellationToken)
        {
            // The loader shows on the started message, so it appears whether the restart began on
            // this screen or from the stopped-working notification.
            await _dialogNotifier.ShowLoader(
                new LoaderDialogModel { Text = Texts.Common_RestartingService }
            );
        }

        public async Task HandleAsync(AntivirusServiceRestartSucceeded message, CancellationToken cancellationToken)
        {
            // The loader closes before the success dialog opens, so the two dialogs are not shown
            // together.
            HasServiceRestartFailed = false;
            await _dialogNotifier.CloseLoader();
            await _dialogManager.LegacyShowSuccess();
        }

        internal override async Task DeactivateAsync(bool close)
        {
            // Leaving the screen during a restart therefore does not leave the loader showing.
            await _dialogNotifier.CloseLoader();
        }

        private async Task RestartAntivirusService()
        {
            // The command result is not read; the outcome reaches this screen through the
            // handler's published messages.
            await _mediator.Send(new RestartAntivirusServiceCommand());
        }

        private async Task ChatWithUs()
        {
            // This is the same chat link that the could-not-restart notification opens.
            await PublishMessageSilently(
                new ShowBrowserMessage(LinkType.ChatWithUs)
            );
        }
    }
}
