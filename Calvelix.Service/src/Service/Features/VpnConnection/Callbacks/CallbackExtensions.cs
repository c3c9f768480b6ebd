/*
 * Composes asynchronous protocol callbacks so an extra callback runs before or after an existing
 * one, with both receiving the same argument.
 */
namespace Calvelix.Service.Features.VpnConnection.Callbacks;

public static class CallbackExtensions
{
    public static ProtocolCallback<T> WithBefore<T>(this ProtocolCallback<T> callback, ProtocolCallback<T> before)
    {
        return async (a) =>
        {
            // If before throws, callback is never run.
            await before(a);
            await callback(a);
        };
    }

    public static ProtocolCallback<T> WithAfter<T>(this ProtocolCallback<T> callback, ProtocolCallback<T> after)
    {
        return async (a) =>
        {
            await callback(a);
            await after(a);
        };
    }
}
