/*
 * Stores the app's user-facing settings and records in a LiteDB database. These include user
 * settings, alternative ids, multi-hop pairs, feedback, survey answers, network profiles, in-app
 * notifications and their events, notification categories, custom locations and antivirus
 * settings. A static constructor registers custom BSON mappings on the process-wide
 * BsonMapper.Global once, and the reads and writes below rely on those mappings. Every Save, Get,
 * Find, Add and Delete method wraps one collection operation in SafelyExecuteDbOperationAsync from
 * the base class. Single-record collections are upserted and read under the fixed id 1. Getters
 * for those records return a fresh default when nothing is stored, while lookups of one keyed
 * record return null.
 */
using LiteDB;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using NLog;
using Calvelix.Domain.AlternativeId.Storage;
using Calvelix.Domain.Antivirus;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.CustomLocation;
using Calvelix.Domain.Dialogs;
using Calvelix.Domain.Experiments.Models;
using Calvelix.Domain.Feedback;
using Calvelix.Domain.Features.DynamicOnboarding;
using Calvelix.Domain.Features.DynamicOnboarding.Antivirus;
using Calvelix.Domain.Features.FeaturesAvailability;
using Calvelix.Domain.Features.SplitTunneling;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Network;
using Calvelix.Domain.NotificationCenter;
using Calvelix.Domain.NotificationCenter.EventMetadata;
using Calvelix.Domain.NotificationCenter.Models;
using Calvelix.Domain.NotificationCenter.Settings;
using Calvelix.Domain.Referral;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Locations;
using Calvelix.Domain.Settings.Notifications;
using Calvelix.Domain.Survey;
using Calvelix.Domain.VPN;
using Calvelix.Infrastructure.Storage;
using Calvelix.Utilities.Windows.Analytics;
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Linq.Expressions;
using System.Threading.Tasks;
using JsonConvert = Newtonsoft.Json.JsonConvert;
using JsonSerializer = LiteDB.JsonSerializer;

namespace Calvelix.Infrastructure.Settings
{
    /// <summary>
    /// Implements four storage interfaces over one ILiteDatabase handle and disposes that handle in
    /// Dispose, so any other holder of the same handle sees it disposed as well.
    /// </summary>
    public class LiteDbUserSettingsStorage : LiteDbStorageBase, IAlternativeIdStorage, IUserSettingsStorage, INotificationCenterStorage, ICustomLocationStorage, IDisposable
    {
        /// <summary>
        /// Collection holding the single AlternativeIdData record, always written and read under
        /// ConstantIdForDb.
        /// </summary>
        private const string AlternativeIdDataCollection = "AlternativeIdData";
        /// <summary>
        /// Single-record collections upsert under this key, so a second Save replaces the stored
        /// document instead of adding another one.
        /// </summary>
        private const int ConstantIdForDb = 1; // Since we always have only one instance

        /// <summary>
        /// Collection names are the on-disk identifiers: renaming a constant points every getter at
        /// an empty collection and leaves the data in the old one unread.
        /// </summary>
        private const string UserSettingsCollection = "UserSettings";
        private const string MultiHopLocationDataCollection = "MultiHopLocationData";
        private const string FeatureFeedbackCollection = "FeatureFeedbacks";
        private const string UnremovableThreatCollection = "UnremovableThreat";
        private const string OnboardingSettingsCollection = "OnboardingSettings";
        private const string DialogSettingsCollection = "DialogSettings";
        private const string NetworkProfileCollection = "NetworkProfiles";
        private const string InAppNotificationsCollection = "InAppNotifications";
        private const string NotificationCenterSettingsCollection = "NotificationCenterSettings";
        private const string InAppNotificationsEventsCollection = "InAppNotificationsEvents";
        private const string SurveyAnswersCollection = "SurveyAnswers";

        private const string CustomLocationsCollection = "CustomLocations";
        private const string AntivirusSettingsCollection = "AntivirusSettings";
        private const string AntivirusStartupSettingsCollection = "AntivirusStartupSettings";
        /// <summary>
        /// Built with nameof, so the collection is literally named
        /// "NotificationCategoriesCollection", and renaming the constant renames the collection on
        /// disk too.
        /// </summary>
        private const string NotificationCategoriesCollection = nameof(NotificationCategoriesCollection);
        /// <summary>
        /// Used only by Dispose to record a failure while closing the database.
        /// </summary>
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Handle passed in by the constructor; every data method and Dispose act through it.
        /// </summary>
        private readonly ILiteDatabase _db;

