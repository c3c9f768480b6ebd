/*
 * Registers LiteDB serialization rules on the shared global BsonMapper so that settings, feedback,
 * location, antivirus and notification-center types are stored under fixed field names and rebuilt
 * through their constructors when read back. Most types get an Entity mapping, and those with a
 * Ctor read each field by name from the stored BsonDocument and pass the values to the type's
 * constructor. MultiHopLocation and Location are registered as custom types stored as a single
 * integer subdivision code rather than as documents. The last step hands the same mapper to
 * InitializeVersioning.
 */
namespace Calvelix.Infrastructure.Settings
{
	using LiteDB;
	using Calvelix.Domain.Authentication;
	using Calvelix.Domain.Feedback;
	using Calvelix.Domain.Settings;
	using Calvelix.Infrastructure.Storage;
	using System;
	using Calvelix.Domain.Locations;
	using Calvelix.Domain.VPN;
	using Calvelix.Domain.Antivirus;
	using Calvelix.Domain.Features.SplitTunneling;
	using Calvelix.Domain.Experiments.Models;
	using Calvelix.Domain.Referral;
    using Calvelix.Domain.NotificationCenter;
    using Calvelix.Domain.NotificationCenter.Models;
    using Calvelix.Domain.NotificationCenter.EventMetadata;

