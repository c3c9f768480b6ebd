/*
 * Reads resources embedded in the given assembly, either as a raw stream or as text.
 */
using System.IO;
using System.Reflection;
using System.Threading.Tasks;

namespace Calvelix.Utilities.Resources
{
    public class AssemblyResourceProvider : IResourceProvider
    {
        private readonly Assembly _assembly;

        public AssemblyResourceProvider(Assembly assembly)
        {
            _assembly = assembly;
        }

        /// <summary>
        /// Returns null, not an empty string, when no resource matches. The stream and the reader
        /// are both disposed after reading.
        /// </summary>
        public async Task<string> GetResourceAsString(string path)
        {
            using var resource = GetResource(path);
            if (resource == null)
                return null;
            
            using var reader = new StreamReader(resource);
            return await reader.ReadToEndAsync();
        }

        public Stream GetResource(string path)
        {
            // Manifest resource names use dots, so both slash styles become dots:
            // "Templates/mail.txt" looks up "Templates.mail.txt". The result must still match the
            // full manifest name, including any namespace prefix.
            var resourcePath = path.Replace('\\', '.').Replace('/', '.');
            return _assembly.GetManifestResourceStream(resourcePath);
        }
    }
}
