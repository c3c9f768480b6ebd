/*
 * Builds composite OpenVPN strategies for manually entered servers over TCP or UDP. Each public
 * method gets a manual ProtocolContext and passes it, with a delegate that creates the strategy,
 * to the base class array builder; it then wraps the resulting array in a composite. The manual
 * request supplies the Location for the base class and is injected into every
 * OpenVpnManualLocationStrategy the delegate resolves.
 */
using Calvelix.ServiceContracts.VPN.Models;
using Calvelix.Service.Features.VpnConnection.Contexts;
using Calvelix.Service.Features.VpnConnection.Models;
using Calvelix.Service.Features.VpnConnection.OpenVpn.Protocols;
using Calvelix.Service.Features.VpnConnection.Protocols;

namespace Calvelix.Service.Features.VpnConnection.Factories;

public class ManualProtocolFactory : ProtocolFactoryBase, IManualProtocolFactory
{
    private readonly IProtocolContextFactory _protocolContextFactory;
    private readonly VpnConnectionContext _context;
    private readonly VpnConnectManuallyRequest _request;

    /// <summary>
    /// request.Location is read in the base constructor call, so a null request throws before any
    /// field is set.
    /// </summary>
    public ManualProtocolFactory(IProtocolContextFactory protocolContextFactory, VpnConnectionContext context, 
        VpnConnectManuallyRequest request, 
        IDecoratorFactory decoratorFactory) : base(request.Location, decoratorFactory, context)
    {
        _protocolContextFactory = protocolContextFactory;
        _context = context;
        _request = request;
    }
    
    public IVpnProtocolStrategy CreateManualOpenVpnTcpStrategy()
    {
        ProtocolContext protocolContext = _protocolContextFactory.CreateManualOpenVpnTcpProtocolContext();

        // The lambda defers resolution, so no OpenVpnManualLocationStrategy is created until the
        // array builder invokes it.
        IVpnProtocolStrategy[] protocols = CreateProtocolStrategiesArray(protocolContext, () => CreateManualOpenVpnProtocol(VpnProtocol.OpenVpnTcp));

        return CreateCompositeProtocol(protocols);
    }

    public IVpnProtocolStrategy CreateManualOpenVpnUdpStrategy()
    {
        ProtocolContext protocolContext = _protocolContextFactory.CreateManualOpenVpnUdpProtocolContext();

        IVpnProtocolStrategy[] protocols = CreateProtocolStrategiesArray(protocolContext, () => CreateManualOpenVpnProtocol(VpnProtocol.OpenVpnUdp));
        
        return CreateCompositeProtocol(protocols);
    }


    private IVpnProtocolStrategy CreateManualOpenVpnProtocol(VpnProtocol protocol)
    {
        // Autofac matches each TypedParameter to a constructor parameter by its exact declared
        // type, here IVpnConnectionContext, VpnConnectManuallyRequest and VpnProtocol.
        return _context.Resolve<OpenVpnManualLocationStrategy>(ParameterMethods.ContextParameter(_context), ParameterMethods.TypedParameterOf(_request), ParameterMethods.TypedParameterOf(protocol));
    }
}

public static class ParameterMethods
{
    public static Autofac.TypedParameter ContextParameter(IVpnConnectionContext value)
    {
        return TypedParameterOf(value);
    }
    
    /// <summary>
    /// typeof(T) uses the static type, so ContextParameter registers IVpnConnectionContext even
    /// when a VpnConnectionContext is passed in.
    /// </summary>
    public static Autofac.TypedParameter TypedParameterOf<T>(T value)
    {
        return new Autofac.TypedParameter(typeof(T), value!);
    }
}
