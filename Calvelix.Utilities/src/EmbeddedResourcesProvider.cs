using System;
using System.IO;
using System.Reflection;

namespace Calvelix.Utilities
{
    public static class EmbeddedResourcesProvider
    {
        public static Stream GetStreamForEntryAssembly(string resourceName)
        {
            // The entry assembly can be null; that case and a missing resource both throw. The
            // caller must dispose the stream.
            var resourceStream = Assembly.GetEntryAssembly()?.GetManifestResourceStream(resourceName);
            if (resourceStream == null)
            {
                throw new Exception($"Resource with name '{resourceName}' was not found.");
            }

            return resourceStream;
        }

        /// <summary>
        /// Reads the resource from the named assembly, or from the entry assembly when no name is
        /// given. A missing resource throws.
        /// </summary>
        public static Stream GetStreamForAssembly(string resourceName, string assemblyName)
        {
            var assembly = assemblyName == null ? Assembly.GetEntryAssembly() : Assembly.Load(assemblyName);
            var resourceStream = assembly?.GetManifestResourceStream(resourceName);
            if (resourceStream == null)
            {
                throw new Exception($"Resource with name '{resourceName}' was not found.");
            }

            return resourceStream;
        }
    }
}
