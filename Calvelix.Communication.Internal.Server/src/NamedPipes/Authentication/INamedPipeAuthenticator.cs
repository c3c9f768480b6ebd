namespace Calvelix.Communication.Internal.Server.NamedPipes.Authentication;

public interface INamedPipeAuthenticator
{
    /// <summary>
    /// Starts serving handshakes on the pipe in the background and returns at once.
    /// </summary>
    void Start();
}
