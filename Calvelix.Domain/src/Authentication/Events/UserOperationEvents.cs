/*
 * Authentication event types; only the login event carries data, the user fixed at construction.
 */
namespace Calvelix.Domain.Authentication.Events;

public record AuthTokensSynchronized();

public class UserLoggedIn
{
    public UserLoggedIn(User user)
    {
        User = user;
    }

    public User User { get; }
}

public class UserLoggedOut
{
}
