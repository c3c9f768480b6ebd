/*
 * Declares synchronous and asynchronous network availability checks, reconnect detection from a
 * flag, and connected network type.
 */
using System.Threading.Tasks;
using Calvelix.Utilities.Network;

namespace Calvelix.Utilities;

public interface INetworkAvailabilityChecker
{
    bool IsAvailable();

    Task<bool> IsAvailableAsync();

    bool IsReconnect(bool isAvailable);

    NetworkTypeValue GetConnectedNetworkType();
}