        /// <summary>
        /// Maps the data through the global mapper and upserts it under id 1, replacing any earlier
        /// record.
        /// </summary>
        public async Task Save(AlternativeIdData data)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                var doc = BsonMapper.Global.ToDocument(data);
                _db.GetCollection(AlternativeIdDataCollection).Upsert(ConstantIdForDb, doc);
            });
        }

        public async Task<AlternativeIdData> GetAlternativeIdData()
        {
            // Starts from a default instance, so an empty collection still yields an object; the
            // final ?? also covers a null result from the mapper.
            AlternativeIdData data = new AlternativeIdData();
            await SafelyExecuteDbOperationAsync(() =>
            {
                var doc = _db.GetCollection(AlternativeIdDataCollection).FindById(ConstantIdForDb);
                if (null != doc)
                {
                    data = BsonMapper.Global.ToObject<AlternativeIdData>(doc);
                }
            });
            return data ?? new AlternativeIdData();
        }

        /// <summary>
        /// Runs once per process before the first use of this class and configures
        /// BsonMapper.Global, which every LiteDB caller in the process shares. The mappings must
        /// exist before any storage call maps one of these types. The two local functions at the
        /// end supply the Location serializer and deserializer.
        /// </summary>
        static LiteDbUserSettingsStorage()
        {
            BsonMapper mapper = BsonMapper.Global;

            // AntivirusLicense is built through its constructor: LicenseId is read as a BSON Int32
            // and cast to uint, and LicensePath is read as a string.
            mapper.Entity<AntivirusLicense>()
                .Field(x => x.LicenseId, nameof(AntivirusLicense.LicenseId))
                .Field(x => x.LicensePath, nameof(AntivirusLicense.LicensePath))
                .Ctor(doc => new AntivirusLicense((uint)doc[nameof(AntivirusLicense.LicenseId)].AsInt32, doc[nameof(AntivirusLicense.LicensePath)]));

            // Config is a Newtonsoft JObject, bridged through JSON text: JsonConvert writes it out
            // and LiteDB's JsonSerializer parses that text into a BSON document. A null Config is
            // stored as a null field beside the name and variant.
            mapper.RegisterType(experiment => {
                var experimentConfig = experiment.Config == null ? null : JsonSerializer.Deserialize(JsonConvert.SerializeObject(experiment.Config));
                return new BsonDocument(new Dictionary<string, BsonValue>() {
                    { nameof(Experiment.ExperimentName), experiment.ExperimentName },
                    { nameof(Experiment.Variant), experiment.Variant },
                    { nameof(Experiment.Config), experimentConfig?.AsDocument }
                });
            }, doc => {
                // The read runs the bridge in reverse: LiteDB writes the config document as JSON
                // text and JObject.Parse rebuilds it. A null or non-document Config value gives a
                // null JObject.
                var configDoc = doc["Config"].AsDocument;
                JObject config = configDoc == null || configDoc.IsNull ? null : JObject.Parse(JsonSerializer.Serialize(configDoc));
                return new Experiment {
                    Config = config,
                    Variant = doc["Variant"],
                    ExperimentName = doc[nameof(Experiment.ExperimentName)]
                };
            });

            // ManualLocation is rebuilt through its constructor. A null Port stays null, a null
            // Index becomes 0, and Protocol is stored as text and turned back into VpnProtocol
            // with Enum.Parse.
            mapper.Entity<ManualLocation>()
                .Field(x => x.Username, nameof(ManualLocation.Username))
                .Field(x => x.Password, nameof(ManualLocation.Password))
                .Field(x => x.Host, nameof(ManualLocation.Host))
                .Field(x => x.Port, nameof(ManualLocation.Port))
                .Field(x => x.Protocol, nameof(ManualLocation.Protocol))
                .Field(x => x.Index, nameof(ManualLocation.Index))
                .Ctor(doc => new ManualLocation(doc[nameof(ManualLocation.Username)], doc[nameof(ManualLocation.Password)],
                    doc[nameof(ManualLocation.Host)], doc[nameof(ManualLocation.Port)].IsNull ? null : doc[nameof(ManualLocation.Port)].AsInt32,
                    (VpnProtocol)Enum.Parse(typeof(VpnProtocol), doc[nameof(ManualLocation.Protocol)]),
                    doc[nameof(ManualLocation.Index)].IsNull ? 0 : doc[nameof(ManualLocation.Index)].AsInt32));

            // Fields are stored under their property names, and no Ctor is set, so the mapper
            // creates ReferralInfo itself and fills the fields.
            mapper.Entity<ReferralInfo>()
                .Field(x => x.Bonus, nameof(ReferralInfo.Bonus))
                .Field(x => x.Pending, nameof(ReferralInfo.Pending))
                .Field(x => x.Awarded, nameof(ReferralInfo.Awarded))
                .Field(x => x.Tier, nameof(ReferralInfo.Tier))
                .Field(x => x.Link, nameof(ReferralInfo.Link));

            // The four visibility flags are stored under their own property names.
            mapper.Entity<TrayPopUpSettings>()
                .Field(x => x.IsStartWithWindowsVisible, nameof(TrayPopUpSettings.IsStartWithWindowsVisible))
                .Field(x => x.IsCleanWebVisible, nameof(TrayPopUpSettings.IsCleanWebVisible))
                .Field(x => x.IsKillSwitchVisible, nameof(TrayPopUpSettings.IsKillSwitchVisible))
                .Field(x => x.IsAutoConnectVisible, nameof(TrayPopUpSettings.IsAutoConnectVisible));

            // The user Id is stored under the key "UserId", and the constructor reads it back from
            // that key. AvailableFeatures is read from its BSON array as a sequence of strings.
            mapper.Entity<User>()
                .Field(x => x.Id, "UserId")
                .Field(x => x.Email, nameof(User.Email))
                .Field(x => x.ServiceUsername, nameof(User.ServiceUsername))
                .Field(x => x.ServicePassword, nameof(User.ServicePassword))
                .Field(x => x.ExternalId, nameof(User.ExternalId))
                .Field(x => x.AvailableFeatures, nameof(User.AvailableFeatures))
                .Ctor(doc => new User(doc["UserId"],
                    doc[nameof(User.Email)],
                    doc[nameof(User.ServiceUsername)],
                    doc[nameof(User.ServicePassword)],
                    doc[nameof(User.ExternalId)],
                    doc[nameof(User.AvailableFeatures)]?.AsArray?.Select(x => x.AsString)));

            // UserApplication is rebuilt through its constructor from name, path and selection
            // flag.
            mapper.Entity<UserApplication>()
                .Field(x => x.ApplicationName, nameof(UserApplication.ApplicationName))
                .Field(x => x.ApplicationPath, nameof(UserApplication.ApplicationPath))
                .Field(x => x.IsSelected, nameof(UserApplication.IsSelected))
                .Ctor(doc => new UserApplication(doc[nameof(UserApplication.ApplicationName)],
                    doc[nameof(UserApplication.ApplicationPath)],
                    doc[nameof(UserApplication.IsSelected)]));

            // Coordinates are stored as two plain fields named X and Y.
            mapper.Entity<Coordinates>()
                .Field(x => x.X, "X")
                .Field(x => x.Y, "Y");

            // MultiHopLocation is written field by field, with OptimalType as an int. A null
            // ConnectionIps list is written as an empty array, so a later read yields an empty
            // list.
            mapper.RegisterType(location => new BsonDocument(new Dictionary<string, BsonValue>() {
                { nameof(MultiHopLocation.Name), location.Name },
                { nameof(MultiHopLocation.ConnectionName), location.ConnectionName },
                { nameof(MultiHopLocation.Code), location.Code },
                { nameof(MultiHopLocation.Country), location.Country },
                { nameof(MultiHopLocation.IsOptimal), location.IsOptimal },
                { nameof(MultiHopLocation.IsCountryUnique), location.IsCountryUnique },
                { nameof(MultiHopLocation.OptimalType), (int) location.OptimalType },
                { nameof(MultiHopLocation.OptimalCode), location.OptimalCode },
                { nameof(MultiHopLocation.ConnectionIps), location.ConnectionIps != null ? new BsonArray(location.ConnectionIps.Select(x => new BsonValue(x))) : new BsonArray() },
                { nameof(MultiHopLocation.Id), location.Id },
                { nameof(MultiHopLocation.WireguardPublicKey), location.WireguardPublicKey }
            }), bson => {
                // Absent fields get defaults on read: IsOptimal and IsCountryUnique become false,
                // OptimalType 0, OptimalCode an empty string and ConnectionIps an empty list. A
                // record without an Id gets a new Guid on every read, so its id changes between
                // reads until it is saved again.
                var doc = bson.AsDocument;
                var connectionIps = doc[nameof(MultiHopLocation.ConnectionIps)]?.AsArray?.Select(x => x?.AsString).ToList() ?? new List<string>();
                var isOptimal = doc[nameof(MultiHopLocation.IsOptimal)] is { IsNull: false } isOptimalBson && isOptimalBson.AsBoolean;
                var optimalType = (OptimalLocationType)(doc[nameof(MultiHopLocation.OptimalType)] is { IsNull: false, AsInt32: var optimalTypeInt } ? optimalTypeInt : 0);
                var id = doc[nameof(MultiHopLocation.Id)] is { IsNull: false, AsGuid: var idValue } ? idValue : Guid.NewGuid();
                var wireguardPublicKey = doc[nameof(MultiHopLocation.WireguardPublicKey)]?.AsString;
                var isCountryUnique = doc[nameof(MultiHopLocation.IsCountryUnique)] is { IsNull: false } isCountryUniqueBson && isCountryUniqueBson.AsBoolean;
                return new MultiHopLocation(id, doc[nameof(MultiHopLocation.Name)], doc[nameof(MultiHopLocation.Code)], doc[nameof(MultiHopLocation.Country)],
                    doc[nameof(MultiHopLocation.ConnectionName)], isCountryUnique, connectionIps, isOptimal, optimalType, doc[nameof(MultiHopLocation.OptimalCode)]?.AsString ?? string.Empty, wireguardPublicKey);
            });

            // AllowContact reads as false when null, while Satisfaction and PostponedUntil stay
            // null. A null Rejected is derived from Satisfaction: Satisfaction 4 with no Rejected
            // gives false, and neither field gives true.
            mapper.Entity<FeedbackEntry>()
                .Field(x => x.FeedbackId, nameof(FeedbackEntry.FeedbackId))
                .Field(x => x.QuestionSlug, nameof(FeedbackEntry.QuestionSlug))
                .Field(x => x.Delay, nameof(FeedbackEntry.Delay))
                .Field(x => x.ElapsedSeconds, nameof(FeedbackEntry.ElapsedSeconds))
                .Field(x => x.Answered, nameof(FeedbackEntry.Answered))
                .Field(x => x.Rejected, nameof(FeedbackEntry.Rejected))
                .Field(x => x.Satisfaction, nameof(FeedbackEntry.Satisfaction))
                .Field(x => x.Answer, nameof(FeedbackEntry.Answer))
                .Field(x => x.AllowContact, nameof(FeedbackEntry.AllowContact))
                .Field(x => x.PostponedUntil, nameof(FeedbackEntry.PostponedUntil))
                .Ctor(doc => new FeedbackEntry(
                    doc[nameof(FeedbackEntry.FeedbackId)],
                    doc[nameof(FeedbackEntry.QuestionSlug)],
                    doc[nameof(FeedbackEntry.Delay)],
                    doc[nameof(FeedbackEntry.ElapsedSeconds)],
                    doc[nameof(FeedbackEntry.Answered)],
                    doc[nameof(FeedbackEntry.AllowContact)] is { IsNull: false } allowContactBson && allowContactBson.AsBoolean,
                    doc[nameof(FeedbackEntry.Satisfaction)] is { IsNull: false, AsInt32: var satisfaction } ? satisfaction : null,
                    doc[nameof(FeedbackEntry.Answer)],
                    doc[nameof(FeedbackEntry.Rejected)].IsNull ? doc[nameof(FeedbackEntry.Satisfaction)].IsNull : doc[nameof(FeedbackEntry.Rejected)].AsBoolean,
                    doc[nameof(FeedbackEntry.PostponedUntil)] is { IsNull: false, AsDateTime: var postponeDateTime } ? postponeDateTime : null
                    ));

            // Name is the _id with autoId off, so each feature name holds one record and
            // GetFeatureFeedback finds it by name. ToUniversalTime gives the entry a UTC time
            // whatever kind the stored date is read as.
            mapper.Entity<FeatureFeedbackEntry>().Id(x => x.Name, false)
                .Field(x => x.LastTimeNotified, nameof(FeatureFeedbackEntry.LastTimeNotified))
                .Ctor(doc => new FeatureFeedbackEntry(doc["_id"], doc[nameof(FeatureFeedbackEntry.LastTimeNotified)].AsDateTime.ToUniversalTime()));

            // Keyed by the threat name in the same way, with LastTimeReported converted to UTC on
            // read.
            mapper.Entity<UnremovableThreat>().Id(x => x.Name, false)
                .Field(x => x.LastTimeReported, nameof(UnremovableThreat.LastTimeReported))
                .Ctor(doc => new UnremovableThreat(doc["_id"], doc[nameof(UnremovableThreat.LastTimeReported)].AsDateTime.ToUniversalTime()));

            // FavoriteLocationMetadata is written as a document holding LocationGuid and IsCity.
            mapper.RegisterType(favoriteLocation => new BsonDocument(new Dictionary<string, BsonValue>() {
                { nameof(FavoriteLocationMetadata.LocationGuid), favoriteLocation.LocationGuid },
                { nameof(FavoriteLocationMetadata.IsCity), favoriteLocation.IsCity }
            }), bson => {
                // Two stored shapes are accepted: a document with both fields, or a bare Guid
                // value, which is read with IsCity set to false.
                var fav = bson.AsDocument;
                if (fav is not null)
                {
                    return new FavoriteLocationMetadata(fav[nameof(FavoriteLocationMetadata.LocationGuid)], fav[nameof(FavoriteLocationMetadata.IsCity)]);
                }
                else
                {
                    return new FavoriteLocationMetadata(bson.AsGuid, false);
                }
            });

            // Location uses the local functions below, which pick the concrete subtype on read.
            mapper.RegisterType(SerializeLocation, DeserializeLocation);

            // IsSelected is neither written nor read, so it holds its default after every load.
            mapper.Entity<ThreatModel>()
                .Ignore(x => x.IsSelected);

            // RegisterDynamicOnboardingEntities later adds AreOnboardingSurveyQuestionsShown to
            // this same entity builder, so both fields end up mapped.
            mapper.Entity<OnboardingSettings>()
                .Field(x => x.IsWebcamProtectionOnboardingCompleted, nameof(OnboardingSettings.IsWebcamProtectionOnboardingCompleted));

            // The three detection flags are stored under their property names.
            mapper.Entity<MaliciousNetworkDetectionSettings>()
                .Field(x => x.IsUserChangedInvisibleToLan, nameof(MaliciousNetworkDetectionSettings.IsUserChangedInvisibleToLan))
                .Field(x => x.IsInvisibleToLanToggleVisible, nameof(MaliciousNetworkDetectionSettings.IsInvisibleToLanToggleVisible))
                .Field(x => x.IsMaliciousLocalNetworkDetectionEnabled, nameof(MaliciousNetworkDetectionSettings.IsMaliciousLocalNetworkDetectionEnabled));

            // MessageId is the _id, so SaveInAppNotification replaces a notification with the same
            // MessageId and DeleteInAppNotification removes by it. Both dates are converted to UTC
            // on read, and FeatureFilters goes through ResolveInAppFilters.
            mapper.Entity<InAppNotification>()
                .Id(x => x.MessageId, false)
                .Field(x => x.Title, nameof(InAppNotification.Title))
                .Field(x => x.Subtitle, nameof(InAppNotification.Subtitle))
                .Field(x => x.CreationDate, nameof(InAppNotification.CreationDate))
                .Field(x => x.ExpirationDate, nameof(InAppNotification.ExpirationDate))
                .Field(x => x.HtmlContent, nameof(InAppNotification.HtmlContent))
                .Field(x => x.FeatureFilters, nameof(InAppNotification.FeatureFilters))
                .Field(x => x.IsRead, nameof(InAppNotification.IsRead))
                .Ctor(doc => new InAppNotification(
                    doc["_id"],
                    doc[nameof(InAppNotification.Title)],
                    doc[nameof(InAppNotification.Subtitle)],
                    doc[nameof(InAppNotification.CreationDate)].AsDateTime.ToUniversalTime(),
                    doc[nameof(InAppNotification.ExpirationDate)].AsDateTime.ToUniversalTime(),
                    doc[nameof(InAppNotification.HtmlContent)],
                    ResolveInAppFilters(doc[nameof(InAppNotification.FeatureFilters)].AsDocument),
                    doc[nameof(InAppNotification.IsRead)]));

            // EventType is parsed by name, and an unparsable value falls back to Delivery.
            // CreationDate is stored and read as a 64-bit integer, not as a BSON date.
            mapper.Entity<InAppEventMetadata>()
                .Id(x => x.Id, false)
                .Field(x => x.EventType, nameof(InAppEventMetadata.EventType))
                .Field(x => x.MessageId, nameof(InAppEventMetadata.MessageId))
                .Field(x => x.CreationDate, nameof(InAppEventMetadata.CreationDate))
                .Field(x => x.ClickedUrl, nameof(InAppEventMetadata.ClickedUrl))
                .Ctor(doc => new InAppEventMetadata(
                    doc["_id"],
                    ParseEnum(doc[nameof(InAppEventMetadata.EventType)], InAppEventType.Delivery),
                    doc[nameof(InAppEventMetadata.MessageId)],
                    doc[nameof(InAppEventMetadata.CreationDate)].AsInt64,
                    doc[nameof(InAppEventMetadata.ClickedUrl)]));

            // Id is the _id, which the get and delete methods for custom locations look up. A null
            // NameIndex reads as 0.
            mapper.Entity<CustomLocationMetadata>()
                .Id(x => x.Id, false)
                .Field(x => x.Name, nameof(CustomLocationMetadata.Name))
                .Field(x => x.NameIndex, nameof(CustomLocationMetadata.NameIndex))
                .Field(x => x.Address, nameof(CustomLocationMetadata.Address))
                .Field(x => x.PrivateKey, nameof(CustomLocationMetadata.PrivateKey))
                .Field(x => x.Dns, nameof(CustomLocationMetadata.Dns))
                .Field(x => x.PublicKey, nameof(CustomLocationMetadata.PublicKey))
                .Field(x => x.AllowedIps, nameof(CustomLocationMetadata.AllowedIps))
                .Field(x => x.Endpoint, nameof(CustomLocationMetadata.Endpoint))
                .Field(x => x.ServerAddress, nameof(CustomLocationMetadata.ServerAddress))
                .Ctor(doc => new CustomLocationMetadata(
                    doc["_id"],
                    doc[nameof(CustomLocationMetadata.Name)],
                    doc[nameof(CustomLocationMetadata.NameIndex)]?.AsInt32 ?? 0,
                    doc[nameof(CustomLocationMetadata.Address)],
                    doc[nameof(CustomLocationMetadata.PrivateKey)],
                    doc[nameof(CustomLocationMetadata.Dns)],
                    doc[nameof(CustomLocationMetadata.PublicKey)],
                    doc[nameof(CustomLocationMetadata.AllowedIps)],
                    doc[nameof(CustomLocationMetadata.Endpoint)],
                    doc[nameof(CustomLocationMetadata.ServerAddress)]));

            // These helpers register further mappings on the same mapper during this one-time
            // setup, so their types are mapped before the first storage call.
            RegisterSurveyEntity(mapper);
            RegisterDynamicOnboardingEntities(mapper);
            RegisterAntivirusSettings(mapper);
            RegisterAntivirusStartupSettings(mapper);
            RegisterNotificationSettings(mapper);

            // Writes enums as ints and null lists as empty arrays. A DedicatedIpId without a value
            // is written as a null field.
            BsonValue SerializeLocation(Location location)
            {
                var doc = new BsonDocument(new Dictionary<string, BsonValue>() {
                    { nameof(Location.Name), location.Name },
                    { nameof(Location.ConnectionName), location.ConnectionName },
                    { nameof(Location.Code), location.Code },
                    { nameof(Location.Country), location.Country },
                    { nameof(Location.Region), location.Region },
                    { nameof(Location.Load), location.Load },
                    { nameof(Location.IsCountryUnique), location.IsCountryUnique },
                    { nameof(Location.IsOptimal), location.IsOptimal },
                    { nameof(Location.ConnectionIps), location.ConnectionIps != null ? new BsonArray(location.ConnectionIps.Select(x => new BsonValue(x))) : new BsonArray() },
                    { nameof(Location.Tags), location.Tags != null ? new BsonArray(location.Tags.Select(x => new BsonValue(x))) : new BsonArray() },
                    { nameof(Location.IsStatic), location.IsStatic },
                    { nameof(Location.OptimalType), (int) location.OptimalType },
                    { nameof(Location.Type), (int) location.Type },
                    { nameof(Location.IsFavorite), location.IsFavorite },
                    { nameof(Location.Id), location.Id },
                    { nameof(Location.WireguardPublicKey), location.WireguardPublicKey },
                    { nameof(Location.ExitLocationId), location.ExitLocationId },
                    { nameof(Location.DedicatedIpId), location.DedicatedIpId.HasValue ? (BsonValue)location.DedicatedIpId.Value : null }
                });

                // TransitLocation is added only when present, using the MultiHopLocation mapping
                // above. DeserializeLocation uses its presence to decide on a DoubleLocation.
                if (location.TransitLocation.HasValue)
                {
                    doc.Add(nameof(Location.TransitLocation), mapper.Serialize(location.TransitLocation.Value));
                }

                return doc;
            }

            // Rebuilds one of three types from the same document shape. It returns an
            // OptimalLocation when IsOptimal is true, otherwise a DoubleLocation when a
            // TransitLocation document exists, otherwise a plain Location. IsOptimal is checked
            // first, so a document with both comes back as an OptimalLocation.
            Location DeserializeLocation(BsonValue bson)
            {
                var doc = bson.AsDocument;
                bool isOptimal = doc[nameof(Location.IsOptimal)];
                string name = doc[nameof(Location.Name)];
                string connectionName = doc[nameof(Location.ConnectionName)];
                string code = doc[nameof(Location.Code)];
                string country = doc[nameof(Location.Country)];
                // A null Region becomes an empty string, and Load falls back to 0.
                string region = doc[nameof(Location.Region)] ?? string.Empty;
                int load = doc[nameof(Location.Load)]?.AsInt32 ?? 0;
                bool isCountryUnique = doc[nameof(Location.IsCountryUnique)];
                // Null ConnectionIps or Tags arrays give empty lists, never null.
                var connectionIps = doc[nameof(Location.ConnectionIps)]?.AsArray?.Select(x => x?.AsString).ToList() ?? new List<string>();
                var tags = doc[nameof(Location.Tags)]?.AsArray?.Select(x => x?.AsString).ToList() ?? new List<string>();
                // Null OptimalType or Type fields become enum value 0.
                var optimalType = (OptimalLocationType)(doc[nameof(Location.OptimalType)].IsNull ? 0 : doc[nameof(Location.OptimalType)].AsInt32);
                var type = (LocationType)(doc[nameof(Location.Type)].IsNull ? 0 : doc[nameof(Location.Type)].AsInt32);
                // transitDoc is null when the field is null or holds something other than a
                // document, and the location then is not a DoubleLocation.
                var transitDoc = doc[nameof(Location.TransitLocation)].AsDocument;
                MultiHopLocation transitLocation = transitDoc == null ? null : mapper.Deserialize<MultiHopLocation>(transitDoc);
                // Null IsStatic and IsFavorite fields read as false.
                var isStatic = !doc[nameof(Location.IsStatic)].IsNull && doc[nameof(Location.IsStatic)].AsBoolean;
                var isFavorite = !doc[nameof(Location.IsFavorite)].IsNull && doc[nameof(Location.IsFavorite)].AsBoolean;
                var id = doc[nameof(Location.Id)].AsGuid;
                var wireguardPublicKey = doc[nameof(Location.WireguardPublicKey)].AsString;
                // Stays null when the stored field is null, matching what SerializeLocation writes
                // for a missing value.
                int? dedicatedIpId = doc[nameof(Location.DedicatedIpId)].IsNull ? null : doc[nameof(Location.DedicatedIpId)].AsInt32;

                // A static record whose Type is still the default is promoted: IsStatic true with
                // Type 0 gives LocationType.Static, while IsStatic true with a nonzero Type keeps
                // that Type.
                if (isStatic && type == default)
                {
                    type = LocationType.Static;
                }

                if (isOptimal)
                {
                    // The optimal branch passes tags, type and optimalType but not isFavorite or
                    // dedicatedIpId.
                    return new OptimalLocation(id, name, connectionName, connectionIps, code, country, region, load, isCountryUnique, false, tags, type, optimalType, wireguardPublicKey, "");
                }

                if (transitLocation != null)
                {
                    // A null ExitLocationId becomes Guid.Empty before the DoubleLocation is built
                    // around the transit location.
                    var exitLocationId = doc[nameof(Location.ExitLocationId)] is { IsNull: false, AsGuid: var exitLocationIdValue } ? exitLocationIdValue : Guid.Empty;
                    return new DoubleLocation(id, name, connectionName, connectionIps, code, country, isCountryUnique, region, load, transitLocation, wireguardPublicKey, exitLocationId, false, isFavorite, "");
                }

                // The plain Location is the only branch given isStatic and dedicatedIpId. The
                // stored ExitLocationId is not read here.
                return new Location(id, name, connectionName, connectionIps, code, country, region, load, isCountryUnique, tags, type, isStatic, wireguardPublicKey, Guid.Empty, false, isFavorite, "", 0L, dedicatedIpId);
            }
        }

        /// <summary>
        /// The file name and analytics logger go to the base class, which supplies
        /// SafelyExecuteDbOperationAsync. The database handle is kept here for every operation.
        /// </summary>
        public LiteDbUserSettingsStorage(string dbFileFullName, ILiteDatabase database, IAnalyticsLogger analyticsLogger)
            : base(dbFileFullName, analyticsLogger)
        {
            _db = database;
        }

        public async Task<List<CustomLocationMetadata>> GetCustomLocations()
        {
            // locations starts null, so if the lambda does not assign it the method returns an
            // empty list instead of null.
            List<CustomLocationMetadata> locations = null;
            await SafelyExecuteDbOperationAsync(() =>
            {
                locations = _db.GetCollection<CustomLocationMetadata>(CustomLocationsCollection).FindAll().ToList();
            });
            return locations ?? new List<CustomLocationMetadata>();
        }

        /// <summary>
        /// Looks up by the mapped _id and returns null when no custom location has that id.
        /// </summary>
        public async Task<CustomLocationMetadata> GetCustomLocation(Guid id)
        {
            CustomLocationMetadata data = null;
            await SafelyExecuteDbOperationAsync(() =>
            {
                data = _db.GetCollection<CustomLocationMetadata>(CustomLocationsCollection).FindById(id);
            });
            return data;
        }

        /// <summary>
        /// Removes by _id. LiteDB's Delete returns false for an unknown id, and the result is not
        /// used.
        /// </summary>
        public async Task DeleteCustomLocation(Guid id)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                _db.GetCollection<CustomLocationMetadata>(CustomLocationsCollection).Delete(id);
            });
        }

        /// <summary>
        /// Upserts by the Id mapped as _id, so saving an existing id overwrites that location.
        /// </summary>
        public async Task SaveCustomLocation(CustomLocationMetadata locationMetadata)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                _db.GetCollection<CustomLocationMetadata>(CustomLocationsCollection).Upsert(locationMetadata);
            });
        }

        /// <summary>
        /// Disposing the storage closes the handle it was given. An exception from that call is
        /// logged and not rethrown.
        /// </summary>
        public void Dispose()
        {
            try
            {
                _db.Dispose();
            }
            catch (Exception exception)
            {
                _logger.Error(exception, "Failed to dispose DB");
            }
        }

        /// <summary>
        /// Stored as the single record under id 1, which GetNotificationCenterSettings reads back.
        /// </summary>
        public async Task SaveNotificationCenterSettings(NotificationCenterSettings settings)
        {
            await SafelyExecuteDbOperationAsync(() => {
                var doc = BsonMapper.Global.ToDocument(settings);
                _db.GetCollection(NotificationCenterSettingsCollection).Upsert(ConstantIdForDb, doc);
            });

        }

        /// <summary>
        /// Upsert keyed by MessageId, so a repeated save of the same message replaces it and keeps
        /// the list free of duplicates.
        /// </summary>
        public async Task SaveInAppNotification(InAppNotification notification)
        {
            await SafelyExecuteDbOperationAsync(() => {
                _db.GetCollection<InAppNotification>(InAppNotificationsCollection).Upsert(notification);
            });
        }

        /// <summary>
        /// Events are keyed by their own Id, so each event is one record that DeleteInAppEvent
        /// removes by that Guid.
        /// </summary>
        public async Task SaveInAppEvent(InAppEventMetadata eventMetadata)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                _db.GetCollection<InAppEventMetadata>(InAppNotificationsEventsCollection).Upsert(eventMetadata);
            });
        }

        public async Task<List<InAppNotification>> GetInAppNotifications()
        {
            // Starts null so that an unassigned result falls back to an empty list.
            List<InAppNotification> notificationList = null;
            await SafelyExecuteDbOperationAsync(() => {
                notificationList = _db.GetCollection<InAppNotification>(InAppNotificationsCollection).FindAll().ToList();
            });
            return notificationList ?? new List<InAppNotification>();
        }

        /// <summary>
        /// MessageId is mapped as the _id, so this matches at most one notification. It returns
        /// null when none matches.
        /// </summary>
        public async Task<InAppNotification> GetInAppNotification(string messageId)
        {
            InAppNotification notification = null;
            await SafelyExecuteDbOperationAsync(() => {
                notification = _db.GetCollection<InAppNotification>(InAppNotificationsCollection).FindOne(n => n.MessageId == messageId);
            });
            return notification;
        }

        /// <summary>
        /// id is the MessageId, which is the _id of the stored notification.
        /// </summary>
        public async Task DeleteInAppNotification(string id)
        {
            await SafelyExecuteDbOperationAsync(() => {
                _db.GetCollection<InAppNotification>(InAppNotificationsCollection).Delete(id);
            });
        }

        /// <summary>
        /// Returns a default NotificationCenterSettings when no record exists under id 1.
        /// </summary>
        public async Task<NotificationCenterSettings> GetNotificationCenterSettings()
        {
            NotificationCenterSettings settings = null;
            await SafelyExecuteDbOperationAsync(() => {
                var doc = _db.GetCollection(NotificationCenterSettingsCollection).FindById(ConstantIdForDb);
                if (doc != null)
                {
                    settings = BsonMapper.Global.ToObject<NotificationCenterSettings>(doc);
                }
            });

            return settings ?? new NotificationCenterSettings();
        }

        public async Task<List<InAppEventMetadata>> GetInAppEvents()
        {
            // Starts null so that an unassigned result falls back to an empty list.
            List<InAppEventMetadata> eventsList = null;
            await SafelyExecuteDbOperationAsync(() => {
                eventsList = _db.GetCollection<InAppEventMetadata>(InAppNotificationsEventsCollection).FindAll().ToList();
            });

            return eventsList ?? new List<InAppEventMetadata>();
        }

        public async Task DeleteInAppEvent(Guid id)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                _db.GetCollection<InAppEventMetadata>(InAppNotificationsEventsCollection).Delete(id);
            });
        }

        /// <summary>
        /// actionOnError is passed through to SafelyExecuteDbOperationAsync. This is the only
        /// method here that forwards such a callback. A missing record yields a default
        /// UserSettings.
        /// </summary>
        public async Task<UserSettings> GetUserSettings(Action actionOnError = null)
        {
            UserSettings result = null;
            await SafelyExecuteDbOperationAsync(() =>
            {
                var doc = _db.GetCollection(UserSettingsCollection).FindById(ConstantIdForDb);
                if (null != doc)
                {
                    result = BsonMapper.Global.ToObject<UserSettings>(doc);
                }
            }, actionOnError);
            return result ?? new UserSettings();
        }

        public async Task<List<MultiHopLocationData>> GetMultiHopLocationData()
        {
            // Starts null so that an unassigned result falls back to an empty list.
            List<MultiHopLocationData> data = null;
            await SafelyExecuteDbOperationAsync(() =>
            {
                data = _db.GetCollection<MultiHopLocationData>(MultiHopLocationDataCollection).FindAll().ToList();
            });

            return data ?? new List<MultiHopLocationData>();
        }

        /// <summary>
        /// A record must match all three values, entry id, exit id and entry type, and the type is
        /// compared as an int. Returns null when nothing matches.
        /// </summary>
        public async Task<MultiHopLocationData> FindMultiHopLocationData(OptimalLocationType entryLocationType, Guid entryLocationId, Guid exitLocationId)
        {
            MultiHopLocationData data = null;
            // The entry location id only takes part in the match for None (a chosen location). For every
            // other entry type the search uses Guid.Empty, whatever id was passed. Saved records
            // for non-custom entries must therefore hold Guid.Empty, or they are never found.
            entryLocationId = entryLocationType == OptimalLocationType.None ? entryLocationId : Guid.Empty;
            await SafelyExecuteDbOperationAsync(() =>
            {
                data = _db.GetCollection<MultiHopLocationData>(MultiHopLocationDataCollection).FindOne(d =>
                    d.EntryLocationId == entryLocationId && d.ExitLocationId == exitLocationId && (int)d.EntryLocationType == (int)entryLocationType);
            });
            return data;
        }

        /// <summary>
        /// Replaces the single user settings record under id 1.
        /// </summary>
        public async Task Save(UserSettings settings)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                var doc = BsonMapper.Global.ToDocument(settings);
                _db.GetCollection(UserSettingsCollection).Upsert(ConstantIdForDb, doc);
            });
        }

        /// <summary>
        /// Upsert without an explicit id uses the mapped _id, the feature name, so saving again for
        /// the same feature replaces its record.
        /// </summary>
        public async Task Save(FeatureFeedbackEntry featureFeedback)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                var doc = BsonMapper.Global.ToDocument(featureFeedback);
                _db.GetCollection(FeatureFeedbackCollection).Upsert(doc);
            });
        }

        /// <summary>
        /// The mapped _id is SurveyId, so one answer record exists per survey. The nested Answers
        /// dictionary is stored through the mapping in RegisterSurveyEntity.
        /// </summary>
        public async Task Save(SurveyAnswer surveyAnswer)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                var doc = BsonMapper.Global.ToDocument(surveyAnswer);
                _db.GetCollection(SurveyAnswersCollection).Upsert(doc);
            });
        }

        /// <summary>
        /// Replaces the single dialog settings record under id 1.
        /// </summary>
        public async Task Save(DialogSettings settings)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                var doc = BsonMapper.Global.ToDocument(settings);
                _db.GetCollection(DialogSettingsCollection).Upsert(ConstantIdForDb, doc);
            });
        }

        /// <summary>
        /// Upserted under the explicit profile.Id, which GetNetworkProfile uses as its lookup key.
        /// </summary>
        public async Task Save(NetworkProfile profile)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                var doc = BsonMapper.Global.ToDocument(profile);
                _db.GetCollection(NetworkProfileCollection).Upsert(profile.Id, doc);
            });
        }

        /// <summary>
        /// Keyed by the threat name through the mapped _id, so one record exists per threat.
        /// </summary>
        public async Task Save(UnremovableThreat unremovableThreat)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                var doc = BsonMapper.Global.ToDocument(unremovableThreat);
                _db.GetCollection(UnremovableThreatCollection).Upsert(doc);
            });
        }

        /// <summary>
        /// Replaces the single onboarding settings record under id 1.
        /// </summary>
        public async Task SaveOnboardingSettings(OnboardingSettings settings)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                var doc = BsonMapper.Global.ToDocument(settings);
                _db.GetCollection(OnboardingSettingsCollection).Upsert(ConstantIdForDb, doc);
            });
        }

        /// <summary>
        /// Upserts through the typed collection using the id the mapper finds on
        /// MultiHopLocationData. FindMultiHopLocationData later matches on entry id, exit id and
        /// entry type.
        /// </summary>
        public async Task SaveMultiHopLocationData(MultiHopLocationData data)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                _db.GetCollection<MultiHopLocationData>(MultiHopLocationDataCollection).Upsert(data);
            });
        }

        /// <summary>
        /// Written through a typed collection with explicit id 1. GetAntivirusSettings reads the
        /// same collection untyped and maps the document with the Ctor from
        /// RegisterAntivirusSettings.
        /// </summary>
        public async Task Save(AntivirusSettings settings)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                _db.GetCollection<AntivirusSettings>(AntivirusSettingsCollection).Upsert(ConstantIdForDb, settings);
            });
        }

        /// <summary>
        /// Written under id 1 in the same way, and read back through the Ctor from
        /// RegisterAntivirusStartupSettings.
        /// </summary>
        public async Task Save(AntivirusStartupSettings settings)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                _db.GetCollection<AntivirusStartupSettings>(AntivirusStartupSettingsCollection).Upsert(ConstantIdForDb, settings);
            });
        }

        /// <summary>
        /// Returns a new default instance when no record is stored, including after
        /// DeleteAntivirusStartupSettings.
        /// </summary>
        public async Task<AntivirusStartupSettings> GetAntivirusStartupSettings()
        {
            AntivirusStartupSettings settings = null;

            await SafelyExecuteDbOperationAsync(() =>
            {
                var doc = _db.GetCollection(AntivirusStartupSettingsCollection).FindById(ConstantIdForDb);
                if (doc != null)
                {
                    settings = BsonMapper.Global.ToObject<AntivirusStartupSettings>(doc);
                }
            });

            return settings ?? new AntivirusStartupSettings();
        }

        /// <summary>
        /// Removes every document in the collection, not just id 1, so the next read returns a
        /// default instance.
        /// </summary>
        public async Task DeleteAntivirusStartupSettings()
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                _db.GetCollection<AntivirusStartupSettings>(AntivirusStartupSettingsCollection).DeleteAll();
            });
        }

        /// <summary>
        /// Removes the multi-hop record with this Guid as its _id.
        /// </summary>
        public async Task DeleteMultiHopLocationData(Guid id)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                _db.GetCollection<MultiHopLocationData>(MultiHopLocationDataCollection).Delete(id);
            });
        }

        /// <summary>
        /// Returns null when no entry exists for the feature name.
        /// </summary>
        public async Task<FeatureFeedbackEntry> GetFeatureFeedback(string featureName)
        {
            FeatureFeedbackEntry featureFeedback = null;
            await SafelyExecuteDbOperationAsync(() =>
            {
                var doc = _db.GetCollection(FeatureFeedbackCollection).FindById(featureName);
                if (null != doc)
                {
                    featureFeedback = BsonMapper.Global.ToObject<FeatureFeedbackEntry>(doc);
                }
            });
            return featureFeedback;
        }

        /// <summary>
        /// Category ids are stored as the enum's name by RegisterNotificationSettings, so the
        /// lookup key is categoryType.ToString(). Returns null when absent.
        /// </summary>
        public async Task<NotificationCategory> GetNotificationCategory(NotificationCategoryType categoryType)
        {
            NotificationCategory notificationCategory = null;

            await SafelyExecuteDbOperationAsync(() =>
            {
                var doc = _db.GetCollection(NotificationCategoriesCollection).FindById(categoryType.ToString());
                if (doc != null)
                {
                    notificationCategory = BsonMapper.Global.ToObject<NotificationCategory>(doc);
                }
            });

            return notificationCategory;
        }

        public async Task<List<NotificationCategory>> GetNotificationCategories()
        {
            // Starts null so that an unassigned result falls back to an empty list.
            List<NotificationCategory> notificationCategories = null;

            await SafelyExecuteDbOperationAsync(() =>
            {
                notificationCategories = _db.GetCollection<NotificationCategory>(NotificationCategoriesCollection).FindAll().ToList();
            });

            return notificationCategories ?? new List<NotificationCategory>();
        }

        /// <summary>
        /// Type is the _id, so each category type has one record and a later save for the same type
        /// overwrites it.
        /// </summary>
        public async Task AddOrUpdateNotificationCategory(NotificationCategory notificationCategory)
        {
            await SafelyExecuteDbOperationAsync(() =>
            {
                _db.GetCollection<NotificationCategory>(NotificationCategoriesCollection).Upsert(notificationCategory);
            });
        }

        /// <summary>
        /// Returns a default OnboardingSettings when nothing is stored under id 1.
        /// </summary>
        public async Task<OnboardingSettings> GetOnboardingSettings()
        {
            OnboardingSettings settings = null;
            await SafelyExecuteDbOperationAsync(() =>
            {
                var doc = _db.GetCollection(OnboardingSettingsCollection).FindById(ConstantIdForDb);
                if (null != doc)
                {
                    settings = BsonMapper.Global.ToObject<OnboardingSettings>(doc);
                }
            });
            return settings ?? new OnboardingSettings();
        }

        /// <summary>
        /// Returns a default DialogSettings when nothing is stored under id 1.
        /// </summary>
        public async Task<DialogSettings> GetDialogSettings()
        {
            DialogSettings settings = null;
            await SafelyExecuteDbOperationAsync(() =>
            {
                var doc = _db.GetCollection(DialogSettingsCollection).FindById(ConstantIdForDb);
                if (null != doc)
                {
                    settings = BsonMapper.Global.ToObject<DialogSettings>(doc);
                }
            });
            return settings ?? new DialogSettings();
        }

        /// <summary>
        /// Unlike the single-record getters, returns null when no profile has this id.
        /// </summary>
        public async Task<NetworkProfile> GetNetworkProfile(string id)
        {
            NetworkProfile profile = null;
            await SafelyExecuteDbOperationAsync(() =>
            {
                var doc = _db.GetCollection(NetworkProfileCollection).FindById(id);
                if (null != doc)
                {
                    profile = BsonMapper.Global.ToObject<NetworkProfile>(doc);
                }
            });
            return profile;
        }

        /// <summary>
        /// Returns null when the threat name has no record.
        /// </summary>
        public async Task<UnremovableThreat> GetUnremovableThreat(string threatName)
        {
            UnremovableThreat unremovableThreat = null;
            await SafelyExecuteDbOperationAsync(() =>
            {
                var doc = _db.GetCollection(UnremovableThreatCollection).FindById(threatName);
                if (null != doc)
                {
                    unremovableThreat = BsonMapper.Global.ToObject<UnremovableThreat>(doc);
                }
            });
            return unremovableThreat;
        }

        /// <summary>
        /// Looks up by SurveyId as _id, returning null when absent.
        /// </summary>
        public async Task<SurveyAnswer> GetSurveyAnswer(Guid surveyId)
        {
            SurveyAnswer data = null;
            await SafelyExecuteDbOperationAsync(() =>
            {
                data = _db.GetCollection<SurveyAnswer>(SurveyAnswersCollection).FindById(surveyId);
            });
            return data;
        }

        /// <summary>
        /// Returns a default AntivirusSettings when no record exists under id 1.
        /// </summary>
        public async Task<AntivirusSettings> GetAntivirusSettings()
        {
            AntivirusSettings settings = null;
            await SafelyExecuteDbOperationAsync(() =>
            {
                var doc = _db.GetCollection(AntivirusSettingsCollection).FindById(ConstantIdForDb);
                if (doc != null)
                {
                    settings = BsonMapper.Global.ToObject<AntivirusSettings>(doc);
                }
            });

            return settings ?? new AntivirusSettings();
        }

        /// <summary>
        /// QuestionAnswer is written as three fields and read back through its constructor, with
        /// AnswerId as a Guid. BSON document keys are strings, so the Answers dictionary is read as
        /// Dictionary&lt;string, QuestionAnswer&gt;. Each key is then turned back into a Guid with
        /// new Guid(key).
        /// </summary>
        private static void RegisterSurveyEntity(BsonMapper mapper)
        {
            mapper.RegisterType(question => new BsonDocument(new Dictionary<string, BsonValue> {
                { nameof(QuestionAnswer.AnswerId), question.AnswerId },
                { nameof(QuestionAnswer.Answer), question.Answer },
                { nameof(QuestionAnswer.IsSubmitted), question.IsSubmitted }
            }), bson => new QuestionAnswer(bson[nameof(QuestionAnswer.AnswerId)].AsGuid,
                       bson[nameof(QuestionAnswer.Answer)],
                       bson[nameof(QuestionAnswer.IsSubmitted)]));

            mapper.Entity<SurveyAnswer>()
                .Id(x => x.SurveyId, false)
                .Field(x => x.IsRejected, nameof(SurveyAnswer.IsRejected))
                .Field(x => x.IsSubmitted, nameof(SurveyAnswer.IsSubmitted))
                .Field(x => x.Answers, nameof(SurveyAnswer.Answers))
                .Ctor(doc => new SurveyAnswer(
                    doc["_id"],
                    doc[nameof(SurveyAnswer.IsRejected)],
                    mapper.ToObject<Dictionary<string, QuestionAnswer>>(doc[nameof(SurveyAnswer.Answers)].AsDocument).ToDictionary(e => new Guid(e.Key), e => e.Value),
                    doc[nameof(SurveyAnswer.IsSubmitted)]));
        }

        /// <summary>
        /// The product Name is stored under the key "Product", and product IsCompleted is neither
        /// written nor read.
        /// </summary>
        private static void RegisterDynamicOnboardingEntities(BsonMapper mapper)
        {
            mapper.Entity<OnboardingProduct>()
                .Id(x => x.Id, false)
                .Field(x => x.Name, "Product")
                .Field(x => x.CanBeClosed, nameof(OnboardingProduct.CanBeClosed))
                .Field(x => x.ShouldBeShown, nameof(OnboardingProduct.ShouldBeShown))
                .Field(x => x.UseCase, nameof(OnboardingProduct.UseCase))
                .Field(x => x.KnowledgeLevel, nameof(OnboardingProduct.KnowledgeLevel))
                .Field(x => x.Tasks, nameof(OnboardingProduct.Tasks))
                .Ignore(x => x.IsCompleted);

            // Tasks use their own Id as _id and are rebuilt field by field.
            mapper.Entity<OnboardingTask>()
                .Id(x => x.Id, false)
                .Field(x => x.ProductId, nameof(OnboardingTask.ProductId))
                .Field(x => x.Name, nameof(OnboardingTask.Name))
                .Field(x => x.IsMainTask, nameof(OnboardingTask.IsMainTask))
                .Field(x => x.IsCompleted, nameof(OnboardingTask.IsCompleted))
                .Ctor(doc =>
                {
                    var task = new OnboardingTask
                    {
                        Id = doc["_id"],
                        ProductId = doc[nameof(OnboardingTask.ProductId)],
                        Name = doc[nameof(OnboardingTask.Name)],
                        IsMainTask = doc[nameof(OnboardingTask.IsMainTask)]
                    };

                    // Completion is restored by calling Complete() rather than setting
                    // IsCompleted, and only when the stored flag is true.
                    if (doc[nameof(OnboardingTask.IsCompleted)]?.AsBoolean ?? false)
                    {
                        task.Complete();
                    }

                    return task;
                });

            // Adds this field to the OnboardingSettings mapping begun in the static constructor,
            // next to IsWebcamProtectionOnboardingCompleted.
            mapper.Entity<OnboardingSettings>()
                .Field(x => x.AreOnboardingSurveyQuestionsShown, nameof(OnboardingSettings.AreOnboardingSurveyQuestionsShown));
        }

        /// <summary>
        /// Only WasAcsSupported is stored. Other members of AntivirusSettings keep the values new
        /// AntivirusSettings gives them.
        /// </summary>
        private static void RegisterAntivirusSettings(BsonMapper mapper)
        {
            mapper.Entity<AntivirusSettings>()
                .Field(x => x.WasAcsSupported, nameof(AntivirusSettings.WasAcsSupported))
                .Ctor(doc => new AntivirusSettings
                {
                    WasAcsSupported = doc[nameof(AntivirusSettings.WasAcsSupported)]
                });
        }

        /// <summary>
        /// The nested preferences document is mapped with mapper.ToObject before the settings
        /// object is built around it.
        /// </summary>
        private static void RegisterAntivirusStartupSettings(BsonMapper mapper)
        {
            mapper.Entity<AntivirusStartupSettings>()
                .Field(x => x.IsAntivirusPreferencesSynchronizationRequired, nameof(AntivirusStartupSettings.IsAntivirusPreferencesSynchronizationRequired))
                .Field(x => x.AntivirusProtectionStartupPreferences, nameof(AntivirusStartupSettings.AntivirusProtectionStartupPreferences))
                .Ctor(doc =>
                {
                    var prefs = mapper.ToObject<AntivirusProtectionStartupPreferences>(doc[nameof(AntivirusStartupSettings.AntivirusProtectionStartupPreferences)].AsDocument);
                    return new AntivirusStartupSettings
                    {
                        IsAntivirusPreferencesSynchronizationRequired = doc[nameof(AntivirusStartupSettings.IsAntivirusPreferencesSynchronizationRequired)],
                        AntivirusProtectionStartupPreferences = prefs
                    };
                });
        }

        /// <summary>
        /// NotificationCategoryType is stored as its name and parsed back by name. This makes the
        /// category _id a string, which GetNotificationCategory relies on.
        /// </summary>
        private static void RegisterNotificationSettings(BsonMapper mapper)
        {
            mapper.RegisterType(category => category.ToString(),
                bson => (NotificationCategoryType)Enum.Parse(typeof(NotificationCategoryType), bson.AsString));

            mapper.Entity<NotificationCategory>()
                .Id(x => x.Type, true);
        }

        /// <summary>
        /// Returns null for a null document. Otherwise each of the five required feature states is
        /// parsed by name, and any unparsable value reads as FeatureState.Off. Parse is a local
        /// function, so it reads no field before the null check.
        /// </summary>
        private static NotificationCenterFeatureFilters ResolveInAppFilters(BsonDocument featureFilterDoc)
        {
            FeatureState Parse(string key) => ParseEnum(featureFilterDoc[key], FeatureState.Off);

            if (featureFilterDoc == null)
                return null;

            return new NotificationCenterFeatureFilters(
                Parse(nameof(NotificationCenterFeatureFilters.RequiredKillSwitchState)),
                Parse(nameof(NotificationCenterFeatureFilters.RequiredCleanWebState)),
                Parse(nameof(NotificationCenterFeatureFilters.RequiredNoBordersState)),
                Parse(nameof(NotificationCenterFeatureFilters.RequiredAutoConnectState)),
                Parse(nameof(NotificationCenterFeatureFilters.RequiredIpRotatorState))
            );
        }

        /// <summary>
        /// The BsonValue is converted to a string for Enum.Parse, which accepts a member name or a
        /// numeric string. Any exception, such as an unrecognized name, returns the fallback
        /// instead of failing the whole document.
        /// </summary>
        private static T ParseEnum<T>(BsonValue value, T fallback)
        {
            try
            {
                return (T)Enum.Parse(typeof(T), value);
            }
            catch (Exception)
            {
                return fallback;
            }
        }
    }
}
