/*
 * Fetches the user's external connection details from the API and maps them to the domain type,
 * returning failures as Results rather than throwing. Each attempt runs under an async lock with a
 * ten-second timeout. A response counts only if it has both an IP and a country code. Polly
 * repeats failed attempts as many times as the caller asks.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using FluentResults;
using NLog;
using Polly;
using Calvelix.API.Clients;
using Calvelix.Domain.ExternalUserData;
using Calvelix.Utilities;
using Calvelix.Utilities.Functional;
using ApiExternalUserDataInfo = Calvelix.API.Models.ExternalUserDataInfo;
using ILogger = NLog.ILogger;

namespace Calvelix.Infrastructure.ExternalUserData;

public class ExternalUserDataProvider : IExternalUserDataProvider
{
	private static readonly ILogger _logger = LogManager.GetCurrentClassLogger();
	/// <summary>
	/// This limit applies to each attempt separately, not to the whole run of retries.
	/// </summary>
	private static readonly TimeSpan _requestTimeout = TimeSpan.FromSeconds(10);

	private readonly ExternalUserDataOptions _options;
	private readonly IUserClient _userClient;
	/// <summary>
	/// This lock serializes attempts across callers, so only one API request is in flight at a
	/// time.
	/// </summary>
	private readonly AsyncLock _lock = new();

	public ExternalUserDataProvider(IUserClient userClient,
		ExternalUserDataOptions options)
	{
		_userClient = userClient;
		_options = options;
	}

	public async Task<Result<ExternalUserDataInfo>> GetExternalUserData(int retries = 0)
	{
		// A value of zero means a single attempt. With retries 2 there are up to three attempts,
		// with RetrieveRetryInterval waited between them. The lock is released during these waits.
		return await Policy.HandleResult<Result<ExternalUserDataInfo>>(result => result.IsFailed)
			.WaitAndRetryAsync(retries, _ => _options.RetrieveRetryInterval)
			.ExecuteAsync(GetExternalUserDataThreadSafe);
	}

	private async Task<Result<ExternalUserDataInfo>> GetExternalUserDataThreadSafe()
	{
		using (await _lock.LockAsync())
		{
			return await GetExternalUserDataCore();
		}
	}

	private async Task<Result<ExternalUserDataInfo>> GetExternalUserDataCore()
	{
		try
		{
			using var cts = new CancellationTokenSource(_requestTimeout);
			ApiExternalUserDataInfo? result = await _userClient.GetExternalUserDataInfo(cts.Token);
			// If the timeout fired just as the call returned, the response is thrown away and the
			// attempt counts as failed.
			cts.Token.ThrowIfCancellationRequested();

			return IsExternalIpInfoValid(result)
				? Result.Ok(Map(result))
				: Result.Fail<ExternalUserDataInfo>("Invalid external info");
		}
		catch (OperationCanceledException ex)
		{
			// A timeout is returned as a failure without logging, unlike the other exceptions
			// below.
			return Result.Fail<ExternalUserDataInfo>(ex.Message);
		}
		catch (Exception ex)
		{
			_logger.Warn(ex);
			return Result.Fail<ExternalUserDataInfo>(ex.Message);
		}
	}

	/// <summary>
	/// An empty Ip or CountryCode makes the response invalid. The other fields may be empty.
	/// </summary>
	private static bool IsExternalIpInfoValid(Option<ApiExternalUserDataInfo> result)
	{
		return result.HasValue &&
				!string.IsNullOrEmpty(result.Value.Ip) &&
				!string.IsNullOrEmpty(result.Value.CountryCode);
	}

	private static ExternalUserDataInfo Map(ApiExternalUserDataInfo userIpInfo)
	{
		return new ExternalUserDataInfo(
			userIpInfo.Ip,
			userIpInfo.City,
			userIpInfo.CountryCode,
			userIpInfo.Region,
			userIpInfo.IsTorrentFriendly,
			userIpInfo.Secured,
			userIpInfo.Isp,
			userIpInfo.IsRestricted,
			userIpInfo.Country);
	}
}
