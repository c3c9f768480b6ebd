/*
 * Map takes and returns object, so MapFrom carries the only type information.
 */
namespace Calvelix.Service.Messaging;

public interface IVpnEventMapper
{
    Type MapFrom { get; }

    object Map(object @event);
}
