/*
 * Publishes IP rotator status through two events. HandleNextRotationTime takes an SDN status reply
 * for the next-rotation time, and InvokeIpRotatorAvailabilityChanged passes availability along
 * with a flag for whether it changed.
 */
using Calvelix.Domain.IpRotator;
using Calvelix.Infrastructure.SoftwareDefinedNetwork.Contract.Models;

namespace Calvelix.Infrastructure.SoftwareDefinedNetwork.SdnFeatures.IpRotator;

public interface IIpRotatorStatus
{
    event EventHandler<IpRotatorAvailabilityEventArgs> OnIpRotatorAvailabilityChanged;
    event EventHandler<DateTime> OnNextLocationRotationChanged;

    void HandleNextRotationTime(SdnStatus statusReply);
    void InvokeIpRotatorAvailabilityChanged(bool isAvailable, bool hasAvailabilityChanged);
}
