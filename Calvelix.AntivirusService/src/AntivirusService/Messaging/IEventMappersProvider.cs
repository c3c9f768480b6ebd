using Calvelix.Messaging;
using System;
using System.Linq;
using System.Reflection;

namespace Calvelix.AntivirusService.Messaging;

/// <summary>
/// Contract of AssemblyEventMapperProvider, as its callers use it.
/// </summary>
public interface IEventMappersProvider
{
    IEventMapper[] GetMappers();
}
