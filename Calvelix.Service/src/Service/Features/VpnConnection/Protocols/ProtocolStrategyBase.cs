/*
 * Base for protocol strategies that store one set of callbacks and invoke them on state,
 * percentage and error events. Each Notify method awaits its callback only when callbacks are set
 * and that callback is non-null. Because of this, notifying before WithCallbacks or after
 * ClearCallbacks does nothing.
 */
using Calvelix.Service.Features.VpnConnection.Callbacks;
using Calvelix.Service.Features.VpnConnection.Models;

namespace Calvelix.Service.Features.VpnConnection.Protocols;

public abstract class ProtocolStrategyBase
{
    private ProtocolCallbacks? _callbacks;

    public void WithCallbacks(ProtocolCallbacks callbacks)
    {
        _callbacks = callbacks;
    }

    protected void ClearCallbacks()
    {
        _callbacks = null;
    }

    protected async Task NotifyStateChanged(VpnStateChanged stateChanged)
    {
        if (_callbacks?.StateChangedCallback is {} callback)
        {
            await callback(stateChanged);
        }
    }

    protected async Task NotifyPercentageChanged(int percentage)
    {
        if (_callbacks?.PercentageChangedCallback is {} callback)
        {
            await callback(percentage);
        }
    }

    protected async Task NotifyErrorOccured(VpnProtocolErrorOccured errorOccured)
    {
        if (_callbacks?.ErrorOccuredCallback is {} callback)
        {
            await callback(errorOccured);
        }
    }
}
