/*
 * Stores dedicated IP records, one document per record with an integer id assigned by the
 * database. Each record holds a user id, a token, an anonymity flag, an expiration date, and an
 * optional WireGuard key pair and OpenVPN credentials. The insert methods create records and
 * return the new id. Callers then pass that id to update single fields or to delete the record.
 * Each field update is a read-modify-write inside one Execute call, so the shared lock covers both
 * the read and the write.
 */
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.DedicatedIp;
using LiteDB;
using OpenVpnConfigData = Calvelix.Vpn.Infrastructure.Persistence.Contracts.OpenVpn.OpenVpnConfigData;
using Calvelix.Vpn.Infrastructure.Persistence.Contracts.WireGuard;
namespace Calvelix.Vpn.Infrastructure.Persistence.LiteDb.Repositories
{
    public class DedicatedIpSensitiveDataRepository : RepositoryBase<DedicatedIpSensitiveData>, IDedicatedIpSensitiveDataRepository
    {
        private const string DedicatedIpSensitiveDataCollectionName = "DedicatedIpSensitiveData";

        public DedicatedIpSensitiveDataRepository(ILiteDatabase database) 
            : base(database, DedicatedIpSensitiveDataCollectionName)
        {
        }

        public async Task<DedicatedIpSensitiveData> GetDedicatedData(string userId)
        {
            // Returns the first record whose user id matches, or null when none does.
            return await Query(c => c.FindOne(x => x.UserId == userId));
        }

        public async Task<DedicatedIpSensitiveData> GetDedicatedData(int id)
        {
            return await Query(c => c.FindById(id));
        }

        public async Task<int> InsertDedicatedIpData(string userId, string token, bool isAnonymous, DateTime expirationDate)
        {
            var data = new DedicatedIpSensitiveData
            {
                UserId = userId,
                Token = token,
                IsAnonymous = isAnonymous,
                ExpirationDate = expirationDate
            };

            return await InsertDedicatedIpData(data);
        }

        public async Task<int> InsertDedicatedIpData(DedicatedIpSensitiveData data)
        {
            // Insert returns the id that LiteDB assigned as a BsonValue, and AsInt32 turns it into
            // the int id that the update and delete methods take.
            return await Query(c => c.Insert(data).AsInt32);
        }

        public async Task UpdateWireGuardKeyPair(int id, WireGuardDedicatedIpKeysData keyPair)
        {
            await UpdateConfig(settings => settings with { WireGuardKeyPair = keyPair }, id);
        }

        public async Task UpdateOpenVpnCredentials(int id, OpenVpnConfigData? serviceCredentials = null)
        {
            // Passing null, which is the default, clears the stored OpenVPN credentials.
            await UpdateConfig(settings => settings with { OpenVpnCredentials = serviceCredentials }, id);
        }

        public async Task UpdateExpirationDate(int id, DateTime expirationDate)
        {
            await UpdateConfig(settings => settings with { ExpirationDate = expirationDate }, id);
        }

        public async Task UpdateIsAnonymous(int id, bool isAnonymous)
        {
            await UpdateConfig(settings => settings with { IsAnonymous = isAnonymous }, id);
        }

        public async Task DeleteDedicatedIpData(int id)
        {
            // Deletes by id. A missing id deletes nothing and raises no error, and the count of
            // deleted documents is discarded.
            await Query(c => c.DeleteMany(x => x.Id == id));
        }

        /// <summary>
        /// Applies update to the current record, or to the default from Get when the id has no
        /// record, and upserts the result under the same id. An update on a missing id therefore
        /// creates the record. Each caller's `with` copy changes only its one property and keeps
        /// the rest.
        /// </summary>
        private async Task UpdateConfig(Func<DedicatedIpSensitiveData, DedicatedIpSensitiveData> update, int id)
        {
            await Execute(collection =>
            {
                var settings = Get(collection, id);
                collection.Upsert(id, update(settings));
            });
        }

        private static DedicatedIpSensitiveData Get(ILiteCollection<DedicatedIpSensitiveData> collection, int id)
        {
            var settings = collection.FindById(id);
            if (settings == null)
            {
                // Example: UpdateIsAnonymous(5, true) on an empty collection stores record 5 with
                // empty UserId and Token, ExpirationDate DateTime.MinValue and IsAnonymous true.
                settings = new DedicatedIpSensitiveData
                {
                    UserId = string.Empty,
                    Token = string.Empty,
                    ExpirationDate = DateTime.MinValue,
                    IsAnonymous = false
                };
            }

            return settings;
        }
    }
}
