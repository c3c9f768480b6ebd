/*
 * Contract that exposes one event carrying OtherVpnDetected payloads to subscribers.
 */
using System;
using Calvelix.Domain.Application.Events;

namespace Calvelix.Domain.VPN
{
    public interface IOtherVpnDetector
    {
        event EventHandler<OtherVpnDetected> OnOtherVpnDetected;
    }
}
