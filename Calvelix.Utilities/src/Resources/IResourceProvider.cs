/*
 * Declares loading a resource by its path, either asynchronously as a string or as a stream.
 */
using System.Threading.Tasks;
using System.IO;

namespace Calvelix.Utilities.Resources;

public interface IResourceProvider
{
    Task<string> GetResourceAsString(string path);
    Stream GetResource(string path);
}
