using System.IO.Pipes;
using Calvelix.Infrastructure.Communication.SignalR.Auhtorization;

namespace Calvelix.Infrastructure.Communication.NamedPipes.Authentication;

public interface INamedPipeAuthorizationProvider
{
    /// <summary>
    /// Authorization comes from the connected pipe stream and is then checked per hub method.
    /// </summary>
    IAuthorization GetAuthorization(PipeStream pipeStream);
}
