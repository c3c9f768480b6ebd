/*
 * Holds a single record in its collection, always under id 1. It offers getters for the whole
 * record and for its country code only.
 */
using System.Threading.Tasks;

using LiteDB;

using Calvelix.Persistence.Contracts.UserData;

namespace Calvelix.Persistence.LiteDb.Repositories.UserData;

public class UnsecuredExternalUserDataRepository : RepositoryBase<UnsecuredExternalUserData>, IUnsecuredExternalUserDataRepository
{
    private const string UnsecuredExternalUserDataCollection = "UnsecuredExternalUserData";
    private const int ConstantId = 1;

    public UnsecuredExternalUserDataRepository(ILiteDatabase database) : base(database, UnsecuredExternalUserDataCollection)
    {
    }

    public async Task<UnsecuredExternalUserData?> GetUnsecuredExternalUserData()
    {
        var unsecuredExternalUserData = await Query(c => c.FindById(ConstantId));
        // LiteDB reads dates back as local time by default, so a copy is returned with
        // LastUpdateDate converted to UTC; a missing record gives null.
        return unsecuredExternalUserData != null ? unsecuredExternalUserData with { LastUpdateDate = unsecuredExternalUserData.LastUpdateDate.ToUniversalTime() } : null;
    }

    public async Task UpsertUnsecuredExternalUserData(UnsecuredExternalUserData unsecuredExternalUserData) =>
        await Execute(c => c.Upsert(ConstantId, unsecuredExternalUserData));

    /// <summary>
    /// Reads only the country code, with no date conversion, and gives null when no record exists.
    /// </summary>
    public async Task<string?> GetUnsecuredExternalUserDataCountryCode() => (await Query(c => c.FindById(ConstantId)))?.CountryCode;
}
