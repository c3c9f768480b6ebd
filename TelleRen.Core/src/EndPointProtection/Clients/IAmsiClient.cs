using System;
using System.Threading.Tasks;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

/// <summary>
/// AmsiEppClient implements both this and IAmsiNotifier.
/// </summary>
public interface IAmsiClient
{
    Task<bool> IsOn();
    Task Start();
    Task Stop();
}

public interface IAmsiNotifier
{
    event EventHandler<AmsiAlert> AmsiAlert;
}
