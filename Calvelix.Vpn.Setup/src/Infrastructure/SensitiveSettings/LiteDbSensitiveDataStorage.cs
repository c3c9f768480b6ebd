/*
 * Stores per-user dedicated IP sensitive records (user id, token, OpenVPN credentials, WireGuard
 * key pair, expiry date, anonymity flag) in a LiteDB collection and reads them back. Every lookup
 * goes through one predicate-based query that picks the last match and, for the public lookups,
 * decrypts the token with Windows DPAPI. Each update method loads the record without decrypting
 * it, changes one property and writes the whole record back. Database calls run through wrapper
 * helpers from the storage base class.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using LiteDB;
using NLog;
using Calvelix.Domain.DedicatedIp;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Domain.Wireguard;
using Calvelix.Infrastructure.Storage;

namespace Calvelix.Infrastructure.SensitiveSettings
{
    public class LiteDbSensitiveDataStorage : LiteDbStorageBase, ISensitiveDataStorage
    {
        static LiteDbSensitiveDataStorage()
        {
            BsonMapper.Global.Entity<DedicatedIpSensitiveData>()
                .Id(x => x.Id, true)
                .Ignore(x => x.HasAllRequiredData)
                .Ignore(x => x.HasToken)
                .Ignore(x => x.HasOpenVpnCredentials)
                .Ignore(x => x.HasWireGuardKeyPair)
                .Field(x => x.UserId, "user_id")
                .Field(x => x.Token, "token");

            BsonMapper.Global.Entity<KeyPair>()
                .Field(x => x.PrivateKey, "private_key")
                .Field(x => x.PublicKey, "public_key");
            BsonMapper.Global.Entity<ServiceCredentials>()
                .Field(x => x.Username, "username")
                .Field(x => x.Password, "password");
        }

        LiteDatabase _dedicatedIpSensitiveDataDb;
        public Task<DedicatedIpSensitiveData> GetDedicatedData(string userId) =>
            GetDedicatedData(x => x.UserId == userId, true);

        public Task<DedicatedIpSensitiveData> GetDedicatedData(int id) => GetDedicatedData(id, true);

        Task<DedicatedIpSensitiveData> GetDedicatedData(int id, bool decryptToken) =>
            GetDedicatedData(x => x.Id == id, decryptToken);

        /// <summary>
        /// The update methods pass decryptToken as false so that the record they write back still
        /// holds the token in its stored form, not its decrypted text.
        /// </summary>
        Task<DedicatedIpSensitiveData> GetDedicatedData(Expression<Func<DedicatedIpSensitiveData, bool>> predicate,
            bool decryptToken = true)
        {
            // Stays null if the lambda never assigns it, and the null-conditional call below then
            // turns that into a null result.
            IEnumerable<DedicatedIpSensitiveData> items = null;
            SafelyExecuteDbOperation(() => items = DedicatedData.Find(predicate));

            var first = items?.LastOrDefault();    // LastOrDefault, именно, так как вставка данных Dedica вставляет
            // отдельной транзакциен и она может быть задержана. Так что ПОСЛЕДНИЙ инсертнутый айтем, скорее всего 
            // И будет нужным. А "верхний" - удалится очисткой выдранных данных от Dedica аккаунта
            if (first == null) return Task.FromResult<DedicatedIpSensitiveData>(null);
            // This changes only the loaded object in memory. Nothing here writes the decrypted
            // token back to the database.
            if (decryptToken) first.Token = ToUnencryptedString(first.Token);
            return Task.FromResult(first);
        }

        public async Task<int> InsertDedicatedIpData(string userId, string token, bool isAnonymous,
            DateTime expirationDate)
        {
            var data = new DedicatedIpSensitiveData
            {
                UserId = userId,
                Token = token,
                IsAnonymous = isAnonymous,
                ExpirationDate = expirationDate
            };

            int id = 0;
            await SafelyExecuteDbOperationAsync(() => id = DedicatedData.Insert(data).AsInt32);

            return id;
        }

        public void DeleteDedicatedIpData(int id)
        {
            // Filters by id, so if no record matches, nothing is removed.
            SafelyExecuteDbOperationWithoutFileDelete(() => DedicatedData.DeleteMany(x => x.Id == id));
        }

        public async Task UpdateWireGuardKeyPair(int id, KeyPair keyPair = null)
        {
            // Loads the record undecrypted so that Update changes only the key pair. Passing no
            // keyPair stores null and clears it.
            var data = await GetDedicatedData(id, false);
            data.WireGuardKeyPair = keyPair;

            await SafelyExecuteDbOperationAsync(() => DedicatedData.Update(data));
        }

        public async Task UpdateOpenVpnCredentials(int id, ServiceCredentials serviceCredentials = null)
        {
            // Uses the same load, modify and update sequence as above. A null argument clears the
            // stored credentials.
            var data = await GetDedicatedData(id, false);
            data.OpenVpnCredentials = serviceCredentials;

            await SafelyExecuteDbOperationAsync(() => DedicatedData.Update(data));
        }      
        
        public async Task UpdateExpirationDate(int id, DateTime expirationDate)
        {
            var data = await GetDedicatedData(id, false);
            data.ExpirationDate = expirationDate;

            await SafelyExecuteDbOperationAsync(() => DedicatedData.Update(data));
        }
        
        public async Task UpdateIsAnonymous(int id, bool isAnonymous)
        {
            var data = await GetDedicatedData(id, false);
            data.IsAnonymous = isAnonymous;

            await SafelyExecuteDbOperationAsync(() => DedicatedData.Update(data));
        }

        /// <summary>
        /// Reverses DPAPI protection scoped to the current Windows user, converting between string
        /// and bytes with Encoding.Default. On a CryptographicException, for example when the value
        /// was never protected, it returns the input unchanged.
        /// </summary>
        static string ToUnencryptedString(string encrypted)
        {
            try
            {
                byte[] dataUnprotected = ProtectedData.Unprotect(Encoding.Default.GetBytes(encrypted), null,
                    DataProtectionScope.CurrentUser);
                string decoded = Encoding.Default.GetString(dataUnprotected);
                return decoded;
            }
            catch (CryptographicException)
            {
                return encrypted;
            }
        }

        /// <summary>
        /// Looks up the collection on every access instead of caching it.
        /// </summary>
        ILiteCollection<DedicatedIpSensitiveData> DedicatedData => _dedicatedIpSensitiveDataDb
            .GetCollection<DedicatedIpSensitiveData>(DEDICATED_IP_DB_COLLECTION);
    }
}
