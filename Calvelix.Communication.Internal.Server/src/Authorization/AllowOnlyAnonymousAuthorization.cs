using System.Linq;
using Calvelix.Communication.Internal.Server.SignalR.Contracts;

namespace Calvelix.Communication.Internal.Server.Authorization
{
    public class AllowOnlyAnonymousAuthorization : IAuthorization
    {
        private static readonly AllowOnlyAnonymousAuthorization _value = new AllowOnlyAnonymousAuthorization();
        
        public static AllowOnlyAnonymousAuthorization Value => _value;
        
        public bool IsAuthorized(MethodDescriptor methodDescriptor)
        {
            // Only methods marked public with SignalRHubAttribute (on the method or on its hub) pass.
            // A method with no attributes is refused.
            return methodDescriptor.Attributes.OfType<SignalRHubAttribute>().Any(a => a.IsPublic);
        }
    }
}
