/*
 * Marker event for a logout that carries no data; its type alone signals it.
 */
namespace Calvelix.Domain.Authentication.Events
{
    public class UserLoggedOut
    {
    }
}
