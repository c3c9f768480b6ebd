/*
 * Keeps the user's dedicated IP data in step with the account and with an imported token, and
 * reports each outcome through a status and an event. SyncData is the periodic path: it drops
 * stored data once the account loses the feature, fills in whatever the stored record lacks, and
 * extends the token when the subscription outlives it. ActivateToken is the import path for a
 * token the user supplies. Both paths run the same steps in the same order: obtain the token and
 * storage Id, save the location, ensure a WireGuard key pair, then fetch OpenVPN credentials,
 * because each later step keys storage writes on the Id and API calls on the Token. Every status
 * change ends in one SetStatus overload, which stores the status and then raises StatusChanged.
 */
using NLog;
using Calvelix.API.Clients;
using Calvelix.API.Models;
using Calvelix.API.Models.DedicatedIp;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.DedicatedIp;
using Calvelix.Domain.DedicatedIp.Events;
using Calvelix.Domain.DedicatedIp.Exceptions;
using Calvelix.Domain.Locations;
using Calvelix.Domain.Settings;
using Calvelix.Domain.Settings.Interfaces;
using Calvelix.Domain.Subscriptions;
using Calvelix.Domain.Wireguard;
using Calvelix.Utilities.Security;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace Calvelix.Infrastructure.Features.DedicatedIp
{
    public class DedicatedIpService : IDedicatedIpService
    {
        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        private readonly IDedicatedIpApiClient apiClient;
        private readonly ISensitiveDataStorage sensitiveDataStorage;
        private readonly IDedicatedIpSettingsStorage settingsStorage;
        private readonly IUserManager userManager;
        private readonly ISubscriptionManager subscriptionManager;
        /// <summary>
        /// Latest status, written only through SetStatus from the async paths, with no locking.
        /// </summary>
        private DedicatedIpStatuses status;
        /// <summary>
        /// Backing delegate for StatusChanged; the custom accessors below swap it atomically and
        /// SetStatus invokes it.
        /// </summary>
        private EventHandler<DedicatedIpStatusChangedEventArgs> statusChanged;

        public DedicatedIpService(
            IDedicatedIpApiClient apiClient,
            ISensitiveDataStorage sensitiveDataStorage,
            IDedicatedIpSettingsStorage settingsStorage,
            IUserManager userManager,
            ISubscriptionManager subscriptionManager)
        {
            this.apiClient = apiClient;
            this.sensitiveDataStorage = sensitiveDataStorage;
            this.settingsStorage = settingsStorage;
            this.userManager = userManager;
            this.subscriptionManager = subscriptionManager;
        }

        public DedicatedIpStatuses Status
        {
            get => status;
            private set => status = value;
        }

        public event EventHandler<DedicatedIpStatusChangedEventArgs> StatusChanged
        {
            add
            {
                EventHandler<DedicatedIpStatusChangedEventArgs> previousHandler,
                    currentHandler = statusChanged;

                // Lock-free add: read the current delegate, build the combined one, and publish it
                // only if no other thread replaced the field in between.
                do
                {
                    previousHandler = currentHandler;
                    currentHandler = Delegate.Combine(previousHandler, value)
                        as EventHandler<DedicatedIpStatusChangedEventArgs>;

                    // CompareExchange writes the combined delegate only when the field still holds
                    // previousHandler and returns what the field held; if another thread changed
                    // it, that returned value differs and the loop retries from it.
                    currentHandler = System.Threading.Interlocked.CompareExchange(
                        ref statusChanged,
                        currentHandler,
                        previousHandler);
                } while (!ReferenceEquals(currentHandler, previousHandler));
            }
            remove
            {
                EventHandler<DedicatedIpStatusChangedEventArgs> previousHandler,
                    currentHandler = statusChanged;

                // Same retry loop as add, using Delegate.Remove; removing a handler that was never
                // added leaves the delegate unchanged and the exchange succeeds at once.
                do
                {
                    previousHandler = currentHandler;
                    currentHandler = Delegate.Remove(previousHandler, value)
                        as EventHandler<DedicatedIpStatusChangedEventArgs>;

                    currentHandler = System.Threading.Interlocked.CompareExchange(
                        ref statusChanged,
                        currentHandler,
                        previousHandler);
                } while (!ReferenceEquals(currentHandler, previousHandler));
            }
        }

        /// <summary>
        /// Errors are logged and swallowed, so callers never see an exception and Status keeps
        /// whatever was last set.
        /// </summary>
        public async Task SyncData(User user)
        {
            try
            {
                // Runs before the feature check so a user who lost the feature has their stored
                // token data and locations removed before FeatureNotAvailable is reported.
                await DeleteDataIfFeatureNotAvailable(user);
                if (!user.HasDedicatedIpFeature)
                {
                    SetStatus(DedicatedIpStatuses.FeatureNotAvailable);
                    return;
                }

                SetStatus(DedicatedIpStatuses.FeatureAvailable);
                // HandleSensitiveData catches its own errors, so token extension below still runs
                // when it fails.
                await HandleSensitiveData(user);
                await HandleTokenExtension(user.Id);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "[DIP] Syncing Dedicated IP data failed");
            }
        }

        /// <summary>
        /// An empty or whitespace token gives IsAnonymous false; any other token gives true.
        /// </summary>
        public async Task ActivateToken(string token)
        {
            var user = await userManager.GetCurrentUser();
            var sensitiveData = new DedicatedIpSensitiveData(user.Id, token)
            {
                IsAnonymous = !string.IsNullOrWhiteSpace(token)
            };

            try
            {
                // Validates the token through its info lookup and inserts the record, which
                // assigns the Id that every later step writes under.
                await HandleSensitiveDataInsertion(sensitiveData);
                await GetDedicatedIpLocationData(sensitiveData);
                await GetWireGuardData(sensitiveData);
                await GetOpenVpnCredentials(sensitiveData);
                // Reported only when all four steps above succeed.
                SetStatus(DedicatedIpStatuses.AnonymousReadyFirstTime, sensitiveData);
            }
            catch (InvalidTokenException ex)
            {
                // InvalidTokenException comes from a 400 or 404 on the token lookup and is passed
                // to handlers unchanged.
                SetStatus(DedicatedIpStatuses.TokenImportError, ex);
            }
            catch (Exception ex)
            {
                // Any other failure, including UnexpectedTokenImportException from the lookup, is
                // logged and reported as a fresh UnexpectedTokenImportException.
                logger.Error(ex, "[DIP] Token activation failed");
                SetStatus(DedicatedIpStatuses.TokenImportError, new UnexpectedTokenImportException());
            }
        }

        public async Task DeleteToken(int dedicatedIpId)
        {
            // Deletion errors are logged inside DeleteDedicatedIpData, so FeatureAvailable is
            // reported even when removal failed.
            await DeleteDedicatedIpData(dedicatedIpId);
            SetStatus(DedicatedIpStatuses.FeatureAvailable);
        }

        public async Task<List<Location>> GetUserDedicatedIpLocations()
        {
            // With no stored data the Id is null, and the lookup receives a one-element list
            // holding null.
            var sensitiveData = await sensitiveDataStorage.GetDedicatedData(userManager.UserId);
            return await settingsStorage.GetDedicatedIpLocations(new List<int?> { sensitiveData?.Id });
        }

        public async Task<KeyPair> GetDedicatedIpWireGuardKeyPair(int dedicatedIpId)
        {
            // Fetches the record by its Id; GetWireGuardData then returns the stored pair if the
            // server accepts it, or replaces it.
            var sensitiveData = await sensitiveDataStorage.GetDedicatedData(dedicatedIpId);
            return await GetWireGuardData(sensitiveData);
        }

        private async Task DeleteDataIfFeatureNotAvailable(User user)
        {
            var sensitiveData = await sensitiveDataStorage.GetDedicatedData(user.Id);
            // Deletes only when a record exists and the feature is gone; a user who still has the
            // feature keeps their data.
            if (sensitiveData != null && !user.HasDedicatedIpFeature)
            {
                await DeleteDedicatedIpData(sensitiveData.Id);
            }
        }

        private async Task DeleteDedicatedIpData(int dedicatedIpId)
        {
            try
            {
                // Stored data is deleted before its locations; a failure in either is logged, not
                // thrown.
                sensitiveDataStorage.DeleteDedicatedIpData(dedicatedIpId);
                await settingsStorage.RemoveDedicatedIpLocations(dedicatedIpId);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "[DIP] Token deletion failed");
            }
        }

        private async Task HandleTokenExtension(string userId)
        {
            var subscriptionExpirationDate = await subscriptionManager.GetSubscriptionExpirationDate();
            var currentSensitiveData = await sensitiveDataStorage.GetDedicatedData(userId);
            // Lifted comparison: when no record is stored, currentSensitiveData?.ExpirationDate is
            // null and the result is false, so nothing is extended. Example: a subscription ending
            // later than the stored ExpirationDate triggers ExtendToken.
            if (subscriptionExpirationDate > currentSensitiveData?.ExpirationDate)
            {
                await ExtendToken(currentSensitiveData);
            }
        }

        private async Task HandleSensitiveData(User user)
        {
            try
            {
                // Passing null means a newly built record has no token, so it is not anonymous and
                // its status comes out as Ready.
                var (sensitiveData, newStatus) = await GetSensitiveData(user, null);
                // A complete record with saved locations is reported straight away, skipping the
                // fill-in steps.
                if (!await ShouldUpdateSensitiveData(sensitiveData))
                {
                    SetStatus(newStatus, sensitiveData);
                    return;
                }

                // Looks up the account's token only when the record has none; a 404 there raises
                // TokenNotFoundException.
                await HandleSensitiveDataInsertionAnonymous(sensitiveData);
                await GetDedicatedIpLocationData(sensitiveData);
                await GetWireGuardData(sensitiveData);
                await GetOpenVpnCredentials(sensitiveData);
                SetStatus(newStatus, sensitiveData);
            }
            catch (TokenNotFoundException)
            {
                // No token on the account is not treated as an error: the feature stays available
                // with no token data.
                SetStatus(DedicatedIpStatuses.FeatureAvailable);
            }
            catch (Exception ex)
            {
                logger.Error(ex, "[DIP] Syncing Dedicated IP data failed");
            }
        }

        private async Task<(DedicatedIpSensitiveData, DedicatedIpStatuses)> GetSensitiveData(User user, string token = null)
        {
            var sensitiveData = await sensitiveDataStorage.GetDedicatedData(user.Id);
            if (sensitiveData != null)
            {
                // Only stored records are rechecked, since they may have been created while the
                // account still held the token.
                await UpdateAnonymity(sensitiveData);
            }
            else
            {
                sensitiveData = new DedicatedIpSensitiveData(user.Id, token)
                {
                    IsAnonymous = !string.IsNullOrWhiteSpace(token)
                };
            }

            // Example: a record marked anonymous by UpdateAnonymity gives AnonymousReady; a fresh
            // record built with a null token gives Ready.
            var newStatus = sensitiveData.IsAnonymous
                ? DedicatedIpStatuses.AnonymousReady
                : DedicatedIpStatuses.Ready;
            return (sensitiveData, newStatus);
        }

        private async Task UpdateAnonymity(DedicatedIpSensitiveData sensitiveData)
        {
            // Records already marked anonymous stay so and cost no API call.
            if (sensitiveData.IsAnonymous)
            {
                return;
            }

            var response = await apiClient.GetInfo();
            // A 404 from the account-level lookup marks the record anonymous in memory and in
            // storage, so later location lookups go by token instead.
            if ((int)response.StatusCode == 404)
            {
                sensitiveData.IsAnonymous = true;
                await sensitiveDataStorage.UpdateIsAnonymous(sensitiveData.Id, sensitiveData.IsAnonymous);
            }
        }

        private async Task<bool> ShouldUpdateSensitiveData(DedicatedIpSensitiveData sensitiveData)
        {
            var locations = await GetDedicatedIpLocations(sensitiveData);

            // True when any required field is missing or no location is stored under this Id;
            // either case reruns the fill-in steps.
            return !sensitiveData.HasAllRequiredData || locations.Count == 0;
        }

        /// <summary>
        /// Token-based lookup used on import: success returns the info, 400 or 404 raises
        /// InvalidTokenException, anything else UnexpectedTokenImportException.
        /// </summary>
        private async Task<DedicatedIpInfo> GetTokenInfo(DedicatedIpSensitiveData sensitiveData)
        {
            var response = await apiClient.GetInfoByToken(sensitiveData.Token);
            if (response.IsSuccessStatusCode)
            {
                return response.Content;
            }

            if ((int)response.StatusCode == 400 || (int)response.StatusCode == 404)
            {
                throw new InvalidTokenException();
            }

            throw new UnexpectedTokenImportException();
        }

        private async Task ExtendToken(DedicatedIpSensitiveData sensitiveData)
        {
            // Any failure during extension is logged and swallowed so the rest of the sync is
            // unaffected.
            try
            {
                var dipInfoResponse = await apiClient.ExtendToken(sensitiveData.Token);
                if (dipInfoResponse.IsSuccessStatusCode)
                {
                    // Only the expiration date is persisted from the response's ValidTill.
                    await sensitiveDataStorage.UpdateExpirationDate(sensitiveData.Id, dipInfoResponse.Content.ValidTill);
                }

                // A 400 on extension is followed by a token lookup; a 404 there deletes the stored
                // data and reports FeatureAvailable through DeleteToken.
                if ((int)dipInfoResponse.StatusCode == 400)
                {
                    var response = await apiClient.GetInfoByToken(sensitiveData.Token);
                    if ((int)response.StatusCode == 404)
                    {
                        await DeleteToken(sensitiveData.Id);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "[DIP] Dedicated IP token did not succeed");
            }
        }

        private async Task HandleSensitiveDataInsertion(DedicatedIpSensitiveData sensitiveData)
        {
            var dedicatedIpInfo = await GetTokenInfo(sensitiveData);
            // The Token kept is the one the server returns, replacing the value the user entered.
            sensitiveData.Token = dedicatedIpInfo.Token;
            sensitiveData.Id = await sensitiveDataStorage.InsertDedicatedIpData(
                    sensitiveData.UserId,
                    dedicatedIpInfo.Token,
                    sensitiveData.IsAnonymous,
                    sensitiveData.ExpirationDate);
        }

        /// <summary>
        /// Account-level lookup used during sync: a 404 means the account has no token and surfaces
        /// as TokenNotFoundException.
        /// </summary>
        private async Task<DedicatedIpInfo> GetTokenInfo()
        {
            var response = await apiClient.GetInfo();
            if (response.IsSuccessStatusCode)
            {
                return response.Content;
            }

            if ((int)response.StatusCode == 404)
            {
                throw new TokenNotFoundException();
            }

            throw new UnexpectedTokenImportException();
        }

        private async Task HandleSensitiveDataInsertionAnonymous(DedicatedIpSensitiveData sensitiveData)
        {
            // Data that already holds a token is kept as is, with no lookup and no insert.
            if (!sensitiveData.HasToken)
            {
                var dedicatedIpInfo = await GetTokenInfo();
                sensitiveData.Token = dedicatedIpInfo.Token;
                sensitiveData.Id = await sensitiveDataStorage.InsertDedicatedIpData(
                                        sensitiveData.UserId,
                                        dedicatedIpInfo.Token,
                                        sensitiveData.IsAnonymous,
                                        sensitiveData.ExpirationDate);
            }
        }

        private async Task<KeyPair> GetWireGuardData(DedicatedIpSensitiveData sensitiveData)
        {
            // A stored pair is reused only while the server still validates its public key for
            // this token.
            if (await TokenHasActivePublicKey(sensitiveData))
            {
                return sensitiveData.WireGuardKeyPair;
            }

            // The generator yields (private, public) while KeyPair takes (public, private), so the
            // arguments are swapped to match.
            var (privateKey, publicKey) = KeyPairGenerator.GenerateWireguardKeys();
            // The public key is registered before the pair is stored, so a failed send throws and
            // leaves the previously stored pair untouched.
            await apiClient.SendPublicKey(publicKey, sensitiveData.Token);
            var newKeyPair = new KeyPair(publicKey, privateKey);
            await sensitiveDataStorage.UpdateWireGuardKeyPair(sensitiveData.Id, newKeyPair);
            return newKeyPair;
        }

        private async Task<bool> TokenHasActivePublicKey(DedicatedIpSensitiveData sensitiveData)
        {
            // Without a stored pair there is nothing to validate, so no API call is made.
            if (!sensitiveData.HasWireGuardKeyPair)
            {
                return false;
            }

            var dedicatedIpResponse = await apiClient.ValidatePublicKey(sensitiveData.WireGuardKeyPair.PublicKey, sensitiveData.Token);
            return dedicatedIpResponse;
        }

        private async Task GetOpenVpnCredentials(DedicatedIpSensitiveData sensitiveData)
        {
            // Credentials are fetched only when missing and are written to storage under the Id;
            // the in-memory record is not updated.
            if (!sensitiveData.HasOpenVpnCredentials)
            {
                var serviceCredentialsResponse = await apiClient.GetServiceCredentials(sensitiveData.Token);
                var serviceCredentials = new ServiceCredentials(serviceCredentialsResponse.UserName, serviceCredentialsResponse.Password);
                await sensitiveDataStorage.UpdateOpenVpnCredentials(sensitiveData.Id, serviceCredentials);
            }
        }

        private async Task GetDedicatedIpLocationData(DedicatedIpSensitiveData sensitiveData)
        {
            var dedicatedIpLocations = await GetDedicatedIpLocations(sensitiveData);
            var doesLocationDataExist = dedicatedIpLocations.Count > 0;
            // Location info is requested only when none is stored under this Id.
            if (!doesLocationDataExist)
            {
                var dedicatedIpInfoResponse = await GetDedicatedIpInfoResponse(sensitiveData);
                // The location is tagged with the record's Id, which is how
                // GetDedicatedIpLocations finds it later.
                var dedicatedIpLocation = dedicatedIpInfoResponse.Content.ToLocation(sensitiveData.Id);
                await settingsStorage.SaveDedicatedIpLocation(dedicatedIpLocation);
            }
        }

        private async Task<List<Location>> GetDedicatedIpLocations(DedicatedIpSensitiveData sensitiveData)
        {
            return await settingsStorage.GetDedicatedIpLocations(new List<int?> { sensitiveData.Id });
        }

        private async Task<ApiResponse<DedicatedIpInfo>> GetDedicatedIpInfoResponse(DedicatedIpSensitiveData sensitiveData)
        {
            // Anonymous records are looked up by token, others through the account.
            if (sensitiveData.IsAnonymous)
            {
                return await apiClient.GetInfoByToken(sensitiveData.Token);
            }

            return await apiClient.GetInfo();
        }

        private void SetStatus(DedicatedIpStatuses newStatus, DedicatedIpSensitiveData sensitiveData)
        {
            // Carries the token and Id so handlers know which record the status refers to.
            var eventArgs = new DedicatedIpStatusChangedEventArgs(newStatus, sensitiveData.Token, sensitiveData.Id);
            SetStatus(newStatus, eventArgs);
        }

        private void SetStatus(DedicatedIpStatuses newStatus)
        {
            // Used for states with no token record, so token and Id are null.
            var eventArgs = new DedicatedIpStatusChangedEventArgs(newStatus, null, null);
            SetStatus(newStatus, eventArgs);
        }

        private void SetStatus(DedicatedIpStatuses newStatus, Exception exception)
        {
            // Carries the exception so handlers can tell an invalid token from an unexpected
            // failure.
            var eventArgs = new DedicatedIpStatusChangedEventArgs(newStatus, exception);
            SetStatus(newStatus, eventArgs);
        }

        private void SetStatus(DedicatedIpStatuses newStatus, DedicatedIpStatusChangedEventArgs args)
        {
            // Status is set before the event is raised, so handlers reading Status see the new
            // value; handlers run synchronously on the calling thread.
            Status = newStatus;
            statusChanged?.Invoke(this, args);
        }
    }
}
