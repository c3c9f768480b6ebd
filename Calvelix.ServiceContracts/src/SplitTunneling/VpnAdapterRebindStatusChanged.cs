/*
 * Event record built through its constructor: IsOn must be passed, StatusCode defaults to 0, and
 * neither can change afterward.
 */
using Calvelix.Messaging;

namespace Calvelix.ServiceContracts.SplitTunneling;

public record VpnAdapterRebindStatusChanged : IEvent
{
    public VpnAdapterRebindStatusChanged(bool isOn, int statusCode = 0)
    {
        IsOn = isOn;
        StatusCode = statusCode;
    }

    public bool IsOn { get; }

    public int StatusCode { get; }
}
