/*
 * Finds an embedded manifest resource by name suffix and can deserialize its JSON with the
 * injected serializer.
 */
using Newtonsoft.Json;
using NLog;
using System;
using System.IO;
using System.Linq;
using System.Reflection;

namespace Calvelix.Infrastructure.Resources
{
    public class ResourceRepository : IResourceRepository
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly JsonSerializer _jsonSerializer;

        public ResourceRepository(JsonSerializer jsonSerializer)
        {
            _jsonSerializer = jsonSerializer;
        }

        public Stream GetResourceStream(string resourceName, Assembly assembly)
        {
            // Single needs exactly one resource name ending with resourceName; none or several
            // throw InvalidOperationException, so "a.json" would fail if "data.json" also exists.
            var singleResourceName = assembly.GetManifestResourceNames().Single(se => se.EndsWith(resourceName));
            return assembly.GetManifestResourceStream(singleResourceName);
        }

        public T GetDeserializedResource<T>(string resourceName, Assembly assembly)
        {
            try
            {
                using var streamReader = new StreamReader(GetResourceStream(resourceName, assembly));
                using var reader = new JsonTextReader(streamReader);

                return _jsonSerializer.Deserialize<T>(reader);
            }
            catch (Exception ex)
            {
                // Any failure, including a missing or ambiguous resource or bad JSON, is logged
                // and gives default(T), which is null for reference types.
                Logger.Error(ex);
                return default;
            }
        }
    }
}
