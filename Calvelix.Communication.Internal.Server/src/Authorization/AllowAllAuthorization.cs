/*
 * Grants every method call: IsAuthorized returns true for any descriptor, and one shared static
 * instance is exposed through Value.
 */
namespace Calvelix.Communication.Internal.Server.Authorization
{
    public class AllowAllAuthorization : IAuthorization
    {
        private static readonly AllowAllAuthorization _value = new AllowAllAuthorization();
        
        public static AllowAllAuthorization Value => _value;
        
        public bool IsAuthorized(MethodDescriptor methodDescriptor)
        {
            return true;
        }
    }
}
