/*
 * Declares a single counter increment for IP rotator errors that returns nothing.
 */
namespace Calvelix.Domain.IpRotator
{
    public interface IIpRotatorStatusStatistics
    {
        void IncrementIpRotatorErrorCount();
    }
}
