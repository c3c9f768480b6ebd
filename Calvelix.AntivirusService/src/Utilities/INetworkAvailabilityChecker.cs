/*
 * Checks network availability against a minimum speed and judges reconnects from an availability
 * flag.
 */
namespace Calvelix.Utilities
{
    public interface INetworkAvailabilityChecker
    {
        bool IsAvailable(long minimumSpeed);
        bool IsReconnect(bool isAvailable);
    }
}
