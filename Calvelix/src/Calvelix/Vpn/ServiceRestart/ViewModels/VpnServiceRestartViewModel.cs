/*
 * Backs the screen shown while the VPN service needs a restart, exposing a restart command, a chat
 * command and a flag that tells the view a restart failed. Two messages drive the flag: a
 * disconnected availability report or a restart-failure message sets it, and a connected report
 * clears it. The restart command sends the mediator restart command, and the chat command
 * publishes a browser request for the chat link.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using MediatR;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using Calvelix.Application;
using Calvelix.Common.Browsing.Enums;
using Calvelix.Common.Browsing.Messages;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Application.Events;
using Calvelix.Utilities;
using Calvelix.Vpn.ServiceRestart.Commands;
using Calvelix.Vpn.ServiceRestart.Events;

namespace Calvelix.Vpn.ServiceRestart.ViewModels
{
    public class VpnServiceRestartViewModel : AppScreen, IHandle<VpnServiceAvailabilityChanged>, IHandle<VpnServiceRestartFailed>
    {
        private readonly IMediator _mediator;
        
        public VpnServiceRestartViewModel(
            IMediator mediator,
            IEventAggregator eventAggregator,
            IAnalyticsController analyticsController)
            : base(eventAggregator, analyticsController)
        {
            _mediator = mediator;
            RestartServiceCommand = new AsyncRelayCommand(RestartVpnService);
            ChatWithUsCommand = new AsyncRelayCommand(ChatWithUs);
            
            // AddTo ties the reactive property to the screen's Disposable, so it is disposed
            // together with the screen; it starts as false.
            HasServiceRestartFailed = new ReactivePropertySlim<bool>().AddTo(Disposable);
        }

        public IAsyncRelayCommand RestartServiceCommand { get; }
        public IAsyncRelayCommand ChatWithUsCommand { get; }
        
        public IReactiveProperty<bool> HasServiceRestartFailed { get; }
        
        public Task HandleAsync(VpnServiceAvailabilityChanged message, CancellationToken cancellationToken)
        {
            // A reconnect clears the flag.
            if (message.IsConnected)
            {
                HasServiceRestartFailed.Value = false;
                return Task.CompletedTask;
            }

            // Any report without a connection counts as failed, so the flag is set when the
            // service drops, not only when a restart attempt fails.
            HasServiceRestartFailed.Value = true;

            return Task.CompletedTask;
        }
        
        public Task HandleAsync(VpnServiceRestartFailed message, CancellationToken cancellationToken)
        {
            HasServiceRestartFailed.Value = true;

            return Task.CompletedTask;
        }
        
        private async Task RestartVpnService()
        {
            // Awaiting the send keeps the command busy until the restart handler finishes, which a
            // bound button can reflect through the async command state.
            await _mediator.Send(new RestartVpnServiceCommand());
        }
        
        private async Task ChatWithUs()
        {
            // Opens the chat in the browser.
            await PublishMessageSilently(new ShowBrowserMessage(LinkType.ChatWithUs));
        }
    }
}
