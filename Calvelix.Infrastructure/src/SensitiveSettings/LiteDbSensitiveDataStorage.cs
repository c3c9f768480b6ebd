/*
 * Stores dedicated IP records in a password-protected LiteDB file under one collection. Each
 * record holds the user, token, credentials, key pair and expiry. Reads return the last record
 * matching an id or user and, by default, pass the token through Windows DPAPI for the current
 * user. The update methods read without that step, change one field and write the whole record
 * back. Database calls go through the base class's SafelyExecute wrappers, and the mapping for the
 * stored types is set once on the global BsonMapper.
 */
using LiteDB;
using Newtonsoft.Json;
using Calvelix.Domain.DedicatedIp;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Infrastructure.Storage;
using Calvelix.Utilities;
using Calvelix.Utilities.Windows.Analytics;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Linq.Expressions;
using System.Security.Cryptography;
using System.Text;
using System.Threading.Tasks;
using Calvelix.Domain.Settings;
using System.Security;
using FluentResults;
using Calvelix.Domain.Wireguard;

namespace Calvelix.Infrastructure.SensitiveSettings
{
    public class LiteDbSensitiveDataStorage : LiteDbStorageBase, ISensitiveDataStorage, IDisposable
    {
        private ILiteDatabase _db;

        /// <summary>
        /// Configures BsonMapper.Global, so the mapping holds for every LiteDB use in the process
        /// that relies on the global mapper. It runs once, before the type is first used.
        /// </summary>
        static LiteDbSensitiveDataStorage()
        {
            var mapper = BsonMapper.Global;

            // The Has* properties are left out of the stored document, and Id is the document key.
            mapper.Entity<DedicatedIpSensitiveData>()
                .Id(a => a.Id)
                .Ignore(a => a.HasAllRequiredData)
                .Ignore(a => a.HasToken)
                .Ignore(a => a.HasOpenVpnCredentials)
                .Ignore(a => a.HasWireGuardKeyPair)
                .Field(a => a.UserId, nameof(DedicatedIpSensitiveData.UserId))
                .Field(a => a.Token, nameof(DedicatedIpSensitiveData.Token))
                .Field(a => a.IsMigrated, nameof(DedicatedIpSensitiveData.IsMigrated));

            mapper.Entity<KeyPair>()
                .Field(a => a.PrivateKey, nameof(KeyPair.PrivateKey))
                .Field(a => a.PublicKey, nameof(KeyPair.PublicKey));

            mapper.Entity<ServiceCredentials>()
                .Field(a => a.Username, nameof(ServiceCredentials.Username))
                .Field(a => a.Password, nameof(ServiceCredentials.Password));
        }

        /// <summary>
        /// Uses a database handed in by the caller instead of opening the file itself.
        /// </summary>
        public LiteDbSensitiveDataStorage(string dbFileFullName, ILiteDatabase database, IAnalyticsLogger analyticsLogger)
            : base(dbFileFullName, analyticsLogger)
        {
            _db = database;
        }

        public LiteDbSensitiveDataStorage(string dbFileFullName, IAnalyticsLogger analyticsLogger)
            : base(dbFileFullName, analyticsLogger)
        {
            using SHA512 sha = SHA512.Create();
            // The file password is the Base64 form of the SHA-512 hash of the class name, so every
            // instance opens the file with the same password.
            var bytes = sha.ComputeHash(Encoding.UTF8.GetBytes(nameof(LiteDbSensitiveDataStorage)));
            var password = Convert.ToBase64String(bytes);

            SafelyExecuteDbOperation(() =>
            {
                // upgrade=true lets LiteDB open a file written in an older format. _db stays null
                // if opening doesn't complete, and Dispose allows for that.
                _db = new LiteDatabase(@"Filename=" + dbFileFullName + @";upgrade=true;Password=" + password);
            });
        }

        public void Dispose()
        {
            _db?.Dispose();
        }

        public Task<DedicatedIpSensitiveData> GetDedicatedData(string userId)
        {
            return GetDedicatedDataByPredicate(x => x.UserId == userId);
        }

        public Task<DedicatedIpSensitiveData> GetDedicatedData(int id)
        {
            return GetDedicatedData(id, shouldDecode: true);
        }

