using System.Threading.Tasks;
using Dalrotia.EndpointProtection;

namespace TelleRen.Core.EndPointProtection.Clients;

/// <summary>
/// Read-only access: proxy settings are fetched but never set here.
/// </summary>
public interface IEngineConfigurationClient
{
    Task<ProxySettings> GetProxySettings();
}
