/*
 * Contract for chained setup steps that expose a successor and start asynchronously.
 */
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Antivirus.Setup;

public interface ISetupStep
{
    ISetupStep NextStep { get; }

    ISetupStep SetNextStep(ISetupStep step);

    Task Start();
}
