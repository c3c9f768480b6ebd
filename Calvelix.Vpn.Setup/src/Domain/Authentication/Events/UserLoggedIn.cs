/*
 * Event payload that carries the User who just logged in, exposed read-only.
 */
namespace Calvelix.Domain.Authentication.Events
{
    public class UserLoggedIn
    {
        private readonly User user;

        public UserLoggedIn(User user)
        {
            this.user = user;
        }

        public User User => user;
    }
}
