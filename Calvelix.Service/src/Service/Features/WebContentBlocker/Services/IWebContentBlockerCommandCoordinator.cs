/*
 * Runs operations that are passed in as delegates, so the coordinator decides when each one
 * starts.
 */
namespace Calvelix.Service.Features.WebContentBlocker.Services;

public interface IWebContentBlockerCommandCoordinator
{
    Task<TResult> Execute<TResult>(Func<Task<TResult>> operation);
    Task Execute(Func<Task> operation);
}
