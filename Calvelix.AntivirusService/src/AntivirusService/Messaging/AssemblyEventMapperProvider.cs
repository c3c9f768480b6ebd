/*
 * Finds event mappers by reflection: every concrete class in the given assembly that implements
 * IEventMapper is created with its parameterless constructor, and each GetMappers call creates new
 * instances. A mapper class without such a constructor makes Activator.CreateInstance throw.
 */
using Calvelix.Messaging;

using System;
using System.Linq;
using System.Reflection;

namespace Calvelix.AntivirusService.Messaging
{
    public class AssemblyEventMapperProvider : IEventMappersProvider
    {
        private readonly Assembly _assemblyToScan;

        public AssemblyEventMapperProvider(Assembly assemblyToScan) 
        {
            _assemblyToScan = assemblyToScan;
        }

        public IEventMapper[] GetMappers()
        {
            var baseType = typeof(IEventMapper);

            var mapperTypes = _assemblyToScan.GetTypes().Where(t => baseType.IsAssignableFrom(t) && t.IsClass && !t.IsAbstract);

            return mapperTypes.Select(Activator.CreateInstance)
                              .Cast<IEventMapper>()
                              .ToArray();
        }
    }
}
