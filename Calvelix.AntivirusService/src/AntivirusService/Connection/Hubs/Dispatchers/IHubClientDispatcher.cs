/*
 * Contract for asynchronously sending a method name with any number of arguments.
 */
using System.Threading.Tasks;

namespace Calvelix.AntivirusService.Connection.Hubs.Dispatchers;

public interface IHubClientDispatcher
{
    Task Send(string methodName, params object[] arguments);
}
