/*
 * Exposes initialization as a Task property that callers await.
 */
namespace Calvelix.Domain;

public interface IAsyncInitialization
{
    Task Initialization { get; }
}
