using System.Threading.Tasks;

namespace TelleRen.Core.EndPointProtection.Clients;

public interface IFirewallConfigurationClient
{
    /// <summary>
    /// Only stopping is offered; nothing here starts or configures the firewall.
    /// </summary>
    Task Stop();
}