    public partial class LiteDbUserSettingsStorage : LiteDbStorageBase, IUserSettingsStorage, INotificationCenterStorage
    {
        /// <summary>
        /// A static constructor runs once, before the first instance is created or any static
        /// member is used, so these mappings are in place before this storage class reads or writes
        /// any collection.
        /// </summary>
        static LiteDbUserSettingsStorage()
        {
            // BsonMapper.Global is LiteDB's shared default mapper, so these registrations apply to
            // any database that uses the default mapper, not only this class's.
            BsonMapper bsonMapper = BsonMapper.Global;

            // Stored keys come from nameof, so the field name in the database equals the property
            // name; renaming a property changes the key, and documents already written under the
            // old name would no longer supply that value.
            bsonMapper.Entity<AntivirusLicense>()
                .Field(x => x.LicenseId, nameof(AntivirusLicense.LicenseId))
                .Field(x => x.LicensePath, nameof(AntivirusLicense.LicensePath))
                .Ctor((data) =>
                {
                    // The license id is read as a 32-bit signed integer and then cast to uint; in
                    // the default unchecked context a stored -1 becomes 4294967295 instead of
                    // throwing.
                    var licenseId = (uint)data[nameof(AntivirusLicense.LicenseId)].AsInt32;
                    var licensePath = data[nameof(AntivirusLicense.LicensePath)].AsString;

                    return new AntivirusLicense(licenseId, licensePath);
                });

            bsonMapper.Entity<Experiment>()
                .Field(x => x.ExperimentName, nameof(Experiment.ExperimentName))
                .Field(x => x.Variant, nameof(Experiment.Variant))
                .Field(x => x.Config, nameof(Experiment.Config))
                .Ctor(data =>
                {
                    var experimentName = data[nameof(Experiment.ExperimentName)].AsString;
                    var variant = data[nameof(Experiment.Variant)].AsString;
                    // Config is stored as a nested document and turned back into the experiment's
                    // configuration by MapConfig, not by the mapper's default rules.
                    var config = MapConfig(data[nameof(Experiment.Config)].AsDocument);

                    return new Experiment(experimentName, variant, config);
                });

            bsonMapper.Entity<ManualLocation>()
                    .Field(x => x.Username, nameof(ManualLocation.Username))
                    .Field(x => x.Password, nameof(ManualLocation.Password))
                    .Field(x => x.Host, nameof(ManualLocation.Host))
                    .Field(x => x.Port, nameof(ManualLocation.Port))
                    .Field(x => x.Protocol, nameof(ManualLocation.Protocol))
                    .Field(x => x.Index, nameof(ManualLocation.Index))
                    .Ctor(data =>
                    {
                        var username = data[nameof(ManualLocation.Username)].AsString;
                        var password = data[nameof(ManualLocation.Password)].AsString;
                        var host = data[nameof(ManualLocation.Host)].AsString;
                        // RawValue is the boxed stored value; unboxing to int? yields null when
                        // the field is missing or null, and the ?? turns that into port 0. A value
                        // boxed as another numeric type, such as a long, cannot be unboxed to int?
                        // and throws InvalidCastException.
                        var port = (int?)data[nameof(ManualLocation.Port)].RawValue ?? 0;
                        // The protocol is unboxed straight from RawValue into the enum, so this
                        // line needs an integer of the enum's underlying type to be stored; unlike
                        // Port there is no fallback for a missing value.
                        var protocol = (VpnProtocol)data[nameof(ManualLocation.Protocol)].RawValue;
                        var index = data[nameof(ManualLocation.Index)].AsInt32;

                        return new ManualLocation(username, password, host, port, protocol, index);
                    });

            // There is no Ctor here, so the mapper builds ReferralInfo its own way, and these
            // calls only fix the stored names of the listed members. The same holds for
            // TrayPopUpSettings, UserApplication and Coordinates below.
            bsonMapper.Entity<ReferralInfo>()
                .Field(x => x.Bonus, nameof(ReferralInfo.Bonus))
                .Field(x => x.Pending, nameof(ReferralInfo.Pending))
                .Field(x => x.Awarded, nameof(ReferralInfo.Awarded))
                .Field(x => x.Tier, nameof(ReferralInfo.Tier))
                .Field(x => x.Link, nameof(ReferralInfo.Link));

            bsonMapper.Entity<TrayPopUpSettings>()
                .Field(x => x.IsRecentsVisible, nameof(TrayPopUpSettings.IsRecentsVisible))
                .Field(x => x.IsStartWithWindowsVisible, nameof(TrayPopUpSettings.IsStartWithWindowsVisible))
                .Field(x => x.IsCleanWebVisible, nameof(TrayPopUpSettings.IsCleanWebVisible))
                .Field(x => x.IsKillSwitchVisible, nameof(TrayPopUpSettings.IsKillSwitchVisible))
                .Field(x => x.IsStatusNotificationsVisible, nameof(TrayPopUpSettings.IsStatusNotificationsVisible))
                .Field(x => x.IsAutoConnectVisible, nameof(TrayPopUpSettings.IsAutoConnectVisible));

            // User is rebuilt through its six-argument constructor, so every field listed here is
            // read explicitly in the Ctor below.
            bsonMapper.Entity<User>()
                .Field(x => x.Id, nameof(User.Id))
                .Field(x => x.Email, nameof(User.Email))
                .Field(x => x.ServiceUsername, nameof(User.ServiceUsername))
                .Field(x => x.ServicePassword, nameof(User.ServicePassword))
                .Field(x => x.ExternalId, nameof(User.ExternalId))
                .Field(x => x.AvailableFeatures, nameof(User.AvailableFeatures))
                .Ctor(data =>
                {
                    var id = data[nameof(User.Id)].AsString;
                    var email = data[nameof(User.Email)].AsString;
                    var serviceUsername = data[nameof(User.ServiceUsername)].AsString;
                    var servicePassword = data[nameof(User.ServicePassword)].AsString;
                    var externalId = data[nameof(User.ExternalId)].AsString;
                    // AvailableFeatures is stored as a BSON array, and the global mapper converts
                    // it back into a string array before it goes to the constructor.
                    var availableFeatures = BsonMapper.Global.Deserialize<string[]>(data[nameof(User.AvailableFeatures)]);

                    return new User(id, email, serviceUsername, servicePassword, externalId, availableFeatures);
                });

            bsonMapper.Entity<UserApplication>()
                .Field(x => x.ApplicationName, nameof(UserApplication.ApplicationName))
                .Field(x => x.ApplicationPath, nameof(UserApplication.ApplicationPath))
                .Field(x => x.IsSelected, nameof(UserApplication.IsSelected));

            bsonMapper.Entity<Coordinates>()
                .Field(x => x.X, nameof(Coordinates.X))
                .Field(x => x.Y, nameof(Coordinates.Y));

            // A multi-hop location is stored as one integer, the subdivision of its country. On
            // write, CountryCode is converted to a country, whose nullable Value is cast to
            // Iso3166Country and mapped to a subdivision. On read, the same integer is cast back
            // three times to get the display name "<country> Multi-hop", the Iso3166 country and
            // the country code.
            bsonMapper.RegisterType<MultiHopLocation>(
                ml => new BsonValue(Iso3166SubdivisionHelper.GetSubdivisionFromCountry((Iso3166Country)ml.CountryCode.ToCountry().Value)),
                bson => new MultiHopLocation($"{((Iso3166Subdivision)bson.AsInt32).ToCountry()} Multi-hop", ((Iso3166Subdivision)bson.AsInt32).ToIso2166Country(), ((Iso3166Subdivision)bson.AsInt32).ToCountryCode()));

            bsonMapper.Entity<FeedbackEntry>()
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
                .Ctor(data =>
                {
                    // FeedbackId is stored as a BSON Guid and read back with AsGuid.
                    var feedbackId = data[nameof(FeedbackEntry.FeedbackId)].AsGuid;
                    var questionSlug = data[nameof(FeedbackEntry.QuestionSlug)].AsString;
                    var delay = data[nameof(FeedbackEntry.Delay)].AsInt32;
                    var elapsedSeconds = data[nameof(FeedbackEntry.ElapsedSeconds)].AsInt32;
                    var answered = data[nameof(FeedbackEntry.Answered)].AsBoolean;
                    var rejected = data[nameof(FeedbackEntry.Rejected)].AsBoolean;
                    // Satisfaction is optional: "as int?" yields null when the field is absent,
                    // null or not a boxed int, so an unanswered rating stays null rather than
                    // becoming 0.
                    var satisfaction = data[nameof(FeedbackEntry.Satisfaction)].RawValue as int?;
                    var answer = data[nameof(FeedbackEntry.Answer)].AsString;
                    // The property pattern checks that the looked-up BsonValue is non-null and not
                    // BSON Null before reading it, so a missing or null AllowContact becomes
                    // false.
                    var allowContact = data[nameof(FeedbackEntry.AllowContact)] is { IsNull: false } allowContactBson && allowContactBson.AsBoolean;
                    // PostponedUntil uses the same "as" pattern as Satisfaction, so a missing or
                    // non-date value gives a null DateTime? meaning not postponed.
                    var postponedUntil = data[nameof(FeedbackEntry.PostponedUntil)].RawValue as DateTime?;

                    return new FeedbackEntry(feedbackId, questionSlug, delay, elapsedSeconds, answered, rejected, satisfaction, answer, allowContact, postponedUntil);
                });

            // Name is mapped as the document _id with autoId false, so the name itself is the
            // primary key and two entries with the same name share one document.
            bsonMapper.Entity<FeatureFeedbackEntry>()
                .Id(x => x.Name, false)
                .Field(x => x.LastTimeNotified, nameof(FeatureFeedbackEntry.LastTimeNotified))
                .Ctor(data =>
                {
                    // The name is read from "_id", not from a "Name" field, because the Id mapping
                    // above stores it under the key name.
                    var name = data["_id"].AsString;
                    var lastTimeNotified = data[nameof(FeatureFeedbackEntry.LastTimeNotified)].AsDateTime;

                    return new FeatureFeedbackEntry(name, lastTimeNotified);
                });

            // UnremovableThreat uses the same layout as FeatureFeedbackEntry: Name is the _id key,
            // and the last report time is the only other stored field.
            bsonMapper.Entity<UnremovableThreat>()
                .Id(x => x.Name, false)
                .Field(x => x.LastTimeReported, nameof(UnremovableThreat.LastTimeReported))
                .Ctor(data =>
                {
                    var name = data["_id"].AsString;
                    var lastTimeReported = data[nameof(UnremovableThreat.LastTimeReported)].AsDateTime;

                    return new UnremovableThreat(name, lastTimeReported);
                });

            // Every Location is stored as one integer subdivision code. On write, the country code
            // is converted to a country and then to a subdivision, and a null from the ?. chain
            // becomes a BSON null. On read, only the internal subdivision codes listed below
            // produce an object. Both anti-censorship variants are given the same fixed label
            // string, and any other integer maps to null.
            bsonMapper.RegisterType<Location>(
                location => new BsonValue(location.CountryCode.ToCountry()?.ToSubdivision()),
                bson => bson.AsInt32 switch
                {
                    (int)Iso3166Subdivision.INTERNAL_PH => new PhysicalLocation(
                        Iso3166Subdivision.INTERNAL_PH.ToCountry(),
                        Iso3166Subdivision.INTERNAL_PH.FlagData(),
                        Iso3166Subdivision.INTERNAL_PH.ToCountryCode()),
					(int)Iso3166Subdivision.INTERNAL_VH => new VirtualLocation(
                        Iso3166Subdivision.INTERNAL_VH.ToCountry(),
                        Iso3166Subdivision.INTERNAL_VH.FlagData(),
                        Iso3166Subdivision.INTERNAL_VH.ToCountryCode()),
                    (int)Iso3166Subdivision.INTERNAL_APH => new AntiCensorshipLocation(
                        Iso3166Subdivision.INTERNAL_APH.FlagData(),
                        Iso3166Subdivision.INTERNAL_APH.ToCountryCode(),
                        "Antiucenzorinis"),
                    (int)Iso3166Subdivision.INTERNAL_AVH => new VirtualAntiCensorshipLocation(
                        Iso3166Subdivision.INTERNAL_AVH.FlagData(),
                        Iso3166Subdivision.INTERNAL_AVH.ToCountryCode(),
                        "Antiucenzorinis"),
                    (int)Iso3166Subdivision.INTERNAL_C =>
                        new CircumventionLocation(Iso3166Subdivision.INTERNAL_C.FlagData()),
                    (int)Iso3166Subdivision.INTERNAL_R => new RotatorLocation(Iso3166Subdivision.INTERNAL_R.FlagData()),
                    (int)Iso3166Subdivision.INTERNAL_USER => new UserLocation(),
                    (int)Iso3166Subdivision.INTERNAL_UH => new UserHubLocation(),
                    (int)Iso3166Subdivision.INTERNAL_RP => new RecentPhysicalLocation(),
                    (int)Iso3166Subdivision.INTERNAL_RV => new RecentVirtualLocation(),
                    _ => null
                });

            // IsSelected is excluded from storage, so after a reload it holds whatever value the
            // ThreatModel gets when it is constructed, not the value it had when saved.
            bsonMapper.Entity<ThreatModel>()
                .Ignore(x => x.IsSelected);

            // Only the webcam-protection onboarding flag is named here; the mapper's default rules
            // decide how the rest of OnboardingSettings is handled.
            bsonMapper.Entity<OnboardingSettings>()
                .Field(x => x.IsWebcamProtectionOnboardingCompleted, nameof(OnboardingSettings.IsWebcamProtectionOnboardingCompleted));

            bsonMapper.Entity<MaliciousNetworkDetectionSettings>()
                .Field(x => x.IsUserChangedInvisibleToLan, nameof(MaliciousNetworkDetectionSettings.IsUserChangedInvisibleToLan))
                .Field(x => x.IsInvisibleToLanToggleVisible, nameof(MaliciousNetworkDetectionSettings.IsInvisibleToLanToggleVisible))
                .Field(x => x.IsMaliciousLocalNetworkDetectionEnabled, nameof(MaliciousNetworkDetectionSettings.IsMaliciousLocalNetworkDetectionEnabled));

            // MessageId is the document _id with autoId false, so notifications are keyed by their
            // message id and saving one with an existing id targets the same document.
            bsonMapper.Entity<InAppNotification>()
                .Id(x => x.MessageId, autoId: false)
                .Field(x => x.Title, nameof(InAppNotification.Title))
                .Field(x => x.Subtitle, nameof(InAppNotification.Subtitle))
                .Field(x => x.CreationDate, nameof(InAppNotification.CreationDate))
                .Field(x => x.ExpirationDate, nameof(InAppNotification.ExpirationDate))
                .Field(x => x.HtmlContent, nameof(InAppNotification.HtmlContent))
                .Field(x => x.FeatureFilters, nameof(InAppNotification.FeatureFilters))
                .Field(x => x.IsRead, nameof(InAppNotification.IsRead))
                .Ctor(data =>
                {
                    var messageId = data["_id"].AsString;
                    var title = data[nameof(InAppNotification.Title)].AsString;
                    var subtitle = data[nameof(InAppNotification.Subtitle)].AsString;
                    var creationDate = data[nameof(InAppNotification.CreationDate)].AsDateTime;
                    var expirationDate = data[nameof(InAppNotification.ExpirationDate)].AsDateTime;
                    var htmlContent = data[nameof(InAppNotification.HtmlContent)].AsString;
                    // FeatureFilters is a nested document that the global mapper turns into an
                    // object first. Its properties are then copied one by one into a new
                    // NotificationCenterFeatureFilters built through its named-argument
                    // constructor, so the notification receives an instance created by that
                    // constructor.
                    var featureFilters = BsonMapper.Global.ToObject<NotificationCenterFeatureFilters>(data[nameof(InAppNotification.FeatureFilters)].AsDocument);
                    var isRead = data[nameof(InAppNotification.IsRead)].AsBoolean;

                    return new InAppNotification(
                        messageId,
                        title,
                        subtitle,
                        creationDate,
                        expirationDate,
                        new NotificationCenterFeatureFilters(
                            isConnectedToVpn: featureFilters.IsConnectedToVpn,
                            isVpnPaused: featureFilters.IsVpnPaused,
                            isWebcamProtectionEnabled: featureFilters.IsWebcamProtectionEnabled,
                            isVpnFreeTrial: featureFilters.IsVpnFreeTrial,
                            isIpsFreeTrial: featureFilters.IsIpsFreeTrial,
                            isIpsEnabled: featureFilters.IsIpsEnabled,
                            isAvFreeTrial: featureFilters.IsAvFreeTrial,
                            isAvSubscribed: featureFilters.IsAvSubscribed,
                            isUsingPhysicalLocations: featureFilters.IsUsingPhysicalLocations,
                            isUsingVirtualLocations: featureFilters.IsUsingVirtualLocations,
                            isMalwareFile: featureFilters.IsMalwareFile,
                            isMaliciousLocalNetworkDetectionEnabled: featureFilters.IsMaliciousLocalNetworkDetectionEnabled,
                            isAdBlockerEnabled: featureFilters.IsAdBlockerEnabled,
                            isMalWebsite: featureFilters.IsMalWebsite,
                            isPhishingWebsite: featureFilters.IsPhishingWebsite,
                            isAdBlockerDetectedAds: featureFilters.IsAdBlockerDetectedAds,
                            isAdBlockerDetectedTrackers: featureFilters.IsAdBlockerDetectedTrackers,
                            isDeWebrtcMessageMinimized: featureFilters.IsDeWebrtcMessageMinimized,
                            isDeWebrtcMessageReduced: featureFilters.IsDeWebrtcMessageReduced,
                            isKillSwitchEnabled: featureFilters.IsKillSwitchEnabled),
                        htmlContent,
                        isRead);
                });

            // Each event is keyed by a Guid _id, and EventType is stored as its integer value and
            // cast back to InAppEventType on read.
            bsonMapper.Entity<InAppEventMetadata>()
                .Id(x => x.Id, autoId: false)
                .Field(x => x.EventType, nameof(InAppEventMetadata.EventType))
                .Field(x => x.MessageId, nameof(InAppEventMetadata.MessageId))
                .Field(x => x.CreationDate, nameof(InAppEventMetadata.CreationDate))
                .Field(x => x.ClickedUrl, nameof(InAppEventMetadata.ClickedUrl))
                .Ctor(data =>
                {
                    var id = data["_id"].AsGuid;
                    var eventType = (InAppEventType)data[nameof(InAppEventMetadata.EventType)].AsInt32;
                    var messageId = data[nameof(InAppEventMetadata.MessageId)].AsString;
                    // CreationDate is stored as a 64-bit integer here, not as a BSON date, so it
                    // is read with AsInt64.
                    var creationDate = data[nameof(InAppEventMetadata.CreationDate)].AsInt64;
                    var clickedUrl = data[nameof(InAppEventMetadata.ClickedUrl)].AsString;

                    // The constructor takes clickedUrl before creationDate, which is not the order
                    // the fields are read in above, so the argument order must follow the
                    // constructor and not the field list.
                    return new InAppEventMetadata(
                        id,
                        eventType,
                        messageId,
                        clickedUrl,
                        creationDate);
                });

            // This runs after every entity and type registration above and is given the same
            // global mapper.
            InitializeVersioning(bsonMapper);
        }
    }
}
