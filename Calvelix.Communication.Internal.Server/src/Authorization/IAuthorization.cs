namespace Calvelix.Communication.Internal.Server.Authorization;

public interface IAuthorization
{
    /// <summary>
    /// Decided per hub method, so a client may be allowed only some methods.
    /// </summary>
    bool IsAuthorized(MethodDescriptor methodDescriptor);
}