        /// <summary>
        /// The token is stored exactly as passed. Decoding reads try DPAPI on it and fall back to
        /// the raw value.
        /// </summary>
        public async Task<Result<int>> InsertDedicatedIpData(string userId, string token, bool isAnonymous, DateTime expirationDate)
        {
            var data = new DedicatedIpSensitiveData
            {
                UserId = userId,
                Token = token,
                IsAnonymous = isAnonymous,
                ExpirationDate = expirationDate
            };

            // Stays 0 if the insert delegate never assigns it.
            var documentId = 0;
            await SafelyExecuteDbOperationAsync(() =>
            {
                documentId = GetCollection()
                    .Insert(data)
                    .AsInt32;
            });

            return documentId;
        }

        public void DeleteDedicatedIpData(int id)
        {
            SafelyExecuteDbOperationWithoutFileDelete(() =>
            {
                // Removes every record with this id.
                GetCollection().DeleteMany(x => x.Id == id);
            });
        }

        /// <summary>
        /// Passing no key pair clears the stored one.
        /// </summary>
        public async Task UpdateWireGuardKeyPair(int id, KeyPair keyPair = null)
        {
            // Read without decoding, so the stored token is written back unchanged. If no record
            // has this id, data is null and the assignment throws NullReferenceException.
            var data = await GetDedicatedData(id, shouldDecode: false);
            data.WireGuardKeyPair = keyPair;

            await SafelyExecuteDbOperationAsync(() =>
            {
                GetCollection().Update(data);
            });
        }

        public async Task UpdateOpenVpnCredentials(int id, ServiceCredentials serviceCredentials = null)
        {
            // Same read-modify-write as UpdateWireGuardKeyPair; passing null clears the
            // credentials.
            var data = await GetDedicatedData(id, shouldDecode: false);
            data.OpenVpnCredentials = serviceCredentials;

            await SafelyExecuteDbOperationAsync(() =>
            {
                GetCollection().Update(data);
            });
        }

        public async Task UpdateExpirationDate(int id, DateTime expirationDate)
        {
            var data = await GetDedicatedData(id, shouldDecode: false);
            data.ExpirationDate = expirationDate;

            await SafelyExecuteDbOperationAsync(() =>
            {
                GetCollection().Update(data);
            });
        }

        public async Task UpdateIsAnonymous(int id, bool isAnonymous)
        {
            var data = await GetDedicatedData(id, shouldDecode: false);
            data.IsAnonymous = isAnonymous;

            await SafelyExecuteDbOperationAsync(() => GetCollection().Update(data));
        }

        public IEnumerable<DedicatedIpSensitiveData> GetAllDipEntries()
        {
            // Returns the records as stored, with tokens not decoded.
            return GetCollection().FindAll();
        }

        private ILiteCollection<DedicatedIpSensitiveData> GetCollection()
        {
            // All methods share this one named collection.
            return _db.GetCollection<DedicatedIpSensitiveData>("SensitiveSettingData", BsonAutoId.ObjectId);
        }

        private Task<DedicatedIpSensitiveData> GetDedicatedData(int id, bool shouldDecode)
        {
            return GetDedicatedDataByPredicate(x => x.Id == id, shouldDecode);
        }

        private Task<DedicatedIpSensitiveData> GetDedicatedDataByPredicate(Expression<Func<DedicatedIpSensitiveData, bool>> predicate, bool shouldDecode = true)
        {
            IEnumerable<DedicatedIpSensitiveData> userDedicatedIpEntries = new List<DedicatedIpSensitiveData>();

            SafelyExecuteDbOperation(() =>
            {
                userDedicatedIpEntries = GetCollection().Find(predicate);
            });

            // When several records match, the last one found wins; when none match, the result is
            // null.
            var dedicatedIpData = userDedicatedIpEntries.LastOrDefault();

            if (dedicatedIpData == null)
            {
                // Results are wrapped in completed tasks; the query itself runs synchronously.
                return Task.FromResult((DedicatedIpSensitiveData) null);
            }

            if (shouldDecode)
            {
                dedicatedIpData.Token = DecodeToken(dedicatedIpData.Token);
            }

            return Task.FromResult(dedicatedIpData);
        }

        private static string DecodeToken(string encodedToken)
        {
            try
            {
                // Uses DPAPI with the current-user scope, so only the same Windows user can
                // unprotect the value. Encoding.Default maps the string to bytes and back.
                var decodedTokenBytes = ProtectedData.Unprotect(Encoding.Default.GetBytes(encodedToken), null, DataProtectionScope.CurrentUser);
                return Encoding.Default.GetString(decodedTokenBytes);
            }
            catch (CryptographicException)
            {
                // A value that fails to unprotect, such as a token stored in plain form, is
                // returned unchanged.
                return encodedToken;
            }
        }
    }
}
