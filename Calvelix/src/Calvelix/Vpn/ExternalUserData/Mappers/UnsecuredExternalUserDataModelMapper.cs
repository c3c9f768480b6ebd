/*
 * Converts a stored unsecured external user data record into the view-level model by copying its
 * fields. The model has no date field, so LastUpdateDate is not carried over.
 */
using Calvelix.Persistence.Contracts.UserData;
using Calvelix.VPN.ExternalUserData.Models;

namespace Calvelix.VPN.ExternalUserData.Mappers;

public static class UnsecuredExternalUserDataModelMapper
{
    public static UnsecuredExternalUserDataModel Map(this UnsecuredExternalUserData unsecuredExternalUserData) => new()
    {
        City = unsecuredExternalUserData.City,
        CountryCode = unsecuredExternalUserData.CountryCode,

        IsRestricted = unsecuredExternalUserData.IsRestricted,
        Region = unsecuredExternalUserData.Region,
        Isp = unsecuredExternalUserData.Isp,
        Country = unsecuredExternalUserData.Country
    };
}
