/*
 * Persists user settings, feedback, survey answers, network profiles, threats, locations,
 * multi-hop pairs and in-app notification data in LiteDB, one named collection per kind of record.
 * Most methods await the shared serializeTasks gate, run their dbAsyncInstance call inside try,
 * and release the gate in finally. This keeps calls that share the gate from overlapping, and an
 * exception still frees it. Single settings objects are kept as one document under id 1, while
 * per-item records are keyed by their own id. ReadLocationsAsync rebuilds Location subclasses
 * field by field instead of using the global mapper.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using LiteDB;
using Microsoft.Extensions.Caching.Memory;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Dialogs;
using Calvelix.Domain.Feedback;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Network;
using Calvelix.Domain.NotificationCenter.EventMetadata;
using Calvelix.Domain.NotificationCenter.Models;
using Calvelix.Domain.NotificationCenter.Settings;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Survey;
using Calvelix.Infrastructure.Storage;
using Calvelix.Infrastructure.Utilities;

namespace Calvelix.Infrastructure.Settings
{
    public partial class LiteDbUserSettingsStorage : LiteDbStorageBase, IUserSettingsStorage, INotificationCenterStorage
    {
        /// <summary>
        /// Passes AppPaths to the base constructor, which is expected to set up dbAsyncInstance and
        /// serializeTasks used by every other member here.
        /// </summary>
        public LiteDbUserSettingsStorage(AppPaths appPaths)
            : base(appPaths)
        {
        }

        /// <summary>
        /// Returns null when no settings document exists yet, so callers must handle a first run
        /// with nothing saved.
        /// </summary>
        public async Task<UserSettings> LoadAsync()
        {
           // The wait comes before the try so that Release in finally runs only after the gate has
           // actually been taken.
           await serializeTasks.WaitAsync();
            UserSettings userSettings = null;
            try
            {
                // UserSettings is a one-document collection: SaveAsync always writes id 1, so this
                // lookup finds either that document or nothing.
                BsonDocument document = dbAsyncInstance.GetCollection("UserSettings").FindById(1);
                if (document != null)
                {
                    // Mapping happens inside the try so the gate is still held while the document
                    // is converted.
                    userSettings = BsonMapper.Global.ToObject<UserSettings>(document);
                }
            }
            finally
            {
                serializeTasks.Release();
            }

            return userSettings;
        }

        /// <summary>
        /// Upserting under the fixed id 1 replaces the previous settings as a whole instead of
        /// adding a second row, so the last save wins.
        /// </summary>
        public async Task SaveAsync(UserSettings userSettings)
        {
            await serializeTasks.WaitAsync();
            try
            {
                BsonDocument document = BsonMapper.Global.ToDocument(userSettings);
                dbAsyncInstance.GetCollection("UserSettings").Upsert(1, document);
            }
            finally
            {
                serializeTasks.Release();
            }
        }

        /// <summary>
        /// Inserts or replaces a feedback entry keyed by the id that BsonMapper.Global writes into
        /// the document.
        /// </summary>
        public async Task SaveFeature(FeatureFeedbackEntry feature)
        {
            await serializeTasks.WaitAsync();
            try
            {
                BsonDocument document = BsonMapper.Global.ToDocument(feature);
                // With no explicit id, Upsert uses the document's own _id, so saving the same
                // feature twice replaces it. LoadFeature then finds it by that string id.
                dbAsyncInstance.GetCollection("FeatureFeedback").Upsert(document);
            }
            finally
            {
                serializeTasks.Release();
            }
        }

        /// <summary>
        /// Returns null when no entry exists for featureId, for example a feature that has never
        /// been rated.
        /// </summary>
        public async Task<FeatureFeedbackEntry> LoadFeature(string featureId)
        {
            await serializeTasks.WaitAsync();
            FeatureFeedbackEntry feature = null;
            try
            {
                BsonDocument document = dbAsyncInstance.GetCollection("FeatureFeedback").FindById(featureId);
                if (document != null)
                {
                    feature = BsonMapper.Global.ToObject<FeatureFeedbackEntry>(document);
                }
            }
            finally
            {
                serializeTasks.Release();
            }

            return feature;
        }

        /// <summary>
        /// Stores one survey answer; like SaveFeature, its identity comes from the mapped _id, so
        /// repeated saves of the same answer overwrite it.
        /// </summary>
        public async Task SaveAnswer(SurveyAnswer answer)
        {
            await serializeTasks.WaitAsync();
            try
            {
                BsonDocument document = BsonMapper.Global.ToDocument(answer);
                dbAsyncInstance.GetCollection("SurveyAnswer").Upsert(document);
            }
            finally
            {
                serializeTasks.Release();
            }
        }

        /// <summary>
        /// Unlike the async methods, this chains the read onto WaitAsync with ContinueWith. The
        /// returned task completes with the list once the continuation has run.
        /// </summary>
        public Task<List<SurveyAnswer>> LoadAnswers()
        {
            // The continuation starts only after the gate is acquired, and its finally releases
            // the gate even if the query throws. That exception then surfaces through the returned
            // task.
            return serializeTasks.WaitAsync().ContinueWith(task =>
            {
                try
                {
                    // ToList drains the cursor while the gate is still held, so no lazy
                    // enumeration reaches the database after Release.
                    return dbAsyncInstance.GetCollection<SurveyAnswer>("SurveyAnswer").FindAll().ToList();
                }
                finally
                {
                    serializeTasks.Release();
                }
            });
        }

        /// <summary>
        /// Same single-document pattern as LoadAsync: id 1 or null.
        /// </summary>
        public async Task<DialogSettings> LoadDialogSettings()
        {
            await serializeTasks.WaitAsync();
            DialogSettings ds = null;
            try
            {
                BsonDocument document = dbAsyncInstance.GetCollection("DialogSettings").FindById(1);
                if (document != null)
                {
                    ds = BsonMapper.Global.ToObject<DialogSettings>(document);
                }
            }
            finally
            {
                serializeTasks.Release();
            }

            return ds;
        }

        /// <summary>
        /// Overwrites the single dialog settings document at id 1.
        /// </summary>
        public async Task SaveDialogSettings(DialogSettings dialogSettings)
        {
            await serializeTasks.WaitAsync();
            try
            {
                var document = BsonMapper.Global.ToDocument(dialogSettings);
                dbAsyncInstance.GetCollection("DialogSettings").Upsert(1, document);
            }
            finally
            {
                serializeTasks.Release();
            }
        }

        /// <summary>
        /// Keys the profile explicitly by profile.Id rather than by a mapped _id, so
        /// LoadNetworkProfile must be given that same value as its networkHash.
        /// </summary>
        public async Task SaveNetworkProfile(NetworkProfile profile)
        {
            await serializeTasks.WaitAsync();
            try
            {
                BsonDocument document = BsonMapper.Global.ToDocument(profile);
                // Upsert with an explicit id replaces any earlier profile saved under the same Id.
                dbAsyncInstance.GetCollection("NetworkProfiles").Upsert(profile.Id, document);
            }
            finally
            {
                serializeTasks.Release();
            }
        }

        /// <summary>
        /// Looks up by networkHash, which matches only when it equals the Id the profile was saved
        /// with; returns null otherwise.
        /// </summary>
        public async Task<NetworkProfile> LoadNetworkProfile(string networkHash)
        {
            await serializeTasks.WaitAsync();
            NetworkProfile profile = null;
            try
            {
                BsonDocument document = dbAsyncInstance.GetCollection("NetworkProfiles").FindById(networkHash);
                if (document != null)
                {
                    profile = BsonMapper.Global.ToObject<NetworkProfile>(document);
                }
            }
            finally
            {
                serializeTasks.Release();
            }

            return profile;
        }

        /// <summary>
        /// The threat's mapped _id is its key, and LoadUnremovableThreat looks it up by threatPath,
        /// so that path is expected to be the stored id.
        /// </summary>
        public async Task SaveUnremovableThreat(UnremovableThreat threat)
        {
            await serializeTasks.WaitAsync();
            try
            {
                BsonDocument document = BsonMapper.Global.ToDocument(threat);
                dbAsyncInstance.GetCollection("UnremovableThreats").Upsert(document);
            }
            finally
            {
                serializeTasks.Release();
            }
        }

        /// <summary>
        /// Returns null when no threat is recorded for threatPath.
        /// </summary>
        public async Task<UnremovableThreat> LoadUnremovableThreat(string threatPath)
        {
            await serializeTasks.WaitAsync();
            UnremovableThreat threat = null;
            try
            {
                BsonDocument document = dbAsyncInstance.GetCollection("UnremovableThreats").FindById(threatPath);

                if (document != null)
                {
                    threat = BsonMapper.Global.ToObject<UnremovableThreat>(document);
                }
            }
            finally
            {
                serializeTasks.Release();
            }

            return threat;
        }

        /// <summary>
        /// Single-document read at id 1; null before onboarding settings have ever been saved.
        /// </summary>
        public async Task<OnboardingSettings> LoadOnboardingSettings()
        {
            await serializeTasks.WaitAsync();
            OnboardingSettings settings = null;
            try
            {
                BsonDocument document = dbAsyncInstance.GetCollection("OnboardingSettings").FindById(1);
                if (document != null)
                {
                    settings = BsonMapper.Global.ToObject<OnboardingSettings>(document);
                }
            }
            finally
            {
                serializeTasks.Release();
            }

            return settings;
        }

        /// <summary>
        /// Replaces the onboarding settings document at id 1.
        /// </summary>
        public async Task SaveOnboardingSettings(OnboardingSettings settings)
        {
            await serializeTasks.WaitAsync();
            try
            {
                var document = BsonMapper.Global.ToDocument(settings);
                dbAsyncInstance.GetCollection("OnboardingSettings").Upsert(1, document);
            }
            finally
            {
                serializeTasks.Release();
            }
        }

        /// <summary>
        /// Reads every stored location and rebuilds it as OptimalLocation, DoubleLocation or plain
        /// Location, depending on fields in each document.
        /// </summary>
        public async Task<List<Location>> ReadLocationsAsync()
        {
           await serializeTasks.WaitAsync();
            try
            {
                // A fresh BsonMapper is used only to deserialize the nested MultiHopLocation
                // document; the rest is read by hand from the raw document.
                BsonMapper bsonMapper = new BsonMapper();

                // Each document is tested in a fixed order: IsOptimal first, then a multi-hop
                // sub-document, else a plain Location. An optimal entry is therefore never built
                // as a DoubleLocation, even when MultiHopLocation is also present.
                Location mapper(BsonValue value)
                {
                    var bsonDocument = value.AsDocument;

                    var isOptimal = bsonDocument["IsOptimal"];
                    string name = bsonDocument["Name"];
                    string CountryName = bsonDocument["Country"];
                    string CountryCode = bsonDocument["ConnectionName"];
                    string ConnectionName = bsonDocument["Name"];
                    // The ?? fallbacks here cover a C# null from the indexer: ConnectionHost
                    // becomes an empty string and LocationId becomes 0.
                    string ConnectionHost = bsonDocument["Connection"] ?? String.Empty;
                    int LocationId = bsonDocument["LocationId"]?.AsInt32 ?? 0;
                    bool IsSecure = bsonDocument["SecureCore"];
                    var tags = bsonDocument["Tags"];
                    // Tags and DataCenterIds become lists of strings, or empty lists when the
                    // value or its array is null. The constructors never receive a null list from
                    // these two.
                    List<string> TagsList = tags?.AsArray?.Select(tag => (string) tag).ToList() ?? new List<string>();
                    var DataCenterIds = bsonDocument["DataCenterIds"];
                    List<string> DataCenterIdsList = DataCenterIds?.AsArray?.Select(tag => (string) tag).ToList() ??
                                                     new List<string>();
                    // A null enum field maps to Unknown; otherwise the stored integer is cast
                    // directly. For example, a stored LocationType of 2 becomes (LocationType)2
                    // with no range check.
                    OptimalLocationType OptimalLocationType = bsonDocument["OptimalLocationType"].IsNull
                        ? OptimalLocationType.Unknown
                        : (OptimalLocationType) bsonDocument["OptimalLocationType"].AsInt32;
                    LocationType LocationType = bsonDocument["LocationType"].IsNull
                        ? LocationType.Unknown
                        : (LocationType) bsonDocument["LocationType"].AsInt32;
                    // When AsDocument yields null, multiHopLocation stays null and the
                    // DoubleLocation branch is skipped.
                    BsonDocument MultiHopBsonDocument = bsonDocument["MultiHopLocation"].AsDocument;
                    MultiHopLocation multiHopLocation = null == MultiHopBsonDocument
                        ? null
                        : bsonMapper.Deserialize<MultiHopLocation>(MultiHopBsonDocument);
                    // isOptimalValue is false for a null IsOptimal and otherwise takes the stored
                    // boolean. isStatic is read the same way.
                    bool isOptimalValue = !bsonDocument["IsOptimal"].IsNull && bsonDocument["IsOptimal"].AsBoolean;
                    bool isStatic = !bsonDocument["IsStatic"].IsNull && bsonDocument["IsStatic"].AsBoolean;
                    Guid visualId = bsonDocument["VisualId"].AsGuid;
                    string uniqueId = bsonDocument["UniqueId"].AsString;
                    // Latency stays null when not stored; only the plain Location constructor
                    // receives it.
                    int? latency = !bsonDocument["Latency"].IsNull ? bsonDocument["Latency"].AsInt32 : (int?) null;
                    // An optimal entry with no stored type is treated as Static. For example,
                    // IsOptimal true and LocationType null gives Unknown from the cast step, then
                    // Static here before either constructor runs.
                    if (isOptimalValue && LocationType == LocationType.Unknown)
                    {
                        LocationType = LocationType.Static;
                    }

                    // The raw BsonValue is used as a condition here, while isOptimalValue is
                    // passed on to DoubleLocation and Location.
                    if (isOptimal)
                    {
                        return new OptimalLocation(
                            visualId: visualId,
                            name: name,
                            countryName: CountryName,
                            tags: TagsList,
                            countryCode: CountryCode,
                            connectionName: ConnectionName,
                            connectionHost: ConnectionHost,
                            locationId: LocationId,
                            isSecure: IsSecure,
                            dataCenterIds: DataCenterIdsList,
                            locationType: LocationType,
                            optimalLocationType: OptimalLocationType,
                            uniqueId: uniqueId
                        );
                    }

                    // Reached only for non-optimal documents; the presence of a multi-hop
                    // sub-document selects DoubleLocation.
                    if (multiHopLocation != null)
                    {
                        // BaseLocationInstanceId falls back to Guid.Empty when the field is absent
                        // or BSON null. Only DoubleLocation receives the stored value.
                        var baseLoationInstanceBsonValue = bsonDocument["BaseLocationInstanceId"];
                        var BaseLocationInstanceId = (baseLoationInstanceBsonValue == null ||
                                                      baseLoationInstanceBsonValue.IsNull)
                            ? Guid.Empty
                            : baseLoationInstanceBsonValue.AsGuid;

                        return new DoubleLocation(
                            visualId: visualId,
                            name: name,
                            countryName: CountryName,
                            tags: TagsList,
                            countryCode: CountryCode,
                            connectionName: ConnectionName,
                            isSecure: IsSecure,
                            connectionHost: ConnectionHost,
                            locationId: LocationId,
                            multiHopLocation: multiHopLocation,
                            uniqueId: uniqueId,
                            baseLocationInstanceId: BaseLocationInstanceId,
                            isOptimal: isOptimalValue,
                            isStatic: isStatic,
                            isP2PGroup: ""
                        );
                    }

                    // The plain path passes Guid.Empty, false, an empty string and 0 positionally
                    // for parameters the other branches set by name, plus the optional latency.
                    return new Location(visualId,
                        name,
                        CountryName,
                        TagsList,
                        CountryCode,
                        ConnectionName,
                        ConnectionHost,
                        LocationId,
                        IsSecure,
                        DataCenterIdsList,
                        LocationType,
                        isOptimalValue,
                        uniqueId,
                        Guid.Empty,
                        false,
                        isStatic,
                        "",
                        0,
                        latency
                    );
                }

                // Include is applied to DataCenterIds so LiteDB resolves references in that array
                // before the documents are mapped.
                var locationsListBson = dbAsyncInstance
                    .GetCollection("locations")
                    .Include(v => v["DataCenterIds"].AsArray)
                    .FindAll();

                // The Select over FindAll is materialized with ToList while the gate is held, so
                // mapping errors are thrown before Release runs.
                var locationsList = locationsListBson.Select(mapper).ToList();

                return locationsList;
            }
            finally
            {
                serializeTasks.Release();
            }
        }

        /// <summary>
        /// Inserts or replaces a multi-hop pair through the typed collection, keyed by the entity's
        /// mapped id.
        /// </summary>
        public async Task SaveMultiHopLocationAsync(MultiHopLocationData location)
        {
            await serializeTasks.WaitAsync();
            try
            {
                dbAsyncInstance.GetCollection<MultiHopLocationData>("MultiHopLocations")
                    .Upsert(location);
            }
            finally
            {
                serializeTasks.Release();
            }
        }

        /// <summary>
        /// Same ContinueWith pattern as LoadAnswers: the gate is acquired, the full collection is
        /// read into a list, and the gate is released in finally.
        /// </summary>
        public Task<List<MultiHopLocationData>> LoadMultiHopLocationsAsync()
        {
            return serializeTasks.WaitAsync().ContinueWith(task =>
            {
                try
                {
                    return dbAsyncInstance.GetCollection<MultiHopLocationData>("MultiHopLocations")
                        .FindAll()
                        .ToList();
                }
                finally
                {
                    serializeTasks.Release();
                }
            });
        }

        /// <summary>
        /// Synchronous lookup that returns the first multi-hop entry matching all three criteria,
        /// or null when none match.
        /// </summary>
        public MultiHopLocationData GetMultiHopLocation(Guid entryId,
            Guid exitId,
            OptimalLocationType entryLocationType)
        {
            MultiHopLocationData multiHopLocationData;
            var collection =
                dbAsyncInstance.GetCollection<MultiHopLocationData>("MultiHopLocations");
            // Entry location types are compared as integers. The stored EntryLocationType must
            // have the same numeric value as entryLocationType for a match.
            multiHopLocationData = collection
                .FindOne(v =>
                    v.EntryLocationId == entryId &&
                    v.ExitLocationId == exitId &&
                    (int) v.EntryLocationType == (int) entryLocationType);

            return multiHopLocationData;
        }

        /// <summary>
        /// Removes the multi-hop entry whose id equals the given Guid; the Delete result is not
        /// passed back to the caller.
        /// </summary>
        public async Task DropMultiHopLocationAsync(Guid id)
        {
            await serializeTasks.WaitAsync();
            try
            {
                dbAsyncInstance.GetCollection<MultiHopLocationData>("MultiHopLocations")
                    .Delete(id);
            }
            finally
            {
                serializeTasks.Release();
            }
        }

        /// <summary>
        /// Single-document read at id 1; null until notification center settings are first saved.
        /// </summary>
        public async Task<NotificationCenterSettings> LoadNotificationCenterSettings()
        {
            await serializeTasks.WaitAsync();
            NotificationCenterSettings settings = null;
            try
            {
                BsonDocument document =
                    dbAsyncInstance.GetCollection("NotificationCenterSettings").FindById(1);
                if (document != null)
                {
                    settings = BsonMapper.Global.ToObject<NotificationCenterSettings>(document);
                }
            }
            finally
            {
                serializeTasks.Release();
            }

            return settings;
        }

        /// <summary>
        /// Overwrites the notification center settings at id 1.
        /// </summary>
        public async Task SaveNotificationCenterSettings(NotificationCenterSettings settings)
        {
            await serializeTasks.WaitAsync();
            try
            {
                BsonDocument document = BsonMapper.Global.ToDocument(settings);
                dbAsyncInstance.GetCollection("NotificationCenterSettings").Upsert(1, document);
            }
            finally
            {
                serializeTasks.Release();
            }
        }

        /// <summary>
        /// Returning from inside try still runs finally, so the list is fully built before the gate
        /// is released.
        /// </summary>
        public async Task<List<InAppNotification>> LoadNotifications()
        {
            await serializeTasks.WaitAsync();
            try
            {
                return dbAsyncInstance.GetCollection<InAppNotification>("InAppNotifications")
                    .FindAll()
                    .ToList();
            }
            finally
            {
                serializeTasks.Release();
            }
        }

        /// <summary>
        /// Upsert inserts a new notification or replaces the stored one with the same mapped id.
        /// </summary>
        public async Task SaveNotification(InAppNotification notification)
        {
            await serializeTasks.WaitAsync();
            try
            {
                dbAsyncInstance.GetCollection<InAppNotification>("InAppNotifications")
                    .Upsert(notification);
            }
            finally
            {
                serializeTasks.Release();
            }
        }

        /// <summary>
        /// Finds by MessageId instead of the primary key. FindOne returns the first match or null,
        /// so duplicates of a MessageId yield only one.
        /// </summary>
        public async Task<InAppNotification> GetNotification(string messageId)
        {
            await serializeTasks.WaitAsync();
            try
            {
                return dbAsyncInstance.GetCollection<InAppNotification>("InAppNotifications")
                    .FindOne(p => p.MessageId == messageId);
            }
            finally
            {
                serializeTasks.Release();
            }
        }

        /// <summary>
        /// Deletes by primary key, given as a string here, which must match the mapped id type of
        /// InAppNotification.
        /// </summary>
        public async Task DropNotification(string id)
        {
            await serializeTasks.WaitAsync();
            try
            {
                dbAsyncInstance.GetCollection<InAppNotification>("InAppNotifications")
                    .Delete(id);
            }
            finally
            {
                serializeTasks.Release();
            }
        }

        /// <summary>
        /// Inserts or replaces event metadata keyed by its mapped id, which DropInAppEventMetadata
        /// expects to be a Guid.
        /// </summary>
        public async Task SaveInAppEventMetadata(InAppEventMetadata metadata)
        {
            await serializeTasks.WaitAsync();
            try
            {
                dbAsyncInstance.GetCollection<InAppEventMetadata>("InAppEventMetadatas")
                    .Upsert(metadata);
            }
            finally
            {
                serializeTasks.Release();
            }
        }

        /// <summary>
        /// Returns all stored event metadata as a list built while the gate is held.
        /// </summary>
        public async Task<List<InAppEventMetadata>> LoadInAppEventMetadata()
        {
            await serializeTasks.WaitAsync();
            try
            {
                return dbAsyncInstance.GetCollection<InAppEventMetadata>("InAppEventMetadatas")
                    .FindAll()
                    .ToList();
            }
            finally
            {
                serializeTasks.Release();
            }
        }

        /// <summary>
        /// Deletes one metadata record by its Guid key; an id with no record leaves the collection
        /// unchanged.
        /// </summary>
        public async Task DropInAppEventMetadata(Guid id)
        {
            await serializeTasks.WaitAsync();
            try
            {
                dbAsyncInstance.GetCollection<InAppEventMetadata>("InAppEventMetadatas")
                    .Delete(id);
            }
            finally
            {
                serializeTasks.Release();
            }
        }
    }
}
