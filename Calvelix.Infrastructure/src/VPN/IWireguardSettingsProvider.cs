/*
 * Supplies WireGuard settings asynchronously: the adapter check retry count and the post-quantum
 * flag.
 */
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.VPN;

public interface IWireguardSettingsProvider
{
    Task<int> GetAdapterAvailabilityCheckRetryCount();

    Task<bool> GetPostQuantumSecureIsEnabled();
}
