/*
 * Declares the setup flow's events for a step starting, a step finishing and the whole setup
 * finishing. It also exposes flags for a run in progress and for a failed last run, and an async
 * StartSetupProcess to begin.
 */
using Calvelix.Domain.Antivirus.Events.Setup;

namespace Calvelix.Infrastructure.Antivirus.Setup
{
    public interface IAntivirusSetupProcessManager
    {
        event EventHandler<AntivirusSetupStepStarted> StepStarted;
        event EventHandler<AntivirusSetupStepFinished> StepFinished;
        event EventHandler<AntivirusSetupFinished> SetupFinished;
        bool IsSetupInProgress { get; }
        bool LastSetupFailed { get; }

        Task StartSetupProcess();
    }
}
