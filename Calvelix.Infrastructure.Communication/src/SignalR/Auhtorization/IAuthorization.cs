/*
 * Declares a SignalR authorization check made per hub method against its MethodDescriptor.
 */
using Microsoft.AspNet.SignalR.Hubs;

namespace Calvelix.Infrastructure.Communication.SignalR.Auhtorization
{
    public interface IAuthorization
    {
        bool IsAuthorized(MethodDescriptor methodDescriptor);
    }
}
