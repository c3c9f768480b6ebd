/*
 * Declares a chain of steps in which each step exposes a settable, nullable NextStep and an async
 * Start.
 */
namespace Calvelix.Infrastructure.Antivirus.Setup
{
    public interface ISetupStep
    {
        ISetupStep? NextStep { get; set; }
        Task Start();
    }
}
