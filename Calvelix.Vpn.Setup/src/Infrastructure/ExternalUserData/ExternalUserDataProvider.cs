/*
 * Fetches the user's external connection data, such as IP and country, from the user API client,
 * one request at a time with a ten-second limit. The data is returned as a domain Result. A
 * response without an IP and country code becomes a failed Result, as do a timeout and an API
 * error; otherwise it is copied into the domain model.
 */
using System;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using NLog;
using Calvelix.API.Clients;
using Calvelix.API.Http.Handlers;
using Calvelix.Domain.ExternalUserData;
using Calvelix.Domain.Functional;
using Calvelix.Utilities;

namespace Calvelix.Infrastructure.ExternalUserData
{
    public class ExternalUserDataProvider : IExternalUserDataProvider
    {
        private static readonly Logger Logger = LogManager.GetCurrentClassLogger();
        private readonly IUserClient _userClient;
        /// <summary>
        /// Held for the whole request, so overlapping callers wait their turn instead of sending
        /// parallel requests.
        /// </summary>
        private readonly AsyncLock _mutex = new AsyncLock();

        public ExternalUserDataProvider(IUserClient userClient)
        {
            _userClient = userClient;
        }

        public async Task<Result<ExternalUserDataInfo>> GetExternalUserData()
        {
            using (await _mutex.LockAsync())
            {
                return await GetExternalUserDataInternal();
            }
        }

        private async Task<Result<ExternalUserDataInfo>> GetExternalUserDataInternal()
        {
            try
            {
                // The token cancels after ten seconds, and the resulting
                // OperationCanceledException is swallowed below, so a timeout gives a failed
                // Result.
                using (var cts = new CancellationTokenSource(TimeSpan.FromSeconds(10)))
                {
                    var result = await _userClient.GetExternalUserDataInfo(cts.Token);
                    // Throws if the ten seconds ran out even though the client returned, so a late
                    // response is discarded rather than used.
                    cts.Token.ThrowIfCancellationRequested();

                    if (IsExternalUserInfoValid(result))
                        return Result.Ok(MapToClientModel(result));
                }
            }
            catch (OperationCanceledException)
            {
            }
            catch (Exception ex) when (!(ex is OperationCanceledException) && ex.IsApiException())
            {
                // API errors are logged and turned into a failed Result, while other exceptions
                // escape to the caller.
                Logger.Warn(ex);
            }

            return Result.Fail<ExternalUserDataInfo>("");
        }

        private static bool IsExternalUserInfoValid(Option<API.Models.ExternalUserDataInfo> externalUserDataInfo)
        {
            if (!externalUserDataInfo.HasValue)
                return false;

            return !string.IsNullOrEmpty(externalUserDataInfo.Value.Ip) 
                && !string.IsNullOrEmpty(externalUserDataInfo.Value.CountryCode);
        }

        private static ExternalUserDataInfo MapToClientModel(API.Models.ExternalUserDataInfo externalUserDataInfo)
        {
            return new ExternalUserDataInfo(
                externalUserDataInfo.Ip, 
                externalUserDataInfo.City, 
                externalUserDataInfo.CountryCode,
                externalUserDataInfo.IsTorrentFriendly,
                externalUserDataInfo.Secured, 
                externalUserDataInfo.Isp,
                externalUserDataInfo.IsRestricted,
                externalUserDataInfo.Country);
        }
    }
}
