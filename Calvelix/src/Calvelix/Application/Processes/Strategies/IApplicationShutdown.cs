/*
 * Public asynchronous shutdown action, separate from the internal strategy contract.
 */
namespace Calvelix.Application.Processes.Strategies;

public interface IApplicationShutdown
{
    Task Execute();
}
