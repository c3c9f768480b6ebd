/*
 * Contract for asynchronously retrieving the user's country ISO code as a string.
 */
namespace Calvelix.API.Providers
{
    public interface IUserDataProvider
    {
        Task<string> GetUsersCountryIsoCode();
    }
}
