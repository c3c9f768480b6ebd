/*
 * Lists the model names of physical adapters as strings.
 */
namespace Calvelix.Infrastructure.System.Providers;

public interface IAdapterInfoProvider
{
    List<string> GetPhysicalAdapterModels();
}
