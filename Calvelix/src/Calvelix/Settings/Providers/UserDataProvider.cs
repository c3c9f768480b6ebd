/*
 * Gives API code the user's country ISO code, read from the unsecured external user data
 * repository and returned as is, with no caching or fallback here.
 */
using System.Threading.Tasks;
using JetBrains.Annotations;
using Calvelix.API.Providers;
using Calvelix.Persistence.Contracts.UserData;

namespace Calvelix.Settings.Providers;

[UsedImplicitly]
public class UserDataProvider : IUserDataProvider
{
    private readonly IUnsecuredExternalUserDataRepository _unsecuredUserRepo;

    public UserDataProvider(IUnsecuredExternalUserDataRepository unsecuredUserRepo)
    {
        _unsecuredUserRepo = unsecuredUserRepo;
    }

    public async Task<string> GetUsersCountryIsoCode()
    {
        return await _unsecuredUserRepo.GetUnsecuredExternalUserDataCountryCode();
    }
}
