using Calvelix.Messaging;
using System;

namespace Calvelix.AntivirusService.Messaging;

/// <summary>
/// Contract of EventMapper, as its callers use it.
/// </summary>
public interface IEventMapper
{
    object Map(object @event);
    Type MapFrom { get; }
}
