/*
 * Keeps a user's dedicated IP record in step with the dedicated IP API: its token, saved location,
 * WireGuard key pair and OpenVPN credentials, plus a status that is pushed to listeners through
 * StatusChanged. SyncData is the main path and runs under one async lock. It clears data for users
 * without the feature, fills in whichever parts of the record are missing, may start a timer that
 * periodically re-reads the server location, and finally extends the token when the subscription
 * outlives it. ActivateToken follows a similar chain for a token the user enters, inserting it
 * first. A logout, or the B variant of the sync experiment, stops the timer.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Net;
using System.Threading.Tasks;

using Caliburn.Micro;

using NLog;
using LogManager = NLog.LogManager;

using Calvelix.API.Clients;
using Calvelix.API.Models;
using Calvelix.API.Models.DedicatedIp;
using Calvelix.Domain.Analytics;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Authentication.Events;
using Calvelix.Domain.Concurrency;
using Calvelix.Domain.DedicatedIp;
using Calvelix.Domain.DedicatedIp.Events;
using Calvelix.Domain.DedicatedIp.Exceptions;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.Experiments.Models;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Events;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Domain.Subscriptions;
using Calvelix.Domain.Wireguard;
using Calvelix.Infrastructure.Features.DedicatedIp.Mappers;
using Calvelix.Utilities;
using Calvelix.Utilities.Security;
using Calvelix.Utilities.Timing;
using Calvelix.Utilities.Windows.Analytics;
using Location = Calvelix.Domain.Locations.Location;
using User = Calvelix.Domain.Authentication.User;
using ServiceCredentials = Calvelix.Domain.Settings.ServiceCredentials;

namespace Calvelix.Infrastructure.Features.DedicatedIp
{
    /// <summary>
    /// Represents a class for operating dedicated ip services.
    /// </summary>
    [SuppressMessage("ReSharper", "AssignNullToNotNullAttribute")]
    public class DedicatedIpService : IDedicatedIpService, IHandle<UserLoggedOut>, IHandle<ExperimentsChanged>
    {
        /// <summary>
        /// Added to the current UTC time to get the expiry sent with each WireGuard public key,
        /// both when validating and when uploading.
        /// </summary>
        private const int WireguardExpirationPeriodInYears = 1;
        private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

        private readonly IDedicatedIpApiClient _apiClient;
        private readonly ISensitiveDataStorage _sensitiveDataStorage;
        private readonly IDedicatedIpSettingsStorage _dedicatedIpSettingsStorage;
        private readonly IUserManager _userManager;
        private readonly ISubscriptionManager _subscriptionManager;
        private readonly ITimeProvider _timeProvider;
        /// <summary>
        /// Drives the periodic location sync started in DedicatedIpLocationSyncStart; both event
        /// handlers stop it, and in this class only a later SyncData run with the sync flag set
        /// starts it again.
        /// </summary>
        private readonly ITimerObsolete _timer;
        private readonly DedicatedIpOptions _dedicatedIpOptions;
        private readonly IAnalyticsLogger _analyticsLogger;
        private readonly IAnalyticsController _analyticsController;

        /// <summary>
        /// Held for the whole of SyncData, so overlapping SyncData calls run one after another
        /// rather than interleaving their reads and inserts of the same record; ActivateToken,
        /// DeleteToken and the timer callback do not take it.
        /// </summary>
        private readonly AsyncLock _synchronizationLock = new AsyncLock();

        /// <summary>
        /// Initializes a new instance of the <see cref="DedicatedIpService"/> class.
        /// </summary>
        /// <param name="apiClient">The dedicated IP API client used for making API requests.</param>
        /// <param name="sensitiveDataStorage">The storage for sensitive data related to dedicated IPs.</param>
        /// <param name="dedicatedIpSettingsStorage">The storage for dedicated IP settings.</param>
        /// <param name="userManager">The user manager for handling user data.</param>
        /// <param name="subscriptionManager">The subscription manager for handling user subscriptions.</param>
        /// <param name="timeProvider">The time provider for retrieving current time.</param>
        /// <param name="timer">The timer used for scheduled tasks.</param>
        /// <param name="dedicatedIpOptions">The options for dedicated IP configuration.</param>
        /// <param name="analyticsLogger">The analytics logger for tracking events.</param>
        /// <param name="analyticsController">The analytics controller for triggering non-interactive events.</param>
        public DedicatedIpService(
            IDedicatedIpApiClient apiClient,
            ISensitiveDataStorage sensitiveDataStorage,
            IDedicatedIpSettingsStorage dedicatedIpSettingsStorage,
            IUserManager userManager,
            ISubscriptionManager subscriptionManager,
            ITimeProvider timeProvider,
            ITimerObsolete timer,
            DedicatedIpOptions dedicatedIpOptions,
            IAnalyticsLogger analyticsLogger,
            IAnalyticsController analyticsController)
        {
            _apiClient = apiClient;
            _sensitiveDataStorage = sensitiveDataStorage;
            _dedicatedIpSettingsStorage = dedicatedIpSettingsStorage;
            _userManager = userManager;
            _subscriptionManager = subscriptionManager;
            _timeProvider = timeProvider;
            _timer = timer;
            _dedicatedIpOptions = dedicatedIpOptions;
            _analyticsLogger = analyticsLogger;
            _analyticsController = analyticsController;
        }

        /// <inheritdoc/>
        public event EventHandler<DedicatedIpStatusChangedEventArgs> StatusChanged = null!;

        /// <inheritdoc/>
        public DedicatedIpStatuses Status { get; private set; } = DedicatedIpStatuses.FeatureNotAvailable;

        /// <inheritdoc/>
        public bool LocationSynchronized { get; private set; }

        /// <inheritdoc />
        public async Task SyncData(User user)
        {
            // The lock is released when the using scope ends, including when the catch below
            // swallows an exception.
            using var _ = await _synchronizationLock.LockAsync();
            try
            {
                // Runs before the feature check, so a user who has lost the feature has their
                // stored token and locations removed before the status becomes FeatureNotAvailable.
                await DeleteExpiredDedicatedIpData(user);
                if (!user.HasDedicatedIpFeature)
                {
                    SetStatus(DedicatedIpStatuses.FeatureNotAvailable);
                    return;
                }

                SetStatus(DedicatedIpStatuses.FeatureAvailable);
                await SyncTokenData(user);

                // The flag comes from settings storage; when it is false no timer is started and
                // LocationSynchronized is left unchanged.
                if (await _dedicatedIpSettingsStorage.GetDedicatedIpLocationSyncRequired())
                {
                    _logger.Info("Dedicated ip location synchronization started");
                    await DedicatedIpLocationSyncStart(_dedicatedIpOptions.DedicatedIpTokenInfoRefreshInterval, user);
                }

                // Runs even when location sync was skipped; the token is extended only if its
                // stored expiration is earlier than the subscription's.
                await CheckAndExtendToken(user.Id);
            }
            catch (Exception ex)
            {
                // Failures are logged and swallowed, so a caller never sees an exception and
                // Status keeps whatever the last completed step set.
                _logger.Error(ex, "Error on syncing dedicated ip data");
            }
        }

        /// <inheritdoc />
        public async Task ActivateToken(string token)
        {
            var user = await _userManager.GetCurrentUser();
            // IsAnonymous is true for any non-blank token, so "abc" gives true while an empty or
            // all-space token gives false; the row id is assigned later by
            // ImportTokenForActivation.
            var data = new DedicatedIpSensitiveData(user.Id, token) { IsAnonymous = !string.IsNullOrWhiteSpace(token) };

            try
            {
                // The token must be persisted first, because the location, keys and credentials
                // that follow are stored under the row id it assigns. A failed insert sets TokenImportError
                // and skips all of them.
                await ImportTokenForActivation(data)
                    .OnSuccessAsync(async _ =>
                    {
                        await ImportLocation(data);

                        await ValidateAndRefreshWireguardKeys(data);
                        await ImportOpenVpnServiceCredentials(data);

                        // AnonymousReadyFirstTime is set only here, which separates a fresh
                        // activation from the AnonymousReady that later syncs report.
                        SetStatus(DedicatedIpStatuses.AnonymousReadyFirstTime, data);
                    })
                    .OnFailureAsync(_ =>
                    {
                        SetStatus(DedicatedIpStatuses.TokenImportError);
                        return Task.CompletedTask;
                    });
            }
            catch (InvalidTokenException ex)
            {
                // Raised by GetDedicatedIpInfoForActivation when the API answers 400 or 404; the
                // original exception reaches listeners in the event args.
                SetStatus(DedicatedIpStatuses.TokenImportError, ex);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error on activating a dedicated ip token");
                // Any other failure, including an UnexpectedTokenImportException thrown for other
                // status codes, is logged and reported as a new UnexpectedTokenImportException, so
                // listeners get one exception type.
                SetStatus(DedicatedIpStatuses.TokenImportError, new UnexpectedTokenImportException());
            }
        }

        /// <inheritdoc />
        public async Task DeleteToken(int dedicatedIpId)
        {
            await DeleteAllDedicatedIpData(dedicatedIpId);
            // After deletion the status is FeatureAvailable, not FeatureNotAvailable.
            SetStatus(DedicatedIpStatuses.FeatureAvailable);
        }

        /// <inheritdoc />
        public async Task<List<Location>> GetUserDedicatedIpLocations()
        {
            var userId = await _userManager.GetUserId();
            var sensitiveData = await _sensitiveDataStorage.GetDedicatedData(userId);
            // If the user has no stored record, the list holds a single null id and whatever
            // storage returns for it is passed through.
            return await _dedicatedIpSettingsStorage.GetDedicatedIpLocations(new List<int?> { sensitiveData?.Id });
        }

        /// <inheritdoc />
        public async Task<KeyPair> GetDedicatedIpWireGuardKeyPair(int dedicatedIpId)
        {
            // The record is loaded by its row id, not by user id, and its key pair may be
            // regenerated and uploaded as a side effect of this getter.
            var data = await _sensitiveDataStorage.GetDedicatedData(dedicatedIpId);
            return await ValidateAndRefreshWireguardKeys(data);
        }

        /// <inheritdoc />
        public Task HandleAsync(ExperimentsChanged message, global::System.Threading.CancellationToken cancellationToken)
        {
            // Only the B variant of this flag disables sync; any other result leaves a running
            // timer alone.
            var isDisabled = message.Experiments.HasBVariantOf("feature_sync_dedicated_ip");
            if (!isDisabled)
            {
                return Task.CompletedTask;
            }

            _timer.Stop();
            _logger.Info("Dedicated ip location synchronization stopped on experiment change");

            return Task.CompletedTask;
        }

        /// <inheritdoc />
        public Task HandleAsync(UserLoggedOut message, global::System.Threading.CancellationToken cancellationToken)
        {
            // Stops only the timer; stored dedicated IP data and Status are left as they are.
            _timer.Stop();
            _logger.Info("Dedicated ip location synchronization stopped on logout");

            return Task.CompletedTask;
        }

        private async Task DeleteExpiredDedicatedIpData(User user)
        {
            var userData = await _sensitiveDataStorage.GetDedicatedData(user.Id);
            // Deletes only when a record exists and the user lacks the feature, for example a user
            // whose feature lapsed while a token is still stored.
            if (userData != null && !user.HasDedicatedIpFeature)
            {
                await DeleteAllDedicatedIpData(userData.Id);
            }
        }

        private async Task DeleteAllDedicatedIpData(int dedicatedIpId)
        {
            try
            {
                // Sensitive data is removed first, then the locations saved under the same id; an
                // exception in either is logged here and not rethrown, so SyncData and DeleteToken
                // carry on.
                _sensitiveDataStorage.DeleteDedicatedIpData(dedicatedIpId);
                await _dedicatedIpSettingsStorage.RemoveDedicatedIpLocations(dedicatedIpId);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error on deleting dedicated ip data");
            }
        }

        private async Task ExtendToken(DedicatedIpSensitiveData data)
        {
            try
            {
                // Asks the server to push the expiration forward; on success the new ValidTill is
                // stored under the same row id.
                var expirationDateResponse = await _apiClient.ExtendToken(data.Token);
                if (expirationDateResponse.IsSuccessStatusCode)
                {
                    await _sensitiveDataStorage.UpdateExpirationDate(data.Id, expirationDateResponse.Content!.ValidTill);
                }

                // A 400 alone removes nothing: the token is looked up again, and only a 404 from
                // that lookup deletes the local record and its locations and sets FeatureAvailable
                // through DeleteToken.
                if (expirationDateResponse.StatusCode == HttpStatusCode.BadRequest)
                {
                    var tokenCheckResponse = await _apiClient.GetInfoByToken(data.Token);
                    if (tokenCheckResponse.StatusCode == HttpStatusCode.NotFound)
                    {
                        await DeleteToken(data.Id);
                    }
                }
            }
            catch (Exception ex)
            {
                // Errors are only logged; CheckAndExtendToken and SyncData see no exception.
                _logger.Error(ex, "Error on extending dedicated ip token.");
            }
        }

        private async Task SyncTokenData(User user)
        {
            try
            {
                // Called without a token, so a user with no stored record gets a new one with no
                // token and IsAnonymous false, which reports NonAnonymousReady.
                var (data, status) = await PrepareDedicatedIpData(user);

                // A complete record with at least one saved location skips every API call and just
                // re-announces the status.
                if (!await IsDataSyncRequired(data))
                {
                    SetStatus(status, data);
                    return;
                }

                // Order matters: the token import may set data.Id, which the location, key pair
                // and credentials steps then use as their storage key.
                await ImportTokenForDataSync(data);
                await ImportLocation(data);

                await ValidateAndRefreshWireguardKeys(data);
                await ImportOpenVpnServiceCredentials(data);

                SetStatus(status, data);
            }
            catch (TokenNotFoundException)
            {
                // Thrown by GetDedicatedIpInfoForDataSync when the account lookup answers 404;
                // other errors are only logged and leave Status at the FeatureAvailable that
                // SyncData set.
                SetStatus(DedicatedIpStatuses.TokenNotFound);
            }
            catch (Exception ex)
            {
                _logger.Error(ex, "Error on syncing dedicated ip data");
            }
        }

        private async Task TrySyncDedicatedIpLocation(User user)
        {
            try
            {
                _logger.Info("Dedicated ip location synchronization started");
                // SyncLocation returns true only when a changed location was stored, so the
                // success event is sent only then; Forget leaves the analytics call unawaited.
                if (await SyncLocation(user))
                {
                    _analyticsController.TriggerNonInteractiveEvent("DedicatedIPMigration", "Success").Forget();
                }
            }
            catch (Exception ex)
            {
                // A failure is reported three ways, as a log entry, an analytics event carrying
                // the exception text and a Fail migration event; nothing is rethrown, so the timer
                // callback never sees it.
                _logger.Error(ex, "Dedicated Ip location sync failed");
                _analyticsLogger.Event("Vpn_DedicatedIp_SyncFailed", new Dictionary<string, string>
                {
                    ["Reason"] = "Unexpected exception",
                    ["Exception"] = ex.ToString(),
                });

                _analyticsLogger.Error(ex);
                _analyticsController.TriggerNonInteractiveEvent("DedicatedIPMigration", "Fail").Forget();
            }
        }

        private async Task<(DedicatedIpSensitiveData, DedicatedIpStatuses)> PrepareDedicatedIpData(User user, string? token = null)
        {
            // Looks the record up by user id; a non-anonymous record is re-checked against the
            // account API, while an anonymous one is returned as stored.
            var data = await _sensitiveDataStorage.GetDedicatedData(user.Id);
            if (data != null)
            {
                if (!data.IsAnonymous)
                {
                    data = await TryGetInfoAndHandleIfNotFound(data, token);
                }
            }
            else
            {
                data = new DedicatedIpSensitiveData(user.Id, token) { IsAnonymous = !string.IsNullOrWhiteSpace(token) };
            }

            // Anonymous records report AnonymousReady, all others report NonAnonymousReady.
            var status = data.IsAnonymous ? DedicatedIpStatuses.AnonymousReady : DedicatedIpStatuses.NonAnonymousReady;
            return (data, status);
        }

        /// <summary>
        /// Decides what happens to a stored non-anonymous record. Any answer but 404 from the
        /// account lookup keeps it. On 404 the token is tried directly: if that fails, all local
        /// data is deleted and a fresh record is returned; if it succeeds, the token still works
        /// without the account, so the record is made anonymous and persisted.
        /// </summary>
        private async Task<DedicatedIpSensitiveData> TryGetInfoAndHandleIfNotFound(DedicatedIpSensitiveData data, string? token)
        {
            var response = await _apiClient.GetInfo();
            if (response.StatusCode != HttpStatusCode.NotFound)
            {
                return data;
            }

            var tokenResponse = await _apiClient.GetInfoByToken(data.Token);
            if (!tokenResponse.IsSuccessStatusCode)
            {
                await DeleteAllDedicatedIpData(data.Id);
                // The replacement keeps the user id and takes the caller's token, which
                // SyncTokenData and SyncLocation leave null.
                return new DedicatedIpSensitiveData(data.UserId, token);
            }

            await UpdateIsAnonymous(data);
            return data;
        }

        private async Task UpdateIsAnonymous(DedicatedIpSensitiveData data)
        {
            data.IsAnonymous = true;
            // Persisted by row id, so later syncs load the record as anonymous and skip the
            // account check.
            await _sensitiveDataStorage.UpdateIsAnonymous(data.Id, data.IsAnonymous);
        }

        private async Task CheckAndExtendToken(string userId)
        {
            // Compared as nullable values: with no stored record, data?.ExpirationDate is null and
            // the comparison is false, so ExtendToken is reached only with a loaded record.
            var subscriptionExpirationDate = await _subscriptionManager.GetSubscriptionExpirationDate();
            var data = await _sensitiveDataStorage.GetDedicatedData(userId);
            if (subscriptionExpirationDate > data?.ExpirationDate)
            {
                await ExtendToken(data!);
            }
        }

        private async Task<bool> IsDataSyncRequired(DedicatedIpSensitiveData data)
        {
            var savedDedicatedIpLocations = await GetSavedDedicatedIpLocations(data);
            // For example, a record with all its data but no saved location still returns true,
            // and a saved location alone does not help a record that is missing its keys.
            return !data.HasAllRequiredData || savedDedicatedIpLocations.Count == 0;
        }

        private async Task ImportTokenForDataSync(DedicatedIpSensitiveData data)
        {
            // A record that has a token keeps it. Records without a token are fetched through
            // GetInfo and inserted, and data.Id takes the new row's id.
            if (data.HasToken)
            {
                return;
            }

            var dedicatedIpInfo = await GetDedicatedIpInfoForDataSync();
            data.Token = dedicatedIpInfo.Token;

            var result = await _sensitiveDataStorage.InsertDedicatedIpData(
                data.UserId,
                dedicatedIpInfo.Token,
                data.IsAnonymous,
                data.ExpirationDate);
            // A failed insert sets Id to 0 rather than throwing, and the remaining sync steps
            // still run with that id.
            data.Id = result.IsSuccess ? result.Value : 0;
        }

        private async Task<FluentResults.Result<int>> ImportTokenForActivation(DedicatedIpSensitiveData data)
        {
            // When the token lookup fails this throws before anything is inserted.
            var dedicatedIpInfo = await GetDedicatedIpInfoForActivation(data);
            data.Token = dedicatedIpInfo.Token;
            // The insert result is returned so ActivateToken can branch on it; the new id is
            // copied onto data before that branch runs, and a failure also emits an analytics
            // event.
            return (await _sensitiveDataStorage.InsertDedicatedIpData(
                data.UserId,
                dedicatedIpInfo.Token,
                data.IsAnonymous,
                data.ExpirationDate)).OnSuccess(id =>
                {
                    data.Id = id;
                }).OnFailure(_ =>
                {
                    _analyticsLogger.Event("Vpn_DedicatedIp_FailedToPersistAnonymousLocationDuringImport");
                });
        }

        private async Task ImportLocation(DedicatedIpSensitiveData data)
        {
            // Any location already saved under data.Id stops the import, so an existing location
            // is never overwritten here; SyncLocation is the path that replaces one.
            if ((await GetSavedDedicatedIpLocations(data)).Count > 0)
            {
                return;
            }

            var dedicatedIpInfoResponse = await GetDedicatedIpInfoFromApi(data);

            // Maps the API info to a Location tied to data.Id, the key under which
            // GetSavedDedicatedIpLocations later finds it.
            var location = dedicatedIpInfoResponse.Content!.ToLocation(data.Id);
            await _dedicatedIpSettingsStorage.SaveDedicatedIpLocation(location);
        }

        private async Task<bool> SyncLocation(User user)
        {
            var (data, status) = await PrepareDedicatedIpData(user);

            // A user with no stored token, such as one whose record PrepareDedicatedIpData just
            // created or reset, has nothing to look up.
            if (string.IsNullOrEmpty(data.Token))
            {
                return false;
            }

            // Uses the token endpoint whether or not the record is anonymous.
            var dedicatedIpInfoResponse = await _apiClient.GetInfoByToken(data.Token);

            if (!dedicatedIpInfoResponse.IsSuccessStatusCode)
            {
                _analyticsLogger.Event("Vpn_DedicatedIp_SyncFailed", new Dictionary<string, string>
                {
                    ["Reason"] = $"Can't get info by token, status code: {dedicatedIpInfoResponse.StatusCode}",
                });
                return false;
            }

            var location = dedicatedIpInfoResponse.Content!.ToLocation(data.Id);
            var locationInDatabase = (await GetSavedDedicatedIpLocations(data)).FirstOrDefault();
            _logger.Info($"New location ip {location.ConnectionIps.FirstOrDefault()}");
            // An unchanged location returns false, with no storage write, status event or success
            // analytics; a missing saved location counts as changed.
            if (locationInDatabase != null && locationInDatabase.IsDedicatedIpLocationEqual(location))
            {
                return false;
            }

            await _dedicatedIpSettingsStorage.UpdateDedicatedIpLocations(location);

            // Set only here and never cleared in this class.
            LocationSynchronized = true;
            _logger.Info("Dedicated ip location synchronized");
            _analyticsLogger.Event("Vpn_DedicatedIp_SyncSuccess");

            // Re-announced after the update so listeners can pick up the new location.
            SetStatus(status, data);
            return true;
        }

        private async Task ImportOpenVpnServiceCredentials(DedicatedIpSensitiveData data)
        {
            // Credentials are fetched once per record; existing ones are never refreshed by this
            // method.
            if (data.HasOpenVpnCredentials)
            {
                return;
            }

            var apiCredentials = await _apiClient.GetServiceCredentials(data.Token);
            // Copies the API user name and password into the domain credentials type stored under
            // data.Id.
            var openVpnCredentials = new ServiceCredentials(apiCredentials.UserName, apiCredentials.Password);
            await _sensitiveDataStorage.UpdateOpenVpnCredentials(data.Id, openVpnCredentials);
        }

        private async Task<KeyPair> ValidateAndRefreshWireguardKeys(DedicatedIpSensitiveData data)
        {
            // The stored pair is kept only if the server accepts its public key for the current
            // token.
            if (await IsValidWireguardPublicKey(data))
            {
                return data.WireGuardKeyPair!;
            }

            // A new pair is generated locally, and its public key is registered with the API
            // before the pair is saved and returned; KeyPair takes the public key first.
            var (privateKey, publicKey) = KeyPairGenerator.GenerateWireguardKeys();
            await _apiClient.SendPublicKey(publicKey, data.Token, GetWireguardPublicKeyExpirationDate());
            var keyPair = new KeyPair(publicKey, privateKey);
            await _sensitiveDataStorage.UpdateWireGuardKeyPair(data.Id, keyPair);
            return keyPair;
        }

        private async Task<bool> IsValidWireguardPublicKey(DedicatedIpSensitiveData data)
        {
            // False without any API call when no pair is stored; otherwise the server's answer
            // decides.
            var isValid = data.HasWireGuardKeyPair;
            if (isValid)
            {
                // The expiry sent is recomputed on each call, one year past the current UTC time.
                isValid = await _apiClient.ValidatePublicKey(data.WireGuardKeyPair!.PublicKey, data.Token, GetWireguardPublicKeyExpirationDate());
            }

            return isValid;
        }

        private async Task<DedicatedIpInfo> GetDedicatedIpInfoForActivation(DedicatedIpSensitiveData data)
        {
            // Looks the info up by the entered token rather than through the account.
            var result = await _apiClient.GetInfoByToken(data.Token);
            if (result.IsSuccessStatusCode)
            {
                return result.Content!;
            }

            switch (result.StatusCode)
            {
                // Both 400 and 404 mean the entered token itself was rejected.
                case HttpStatusCode.BadRequest:
                case HttpStatusCode.NotFound:
                    throw new InvalidTokenException();
                default:
                    throw new UnexpectedTokenImportException();
            }
        }

        private async Task<DedicatedIpInfo> GetDedicatedIpInfoForDataSync()
        {
            // With no token, the info comes from the account endpoint; a 404 there means the
            // account has no dedicated IP token.
            var result = await _apiClient.GetInfo();
            if (result.IsSuccessStatusCode)
            {
                return result.Content!;
            }

            if (result.StatusCode == HttpStatusCode.NotFound)
            {
                throw new TokenNotFoundException();
            }

            throw new UnexpectedTokenImportException();
        }

        private DateTime GetWireguardPublicKeyExpirationDate()
        {
            return _timeProvider.NowUtc().AddYears(WireguardExpirationPeriodInYears);
        }

        private async Task<List<Location>> GetSavedDedicatedIpLocations(DedicatedIpSensitiveData data)
        {
            // Same single-id list shape as in GetUserDedicatedIpLocations.
            return await _dedicatedIpSettingsStorage.GetDedicatedIpLocations(new List<int?> { data.Id });
        }

        private async Task<ApiResponse<DedicatedIpInfo>> GetDedicatedIpInfoFromApi(DedicatedIpSensitiveData data)
        {
            // Anonymous records can be read only through their token; the others use the account
            // endpoint.
            var dedicatedIpInfoResponse = data.IsAnonymous
                ? await _apiClient.GetInfoByToken(data.Token)
                : await _apiClient.GetInfo();
            return dedicatedIpInfoResponse;
        }

        private void SetStatus(DedicatedIpStatuses status, DedicatedIpSensitiveData data)
        {
            // Carries the record's token and row id to listeners.
            SetStatus(status, new DedicatedIpStatusChangedEventArgs(status, data.Token, data.Id));
        }

        private void SetStatus(DedicatedIpStatuses status)
        {
            // Used for statuses that carry no record, so token and id are null.
            SetStatus(status, new DedicatedIpStatusChangedEventArgs(status, null, null));
        }

        private void SetStatus(DedicatedIpStatuses status, Exception ex)
        {
            SetStatus(status, new DedicatedIpStatusChangedEventArgs(status, ex));
        }

        private void SetStatus(DedicatedIpStatuses status, DedicatedIpStatusChangedEventArgs args)
        {
            // Status is assigned before StatusChanged fires so handlers that read Status see the
            // new value; the event fires even when the status has not changed.
            Status = status;
            StatusChanged?.Invoke(this, args);
        }

        private async Task DedicatedIpLocationSyncStart(TimeSpan scheduleInterval, User user)
        {
            // The interval is DedicatedIpTokenInfoRefreshInterval, passed in by SyncData.
            _timer.Start(scheduleInterval, () =>
            {
                TrySyncDedicatedIpLocation(user); // not awaited due to executing unnecessarily long operation on the main thread
                return Task.CompletedTask;
            }, false);

            // The first sync runs now and is awaited, so SyncData holds its lock until it ends;
            // later runs come from the timer, outside the lock.
            await TrySyncDedicatedIpLocation(user);
        }
    }
}
