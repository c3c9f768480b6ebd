/*
 * Declares an availability check against a minimum speed, and a reconnect test that takes an
 * availability value.
 */
namespace Calvelix.Utilities;

public interface INetworkAvailabilityChecker
{
    bool IsAvailable(long minimumSpeed);

    bool IsReconnect(bool isAvailable);
}
