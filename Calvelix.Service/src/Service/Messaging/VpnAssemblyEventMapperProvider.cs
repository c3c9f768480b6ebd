/*
 * Discovers every concrete class in an assembly that implements IVpnEventMapper and creates one
 * instance of each by reflection.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Calvelix.Service.Messaging;

public class VpnAssemblyEventMapperProvider : IVpnEventMappersProvider
{
    private readonly Assembly _assemblyToScan;

    public VpnAssemblyEventMapperProvider(Assembly assemblyToScan)
    {
        _assemblyToScan = assemblyToScan;
    }

    public IVpnEventMapper[] GetMappers()
    {
        var baseType = typeof(IVpnEventMapper);
        var direvedTypes = _assemblyToScan.GetTypes()
            .Where(type => baseType.IsAssignableFrom(type) && type.IsClass && !type.IsAbstract);

        // Activator.CreateInstance requires a parameterless constructor, so a mapper without one
        // makes GetMappers throw.
        return direvedTypes
            .Select(Activator.CreateInstance)
            .Cast<IVpnEventMapper>()
            .ToArray();
    }
}
