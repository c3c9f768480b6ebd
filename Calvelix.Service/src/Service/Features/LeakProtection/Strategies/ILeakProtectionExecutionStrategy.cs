/*
 * Runs an async action that takes a token, given an error message and an analytics event name for
 * it.
 */
namespace Calvelix.Service.Features.LeakProtection.Strategies
{
    public interface ILeakProtectionExecutionStrategy
    {
        Task Execute(Func<CancellationToken, Task> action, string errorMessage, string analyticsEventName, CancellationToken token = default);
    }
}
