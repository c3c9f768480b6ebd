/*
 * Declares async storage of a single external user data record, read with no key, plus a getter
 * that returns only its country code string.
 */
using System;
using System.Threading.Tasks;

namespace Calvelix.Persistence.Contracts.UserData
{
    public interface IUnsecuredExternalUserDataRepository
    {
        Task UpsertUnsecuredExternalUserData(UnsecuredExternalUserData unsecuredExternalUserData);
        Task<UnsecuredExternalUserData> GetUnsecuredExternalUserData();
        Task<String> GetUnsecuredExternalUserDataCountryCode();
    }
}
