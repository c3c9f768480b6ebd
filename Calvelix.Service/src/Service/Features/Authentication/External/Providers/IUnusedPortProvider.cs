/*
 * Declares a single call that returns a port number named as random and unused.
 */
namespace Calvelix.Service.Features.Authentication.External.Providers
{
    public interface IUnusedPortProvider
    {
        int GetRandomUnusedPort();
    }
}
