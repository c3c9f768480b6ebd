/*
 * Decides whether a SignalR hub method, identified by its descriptor, may be invoked.
 */
using System.IO.Pipes;
using Microsoft.AspNet.SignalR.Hubs;

namespace Calvelix.Infrastructure.Communication.SignalR.Auhtorization
{
    public interface IAuthorization
    {
        bool IsAuthorized(MethodDescriptor methodDescriptor);
    }
}
