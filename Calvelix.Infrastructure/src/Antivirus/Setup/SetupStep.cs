using System;
using System.Threading.Tasks;
using NLog;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Antivirus.Events.Setup;
using Calvelix.Domain.Antivirus.Setup;
using Calvelix.Infrastructure.Antivirus.Setup.ActionNotifiers;
using Calvelix.Infrastructure.Antivirus.Setup.Models;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.Antivirus.Setup;

/// <summary>
/// One link in a chain of antivirus setup steps. Start runs the step action once and subscribes to
/// the notifier that will report the outcome. The first reported result, whether from the notifier
/// or from an exception, sets Status and raises StepFinished. A success then starts NextStep, while
/// a failure ends the chain, so later steps stay NotStarted.
/// </summary>
public class SetupStep : ISetupStep
{
    private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();

    private readonly Func<Task> _stepAction;
    private readonly IActionFinishedNotifier _actionFinishedNotifier;
    /// <summary>
    /// These two flags make the start and the completion each happen once, even when Start is
    /// called again or a result arrives twice.
    /// </summary>
    private readonly AtomicValue<bool> _wasStarted = new(false);
    private readonly AtomicValue<bool> _isCompleted = new(false);

    public SetupStep(AntivirusSetupStep step, Func<Task> stepAction, IActionFinishedNotifier actionFinishedNotifier)
    {
        _stepAction = stepAction;
        _actionFinishedNotifier = actionFinishedNotifier;
        Step = step;
        Status = StepStatus.NotStarted;
    }

    public event Action<SetupStep, AntivirusSetupStepFinished>? StepFinished;

    public event Action<SetupStep, AntivirusSetupStepStarted>? StepStarted;

    public AntivirusSetupStep Step { get; }

    public StepStatus Status { get; private set; }
    public ISetupStep? NextStep { get; private set; }

    /// <summary>
    /// Returns the step it was given, so the caller can link the following step from the returned
    /// one.
    /// </summary>
    public ISetupStep SetNextStep(ISetupStep step)
    {
        NextStep = step;
        return step;
    }

    public async Task Start()
    {
        try
        {
            // A start on a step that was already started returns here without running anything.
            if (!_wasStarted.UpdateIfDifferent(true))
            {
                return;
            }

            // The handler is attached before the action runs. An action that raises Finished
            // synchronously, as with StepFinishedNotifier, would otherwise go unheard.
            _actionFinishedNotifier.Finished += OnFinished;

            OnStepStarted();
            await _stepAction();
        }
        catch (Exception exception)
        {
            // An exception is turned into a failure with reason Unknown. If the notifier has
            // already reported a result, the completion flag drops this second report.
            _logger.Error(exception, $"Antivirus setup step '{Step}' failed.");
            OnFinished(new StepFinishedResult
            {
                WasSuccess = false,
                IsRebootNeeded = false,
                Reason = FailureReason.Unknown,
                Exception = exception,
            });
        }
    }

    /// <summary>
    /// This is async void because it is an event handler, so nothing awaits the next step from
    /// here.
    /// </summary>
    private async void OnFinished(StepFinishedResult result)
    {
        if (!_isCompleted.UpdateIfDifferent(true))
        {
            return;
        }

        // Detaching first stops further notifier results, and the notifier's own Unsubscribe
        // releases its source, such as the message bridge subscription.
        Unsubscribe();
        if (!result.WasSuccess)
        {
            OnStepFailed(result.IsRebootNeeded, result.Reason, result.Exception, result.PreviousSetupDetails);
            return;
        }

        // Status and StepFinished are updated before the next step starts, so listeners see this
        // step finish before the next one begins.
        OnStepSucceed(result.IsRebootNeeded, result.Reason, result.PreviousSetupDetails);
        await StartNext();
    }

    private void Unsubscribe()
    {
        _actionFinishedNotifier.Finished -= OnFinished;
        _actionFinishedNotifier.Unsubscribe();
    }

    private void OnStepStarted()
    {
        Status = StepStatus.InProgress;
        StepStarted?.Invoke(this, new AntivirusSetupStepStarted(Step));
    }

    private void OnStepFailed(bool isRebootNeeded, FailureReason reason, Exception? exception, (FailureReason FailureReason, DateTime FinishedAt) previousSetupDetails)
    {
        Status = StepStatus.Failed;
        StepFinished?.Invoke(this, new AntivirusSetupStepFinished
        {
            Step = Step,
            WasSuccess = false,
            IsRebootNeeded = isRebootNeeded,
            Exception = exception,
            Reason = reason,
            PreviousSetupDetails = previousSetupDetails,
        });
    }

    private void OnStepSucceed(bool isRebootNeeded, FailureReason reason, (FailureReason FailureReason, DateTime FinishedAt) previousSetupDetails)
    {
        Status = StepStatus.Succeed;
        StepFinished?.Invoke(this, new AntivirusSetupStepFinished
        {
            Step = Step,
            WasSuccess = true,
            IsRebootNeeded = isRebootNeeded,
            Exception = null,
            Reason = reason,
            PreviousSetupDetails = previousSetupDetails,
        });
    }

    private async Task StartNext()
    {
        if (NextStep != null)
        {
            await NextStep.Start();
        }
    }
}
