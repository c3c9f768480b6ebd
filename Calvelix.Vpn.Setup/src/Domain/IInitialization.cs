/*
 * Contract for objects that need an explicit asynchronous Initialize call.
 */
using System.Threading.Tasks;

namespace Calvelix.Domain
{
    public interface IInitialization
    {
        Task Initialize();
    }
}
