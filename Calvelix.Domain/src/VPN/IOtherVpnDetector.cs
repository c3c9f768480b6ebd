/*
 * Exposes only an event, which is raised with OtherVpnDetected data.
 */
using Calvelix.Domain.Application.Events;

namespace Calvelix.Domain.VPN;

public interface IOtherVpnDetector
{
    event EventHandler<OtherVpnDetected> OnOtherVpnDetected;
}
