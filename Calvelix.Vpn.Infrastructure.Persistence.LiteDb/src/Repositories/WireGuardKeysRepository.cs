/*
 * Keeps one WireGuard key pair as a single document under id 1 of the WireGuardConfig collection,
 * with replace, read and delete operations.
 */
using LiteDB;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WireGuard;

namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories;

public class WireGuardKeysRepository : RepositoryBase<WireGuardKeysData>, IWireGuardKeysRepository
{
    private const string WireGuardConfigCollection = "WireGuardConfig";
    private const int ConstantId = 1;

    public WireGuardKeysRepository(ILiteDatabase database)
        : base(database, WireGuardConfigCollection)
    {
    }

    public async Task UpdateKeyPair(WireGuardKeysData keyPair)
    {
        await Execute(collection => { collection.Upsert(ConstantId, keyPair); });
    }

    public async Task<WireGuardKeysData> GetKeyPair()
    {
        // The static Get is passed as the query callback, so a read never creates a document.
        return await Query(Get);
    }

    public async Task DeleteKeyPair()
    {
        // Deleting when nothing is stored is not treated as an error, because the result of Delete
        // is ignored.
        await Execute(collection => { collection.Delete(ConstantId); });
    }

    private static WireGuardKeysData Get(ILiteCollection<WireGuardKeysData> collection)
    {
        var keys = collection.FindById(ConstantId);
        if (keys == null)
        {
            // This placeholder is returned but never stored. Its KeyExpiresAt of DateTime.MinValue
            // is earlier than any other DateTime, so a comparison against the current time sees it
            // as already past.
            keys = new WireGuardKeysData
            {
                PrivateKey = "",
                PublicKey = "",
                KeyExpiresAt = DateTime.MinValue,
            };
        }
        return keys;
    }
}
