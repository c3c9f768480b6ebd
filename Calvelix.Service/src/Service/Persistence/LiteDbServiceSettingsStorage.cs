/*
 * Stores the service's whole settings object as one encrypted LiteDB document and reads it back.
 * The constructor opens the database once, converting an unencrypted file in place when LiteDB
 * reports one. After that, Get and Save read or upsert the single document under a fixed id. Each
 * database step runs through SafelyExecuteDbOperation, which retries on file and database
 * exceptions and lets LogAndHandleException delete a broken file or recreate a missing directory
 * between attempts. The static constructor registers custom mappings for ManualLocation and
 * Location on the global BsonMapper, which Get and Save use for conversion.
 */
using LiteDB;
using LiteDB.Engine;
using NLog;
using Calvelix.Domain.Locations;
using Calvelix.Domain.VPN;
using Calvelix.Service.Settings;
using Calvelix.Utilities;
using Calvelix.Utilities.Security;
using System;
using System.IO;
using System.Linq;

namespace Calvelix.Service.Persistence
{
    public class LiteDbServiceSettingsStorage : ISettingsStorage
    {
        /// <summary>
        /// Id of the one settings document: Save upserts under it and Get looks it up, so repeated
        /// saves replace the same record instead of adding new ones.
        /// </summary>
        private const int ConstantIdForDb = 1;
        private static readonly Logger Logger;
        private readonly string _dbFileDirectory;
        private readonly string _dbFileFullName;
        /// <summary>
        /// Stays null if opening fails on every attempt; Get and Save then skip the database
        /// through the null-conditional access, so Get returns fresh defaults and Save stores
        /// nothing.
        /// </summary>
        private LiteDatabase _db;

        /// <summary>
        /// Runs once, before the type is first used, so the mappings are on BsonMapper.Global
        /// before any instance converts a document; because the mapper is global, they also apply
        /// to any other code that uses it.
        /// </summary>
        static LiteDbServiceSettingsStorage()
        {
            Logger = LogManager.GetCurrentClassLogger();
            BsonMapper mapper = BsonMapper.Global;
            MapManualLocationEntity(mapper);
            RegisterCustomSerializerForLocation(mapper);
        }

        public LiteDbServiceSettingsStorage(string dbFileFullName)
        {
            _dbFileFullName = dbFileFullName;
            // Kept separately so each operation can make sure the folder exists before touching
            // the file, and so a missing directory can be recreated in error handling.
            _dbFileDirectory = Path.GetDirectoryName(dbFileFullName);

            SetupDatabaseConnection(dbFileFullName);
        }

        public ServiceSettings Get()
        {
            ServiceSettings result = null;
            // If the lookup fails on every attempt or finds no document, result stays null and the
            // method returns a new default ServiceSettings, so callers get no null.
            SafelyExecuteDbOperation(() =>
            {
                _dbFileDirectory.EnsureDirectoryExists();

                BsonDocument settingsDocument = _db?.GetCollection(nameof(ServiceSettings)).FindById(ConstantIdForDb);
                if (settingsDocument != null)
                {
                    result = BsonMapper.Global.ToObject<ServiceSettings>(settingsDocument);
                }
            });

            return result ?? new ServiceSettings();
        }

        public void Save(ServiceSettings settings)
        {
            SafelyExecuteDbOperation(() =>
            {
                _dbFileDirectory.EnsureDirectoryExists();

                // The whole object goes through the global mapper, so its Location and
                // ManualLocation values use the mappings registered in the static constructor.
                var newSettingsDocument = BsonMapper.Global.ToDocument(settings);
                _db?.GetCollection(nameof(ServiceSettings)).Upsert(ConstantIdForDb, newSettingsDocument);
            });
        }

