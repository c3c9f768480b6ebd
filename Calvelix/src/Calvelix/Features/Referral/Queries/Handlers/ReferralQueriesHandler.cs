/*
 * Answers three MediatR queries for the current user: the referral info itself, whether to show
 * the referral settings banner, and whether to show the referral notification. Each handler
 * resolves the user ID and reads and maps the stored referral data. The two show queries first
 * require an enabled experiment with a config, and return false at any missing step. The banner
 * returns once a fixed hide period has passed since it was closed. The notification uses hide
 * periods indexed by dismiss count, plus a separate window that resets the counting.
 */
using FluentResults;
using MediatR;
using NLog;
using Calvelix.Domain.Authentication;
using Calvelix.Domain.Experiments;
using Calvelix.Domain.Experiments.Models;
using Calvelix.Features.Referral.ExperimentConfigs;
using Calvelix.Features.Referral.Mappers;
using Calvelix.Features.Referral.Models;
using Calvelix.Persistence.Contracts.Referral;
using Calvelix.Utilities.Timing;

namespace Calvelix.Features.Referral.Queries.Handlers;

public class ReferralQueriesHandler(
	IReferralDataRepository referralDataRepository,
	IReferralBannerDataRepository referralBannerDataRepository,
	IReferralNotificationDataRepository referralNotificationDataRepository,
	IUserManager userManager,
	IExperimentService experimentService,
	ITimeProvider timeProvider)
	: IRequestHandler<ReferralInfoQuery, ReferralInfo>
	, IRequestHandler<ShouldShowReferralSettingsBannerQuery, bool>
	, IRequestHandler<ShouldShowReferralNotificationQuery, bool>
{
	private static readonly Logger _logger = LogManager.GetCurrentClassLogger();

	/// <summary>
	/// Unlike the other handlers, this one skips the experiment check and returns null when either
	/// the user ID or the stored referral data is missing.
	/// </summary>
	public async Task<ReferralInfo?> Handle(
		ReferralInfoQuery request,
		CancellationToken cancellationToken)
	{
		var userId = await GetUserIdForReferralData();
		if (userId is null)
			return null;

		return await GetReferralInfo(userId);
	}

	public async Task<bool> Handle(
		ShouldShowReferralNotificationQuery request,
		CancellationToken cancellationToken)
	{
		var config = await GetReferralExperimentConfigIfEnabled();
		if (config is null)
			return false;

		var userId = await GetUserIdForReferralData();
		if (userId is null)
			return false;

		var referralInfo = await GetReferralInfo(userId);
		if (referralInfo is null)
			return false;

		// GetNotificationData only builds successful results, so Value is read without a failure
		// check.
		var notificationData = await GetNotificationData(userId);

		// An empty link means the user cannot refer, which hides the notification even when its
		// timing would allow it.
		return referralInfo.IsAllowedToRefer
		       && ShouldShowNotification(config, notificationData.Value, timeProvider.NowUtcWithOffset());
	}

	public async Task<bool> Handle(
		ShouldShowReferralSettingsBannerQuery request,
		CancellationToken cancellationToken)
	{
		var referralConfig = await GetReferralExperimentConfigIfEnabled();
		if (referralConfig is null)
			return false;

		var userId = await GetUserIdForReferralData();
		if (userId is null)
			return false;

		var referralInfo = await GetReferralInfo(userId);
		if (referralInfo is null)
			return false;

		var bannerClosedAt = await GetBannerClosedAt(userId);

		// When the hide period is 7 days and the banner was closed at 10:00, the banner shows
		// again after 10:00 seven days later; with no stored data the closed time is MinValue, so
		// it shows at once.
		return bannerClosedAt.Add(referralConfig.HideSettingsBannerFor) < timeProvider.NowUtcWithOffset();
	}

	private static bool ShouldShowNotification(
		ReferralExperimentConfig config,
		ReferralNotificationData notifyData,
		DateTimeOffset now)
	{
		// If the notification was not dismissed, show it
		if (!notifyData.WasLastNotificationDismissed)
			return true;

		// An empty list of hide periods leaves no period to index, so the notification stays
		// hidden and an error is logged.
		if (!config.HideNotificationFor.Any())
		{
			_logger.Error("Referral configuration is missing information");
			return false;
		}

		// The dismiss count picks the hide period: with three periods, a count of 1 uses index 0,
		// 3 uses index 2, and 5 is clamped to the last, index 2.
		var hideNotificationTimeIndex = notifyData.TotalDismissCount > config.HideNotificationFor.Length
			? config.HideNotificationFor.Length - 1
			: notifyData.TotalDismissCount - 1;

		var canHideNotificationUntil = notifyData.LastNotificationClosedAt
			.Add(config.HideNotificationFor[hideNotificationTimeIndex]);

		var shouldResetHideNotificationCounter = notifyData.NotificationCounterStartedAt
			.Add(config.ResetHideNotificationCounterAfter);

		// The notification shows again once either the chosen hide period has passed since the
		// last close, or the reset window has passed since counting started.
		return canHideNotificationUntil < now || shouldResetHideNotificationCounter < now;
	}

	/// <summary>
	/// A missing experiment or config is logged as an error, while a disabled experiment returns
	/// null without logging.
	/// </summary>
	private async Task<ReferralExperimentConfig?> GetReferralExperimentConfigIfEnabled()
	{
		var referralExperiment = await GetReferralExperiment();
		if (referralExperiment is null)
		{
			_logger.Error("Referral experiment not found");
			return null;
		}

		if (!referralExperiment.IsEnabled)
			return null;

		if (referralExperiment.Config is null)
		{
			_logger.Error("Referral experiment config not found");
			return null;
		}

		return referralExperiment.Config;
	}

	private async Task<ExperimentWithConfig<ReferralExperimentConfig>?> GetReferralExperiment()
	{
		return await experimentService.GetExperimentWithConfig<ReferralExperimentConfig>("feature_raf_exposure_improvements_windows");
	}

	private async Task<ReferralInfo?> GetReferralInfo(string userId)
	{
		var data = await referralDataRepository.GetReferralData(userId);

		// Null when the repository holds no data for the user; otherwise the data is mapped with
		// ToInternal.
		return data?.ToInternal();
	}

	private async Task<DateTimeOffset> GetBannerClosedAt(string userId)
	{
		var data = await referralBannerDataRepository.GetReferralBannerData(userId);
		return data?.BannerClosedAt ?? DateTimeOffset.MinValue;
	}

	/// <summary>
	/// The default record counts as not dismissed, so ShouldShowNotification shows the notification
	/// for such users.
	/// </summary>
	private async Task<Result<ReferralNotificationData>> GetNotificationData(string userId)
	{
		var data = await referralNotificationDataRepository.GetReferralNotificationData(userId);

		// Return default start values if the data is missing - i.e., new user
		return data ?? new ReferralNotificationData
		{
			Id = userId,
			LastNotificationClosedAt = DateTimeOffset.MinValue,
			WasLastNotificationDismissed = false,
			TotalDismissCount = 0,
			NotificationCounterStartedAt = DateTimeOffset.MinValue,
		};
	}

	/// <summary>
	/// Logs a missing ID but still returns null, leaving each caller to decide the outcome.
	/// </summary>
	private async Task<string?> GetUserIdForReferralData()
	{
		var userId = await userManager.GetUserId();
		if (userId is null)
			_logger.Error("User ID for referral data not found");

		return userId;
	}
}
