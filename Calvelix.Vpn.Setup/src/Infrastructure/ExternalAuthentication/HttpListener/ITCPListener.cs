/*
 * Declares a single call that returns an unused port number.
 */
namespace Calvelix.Infrastructure.ExternalAuthentication.HttpListener
{
    public interface ITCPListener
    {
        int GetRandomUnusedPort();
    }
}
