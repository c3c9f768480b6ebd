/*
 * A parameterless callback that returns a Task, so callers can await it.
 */
namespace Calvelix.Service.Features.LeakProtection.Callbacks
{
    public delegate Task LeakProtectorCallback();
}
