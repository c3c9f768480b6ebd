/*
 * Counts IP rotator errors and raises an event carrying an int count.
 */
namespace Calvelix.Domain.IpRotator;

public interface IIpRotatorStatusStatistics
{
    public event Action<int> ErrorCountChanged;
    public void IncrementIpRotatorErrorCount();
}
