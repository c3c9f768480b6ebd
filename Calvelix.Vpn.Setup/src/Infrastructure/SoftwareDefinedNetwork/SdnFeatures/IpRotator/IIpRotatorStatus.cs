/*
 * Declares an availability event and a next-rotation DateTime event. It also declares a handler
 * for an SdnStatus reply and a call that takes availability plus whether it changed.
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
