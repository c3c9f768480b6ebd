namespace Calvelix.Communication.Internal.Server.NamedPipes.Options;

public class NamedPipeAuthenticationOptions
{
    public NamedPipeAuthenticationOptions(string pipeName)
    {
        PipeName = pipeName;
    }

    /// <summary>
    /// Both the secured and the plain pipe are created under this name, and clients connect by it.
    /// </summary>
    public string PipeName { get; }
}
