/*
 * Converts the API user model into the domain User, flattening its service credentials into
 * separate username and password arguments.
 */
namespace Calvelix.Infrastructure.Features.Authentication.Mappers
{
    using Domain.Authentication;

    public static class UserMapper
    {
        public static User ToDomain(this API.Models.User user)
        {
            return new User(user.Id, user.Email, user.ServiceCredentials.Username, user.ServiceCredentials.Password, user.ExternalId, user.DaysAfterSignup, user.AvailableFeatures);
        }
    }
}
