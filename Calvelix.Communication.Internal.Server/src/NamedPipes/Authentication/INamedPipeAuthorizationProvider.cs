/*
 * Declares a contract that maps a connected PipeStream to an IAuthorization for the client on that
 * pipe.
 */
using System.IO.Pipes;
using Calvelix.Communication.Internal.Server.Authorization;

namespace Calvelix.Communication.Internal.Server.NamedPipes.Authentication;

public interface INamedPipeAuthorizationProvider
{
    IAuthorization GetAuthorization(PipeStream pipeStream);
}
