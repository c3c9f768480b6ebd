/*
 * Immutable result pairing a port number with its open state. The port is not range-checked.
 */
using JetBrains.Annotations;

namespace Calvelix.Domain.Ports;

[UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
public class PortStatus
{
    public PortStatus(int port, bool isOpen)
    {
        Port = port;
        IsOpen = isOpen;
    }

    public int Port { get; }
    public bool IsOpen { get; }
}
