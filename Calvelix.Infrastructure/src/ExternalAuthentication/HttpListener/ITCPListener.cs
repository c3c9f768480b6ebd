/*
 * Contract supplying an integer port number from GetRandomUnusedPort.
 */
namespace Calvelix.Infrastructure.ExternalAuthentication.HttpListener;

public interface ITCPListener
{
    int GetRandomUnusedPort();
}
