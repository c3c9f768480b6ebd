/*
 * Contract that accepts a total count of IP rotation errors as an int.
 */
namespace Calvelix.Infrastructure.Analytics.Sessions
{
    public interface IIpRotatorAnalyticsTracker
    {
        void UpdateIpRotationErrors(int totalErrors);
    }
}
