/*
 * Reads resources by name from a given assembly, either as a raw stream or deserialized into type
 * T.
 */
using System.Reflection;

namespace Calvelix.Infrastructure.Resources
{
    public interface IResourceRepository
    {
        Stream GetResourceStream(string resourceName, Assembly assembly);
        T GetDeserializedResource<T>(string resourceName, Assembly assembly);
    }
}
