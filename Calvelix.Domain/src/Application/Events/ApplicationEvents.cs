/*
 * Event payloads: one carries no data, the other an immutable detection flag.
 */
namespace Calvelix.Domain.Application.Events;

public class AppStarting
{
}

public class OtherVpnDetected
{
    public OtherVpnDetected(bool isVpnDetected)
    {
        IsVpnDetected = isVpnDetected;
    }

    public bool IsVpnDetected { get; }
}
