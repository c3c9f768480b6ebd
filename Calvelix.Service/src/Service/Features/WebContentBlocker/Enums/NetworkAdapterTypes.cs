/*
 * Three adapter kinds: the default-gateway adapter, and Calvelix's WireGuard and OpenVPN adapters.
 */
namespace Calvelix.Service.Features.WebContentBlocker.Enums;

public enum NetworkAdapterTypes
{
  DefaultGatewayAdapter,
  CalvelixWireguardAdapter,
  CalvelixOpenVpnAdapter,
}
