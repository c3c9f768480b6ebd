using System.Linq;
using Microsoft.AspNet.SignalR.Hubs;
using Calvelix.Infrastructure.Communication.SignalR.Auhtorization;
using Calvelix.Infrastructure.Communication.SignalR.Authorization.Attributes;

namespace Calvelix.Infrastructure.Communication.SignalR.Authorization
{
    public class AllowOnlyAnonymousAuthorization : IAuthorization
    {
        private static readonly AllowOnlyAnonymousAuthorization _value = new AllowOnlyAnonymousAuthorization();
        
        public static AllowOnlyAnonymousAuthorization Value => _value;
        
        public bool IsAuthorized(MethodDescriptor methodDescriptor)
        {
            // Only methods marked with AllowAnonymousAttribute pass. A method with no attributes
            // is refused.
            return methodDescriptor.Attributes.OfType<AllowAnonymousAttribute>().Any();
        }
    }
}
