/*
 * Wraps a native service handle pointer so that disposing the wrapper closes it through the
 * injected service control, tying release to a using scope.
 */
using Calvelix.Service.VPN.Wireguard.Service.Native;

namespace Calvelix.Service.VPN.Wireguard.Service;

public class ServiceHandle : IDisposable
{
    public nint Pointer { get; }
    private readonly IServiceControl _serviceControl;

    public ServiceHandle(IServiceControl serviceControl, nint pointer)
    {
        _serviceControl = serviceControl;
        Pointer = pointer;
    }

    public void Dispose()
    {
        _serviceControl.CloseServiceHandle(Pointer);
    }
}
