/*
 * Turns setup-finished messages from the antivirus message bridge into StepFinishedResult
 * notifications. The constructor subscribes to MessagePublished straight away, and the handler
 * stays attached until Unsubscribe runs, which SetupStep does after the first result.
 */
using Calvelix.AntivirusService.Contracts.Setup.Events;
using Calvelix.Infrastructure.Antivirus.Clients;

// ReSharper disable once CheckNamespace
namespace Calvelix.Infrastructure.Antivirus.Setup.ActionNotifiers;

public class AntivirusSetupFinishedNotifier : IActionFinishedNotifier
{
    private readonly IAntivirusMessageBridgeClient _messageBridgeClient;

    public AntivirusSetupFinishedNotifier(IAntivirusMessageBridgeClient messageBridgeClient)
    {
        _messageBridgeClient = messageBridgeClient;
        _messageBridgeClient.MessagePublished += OnSetupFinished;
    }

    public event Action<StepFinishedResult>? Finished;

    public void Unsubscribe()
    {
        _messageBridgeClient.MessagePublished -= OnSetupFinished;
    }

    private void OnSetupFinished(object? sender, object message)
    {
        // The bridge hands every published message to this handler. Any message that is not a
        // SetupFinished is ignored.
        if (message is not SetupFinished setupFinished)
        {
            return;
        }

        // The previous installation's result and finish time are passed on together as one tuple.
        Finished?.Invoke(new StepFinishedResult
        {
            WasSuccess = setupFinished.WasSuccess,
            IsRebootNeeded = setupFinished.IsRebootNeeded,
            Reason = setupFinished.Result.MapToFailureReason(),
            PreviousSetupDetails = (setupFinished.PreviousInstallationResult.MapToFailureReason(), setupFinished.PreviousInstallationFinishedAt),
        });
    }
}
