/*
 * Runs one of the process actions named by ProcessType, such as restart or shutdown.
 */
namespace Calvelix.Application.Processes;

public interface IApplicationProcess
{
    Task Execute(ProcessType type);
}
