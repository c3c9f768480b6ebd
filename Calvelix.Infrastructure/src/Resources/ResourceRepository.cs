/*
 * Reads resources embedded in an assembly, either as raw streams or deserialized from JSON with
 * the injected serializer.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using NLog;

namespace Calvelix.Infrastructure.Resources
{
    public class ResourceRepository : IResourceRepository
    {
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly JsonSerializer _jsonSerializer;

        public ResourceRepository(JsonSerializer jsonSerializer)
        {
            _jsonSerializer = jsonSerializer;
        }

        public Stream GetResourceStream(string resourceName, Assembly assembly)
        {
            // Single throws when no resource name, or more than one, ends with resourceName
            // ignoring case, so the given name must match exactly one resource.
            var resourceFullName = assembly.GetManifestResourceNames()
                .Single(r => r.EndsWith(resourceName, StringComparison.InvariantCultureIgnoreCase));
            return assembly.GetManifestResourceStream(resourceFullName);
        }
        
        public T GetDeserializedResource<T>(string resourceName, global::System.Reflection.Assembly assembly)
        {
            try
            {
                // Disposing the reader also closes the resource stream.
                using var file = new StreamReader(GetResourceStream(resourceName, assembly));
                using var reader = new JsonTextReader(file);

                return _jsonSerializer.Deserialize<T>(reader);
            }
            catch (Exception e)
            {
                _logger.Error(e);
                // Any failure, including a missing resource or bad JSON, is logged and yields
                // default(T), which is null for reference types.
                return default;
            }
        }
    }
}
