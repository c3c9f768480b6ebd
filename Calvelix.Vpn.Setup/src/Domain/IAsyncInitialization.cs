/*
 * Exposes the task for an object's asynchronous setup so callers can await it.
 */
using System.Threading.Tasks;

namespace Calvelix.Domain
{
    public interface IAsyncInitialization
    {
        Task Initialization { get; }
    }
}