        private void SetupDatabaseConnection(string dbFileFullName)
        {
            SafelyExecuteDbOperation(() =>
            {
                // The same derived password is used both to open the file and to encrypt an older
                // unencrypted one, so the two paths agree on the key.
                var psw = HashProvider.GetHash("DB_PASSWORD_SEED_PLACEHOLDER");
                try
                {
                    _db = new LiteDatabase("Filename=" + dbFileFullName + ";Password=" + psw);
                    Logger.Info("Used for settings database file is " + dbFileFullName + ".");
                }
                catch (LiteException e) when (e.ErrorCode == 216)  // file in unencrypted format
                {
                    // For v3 -> v4 migration (e.g. user upgrades Windows app from v3 to v4)
                    Logger.Info("LiteDB encountered an unencrypted database. Will try to migrate database " + dbFileFullName + " to encrypt format.");
                    // Only reached for the error code in the filter; any other LiteException
                    // escapes to the retry wrapper and its handler.
                    EncryptExistingDatabase(dbFileFullName, psw);
                    Logger.Info($"Migrated LiteDB database {dbFileFullName} to encrypted format.");

                    // Reopened with the same password now that the rebuilt file is encrypted; if
                    // this second open throws, the retry wrapper handles it like any other
                    // failure.
                    _db = new LiteDatabase("Filename=" + dbFileFullName + ";Password=" + psw);
                    Logger.Info("Used for settings database file is " + dbFileFullName + ".");
                }
            });
        }

        /// <summary>
        /// Opens the file without a password and with Upgrade=true, then rebuilds it with the given
        /// password, which rewrites it encrypted. The using block closes the file before the caller
        /// reopens it.
        /// </summary>
        private static void EncryptExistingDatabase(string dbPath, string pwd)
        {
            using (LiteDatabase database = new LiteDatabase(@"Filename=" + dbPath + ";Upgrade=true"))
            {
                RebuildOptions options = new RebuildOptions
                {
                    Password = pwd
                };
                database.Rebuild(options);
            }
        }

        /// <summary>
        /// Recovery step wired to the retry wrapper; what it does depends on the exception type.
        /// NotSupported, LiteDB and argument errors are taken as a corrupt file, which is deleted
        /// so a later attempt starts empty. File-access errors are only logged, except that a
        /// missing directory is recreated. It throws IOException when DeleteBrokenDbFile returns
        /// false, which includes the case where the file does not exist, and
        /// InvalidOperationException for a NullReferenceException.
        /// </summary>
        private void LogAndHandleException(Exception exception, string currentActionDescription)
        {
            switch (exception)
            {
                case NotSupportedException _:
                case LiteException _:
                case ArgumentException _:
                    Logger.Error(exception, "LiteDb settings database file seems to be broken. Will try to delete it.");
                    if (!DeleteBrokenDbFile())
                        throw new IOException("Can't access settings database to save changes. File can not be deleted.");
                    break;
                // DirectoryNotFoundException derives from IOException; sharing one case lets the
                // check below single it out for directory creation.
                case DirectoryNotFoundException _:
                case IOException _:
                case UnauthorizedAccessException _:
                case System.Security.SecurityException _:
                    Logger.Error(exception, "An error occured while accessing files of LiteDb database with settings.");
                    if (exception is DirectoryNotFoundException)
                        Directory.CreateDirectory(_dbFileDirectory);
                    break;

                case NullReferenceException _:
                    Logger.Error(exception, $"NullReferenceException occured when performing '{currentActionDescription}'. This occurs because OpenVpn service has a old version of LiteDb.");
                    throw new InvalidOperationException("NullReferenceException occured when performing db operation.");
            }
        }

