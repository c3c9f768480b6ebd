using System.IO.Pipes;
using Calvelix.Infrastructure.Communication.SignalR.Auhtorization;

namespace Calvelix.Infrastructure.Communication.NamedPipes.Authentication
{
    /// <summary>
    /// Provides authorization for a named pipe stream.
    /// Each stream may contain a different client/process and have different authorization rules.
    /// </summary>
    public interface INamedPipeAuthorizationProvider
    {
        /// <summary>
        /// Called per pipe stream; the returned authorization then answers per hub method through
        /// IAuthorization.IsAuthorized.
        /// </summary>
        IAuthorization GetAuthorization(PipeStream pipeStream);
    }
}
