/*
 * Declares access to a named resource of a given Assembly, either as a Stream or deserialized into
 * T.
 */
using System.Reflection;

namespace Calvelix.Infrastructure.Resources;

public interface IResourceRepository
{
    Stream GetResourceStream(string resourceName, Assembly assembly);
    T GetDeserializedResource<T>(string resourceName, Assembly assembly);
}
