/*
 * Stores one ServiceSettings record in a LiteDB file under id 1 of the "ServiceSettings"
 * collection. The constructor opens the database with shared connection and no journal. Get and
 * Save first recreate the file's directory, then read or upsert that record. Each database step
 * goes through TrySafelyReadData, which runs the action a second time when TryReadData returns
 * false.
 */
using System.IO;
using System.Linq;
using LiteDB;
using Calvelix.ServiceContracts.VPN.IKEv2.Models;
using Calvelix.Service.Logging;
using Calvelix.Utilities;

namespace Calvelix.Service.Settings
{
    public partial class LiteDbServiceSettingsStorage : ISettingsStorage
    {
        private static readonly ILogger Logger = Log.For("LiteDbServiceSettingsStorage");

        static LiteDbServiceSettingsStorage()
        {
            // Stores DnsAddress under the short keys "a" and "h" and rebuilds it through its
            // constructor, so a missing "h" yields a null address list.
            BsonMapper.Global.Entity<DnsAddress>()
                .Field(n => n.IsDnsServersDynamicallyAdded, "a")
                .Field(n => n.DnsAddresses, "h")
                .Ctor(document => new DnsAddress((bool) document["a"], document["h"]?.AsArray.Select(element => element.AsString).ToList()));
        }

        private LiteDatabase _db;
        private readonly string _dbFilePath;
        private readonly string _dbFileDirectoryPath;

        public LiteDbServiceSettingsStorage(string dbFileFullName) {
            _dbFilePath = dbFileFullName;
            _dbFileDirectoryPath = Path.GetDirectoryName(dbFileFullName);
            TrySafelyReadData(() => {
                _db = new LiteDatabase($"Filename=\"{_dbFilePath}\";Connection=shared;Journal=False");
            });
        }
        
        public ServiceSettings Get() {
            ServiceSettings serviceSettings = null;
            TrySafelyReadData(() => {
                this._dbFileDirectoryPath.EnsureDirectoryExists();
                
                var serviceSettingsDocument = _db?.GetCollection("ServiceSettings").FindById(1);
                if (serviceSettingsDocument != null) {
                    serviceSettings = BsonMapper.Global.ToObject<ServiceSettings>(serviceSettingsDocument);
                }
            });
            // When _db is null, no record exists, or reading fails, callers get a default
            // ServiceSettings instead of null.
            return serviceSettings ?? new ServiceSettings();
        }
        
        public void Save(ServiceSettings settings) {
            TrySafelyReadData(() => {
                this._dbFileDirectoryPath.EnsureDirectoryExists();
                var serviceSettingsDocument = BsonMapper.Global.ToDocument(settings);
                // The fixed id 1 makes every save overwrite the single stored record.
                this._db?.GetCollection("ServiceSettings").Upsert(1, serviceSettingsDocument);
            });
        }
        
        private void TrySafelyReadData(System.Action readDataAction) {
            if (!TryReadData(readDataAction)) {
                TryReadData(readDataAction);
            }
        }
    }
}
