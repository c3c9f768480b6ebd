/*
 * Handles the restart command by wrapping a restart of the antivirus hub connection in UI-thread
 * messages. A started message goes out first, then a succeeded or a failed message chosen by the
 * restart result. The caller gets back only whether the restart succeeded.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using MediatR;
using TelleRen.Restart.Messages;
using Calvelix.Infrastructure.Antivirus.Managers.Interfaces;
using Calvelix.Infrastructure.Common.ServiceCommunication.Connectors;
using Calvelix.Utilities;
using Calvelix.Utilities.Common.Commands.Results;

namespace TelleRen.Restart.Commands.Handlers
{
    public class RestartAntivirusServiceCommandHandler(
        IAntivirusHubConnectionManager antivirusHubConnectionManager,
        IEventAggregator eventAggregator
    ) : IRequestHandler<RestartAntivirusServiceCommand, CommandResult>
    {
        public async Task<CommandResult> Handle(
            RestartAntivirusServiceCommand request,
            CancellationToken cancellationToken
        )
        {
            // This is awaited before the restart begins, so handlers of the started message run
            // first.
            await PublishMessage(new AntivirusServiceRestartStarted());

            var restartResult = await antivirusHubConnectionManager.RestartConnectionAsync();

            await restartResult
                .OnSuccessAsync(async () =>
                {
                    await PublishMessage(new AntivirusServiceRestartSucceeded());
                })
                .OnFailureAsync(async () =>
                {
                    await PublishMessage(new AntivirusServiceRestartFailed());
                });

            // Only the success flag of the restart result is carried back to the caller.
            return new CommandResult
            {
                WasSuccessful = restartResult.IsSuccess
            };
        }

        /// <summary>
        /// All three restart messages go through here, so their handlers are invoked on the UI
        /// thread.
        /// </summary>
        private async Task PublishMessage<T>(T message)
        {
            await eventAggregator.PublishOnUIThreadAsync(message);
        }
    }
}