        /// <summary>
        /// Runs one database action through RetrySync with maxRetries 3 and no delay. The predicate
        /// names exactly the exception types that LogAndHandleException has branches for, so each
        /// exception passed to the handler meets a matching case.
        /// </summary>
        private void SafelyExecuteDbOperation(Action dbOperation)
        {
            bool ShouldRetryAfterException(Exception e) => 
                e is NotSupportedException or LiteException or ArgumentException or
                IOException or UnauthorizedAccessException or System.Security.SecurityException or DirectoryNotFoundException or
                NullReferenceException;

            new RetrySync(
                maxRetries: 3,
                msDelayBetweenRetries: 0,
                retryOnCondition: ShouldRetryAfterException,
                onRetryAfterMakingConditon: LogAndHandleException,
                actionToPerform: dbOperation)
                .DontThrowIfAllRetriesFail();
        }
        
        /// <summary>
        /// Returns true only when a file existed and was deleted. A missing file, or a delete
        /// blocked by IO, permission or security errors, returns false.
        /// </summary>
        private bool DeleteBrokenDbFile()
        {
            try
            {
                if (File.Exists(_dbFileFullName))
                {
                    File.Delete(_dbFileFullName);
                    return true;
                }
                return false;
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException or System.Security.SecurityException)
            {
                Logger.Error(e, $"Exception occured when trying to delete db file {_dbFileFullName}.");
                return false;
            }
            
        }

        /// <summary>
        /// Maps ManualLocation field by field and rebuilds it through its constructor from the
        /// stored values. A null Port stays null, a null Index becomes 0, and Protocol is read back
        /// as a string and parsed with Enum.Parse, which throws on a name that is not a VpnProtocol
        /// member.
        /// </summary>
        private static void MapManualLocationEntity(BsonMapper mapper)
        {
            mapper.Entity<ManualLocation>()
                .Field(v => v.Username, "Username")
                .Field(v => v.Password, "Password")
                .Field(v => v.Host, "Host")
                .Field(v => v.Port, "Port")
                .Field(v => v.Protocol, "Protocol")
                .Field(v => v.Index, "Index")
                .Ctor(t => new ManualLocation((string)t["Username"], (string)t["Password"], (string)t["Host"],
                    t["Port"].IsNull ? (int?)null : t["Port"].AsInt32, Enum.Parse<VpnProtocol>((string)t["Protocol"]),
                    t["Index"].IsNull ? 0 : t["Index"].AsInt32));
        }

