/*
 * Supplies the set of VPN event mappers as an array.
 */
namespace Calvelix.Service.Messaging;

public interface IVpnEventMappersProvider
{
    IVpnEventMapper[] GetMappers();
}