        /// <summary>
        /// Registers a hand-written conversion for Location. Enums are written as integers, and
        /// string lists as arrays, empty when the list is null. TransitLocation is written only
        /// when present, and ServerlessMultihopId only for a DoubleLocation. On reading, IsOptimal
        /// and the presence of TransitLocation decide which type is built.
        /// </summary>
        private static void RegisterCustomSerializerForLocation(BsonMapper mapper)
        {
            mapper.RegisterType<Location>(serialize: (m) =>
            {
                var doc = new BsonDocument
                {
                    { "Name", m.Name },
                    { "ConnectionName", m.ConnectionName },
                    { "Code", m.Code },
                    { "Country", m.Country },
                    { "Region", m.Region },
                    { "Load", m.Load },
                    { "IsCountryUnique", m.IsCountryUnique },
                    { "IsOptimal", m.IsOptimal },
                    { "ConnectionIps", m.ConnectionIps != null ? new BsonArray(m.ConnectionIps.Select(t => new BsonValue(t))) : new BsonArray() },
                    { "Tags", m.Tags != null ? new BsonArray(m.Tags.Select(t => new BsonValue(t))) : new BsonArray() },
                    { "IsStatic", m.IsStatic },
                    { "OptimalType", (int)m.OptimalType},
                    { "LocationType", (int)m.Type},
                    { "IsFavorite", m.IsFavorite },
                    { "Id", m.Id },
                    { "WireguardPublicKey", m.WireguardPublicKey },
                    { "IsServerlessMultihop", m.IsServerlessMultihop },
                };
                if (m.TransitLocation.HasValue) doc.Add("TransitLocation", BsonMapper.Global.ToDocument(m.TransitLocation.Value));
                if (m is DoubleLocation doubleLocation) doc.Add("ServerlessMultihopId", doubleLocation.ServerlessMultihopId);

                return doc;
            }, deserialize: (bson) =>
            {
                BsonDocument doc = bson.AsDocument;
                var isOptimal = (bool)doc["IsOptimal"];
                var name = (string)doc["Name"];
                var country = (string)doc["Country"];
                var countryCode = (string)doc["Code"];
                var region = (string)doc["Region"];
                var connectionName = (string)(doc["ConnectionName"] ?? string.Empty);
                var load = doc["Load"]?.AsInt32 ?? 0;
                var isCountryUnique = (bool)doc["IsCountryUnique"];
                // A missing Tags or ConnectionIps array yields an empty list rather than null.
                var tags = (doc["Tags"]?.AsArray)?.Select(t => t?.AsString).ToList() ?? new System.Collections.Generic.List<string>();
                var connectionIps = (doc["ConnectionIps"]?.AsArray)?.Select(t => t?.AsString).ToList() ?? new System.Collections.Generic.List<string>();
                // A null OptimalType or LocationType reads as the enum's zero value.
                var optimalType = (OptimalLocationType)((doc["OptimalType"].IsNull) ? 0 : doc["OptimalType"].AsInt32);
                var locationType = (LocationType)((doc["LocationType"].IsNull) ? 0 : doc["LocationType"].AsInt32);
                // AsDocument gives null when the key holds no document, and the next line treats
                // that as no transit location.
                var transitLocationDoc = doc["TransitLocation"].AsDocument;
                var transitLocation = (null == transitLocationDoc) ? null : BsonMapper.Global.ToObject<MultiHopLocation>(transitLocationDoc);
                // A null IsStatic or IsServerlessMultihop reads as false.
                var isStatic = !doc["IsStatic"].IsNull && doc["IsStatic"].AsBoolean;
                var isServerlessMultihop = !doc["IsServerlessMultihop"].IsNull && doc["IsServerlessMultihop"].AsBoolean;
                System.Guid id = doc["Id"].AsGuid;
                var wgKey = doc["WireguardPublicKey"].AsString;

                // Example: IsStatic true with LocationType Generic comes back as Static; IsStatic
                // true with any other type keeps the stored type.
                if (isStatic && locationType == LocationType.Generic) locationType = LocationType.Static;

                // IsOptimal wins over a transit location: such a document always becomes an
                // OptimalLocation, with ConnectionName passed as finalConnectionIp.
                if (isOptimal)
                {
                    return new OptimalLocation(id, name, country, tags, finalConnectionIp: connectionName, countryCode: countryCode, region: region, load: load, isCountryUnique: isCountryUnique,
                        connectionIps: connectionIps, type: locationType, optimalType: optimalType, wireguardPublicKey: wgKey);
                }

                // A transit location makes a DoubleLocation; a null ServerlessMultihopId becomes
                // Guid.Empty.
                if (transitLocation is not null)
                {
                    const string serverlessMultihopIdKey = "ServerlessMultihopId";
                    System.Guid serverlessMultihopId = doc[serverlessMultihopIdKey] is { IsNull: false } value ? value.AsGuid : System.Guid.Empty;

                    return new DoubleLocation(id, name, country, tags, countryCode, region, isCountryUnique, connectionName, load, transitLocation, wgKey, serverlessMultihopId: serverlessMultihopId, isServerlessMultihop: isServerlessMultihop);
                }

                // Neither optimal nor transit: a plain Location built from the remaining fields,
                // including the possibly adjusted locationType and isStatic.
                return new Location(
                    id,
                    name,
                    country,
                    tags,
                    countryCode,
                    region,
                    connectionName,
                    load,
                    isCountryUnique,
                    connectionIps,
                    locationType,
                    isStatic,
                    wireguardPublicKey: wgKey,
                    isServerlessMultihop: isServerlessMultihop
                );
            });
        }
    }
}
